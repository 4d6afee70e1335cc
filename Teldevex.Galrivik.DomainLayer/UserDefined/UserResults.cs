/*
 * Stores up to three numeric results per treatment unit, with a description of each, as one
 * project item, and lets a grid dialog edit them. The dialog fills its grid from the active
 * project's UserResultDefinition and ForestData when it is constructed. Save reads the whole grid
 * back, stops at the first cell that does not parse, and otherwise swaps the old definition item
 * for a new one. All three values are reached by reflection through UserResultData.Results, so the
 * grid columns, the Parameters list and the data properties share one index.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml.Serialization;
using Teldevex.Galrivik.BaseLayer.Services;
using Teldevex.Galrivik.BaseLayer.Projects;
using Teldevex.Galrivik.DomainLayer.Forest;
using Teldevex.Galrivik.DomainLayer.ProjectHandling;
using Teldevex.Galrivik.DomainLayer.ProjectHandling.UI;

namespace Teldevex.Galrivik.DomainLayer.UserDefined
{
	public class UserResultParameter
	{
		[XmlAttribute] public string Description { get; set; }
	}

	/// <summary>
	/// A treatment unit's user-defined results, UserResult1 to UserResult3.
	/// </summary>
	public class UserResultData
	{
		[XmlAttribute] public string TreatmentUnitId { get; set; }
		[XmlAttribute] public double UserResult1 { get; set; }
		[XmlAttribute] public double UserResult2 { get; set; }
		[XmlAttribute] public double UserResult3 { get; set; }

		/// <summary>
		/// Holds the properties UserResult1, UserResult2 and UserResult3 in that order; entry i
		/// matches grid column i + 1 and Parameters[i].
		/// </summary>
		public static readonly PropertyInfo[] Results = Enumerable.Range(1, 3).Select(i => typeof(UserResultData).GetProperty("UserResult" + i)).ToArray();

		/// <summary>
		/// The number of a UserResultN property (1 to 3).
		/// </summary>
		public static int PropertyIndex(PropertyInfo property) => System.Array.IndexOf(Results, property) + 1;
	}

	/// <summary>
	/// The project's user-defined results: what each of the three means, and their values per unit.
	/// </summary>
	public class UserResultDefinition
	{
		public List<UserResultParameter> Parameters { get; set; } = new List<UserResultParameter>();
		public List<UserResultData> Data { get; set; } = new List<UserResultData>();

		/// <summary>
		/// An index outside Parameters throws, as List's indexer does; the dialog reads
		/// descriptions with ElementAtOrDefault instead.
		/// </summary>
		public UserResultParameter this[int index] => Parameters[index];
	}
}

namespace Teldevex.Galrivik.DomainLayer.UserDefined.UI
{
	/// <summary>
	/// Shows and edits the active project's user-defined results: the first row holds their
	/// descriptions, the others a value of each for every treatment unit.
	/// </summary>
	public class UserResultDialog : GridDialog
	{
		private const string DescriptionRow = "(description)";
		/// <summary>
		/// Read once, when the dialog is made. With no active project, or one that is not a
		/// Project, this is null: the grid then has only the description row, and Save writes
		/// nothing.
		/// </summary>
		private readonly Project _project = Service<IProjectService>.Get().ActiveProject as Project;

		public UserResultDialog() : base("User-defined results")
		{
			var definition = _project?.GetItem<UserResultDefinition>();
			Grid.Columns.Add(new DataGridViewTextBoxColumn { HeaderText = "Treatment unit", ReadOnly = true });
			for (int i = 0; i < UserResultData.Results.Length; i++)
				Grid.Columns.Add("r" + i, "User result " + (i + 1));
			// The first row has the DescriptionRow marker in the unit column, then each
			// parameter's description, or null where the definition or that parameter is missing.
			Grid.Rows.Add(new object[] { DescriptionRow }.Concat(UserResultData.Results.Select((p, i) => definition?.Parameters.ElementAtOrDefault(i)?.Description)).ToArray());
			foreach (var unit in _project?.GetItem<ForestData>()?.TreatmentUnits ?? new List<TreatmentUnit>())
			{
				// A unit without saved data shows 0 for all three results; if several entries
				// share its id, the first one is shown.
				var data = definition?.Data.FirstOrDefault(d => d.TreatmentUnitId == unit.Id);
				Grid.Rows.Add(new object[] { unit.Id }.Concat(UserResultData.Results.Select(p => (object)(data == null ? 0 : (double)p.GetValue(data)))).ToArray());
			}
		}

		protected override bool Save(out string error)
		{
			error = null;
			if (_project == null)
				return true;
			var definition = new UserResultDefinition();
			// Row 0 is the description row, so the unit rows start at index 1.
			var rows = Grid.Rows.Cast<DataGridViewRow>().ToList();
			for (int i = 0; i < UserResultData.Results.Length; i++)
				definition.Parameters.Add(new UserResultParameter { Description = rows[0].Cells[i + 1].Value?.ToString() });
			foreach (var row in rows.Skip(1))
			{
				var data = new UserResultData { TreatmentUnitId = (string)row.Cells[0].Value };
				for (int i = 0; i < UserResultData.Results.Length; i++)
				{
					// An empty cell counts as 0; double.TryParse uses the current culture, so
					// whether "1.5" or "1,5" is accepted depends on it.
					if (!double.TryParse(row.Cells[i + 1].Value?.ToString() ?? "0", out double value))
					{
						// The first bad cell ends Save before the project is touched, so nothing
						// is written.
						error = $"'{row.Cells[i + 1].Value}' of {data.TreatmentUnitId} is not a number.";
						return false;
					}
					UserResultData.Results[i].SetValue(data, value);
				}
				definition.Data.Add(data);
			}
			// The new definition is built from the grid alone, so values for units not shown in it
			// are dropped when the old item is removed.
			var old = _project.GetItem<UserResultDefinition>();
			if (old != null)
				_project.RemoveItem(old);
			_project.AddItem(definition);
			return true;
		}
	}
}
