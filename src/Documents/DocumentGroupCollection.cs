/*
 * Holds a document's groups; only code in the same assembly can add, insert, remove or clear them,
 * by passing each call to the inherited internal list.
 */
namespace CymeLor.Documents
{
	/// <summary>
	/// Encapsulates a collection of document's groups.
	/// </summary>
	public class DocumentGroupCollection:DocumentCollection<DocumentGroup>
	{
		internal void Add(DocumentGroup item)
		{
			InternalList.Add(item);
		}

		internal void Insert(int index, DocumentGroup item)
		{
			InternalList.Insert(index, item);
		}
		
		internal void Remove(DocumentGroup item)
		{
			InternalList.Remove(item);
		}

		internal void Clear()
		{
			InternalList.Clear();
		}
	}
}
