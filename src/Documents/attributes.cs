using System;

namespace CymeLor.Documents
{
	/// <summary>
	/// Marks a class whose objects SaveDocument writes.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class)]
	public sealed class SaveThisClassAttribute : Attribute
	{
	}

	/// <summary>
	/// Marks a property that SaveDocument writes, optionally through an IObjectFormatter type;
	/// without one the property type's TypeConverter is used.
	/// </summary>
	[AttributeUsage(AttributeTargets.Property)]
	public sealed class SaveThisPropertyAttribute : Attribute
	{
		readonly Type _formatterType;

		public SaveThisPropertyAttribute()
		{
		}

		public SaveThisPropertyAttribute(Type formatterType)
		{
			_formatterType = formatterType;
		}

		public Type FormatterType
		{
			get { return _formatterType; }
		}
	}
}
