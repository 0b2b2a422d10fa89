using System;
using System.Reflection;

namespace CymeLor.Documents
{
	/// <summary>
	/// A piece of a document. It belongs to the document of its group; only the document changes
	/// the link.
	/// </summary>
	public class DocumentItem
	{
		DocumentGroup _group;

		public DocumentGroup Group
		{
			get { return _group; }
			internal set { _group = value; }
		}

		public Document Document
		{
			get { return _group == null ? null : _group.Document; }
		}
	}

	/// <summary>
	/// A named group of a document's items; only the document changes its items and its document.
	/// </summary>
	public class DocumentGroup
	{
		string _name;
		Document _document;
		readonly DocumentCollection<DocumentItem> _items = new DocumentCollection<DocumentItem>();

		[SaveThisProperty()]
		public string Name
		{
			get { return _name; }
			set { _name = value; }
		}

		public Document Document
		{
			get { return _document; }
			internal set { _document = value; }
		}

		public DocumentCollection<DocumentItem> Items
		{
			get { return _items; }
		}
	}

	/// <summary>
	/// One library loaded into a document: its assembly and the file it came from.
	/// </summary>
	public class DocumentLibrary
	{
		public readonly Assembly Assembly;
		public readonly string FileName;

		internal DocumentLibrary(Assembly assembly, string fileName)
		{
			Assembly = assembly;
			FileName = fileName;
		}
	}

	/// <summary>
	/// Tells which item and/or group a document action concerns; either may be null.
	/// </summary>
	public class DocumentActionEventArgs : EventArgs
	{
		public readonly DocumentItem Item;
		public readonly DocumentGroup Group;

		public DocumentActionEventArgs(DocumentItem item, DocumentGroup group)
		{
			Item = item;
			Group = group;
		}
	}
}
