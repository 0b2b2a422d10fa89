using System;

namespace CymeLor.Documents
{
	/// <summary>
	/// Scans one string forward from a current position. A search that finds nothing moves to the
	/// end of the text, so scanning always ends.
	/// </summary>
	public class Parser
	{
		readonly string _text;
		int _position;

		public Parser(string text)
		{
			_text = text;
		}

		public int CurrentPosition
		{
			get { return _position; }
		}

		public bool HasMoreText
		{
			get { return _position < _text.Length; }
		}

		public string FollowingText
		{
			get { return _text.Substring(_position); }
		}

		public bool ContinuesWith(string s)
		{
			return string.CompareOrdinal(_text, _position, s, 0, s.Length) == 0;
		}

		/// <summary>
		/// Skips white space, line breaks included.
		/// </summary>
		public void SkipBlanks()
		{
			while (HasMoreText && char.IsWhiteSpace(_text[_position]))
				_position++;
		}

		/// <summary>
		/// Moves past the next s, or to the end.
		/// </summary>
		public void SkipNext(string s)
		{
			GoToNext(s);
			_position = Math.Min(_position + s.Length, _text.Length);
		}

		/// <summary>
		/// Moves onto the next s, or to the end.
		/// </summary>
		public void GoToNext(string s)
		{
			_position = Found(_text.IndexOf(s, _position, StringComparison.Ordinal));
		}

		/// <summary>
		/// Moves past the current braced block, or past the rest of the line up to one of chars.
		/// </summary>
		public void SkipNextBlock(char[] chars)
		{
			SkipBlanks();
			if (ContinuesWith("{"))
				SkipNext("}");
			else
				_position = Math.Min(Found(_text.IndexOfAny(chars, _position)) + 1, _text.Length);
		}

		/// <summary>
		/// Returns the text up to the next s, or to the end; the position stops there.
		/// </summary>
		public string GetStringUntil(string s)
		{
			return TakeUntil(_text.IndexOf(s, _position, StringComparison.Ordinal));
		}

		public string GetStringUntil(char[] chars)
		{
			return TakeUntil(_text.IndexOfAny(chars, _position));
		}

		/// <summary>
		/// Returns the text up to one of chars split at separator, each part trimmed.
		/// </summary>
		public string[] GetStringsUntil(char[] chars, string separator)
		{
			return Split(GetStringUntil(chars), separator);
		}

		public string[] GetStringsUntil(string s, string separator)
		{
			return Split(GetStringUntil(s), separator);
		}

		/// <summary>
		/// Returns the text between the next start and the following end; the position stops on
		/// end. Without a start it returns an empty string at the end of the text.
		/// </summary>
		public string GetStringBetween(string start, string end)
		{
			GoToNext(start);
			if (!HasMoreText) return string.Empty;
			_position += start.Length;
			return GetStringUntil(end);
		}

		int Found(int index)
		{
			return index < 0 ? _text.Length : index;
		}

		string TakeUntil(int index)
		{
			int start = _position;
			_position = Found(index);
			return _text.Substring(start, _position - start);
		}

		static string[] Split(string text, string separator)
		{
			string[] parts = text.Split(new string[] { separator }, StringSplitOptions.None);
			for (int i = 0; i < parts.Length; i++)
				parts[i] = parts[i].Trim();
			return parts;
		}
	}
}
