using System;

namespace CymeLor.Documents
{
	/// <summary>
	/// The exception that is throw when LoadDocument fails. 
	/// </summary>
	public class LoadDocumentException: Exception
	{
		/// <summary>
		/// Constructs a new LoadDocumentException object. 
		/// </summary>
		public LoadDocumentException()
			:base("There was an error loading the file.")
		{ 
		}
		
		/// <summary>
		/// Constructs a new LoadDocumentException object. 
		/// </summary>
		public LoadDocumentException(string message)
			: base(message)
		{ 
		}
	}
}
