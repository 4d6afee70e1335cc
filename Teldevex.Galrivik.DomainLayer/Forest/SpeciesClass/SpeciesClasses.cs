/*
 * Groups species group codes into named classes with a colour each, kept in a control table that
 * is a project item. Of returns that table, first adding four default classes when the project has
 * none. The editor fills a grid from the table's classes. Its Save builds a whole new list from
 * the rows and replaces the table's list only when every row passes, then notifies the project.
 * The command opens the editor on the table from Of.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Serialization;
using Teldevex.Galrivik.BaseLayer.CommandHandling;
using Teldevex.Galrivik.BaseLayer.Projects;
using Teldevex.Galrivik.DomainLayer.CommonForestModels;
using Teldevex.Galrivik.DomainLayer.ProjectHandling;
using Teldevex.Galrivik.DomainLayer.ProjectHandling.UI;

namespace Teldevex.Galrivik.DomainLayer.Forest.SpeciesClass
{
	/// <summary>
	/// A class of species groups, shown in its colour (#RRGGBB) in diagrams.
	/// </summary>
	public class SpeciesClass
	{
		[XmlAttribute] public string Name { get; set; }
		[XmlAttribute] public string Color { get; set; }
		public List<SpeciesGroupCode> Species { get; set; } = new List<SpeciesGroupCode>();

		/// <summary>
		/// FromHtml parses Color on each read; the editor only saves values of the form #RRGGBB.
		/// </summary>
		public Color DrawingColor => ColorTranslator.FromHtml(Color);
	}

	/// <summary>
	/// The project's species classes.
	/// </summary>
	public class SpeciesClassControlTable : IControlTable
	{
		public List<SpeciesClass> Classes { get; set; } = new List<SpeciesClass>();

		[XmlIgnore] public int NumGroups => Classes.Count;
		/// <summary>
		/// Names and Colors follow the order of Classes, so the index that Groups gives a species
		/// picks its name and colour.
		/// </summary>
		[XmlIgnore] public string[] Names => Classes.Select(c => c.Name).ToArray();
		[XmlIgnore] public Color[] Colors => Classes.Select(c => c.DrawingColor).ToArray();

		/// <summary>
		/// The index of each species group's class (by its code), -1 for one in no class.
		/// </summary>
		[XmlIgnore] public int[] Groups => Enum.GetValues(typeof(SpeciesGroupCode)).Cast<SpeciesGroupCode>().Select(s => Classes.FindIndex(c => c.Species.Contains(s))).ToArray();

		/// <summary>
		/// The class of a species group, or null.
		/// </summary>
		public SpeciesClass ClassOf(SpeciesGroupCode species) => Classes.FirstOrDefault(c => c.Species.Contains(species));

		/// <summary>
		/// The project's species classes, added to it (pine, spruce, broadleaves, other) if it has none.
		/// </summary>
		public static SpeciesClassControlTable Of(IProject project)
		{
			var table = project.GetItem<SpeciesClassControlTable>();
			// The first call on a project without a table adds the defaults, and later calls
			// return that same instance.
			if (table == null)
				project.AddItem(table = new SpeciesClassControlTable
				{
					Classes =
					{
						new SpeciesClass { Name = "Pine", Color = "#C08020", Species = { SpeciesGroupCode.Pine } },
						new SpeciesClass { Name = "Spruce", Color = "#206020", Species = { SpeciesGroupCode.Spruce } },
						new SpeciesClass { Name = "Broadleaves", Color = "#80C040", Species = { SpeciesGroupCode.Birch, SpeciesGroupCode.Oak, SpeciesGroupCode.Beech, SpeciesGroupCode.OtherBroadleaf } },
						new SpeciesClass { Name = "Other", Color = "#808080", Species = { SpeciesGroupCode.Unknown } }
					}
				});
			return table;
		}
	}

	/// <summary>
	/// Edits the species classes: a name, the species groups (separated by commas) and a colour each.
	/// </summary>
	public class SpeciesClassEditorForm : GridDialog
	{
		private readonly Project _project;
		private readonly SpeciesClassControlTable _table;

		public SpeciesClassEditorForm(Project project, SpeciesClassControlTable table) : base("Species classes")
		{
			_project = project;
			_table = table;
			// The grid's trailing new row is skipped in Save through IsNewRow.
			Grid.AllowUserToAddRows = true;
			Grid.Columns.Add("Name", "Name");
			Grid.Columns.Add("Species", "Species groups");
			Grid.Columns.Add("Color", "Colour (#RRGGBB)");
			foreach (var c in table.Classes)
				Grid.Rows[Grid.Rows.Add(c.Name, string.Join(", ", c.Species), c.Color)].Cells[2].Style.BackColor = c.DrawingColor;
		}

		protected override bool Save(out string error)
		{
			// Rows go into a new list, so a failing row leaves the table as it was.
			var classes = new List<SpeciesClass>();
			foreach (DataGridViewRow row in Grid.Rows)
			{
				if (row.IsNewRow)
					continue;
				// An empty cell gives null, which the name and colour checks below reject.
				string name = (row.Cells[0].Value as string)?.Trim(), color = (row.Cells[2].Value as string)?.Trim();
				var c = new SpeciesClass { Name = name, Color = color };
				// RemoveEmptyEntries lets "Pine,,Spruce" or a trailing comma pass, but a blank
				// entry such as "Pine, ,Spruce" trims to "" and fails to parse.
				foreach (var s in ((row.Cells[1].Value as string) ?? "").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
				{
					// IsDefined rejects numeric text such as "99", which TryParse accepts without
					// a named code.
					if (!Enum.TryParse(s.Trim(), true, out SpeciesGroupCode code) || !Enum.IsDefined(typeof(SpeciesGroupCode), code))
						return fail(out error, $"Unknown species group '{s.Trim()}'.");
					// A code may be in only one class; checking c too catches a repeat within one
					// row, such as "Pine, pine".
					if (classes.Any(x => x.Species.Contains(code)) || c.Species.Contains(code))
						return fail(out error, $"{code} is in two classes.");
					c.Species.Add(code);
				}
				if (string.IsNullOrEmpty(name))
					return fail(out error, "Every class needs a name.");
				// Accepts "#80c040" but not "80C040" or "#FFF".
				if (color == null || !System.Text.RegularExpressions.Regex.IsMatch(color, "^#[0-9A-Fa-f]{6}$"))
					return fail(out error, $"The colour of {name} is not #RRGGBB.");
				classes.Add(c);
			}
			_table.Classes = classes;
			// The list is swapped as a whole, then the project is told that Classes changed.
			_project.NotifyChanged(_table, nameof(SpeciesClassControlTable.Classes));
			error = null;
			return true;
		}

		private static bool fail(out string error, string message)
		{
			error = message;
			return false;
		}
	}

	public class OpenSpeciesClassEditorCommand : CommandBase
	{
		private readonly Project _project;

		public OpenSpeciesClassEditorCommand(Project project) => _project = project;

		public override void Do()
		{
			// Of may add the default table to the project even if the dialog is then cancelled.
			using (var editor = new SpeciesClassEditorForm(_project, SpeciesClassControlTable.Of(_project)))
				editor.ShowDialog();
		}
	}
}
