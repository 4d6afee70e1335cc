/*
 * Keeps a project's items as an ordered list of objects looked up by type, and saves and loads
 * them as XML. Adding an item sets its back reference when it is an IProjectItem and raises
 * PropertyChanged with the item as sender; removing an item also raises it. Save serializes each
 * item with XmlSerializer under an Item element tagged with its full type name. Load checks the
 * root name and version, resolves each type through the plug-in loader and re-adds the items
 * through AddItem.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using System.Xml.Serialization;
using Teldevex.Galrivik.BaseLayer.PluginHandling;
using Teldevex.Galrivik.BaseLayer.Projects;

namespace Teldevex.Galrivik.DomainLayer.ProjectHandling
{
	/// <summary>
	/// The project shared by all applications. Its file is XML: a Project element (attributes
	/// Name and Version) holding one Item element per item, whose Type attribute names the item's
	/// class and whose child is the item as XmlSerializer writes it.
	/// </summary>
	public class Project : IProject
	{
		/// <summary>
		/// Written on save; Load accepts only files with exactly this version.
		/// </summary>
		private const int Version = 1;
		private readonly List<object> _items = new List<object>();

		public string Name { get; set; }
		public string FileName { get; private set; }
		public IEnumerable<object> Items => _items;

		/// <summary>
		/// Raised by NotifyChanged; the sender is the item that changed.
		/// </summary>
		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// Returns the first item of the type or of a subtype, or null when there is none.
		/// </summary>
		public object GetItem(Type type) => _items.FirstOrDefault(type.IsInstanceOfType);

		public T GetItem<T>() => _items.OfType<T>().FirstOrDefault();

		/// <summary>
		/// Copies the matches into a list so callers can add or remove items while iterating the
		/// result.
		/// </summary>
		public IEnumerable GetItems(Type type) => _items.Where(type.IsInstanceOfType).ToList();

		public void AddItem(object item)
		{
			// Duplicates are not checked, so the same object can be added twice.
			_items.Add(item);
			if (item is IProjectItem projectItem)
				projectItem.Project = this;
			NotifyChanged(item, nameof(Items));
		}

		public void RemoveItem(object item)
		{
			// Removes only the first occurrence, and raises nothing when the item was absent.
			if (_items.Remove(item))
				NotifyChanged(item, nameof(Items));
		}

		public void NotifyChanged(object item, string property) =>
			PropertyChanged?.Invoke(item, new PropertyChangedEventArgs(property));

		public void Save(string fileName)
		{
			var root = new XElement("Project", new XAttribute("Name", Name ?? ""), new XAttribute("Version", Version));
			var noNamespaces = new XmlSerializerNamespaces();
			// Mapping the empty prefix stops XmlSerializer from adding its default xsi and xsd
			// namespace declarations to each item.
			noNamespaces.Add("", "");
			foreach (var item in _items)
			{
				var doc = new XDocument();
				using (var writer = doc.CreateWriter())
					new XmlSerializer(item.GetType()).Serialize(writer, item, noNamespaces);
				// The full type name is what Load resolves to rebuild the item.
				root.Add(new XElement("Item", new XAttribute("Type", item.GetType().FullName), doc.Root));
			}
			root.Save(fileName);
			// FileName changes only after the file was written without an exception.
			FileName = fileName;
		}

		public static Project Load(string fileName)
		{
			var root = XElement.Load(fileName);
			// A missing Version attribute also fails this check.
			if (root.Name != "Project" || (int?)root.Attribute("Version") != Version)
				throw new InvalidDataException($"{fileName} is not a project file of version {Version}.");
			var project = new Project { Name = (string)root.Attribute("Name"), FileName = fileName };
			foreach (var element in root.Elements("Item"))
			{
				string typeName = (string)element.Attribute("Type");
				// An unknown type stops the whole load, and no partial project is returned.
				var type = PluginLoader.GetPluginType(typeName) ?? throw new InvalidDataException($"Unknown project item type {typeName}.");
				// Only the first child element of each Item is read.
				using (var reader = element.Elements().First().CreateReader())
					project.AddItem(new XmlSerializer(type).Deserialize(reader));
			}
			return project;
		}
	}
}
