/*
 * Two wizard pages gather input for a new project, and each writes it into the project when Save
 * is called. The forest page reads and checks the chosen file in IsValid and keeps the parsed data
 * in a field. Its Save then puts that data in place of any forest the project already has, so
 * IsValid must run before Save. The price-list page lists the start's default price lists, all
 * checked at first. Its Save adds the checked ones, and first removes the project's existing price
 * lists when the start asks it to overwrite them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Teldevex.Galrivik.BaseLayer.Projects;
using Teldevex.Galrivik.DomainLayer.Forest;
using Teldevex.Galrivik.DomainLayer.ValueModel;

namespace Teldevex.Galrivik.DomainLayer.ProjectHandling.ProjectWizard
{
	/// <summary>
	/// The import-forest step: reads a forest file (see ForestFileReader) into the project.
	/// </summary>
	public class ImportForestPage : ICustomPage
	{
		/// <summary>
		/// Tables the forest file must contain lines of. A null argument becomes an empty array, so
		/// the Except in IsValid needs no null check.
		/// </summary>
		private readonly string[] _requiredTables;
		private readonly bool _canBeEmpty;
		private readonly TextBox _fileBox = new TextBox { Dock = DockStyle.Top };
		/// <summary>
		/// Only IsValid sets this. It stays null until a file has been read, and while it is null
		/// Save leaves the project untouched.
		/// </summary>
		private ForestData _forest;

		public ImportForestPage(string[] requiredTables, bool canBeEmpty)
		{
			_requiredTables = requiredTables ?? new string[0];
			_canBeEmpty = canBeEmpty;
			// The filter uses OpenFileDialog's "description|pattern" pairs, separated by bars.
			Control = FilePanel("Forest file (treatment units and their trees):", "Forest files (*.txt)|*.txt|All files (*.*)|*.*", _fileBox);
		}

		/// <summary>
		/// A page's control choosing a file: the label, the file's box and a Browse button.
		/// </summary>
		internal static Panel FilePanel(string label, string filter, TextBox fileBox)
		{
			var browse = new Button { Text = "Browse...", Dock = DockStyle.Top };
			browse.Click += (s, e) =>
			{
				using (var dialog = new OpenFileDialog { Filter = filter })
					if (dialog.ShowDialog() == DialogResult.OK)
						fileBox.Text = dialog.FileName;
			};
			// Controls docked Top are laid out from the last one added, so the label ends up on
			// top, the file box below it and the Browse button last.
			var panel = new Panel();
			panel.Controls.Add(browse);
			panel.Controls.Add(fileBox);
			panel.Controls.Add(new Label { Text = label, Dock = DockStyle.Top });
			return panel;
		}

		public Control Control { get; }
		public string Subtitle => "Import forest";

		public string FileName
		{
			// Trimming makes a name of only spaces count as empty.
			get => _fileBox.Text.Trim();
			set => _fileBox.Text = value;
		}

		public bool IsValid(out string error)
		{
			// The parsed forest is cleared first, so an empty or failed pass leaves nothing for
			// Save to write.
			_forest = null;
			error = null;
			if (FileName.Length == 0)
			{
				// An empty name passes only when the page may be empty. _forest then stays null
				// and Save keeps the project's forest.
				if (!_canBeEmpty)
					error = "Choose a forest file.";
				return error == null;
			}
			try
			{
				_forest = ForestFileReader.Read(FileName);
			}
			catch (Exception e)
			{
				// Any exception from reading the file becomes the page's error text, and the page
				// fails.
				error = e.Message;
				return false;
			}
			// For example, required tables {"unit", "tree"} against file tables {"unit"} give
			// missing = ["tree"]. Except also drops duplicate names.
			var missing = _requiredTables.Except(_forest.Tables).ToList();
			if (missing.Count > 0)
				error = "The forest file has no lines of the table(s) " + string.Join(", ", missing) + ".";
			return error == null;
		}

		public void Save(IProject project)
		{
			if (_forest == null)
				return;
			// The project keeps a single ForestData, so an earlier one is removed before the new
			// one is added.
			var old = project.GetItem<ForestData>();
			if (old != null)
				project.RemoveItem(old);
			project.AddItem(_forest);
		}
	}

	/// <summary>
	/// The price-list step: the start's default price lists, the checked ones go into the project.
	/// </summary>
	public class PricelistPage : ICustomPage
	{
		private readonly CheckedListBox _list = new CheckedListBox { Dock = DockStyle.Fill, DisplayMember = "Name", CheckOnClick = true };
		private readonly bool _overwrite;

		public PricelistPage(IProjectStart start)
		{
			// The overwrite choice is read once, when the page is built.
			_overwrite = start.OverwritePricelists;
			foreach (var pricelist in start.GetDefaultPricelists())
				_list.Items.Add(pricelist, true);
			Control = new Panel();
			Control.Controls.Add(_list);
			Control.Controls.Add(new Label { Text = "Price lists for the project:", Dock = DockStyle.Top });
		}

		public Control Control { get; }
		public string Subtitle => "Price lists";

		public bool IsValid(out string error)
		{
			error = null;
			return true;
		}

		public void Save(IProject project)
		{
			// ToList copies the project's price lists before any removal, so RemoveItem does not
			// change the sequence being enumerated.
			if (_overwrite)
				foreach (var old in project.GetItems(typeof(Pricelist)).Cast<object>().ToList())
					project.RemoveItem(old);
			// Each checked item is cast back to Pricelist and added.
			foreach (Pricelist pricelist in _list.CheckedItems)
				project.AddItem(pricelist);
		}
	}
}
