using System.Collections;
using System.Collections.Generic;

namespace CymeLor.Documents
{
	/// <summary>
	/// Base of the document's collections: subclasses fill InternalList, callers outside see the
	/// collection read-only.
	/// </summary>
	public class DocumentCollection<T> : IEnumerable<T>
	{
		protected internal readonly List<T> InternalList = new List<T>();

		public int Count
		{
			get { return InternalList.Count; }
		}

		public T this[int index]
		{
			get { return InternalList[index]; }
		}

		public IEnumerator<T> GetEnumerator()
		{
			return InternalList.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
	}
}
