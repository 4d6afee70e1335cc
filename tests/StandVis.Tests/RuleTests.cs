/*
 * Tests table, diagram, column storage and treatment rules without going through MainForm. Each
 * test builds a project named rules whose forest is replaced by JobTests.Forest, makes it the
 * active project, and points a TreatmentManager at unit U1. TableViewControl and DiagramControl
 * are then built directly on that manager. The helpers and the forest text come from JobTests
 * through using static. One test instead runs the whole program through its entry point.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Teldevex.Galrivik.ApplicationLayer.StandVis.Diagram;
using Teldevex.Galrivik.ApplicationLayer.StandVis.Table;
using Teldevex.Galrivik.BaseLayer;
using Teldevex.Galrivik.BaseLayer.ConfigurationHandling;
using Teldevex.Galrivik.BaseLayer.Services;
using Teldevex.Galrivik.DomainLayer.CommonForestModels;
using Teldevex.Galrivik.DomainLayer.Diagram;
using Teldevex.Galrivik.DomainLayer.Forest;
using Teldevex.Galrivik.DomainLayer.ProjectHandling;
using Teldevex.Galrivik.DomainLayer.StandVis.TreatmentHandling;
using Teldevex.Galrivik.DomainLayer.TreatmentModel;
using Teldevex.Galrivik.DomainLayer.ValueModel;
using Xunit;
using ZedGraph;
using static StandVis.Tests.JobTests;

namespace StandVis.Tests
{
	public class RuleTests : IDisposable
	{
		/// <summary>
		/// GetTempFileName creates an empty file. It serves as the column configuration store and
		/// Dispose deletes it.
		/// </summary>
		private readonly string _file = Path.GetTempFileName();
		private readonly Project _project;
		private readonly TreatmentManager _manager = new TreatmentManager();

		public RuleTests()
		{
			startServices();
			_project = Service<ProjectService>.Get().NewProject("rules");
			_project.RemoveItem(_project.GetItem<ForestData>());
			_project.AddItem(ForestFileReader.Read(new StringReader(JobTests.Forest)));
			Service<ProjectService>.Get().SetActiveProject(_project);
			// U1 starts at period 0 with 150 stems a hectare of pine and birch.
			_manager.SetTreatmentUnit(_project.GetItem<ForestData>().TreatmentUnits[0], _project);
		}

		public void Dispose() => File.Delete(_file);

		[Fact]
		public void MainShowsTheMainFormUntilItClosesAndThenSavesTheSettings()
		{
			// Subtracting a second means a configuration write stamped with a coarse timestamp
			// still counts as made after the start.
			var start = DateTime.UtcNow.AddSeconds(-1);
			EventHandler idle = null;
			// Closes the first visible MainForm once it shows, so the entry point call below can
			// return.
			idle = (s, e) =>
			{
				var form = Application.OpenForms.OfType<Teldevex.Galrivik.ApplicationLayer.StandVis.MainForm>().FirstOrDefault(f => f.Visible);
				if (form == null)
					return;
				Application.Idle -= idle;
				Assert.Equal("StandVis", form.Text);
				form.Close();
			};
			Application.Idle += idle;
			typeof(Teldevex.Galrivik.ApplicationLayer.StandVis.MainForm).Assembly.EntryPoint.Invoke(null, new object[] { new string[0] });
			Assert.True(File.GetLastWriteTimeUtc(Configuration.Instance.FilePath) >= start);
		}

		[Fact]
		public void StoredColumnsReadBackAndThoseThatNoLongerResolveAreSkipped()
		{
			var store = new Configuration(_file).GetStore("TableColumns");
			int count = 0;
			// Each SaveColumn writes its column under the current index and advances count: spruce
			// volume per species at 0, and volume at 1.
			column(typeof(StandData), "VolumePerSpecies", TreatmentUnitResultType.AFTER_TREATMENT, SpeciesGroupCode.Spruce).SaveColumn(store, ref count);
			column(typeof(StandData), "Volume", TreatmentUnitResultType.BEFORE_TREATMENT).SaveColumn(store, ref count);
			Assert.Equal("Stand.Volume per species AFTER_TREATMENT Spruce", ColumnHandler.Factory(store, 0).FullName);

			// A species left at an index by an earlier save is ignored by a column without species.
			store.SetString("ColumnSpecies1", "Pine");
			Assert.Null(ColumnHandler.Factory(store, 1).Species);
			// A value per species needs its species.
			store.SetString("ColumnSpecies0", "");
			Assert.Null(ColumnHandler.Factory(store, 0));
			// An unknown property, and then an unknown assembly, make Factory return null rather
			// than throw.
			store.SetString("ColumnProperty1", "Gone");
			Assert.Null(ColumnHandler.Factory(store, 1));
			store.SetString("ColumnAssembly1", "Teldevex.Galrivik.Gone, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null");
			Assert.Null(ColumnHandler.Factory(store, 1));
		}

		[Fact]
		public void ThinningsOfOnePeriodGetARowEachWithTheStandBeforeInTheFirst()
		{
			// Two thinnings of half in period 0 give two period columns, [0] and [1]. The 150
			// stems before treatment show only in the first. Then 75 are removed, and half of the
			// 75 left, 37.5, shows as 38.
			setColumns(column(typeof(StandData), "NoOfStems", TreatmentUnitResultType.BEFORE_TREATMENT), column(typeof(ThinningData), "RemovedStems", TreatmentUnitResultType.TREATMENT));
			using (var table = new TableViewControl(_manager))
			{
				_manager.Thin(0.5);
				_manager.Thin(0.5);
				var grid = find<DataGridView>(table);
				Assert.Equal(new[] { "Result type", "Variable", "Unit", "Period 0  [0] ", "Period 0  [1] " }, grid.Columns.Cast<DataGridViewColumn>().Select(c => c.HeaderText));
				Assert.Equal(new object[] { "Stand", "Stems BEFORE_TREATMENT", "st/ha", "150", "" }, grid.Rows[0].Cells.Cast<DataGridViewCell>().Select(c => c.Value));
				Assert.Equal(new object[] { "Thinning", "Removed stems", "st/ha", "75", "38" }, grid.Rows[1].Cells.Cast<DataGridViewCell>().Select(c => c.Value));
			}
		}

		[Fact]
		public void ATerminalValueColumnGetsNoRowAndTheRowsAfterItKeepTheirLabels()
		{
			// The TerminalValue column sits between the two stand columns.
			setColumns(column(typeof(StandData), "NoOfStems", TreatmentUnitResultType.BEFORE_TREATMENT), column(typeof(ValueData), "TerminalValue", TreatmentUnitResultType.BEFORE_TREATMENT),
				column(typeof(StandData), "Volume", TreatmentUnitResultType.BEFORE_TREATMENT));
			using (var table = new TableViewControl(_manager))
				Assert.Equal(new object[] { "Stems BEFORE_TREATMENT", "st/ha", "Volume BEFORE_TREATMENT", "m³/ha" },
					find<DataGridView>(table).Rows.Cast<DataGridViewRow>().SelectMany(r => new[] { r.Cells[1].Value, r.Cells[2].Value }));
		}

		[Fact]
		public void AClosedTableIsLeftOutOfTheNextActiveProject()
		{
			// There is no assertion: the test passes if setting another active project after the
			// table is disposed throws nothing.
			new TableViewControl(_manager).Dispose();
			Service<ProjectService>.Get().SetActiveProject(Service<ProjectService>.Get().NewProject("next"));
		}

		[Fact]
		public void SpeciesClassRowsAreEmptyWhereTheirPhaseHasNoStand()
		{
			// The removed stems column makes each thinning add a period column to the table.
			setColumns(column(typeof(SpeciesClassData), "Volume", TreatmentUnitResultType.AFTER_TREATMENT), column(typeof(SpeciesClassData), "Volume", TreatmentUnitResultType.BEFORE_TREATMENT),
				column(typeof(ThinningData), "RemovedStems", TreatmentUnitResultType.TREATMENT));
			using (var table = new TableViewControl(_manager))
			{
				IEnumerable<object> periods(string variable) => find<DataGridView>(table).Rows.Cast<DataGridViewRow>()
					.Single(r => (string)r.Cells[1].Value == variable).Cells.Cast<DataGridViewCell>().Skip(3).Select(c => c.Value);
				// No thinning: no stand after treatment.
				Assert.Equal(new object[] { "" }, periods("Pine Volume AFTER_TREATMENT"));

				// Two thinnings: the stand before only in the first one's column.
				_manager.Thin(0.5);
				_manager.Thin(0.5);
				// 31.416 is PineVolume at three decimals, and the second thinning's column stays
				// empty.
				Assert.Equal(new object[] { "31.416", "" }, periods("Pine Volume BEFORE_TREATMENT"));
			}
		}

		[Fact]
		public void AClassDiagramRefusesAColumnOtherThanVolumeAndStemsAndADefinitionFileItsUnknownVariables()
		{
			// A class diagram line, then its column line. The MeanHeight column makes
			// DiagramControl's constructor throw.
			var heights = DiagramManager.Read(new StringReader("classdiagram;Heights;Heights;H28;cm;m;Diameter;10;5\ncolumn;StandData;MeanHeight;BEFORE_TREATMENT;"))[0];
			var error = Assert.Throws<GalrivikConfigurationErrorException>(() => new DiagramControl(_project, _manager, heights));
			Assert.Equal("The column cannot be used in a classdiagram", error.Message);

			var file = Assert.Throws<InvalidDataException>(() => DiagramManager.Read(new StringReader("diagram;V;V;V3DB;Period;m³\ncolumn;StandData;Gone;BEFORE_TREATMENT;")));
			Assert.Equal("Line 2: no result variable StandData.Gone.", file.Message);
		}

		[Fact]
		public void ADiagramMadeBeforeAUnitIsChosenShowsTheUnitChosenThen()
		{
			// The manager has no unit while the control is built. Setting one afterwards must plot
			// period 0's stand volume as the first point.
			var volume = DiagramManager.Read(new StringReader("diagram;Volume;Volume;V3DB;Period;m³\ncolumn;StandData;Volume;BEFORE_TREATMENT;"))[0];
			var manager = new TreatmentManager();
			using (var diagram = new DiagramControl(_project, manager, volume))
			{
				manager.SetTreatmentUnit(_project.GetItem<ForestData>().TreatmentUnits[0], _project);
				Assert.Equal(((StandData)manager.TreatmentUnit.Results[0].Before(typeof(StandData))[0]).Volume, find<ZedGraphControl>(diagram).GraphPane.CurveList.Single().Points[0].Y);
			}
		}

		/// <summary>
		/// A result type that exists only for this test, so that a float property can be plotted.
		/// </summary>
		[TreatmentUnitResult(Description = "Growth")]
		public class GrowthData
		{
			public float Rate { get; set; }
		}

		[Fact]
		public void APeriodDiagramOfAFloatVariableShowsItsValues()
		{
			var rates = new DiagramDefinition(false) { Name = "Rate", Header = "Rate", ChartType = ChartType.V3DB };
			rates.YAxisColumns.Add(new Column(typeof(GrowthData).GetProperty("Rate"), null, TreatmentUnitResultType.BEFORE_TREATMENT, false));
			using (var diagram = new DiagramControl(_project, _manager, rates))
			{
				// Builds a period 0 result holding the growth data. The test then raises
				// TreatmentUnitChanged through the delegate stored in its field.
				var result = new Result(_manager.TreatmentUnit, 0);
				result.Set(TreatmentUnitResultType.BEFORE_TREATMENT, new GrowthData { Rate = 1.5f });
				((Delegate)typeof(TreatmentManager).GetField("TreatmentUnitChanged", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(_manager))
					.DynamicInvoke(_manager, new TreatmentManager.TreatmentUnitEventArgs(_manager.TreatmentUnit, new List<Result> { result }));
				// 1.5f converts to exactly 1.5 as a double.
				Assert.Equal(1.5, find<ZedGraphControl>(diagram).GraphPane.CurveList.Single().Points[0].Y);
			}
		}

		[Fact]
		public void BackWithoutStepsDoesNothingAndAProgramSkipsThinningsOfPassedPeriods()
		{
			// At period 0, with no steps taken, Back returns false.
			Assert.False(_manager.Back());
			_manager.NextPeriod();
			_manager.NextPeriod();

			// The unit is at period 2, so the thinning for period 1 has passed and is skipped. The
			// program steps to period 3 and removes 20 % there.
			_manager.ApplyTreatmentProgram(new[] { new TreatmentData { Period = 1, Share = 0.5 }, new TreatmentData { Period = 3, Share = 0.2 } });

			var unit = _manager.TreatmentUnit;
			Assert.Equal(3, unit.CurrentPeriod);
			// Four results, for periods 0 to 3, with a thinning only in the last.
			Assert.Equal(new[] { 0, 0, 0, 1 }, unit.Results.Select(r => r.Treatment(typeof(ThinningData)).Length));
			// (100 + 50) × 0.8 = 120 stems, compared to 6 decimals.
			Assert.Equal(120, unit.Trees.Sum(t => t.Stems), 6);
		}
	}
}
