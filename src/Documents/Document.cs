using System;
using System.IO;
using System.Reflection;
using System.Xml;
using System.Xml.Linq;

namespace CymeLor.Documents
{
	/// <summary>
	/// A document made of groups of items, with the libraries whose classes it uses. Every change
	/// goes through the document, which calls the matching On... method and raises its event.
	/// </summary>
	public abstract class Document
	{
		readonly DocumentGroupCollection _groups = new DocumentGroupCollection();
		readonly DocumentLibraryCollection _libraries = new DocumentLibraryCollection();

		public event DocumentActionEventHandler GroupAdded;
		public event DocumentActionEventHandler GroupRemoved;
		public event DocumentActionEventHandler ItemAdded;
		public event DocumentActionEventHandler ItemRemoved;
		public event DocumentActionEventHandler Cleared;
		public event EventHandler<LoadLibraryEventArgs> LibraryLoaded;

		public DocumentGroupCollection Groups
		{
			get { return _groups; }
		}

		public DocumentLibraryCollection Libraries
		{
			get { return _libraries; }
		}

		#region Groups and items

		public void AddGroup(DocumentGroup group)
		{
			if (group == null) throw Exceptions.A0_CannotBeNull("group");
			if (group.Document != null) throw Exceptions.A0_IsAlreadyAssignedToAnother_A1("group", "document");
			group.Document = this;
			_groups.Add(group);
			OnGroupAdded(new DocumentActionEventArgs(null, group));
		}

		public void Remove(DocumentGroup group)
		{
			if (group == null) throw Exceptions.A0_CannotBeNull("group");
			if (group.Document != this) throw Exceptions.GroupDoesNotBelongsToThisDocument(typeof(ArgumentException));
			_groups.Remove(group);
			group.Document = null;
			OnGroupRemoved(new DocumentActionEventArgs(null, group));
		}

		public void AddItem(DocumentItem item, DocumentGroup group)
		{
			if (item == null) throw Exceptions.A0_CannotBeNull("item");
			if (group == null) throw Exceptions.A0_CannotBeNull("group");
			if (group.Document != this) throw Exceptions.GroupDoesNotBelongsToThisDocument(typeof(ArgumentException));
			if (item.Group != null) throw Exceptions.A0_IsAlreadyAssignedToAnother_A1("item", "group");
			item.Group = group;
			group.Items.InternalList.Add(item);
			OnItemAdded(new DocumentActionEventArgs(item, group));
		}

		public void Remove(DocumentItem item)
		{
			if (item == null) throw Exceptions.A0_CannotBeNull("item");
			if (item.Document != this) throw Exceptions.A0_DoesNotBelongsToThis_A1("item", "document", typeof(ArgumentException));
			DocumentGroup group = item.Group;
			group.Items.InternalList.Remove(item);
			item.Group = null;
			OnItemRemoved(new DocumentActionEventArgs(item, group));
		}

		/// <summary>
		/// Removes every group, together with its items.
		/// </summary>
		public void Clear()
		{
			foreach (DocumentGroup group in _groups)
				group.Document = null;
			_groups.Clear();
			OnCleared(new DocumentActionEventArgs(null, null));
		}

		#endregion

		#region Libraries

		/// <summary>
		/// Loads the assembly at fileName, once per document, and makes its classes known by name
		/// to SaveTools.
		/// </summary>
		public void LoadLibrary(string fileName)
		{
			Assembly assembly;
			try
			{
				assembly = Assembly.LoadFrom(fileName);
			}
			catch (Exception e)
			{
				throw Exceptions.CannotLoad_A0(fileName, e);
			}
			foreach (DocumentLibrary library in _libraries)
				if (library.Assembly == assembly) return;
			_libraries.Add(new DocumentLibrary(assembly, fileName));
			SaveTools.AddLibrary(assembly);
			OnLibraryLoaded(new LoadLibraryEventArgs(assembly));
		}

		#endregion

		#region Save and load

		/// <summary>
		/// Writes the document's saved properties, its libraries' file names and its groups and
		/// items of [SaveThisClass] classes to an XML file.
		/// </summary>
		public void SaveDocument(string fileName)
		{
			XElement root = new XElement("Document");
			SaveTools.WriteProperties(root, this);
			foreach (DocumentLibrary library in _libraries)
				root.Add(new XElement("Library", library.FileName));
			foreach (DocumentGroup group in _groups)
			{
				if (!SaveTools.IsSaved(group)) continue;
				XElement groupElement = SaveTools.CreateElement("Group", group);
				foreach (DocumentItem item in group.Items)
					if (SaveTools.IsSaved(item)) groupElement.Add(SaveTools.CreateElement("Item", item));
				root.Add(groupElement);
			}
			XmlWriterSettings settings = new XmlWriterSettings();
			settings.Indent = true;
			// Keeps '\r' as a character reference, so a value's line breaks load back unchanged.
			settings.NewLineHandling = NewLineHandling.Entitize;
			using (XmlWriter writer = XmlWriter.Create(fileName, settings))
				root.Save(writer);
		}

		/// <summary>
		/// Replaces the document's content with a file written by SaveDocument; any failure raises
		/// LoadDocumentException.
		/// </summary>
		public void LoadDocument(string fileName)
		{
			try
			{
				XElement root = XDocument.Load(fileName).Root;
				if (root.Name != "Document") throw new FormatException("the file is not a document.");
				Clear();
				foreach (XElement library in root.Elements("Library"))
					if (!HasLibrary(library.Value)) LoadLibrary(library.Value);
				SaveTools.ReadProperties(root, this);
				foreach (XElement groupElement in root.Elements("Group"))
				{
					DocumentGroup group = (DocumentGroup)SaveTools.CreateObject(groupElement);
					AddGroup(group);
					foreach (XElement itemElement in groupElement.Elements("Item"))
						AddItem((DocumentItem)SaveTools.CreateObject(itemElement), group);
				}
			}
			catch (Exception e)
			{
				throw new LoadDocumentException(string.Format("Cannot load '{0}': {1}", fileName, e.Message));
			}
			OnDocumentLoaded();
		}

		/// <summary>
		/// A library counts as loaded when one of the same file name is, wherever the file now lies.
		/// </summary>
		bool HasLibrary(string fileName)
		{
			foreach (DocumentLibrary library in _libraries)
				if (string.Equals(Path.GetFileName(library.FileName), Path.GetFileName(fileName), StringComparison.OrdinalIgnoreCase))
					return true;
			return false;
		}

		#endregion

		#region Notifications

		protected virtual void OnGroupAdded(DocumentActionEventArgs e)
		{
			if (GroupAdded != null) GroupAdded(this, e);
		}

		protected virtual void OnGroupRemoved(DocumentActionEventArgs e)
		{
			if (GroupRemoved != null) GroupRemoved(this, e);
		}

		protected virtual void OnItemAdded(DocumentActionEventArgs e)
		{
			if (ItemAdded != null) ItemAdded(this, e);
		}

		protected virtual void OnItemRemoved(DocumentActionEventArgs e)
		{
			if (ItemRemoved != null) ItemRemoved(this, e);
		}

		protected virtual void OnCleared(DocumentActionEventArgs e)
		{
			if (Cleared != null) Cleared(this, e);
		}

		protected virtual void OnLibraryLoaded(LoadLibraryEventArgs e)
		{
			if (LibraryLoaded != null) LibraryLoaded(this, e);
		}

		/// <summary>
		/// Called once LoadDocument has read a whole file.
		/// </summary>
		protected virtual void OnDocumentLoaded()
		{
		}

		#endregion
	}
}
