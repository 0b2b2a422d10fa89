/*
 * Turns document objects into XML and back by reflection. CreateElement writes a "Class" attribute
 * holding the type's short name, plus one Property element for each marked, non-null property.
 * CreateObject looks that name up among the registered library assemblies, builds the object with
 * no arguments and sets the properties back. Values go through the attribute's IObjectFormatter
 * when it names one, otherwise through the property type's TypeConverter with the invariant
 * culture. The library list is static, so an assembly registered by one document is searched for
 * every document in the process.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Reflection;
using System.Xml.Linq;

namespace CymeLor.Documents
{
	/// <summary>
	/// Helpers of SaveDocument and LoadDocument: classes are named without namespace and found
	/// among the assemblies loaded as document libraries.
	/// </summary>
	public abstract class SaveTools
	{
		/// <summary>
		/// Shared by all documents and never emptied; every access locks on the list itself.
		/// </summary>
		static readonly List<Assembly> _libraries = new List<Assembly>();

		internal static void AddLibrary(Assembly assembly)
		{
			lock (_libraries)
				if (!_libraries.Contains(assembly)) _libraries.Add(assembly);
		}

		/// <summary>
		/// Creates the library class called className with the given constructor arguments, or
		/// returns null when no library has such a class.
		/// </summary>
		public static object CreateInstanceWithoutNamespace(string className, object[] args)
		{
			Assembly[] libraries;
			// Copies the list under the lock so the type search runs without holding it.
			lock (_libraries)
				libraries = _libraries.ToArray();
			// Assemblies are searched in registration order, and the first non-abstract type whose
			// short name matches wins, so same-named classes in two libraries resolve to the
			// earlier library.
			foreach (Assembly assembly in libraries)
				foreach (Type type in assembly.GetTypes())
					if (type.Name == className && !type.IsAbstract)
						return Activator.CreateInstance(type, args);
			return null;
		}

		internal static bool IsSaved(object value)
		{
			// Inherited: a subclass of a marked class is saved too.
			return value.GetType().IsDefined(typeof(SaveThisClassAttribute), true);
		}

		internal static XElement CreateElement(string name, object value)
		{
			XElement element = new XElement(name, new XAttribute("Class", value.GetType().Name));
			WriteProperties(element, value);
			return element;
		}

		internal static object CreateObject(XElement element)
		{
			string className = (string)element.Attribute("Class");
			object value = CreateInstanceWithoutNamespace(className, new object[0]);
			if (value == null) throw new TypeLoadException(string.Format("unknown class '{0}'.", className));
			ReadProperties(element, value);
			return value;
		}

		internal static void WriteProperties(XElement element, object value)
		{
			foreach (PropertyInfo property in value.GetType().GetProperties())
			{
				SaveThisPropertyAttribute attribute = GetAttribute(property);
				object propertyValue = attribute == null ? null : property.GetValue(value, null);
				// Unmarked properties and null values write nothing, so on load such a property
				// keeps whatever the constructor gave it.
				if (propertyValue == null) continue;
				IObjectFormatter formatter = GetFormatter(attribute);
				string text = formatter != null ? formatter.ToString(propertyValue)
					: TypeDescriptor.GetConverter(property.PropertyType).ConvertToInvariantString(propertyValue);
				element.Add(new XElement("Property", new XAttribute("Name", property.Name), text));
			}
		}

		internal static void ReadProperties(XElement element, object value)
		{
			foreach (XElement propertyElement in element.Elements("Property"))
			{
				string name = (string)propertyElement.Attribute("Name");
				PropertyInfo property = value.GetType().GetProperty(name);
				SaveThisPropertyAttribute attribute = property == null ? null : GetAttribute(property);
				// A property the class lacks or does not mark fails the whole load instead of
				// being skipped.
				if (attribute == null) throw new MissingMemberException(value.GetType().Name, name);
				IObjectFormatter formatter = GetFormatter(attribute);
				object propertyValue = formatter != null ? formatter.Parse(propertyElement.Value)
					: TypeDescriptor.GetConverter(property.PropertyType).ConvertFromInvariantString(propertyElement.Value);
				property.SetValue(value, propertyValue, null);
			}
		}

		static SaveThisPropertyAttribute GetAttribute(PropertyInfo property)
		{
			return (SaveThisPropertyAttribute)Attribute.GetCustomAttribute(property, typeof(SaveThisPropertyAttribute), true);
		}

		static IObjectFormatter GetFormatter(SaveThisPropertyAttribute attribute)
		{
			// A new formatter is created for every property read or written, so a formatter type
			// needs a public parameterless constructor.
			return attribute.FormatterType == null ? null : (IObjectFormatter)Activator.CreateInstance(attribute.FormatterType);
		}
	}

	/// <summary>
	/// Writes a named colour by its name and any other as #AARRGGBB, so Parse gives back the same
	/// colour, alpha included.
	/// </summary>
	public class ColorFormatter : IObjectFormatter
	{
		public string ToString(object value)
		{
			Color color = (Color)value;
			// Example: Color.FromArgb(128, 255, 0, 0) is unnamed, ToArgb gives 0x80FF0000, and the
			// text is "#80FF0000".
			return color.IsNamedColor ? color.Name : "#" + color.ToArgb().ToString("X8");
		}

		public object Parse(string value)
		{
			if (value.StartsWith("#"))
				return Color.FromArgb(int.Parse(value.Substring(1), NumberStyles.HexNumber, CultureInfo.InvariantCulture));
			return Color.FromName(value);
		}
	}
}
