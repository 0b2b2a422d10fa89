using System;
using System.Reflection;

namespace CymeLor.Documents
{
	/// <summary>
	/// Provides information about the load library in the document.
	/// </summary>
	public class LoadLibraryEventArgs:EventArgs
	{
		/// <summary>
		/// Indicate the assembly of the library
		/// </summary>
		public readonly Assembly Library;

		/// <summary>
		/// Constructs a new LoadLibraryEventArgs object.
		/// </summary>
		/// <param name="library">The assembly of the library.</param>
		public LoadLibraryEventArgs(Assembly library)
			:base()
		{
			// Stored as given; a null assembly is not rejected.
			Library = library;
		}
	}

	/// <summary>
	/// Encapsulates a collection of document's libraries.
	/// </summary>
	public class DocumentLibraryCollection:DocumentCollection<DocumentLibrary>
	{
		/// <summary>
		/// Adding stays internal, but Remove and Clear are public, so callers outside this assembly
		/// can drop libraries yet not add them.
		/// </summary>
		internal void Add(DocumentLibrary library)
		{
			InternalList.Add(library);
		}
		
		/// <summary>
		/// Remove the Library from the collection.
		/// </summary>
		public void Remove(DocumentLibrary library)
		{
			// Removes only the first matching entry and does nothing if the library is absent.
			InternalList.Remove(library);
		}

		/// <summary>
		/// Clears the collection.
		/// </summary>
		public void Clear()
		{
			InternalList.Clear();
		}
	}
}
