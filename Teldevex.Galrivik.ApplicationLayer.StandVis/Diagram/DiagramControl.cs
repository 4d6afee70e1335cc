/*
 * Draws a ZedGraph chart of treatment-unit results as described by an IDiagram. It redraws when
 * the treatment manager switches unit, when the project's default species-class table is replaced,
 * when the period moves or when another chart type is picked. CreateDiagram prepares the pane
 * through GetPane and sets the axes and header. GenerateDiagram then turns each y column into
 * point lists, either one value per result entry or tree sums per size class, and passes them to
 * AddPaneItem. The context-menu handlers share _copySeries and _onlyCopiedSeries, which keep saved
 * curves ahead of the live curve at the end of the curve list. Dispose removes the constructor's
 * event subscriptions.
 */
using System;
using System.Windows.Forms;
using ZedGraph;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;
using System.Drawing;
using Teldevex.Galrivik.BaseLayer;
using Teldevex.Galrivik.ApplicationLayer.StandVis.Properties;
using Teldevex.Galrivik.DomainLayer;
using Teldevex.Galrivik.DomainLayer.ProjectHandling;
using Teldevex.Galrivik.DomainLayer.Diagram;
using Teldevex.Galrivik.DomainLayer.Forest;
using Teldevex.Galrivik.DomainLayer.Forest.SpeciesClass;
using System.Reflection;
using System.Collections;
using Teldevex.Galrivik.DomainLayer.CommonForestModels;
using Teldevex.Galrivik.BaseLayer.Reflection;
using System.Windows.Forms.VisualStyles;
using System.Drawing.Drawing2D;
using Teldevex.Galrivik.DomainLayer.Localizations;
using System.ComponentModel;
using Teldevex.Galrivik.BaseLayer.Localizations;
using Teldevex.Galrivik.DomainLayer.StandVis.TreatmentHandling;
using Teldevex.Galrivik.DomainLayer.Diagram.UI;
using Teldevex.Galrivik.DomainLayer.ResultHandling;
using Teldevex.Galrivik.ApplicationLayer.Common;
using Microsoft.Win32;
using MultiLang;

namespace Teldevex.Galrivik.ApplicationLayer.StandVis.Diagram
{
    public class DiagramControl : UserControl, IDisposable
    {
        Project _project = null;
        /// <summary>
        /// Default species-class table of the project's prediction-unit category, kept so
        /// _project_PropertyChanged can tell when it has been replaced; GenerateDiagram fetches the
        /// table again instead of reading this field.
        /// </summary>
        SpeciesClassControlTable _speciesClassControlTable = null;
        TreatmentManager _treatmentManager = null;
        IDiagram _diagram = null;
        /// <summary>
        /// Results of the current treatment unit, one entry per x position in period diagrams;
        /// while null, GenerateDiagram adds no curves.
        /// </summary>
        List<Result> _results = null;
        /// <summary>
        /// Period shown by class diagrams; MovePrev and MoveNext keep it between 0 and the unit's
        /// current period.
        /// </summary>
        int _currentPeriod;
        /// <summary>
        /// When true, GetPane removes only the last, live curve before a redraw, so saved series
        /// stay on the pane; set by itmCopySeries_Click and cleared by itmClearSeries_Click.
        /// </summary>
        bool _copySeries = false;
        /// <summary>
        /// When true, the live curve has been taken off the pane and only saved series are shown;
        /// CreateDiagram then stops after its display settings, and GetPane leaves the curve list
        /// alone.
        /// </summary>
        bool _onlyCopiedSeries = false;
        /// <summary>
        /// Palette indexed by series position: the column index for single-series columns, the
        /// group index for species groups, and the current curve count when a series is saved.
        /// </summary>
        List<ColorsAndSymbols> _colorsAndSymbols = null;
        /// <summary>
        /// Chart-type items rebuilt each time the context menu opens; onChartTypeMenuItemClick
        /// walks them to uncheck all but the clicked one.
        /// </summary>
        ToolStripMenuItem[] _chartTypeMenuItems;
        bool _excelInstalled;
        IContainer components = null;
        ZedGraphControl zedGraphControl1;
        ContextMenuStrip contextMenuStrip1;
        ToolStripMenuItem openInExcelToolStripMenuItem;

        /// <summary>
        /// Builds the child controls, loads the default palette and hides the Excel item when Excel
        /// cannot be found; this form leaves project, manager and diagram null.
        /// </summary>
        public DiagramControl()
        {
            InitializeComponent();
            _colorsAndSymbols = ColorsAndSymbols.SetupColorsAndSymbols();
            initExcelContextMenu();
        }

        /// <summary>
        /// Reads the default species-class table, subscribes to unit and project changes and then
        /// draws once, so the chart is complete before the control is shown.
        /// </summary>
        public DiagramControl(Project project, TreatmentManager treatmentManager, IDiagram diagram) : this()
        {
            _project = project;
            ControlCategory controlCategory = ControlCategory.GetDefault(_project, BaseLayer.ConfigurationHandling.ControlCategoryType.PredictionUnit);
            _speciesClassControlTable = (SpeciesClassControlTable)controlCategory.GetControlTable(typeof(SpeciesClassControlTable), true);
            _treatmentManager = treatmentManager;
            _diagram = diagram;
            // A manager with no treatment unit starts at period 0.
            _currentPeriod = _treatmentManager.TreatmentUnit == null ? 0 : _treatmentManager.TreatmentUnit.CurrentPeriod;
            // Results are fetched only when both a unit and a project exist; otherwise _results
            // stays null and the first drawing has axes and header but no curves.
            if (_treatmentManager.TreatmentUnit != null && _project != null)
                _results = _treatmentManager.TreatmentUnit.CopyResults(_treatmentManager.GetExpectedResultTypes(false));
            _treatmentManager.TreatmentUnitChanged += new EventHandler<TreatmentManager.TreatmentUnitEventArgs>(_treatmentManager_TreatmentUnitChanged);
            _project.PropertyChanged += new PropertyChangedEventHandler(_project_PropertyChanged);
            CreateDiagram();
            // Both flags are already false for a new instance; setting them here keeps the state
            // of a fresh control with no saved series explicit.
            _copySeries = false;
            _onlyCopiedSeries = false;
        }

        /// <summary>
        /// Takes the period and results from the event, so a class diagram jumps to the new unit's
        /// current period and a period diagram to its results.
        /// </summary>
        void _treatmentManager_TreatmentUnitChanged(object sender, TreatmentManager.TreatmentUnitEventArgs e)
        {
            _currentPeriod = e.TreatmentUnit.CurrentPeriod;
            _results = e.Results;
            CreateDiagram();
        }

        /// <summary>
        /// Fetches the default table on every project property change, but redraws only when the
        /// sender is a ControlCategory and the returned table differs from the stored one by !=.
        /// </summary>
        void _project_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            SpeciesClassControlTable table = (SpeciesClassControlTable)ControlCategory.GetDefault(_project, BaseLayer.ConfigurationHandling.ControlCategoryType.PredictionUnit).GetControlTable(typeof(SpeciesClassControlTable), true);
            if (sender is ControlCategory && table != _speciesClassControlTable)
            {
                _speciesClassControlTable = table;
                CreateDiagram();
            }
        }

        /// <summary>
        /// Forwards to Component.Dispose(), which calls Dispose(true) below.
        /// </summary>
        void IDisposable.Dispose()
        {
            this.Dispose();
        }

        private void DiagramControl_Load(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Resets display settings and rebuilds the whole chart for the current unit, period and
        /// diagram settings.
        /// </summary>
        private void CreateDiagram()
        {
            // Symbol.Default and Axis.Default are ZedGraph-wide defaults, so these values also
            // apply to any pane or curve created later elsewhere in the process.
            Symbol.Default.Size = 5;
            Symbol.Default.Type = SymbolType.Square;
            Axis.Default.TitleFontBold = false;
            zedGraphControl1.IsShowPointValues = true;
            zedGraphControl1.PointValueFormat = "0.000";
            zedGraphControl1.PointDateFormat = "d";
            zedGraphControl1.Show();
            // With only saved series on screen the pane is left untouched, so a unit change or a
            // project change does not bring the live curve back.
            if (_onlyCopiedSeries)
                return;
            // Order matters: GetPane removes old curves first, the axes are set before curves are
            // added, and AxisChange runs last so the scales fit the new points.
            GraphPane p = GetPane();
            GenerateXAxis(p);
            GenerateYAxis(p);
            GenerateHeader(p);
            GenerateDiagram(p);
            zedGraphControl1.AxisChange();
            // The pane's AxisChange runs again with a Graphics from this control, so the scale is
            // measured with the control's own font metrics; the Graphics is disposed right after.
            Graphics g = this.CreateGraphics();
            p.AxisChange(g);
            g.Dispose();
            zedGraphControl1.Refresh();
        }

        /// <summary>
        /// Only class diagrams show a single period, so only they get it in the title; for example
        /// header "Stems" at period 3 becomes "Stems, period 3".
        /// </summary>
        private void GenerateHeader(GraphPane pane)
        {
            if (_diagram.SupportsClasses())
            {
                pane.Title.Text = _diagram.Header + ", period " + _currentPeriod.ToString();
            } 
            else 
            {
                pane.Title.Text = _diagram.Header;
            }
            pane.Title.FontSpec.IsBold = false;
        }
			
        /// <summary>
        /// Returns the control's pane, creating one if it has none. Normally all curves are
        /// removed. With saving on, only the last (live) curve is removed. When only saved series
        /// are shown nothing is removed, because the live curve is already gone.
        /// </summary>
        private GraphPane GetPane()
        {
            GraphPane pane;
            if (zedGraphControl1.GraphPane == null) 
            {
                pane = new GraphPane();
                zedGraphControl1.GraphPane = pane;
            }
            else 
            {
                pane = zedGraphControl1.GraphPane;
                if(_copySeries)
                {
                    if (!_onlyCopiedSeries)
                        pane.CurveList.RemoveAt(pane.CurveList.Count - 1);
                } 
                else 
                {
                    pane.CurveList.Clear();
                }
            }
            return pane;
        }

        /// <summary>
        /// Sets the x axis: a text axis of size classes for class diagrams, a numeric axis of
        /// periods otherwise; label and grid settings are shared by both.
        /// </summary>
        private void GenerateXAxis(GraphPane pane) 
        {
            // Bar charts (H28, S2) start at -1, leaving room left of the bar drawn at x = 0; the
            // line charts start at 0.
            if (_diagram.ChartType == ChartType.H28 || _diagram.ChartType == ChartType.S2)
                pane.XAxis.Scale.Min = -1;
            else
                pane.XAxis.Scale.Min = 0;
            if (_diagram.SupportsClasses())
            {
                // Zero class count or width falls back to 10, the same defaults
                // generateClassContent uses, so labels and bins line up.
                int nClasses;
                if (_diagram.Classes == 0)
                    nClasses = 10;
                else
                    nClasses = _diagram.Classes;
                int classWidth;
                if (_diagram.ClassWidth == 0)
                    classWidth = 10;
                else
                    classWidth = _diagram.ClassWidth;
                // Each label is a class's lower bound followed by a dash; for example 5 classes of
                // width 20 give 0-, 20-, 40-, 60-, 80-.
                string[] classes = new String[nClasses];
                for (int i = 0; i < classes.Length; i++)
                    classes[i] = Convert.ToString(i * classWidth) + "-";
                // Tics go between the labels, so each label sits under its own class; the axis
                // becomes a text axis with one step per class.
                pane.XAxis.MajorTic.IsBetweenLabels = true;
                pane.XAxis.Scale.TextLabels = classes;
                pane.XAxis.Type = AxisType.Text;
                
                pane.XAxis.MajorTic.IsInside = false;
                pane.XAxis.Scale.FontSpec.Size = 8;
                pane.YAxis.Scale.FontSpec.Size = 9;
                pane.XAxis.Scale.FormatAuto = false;
                pane.XAxis.Scale.MajorStep = 1;
                pane.XAxis.MinorTic.Size = 0;
            }
            else 
            {
                // Period diagrams span 0 to the unit's planning horizon, or 20 when there is no
                // unit, with one major step per period; MaxAuto is turned off so ZedGraph keeps
                // that end.
                pane.XAxis.Scale.Max = _treatmentManager.TreatmentUnit == null ? 20 : _treatmentManager.TreatmentUnit.PlanningHorizon;
                pane.XAxis.Scale.MajorStep = 1;
                pane.XAxis.Scale.MaxAuto = false;
            }
            pane.XAxis.Title.Text = _diagram.XAxisLabel;
            pane.XAxis.Title.FontSpec.IsBold = false;
            pane.XAxis.MajorGrid.IsVisible = true;
            pane.XAxis.MinorGrid.IsVisible = false;
        }
			
        /// <summary>
        /// Y starts at 0 and its upper end is left to automatic scaling, so the axis grows with the
        /// largest plotted value.
        /// </summary>
        private void GenerateYAxis(GraphPane pane) 
        {
            pane.YAxis.Scale.Min = 0;
            pane.YAxis.Scale.MaxAuto = true;
            pane.YAxis.Title.Text = _diagram.YAxisLabel;
            pane.YAxis.Title.FontSpec.IsBold = false;
            pane.YAxis.MajorGrid.IsVisible = true;
            pane.YAxis.MinorGrid.IsVisible = false;
        }

        /// <summary>
        /// Turns each y column into one or more curves. The property type and declaring type decide
        /// whether a column can be plotted, and the species selection decides how many series it
        /// becomes. Each series is filled by generatePeriodContent or generateClassContent and
        /// added by AddPaneItem, and the bar layout is set once at the end.
        /// </summary>
        private void GenerateDiagram(GraphPane pane)
        {
            TreatmentUnit t = _treatmentManager.TreatmentUnit;
            // Without a unit or results no curves are added, and the axes and header set by the
            // caller remain.
            if (t == null || _results == null)
                return;
            // Class diagrams on species-level result data are split into one series per
            // user-defined species group; only the first y column's table is checked.
            bool isSpeciesGroupData = _diagram.SupportsClasses() && _diagram.YAxisColumns[0].TableName == "RESULT_SPECIESDATA";
            SpeciesClassControlTable speciesClassControlTable = (SpeciesClassControlTable)ControlCategory.GetDefault(_project, BaseLayer.ConfigurationHandling.ControlCategoryType.PredictionUnit).GetControlTable(typeof(SpeciesClassControlTable), true);
            // Marks period line charts (V3D, V3DB) where before- and after-treatment values of one
            // property are merged into a single curve with two points per period.
            bool volumeOrHa = !_diagram.SupportsClasses() && (_diagram.ChartType == ChartType.V3D || _diagram.ChartType == ChartType.V3DB);
            // Properties already drawn in merged before/after form; a later column with the same
            // property, such as its after-treatment twin, is skipped.
            List<PropertyInfo> addNonePeriodicContent = new List<PropertyInfo>();
            // With several columns, species-group labels are prefixed by the column name so groups
            // from different columns can be told apart.
            bool isResultTypeColumns = _diagram.YAxisColumns.Count > 1;
            for (int c = 0; c < _diagram.YAxisColumns.Count; c++)
            {
                Column yAxisColumn = _diagram.YAxisColumns[c];
                // Class diagrams read only the first y column and map it to a per-period tree
                // array: Volume to VolumeArray, NoOfStems to StemsArray. Any other property throws
                // a configuration error, and every loop pass plots this same mapped column.
                if (_diagram.SupportsClasses()) // Handle classdiagram
                {
                    Column column = _diagram.YAxisColumns[0];
                    if (column.Property.Name == "Volume")
                        yAxisColumn = new Column(typeof(Tree).GetProperty("VolumeArray"), null, TreatmentUnitResultType.Tree, false);
                    else if (column.Property.Name == "NoOfStems")
                        yAxisColumn = new Column(typeof(Tree).GetProperty("StemsArray"), null, TreatmentUnitResultType.Tree, false);
                    else
                        throw new GalrivikConfigurationErrorException(LocalizationHelper.ml_string(103, "The column cannot be used in a classdiagram"));
                }
                PropertyInfo piY = yAxisColumn.Property;
                Type propertyTypeY = HGeneric.ConvertNullableToUnderlyingType(piY.PropertyType);
                // Any other type returns from the whole method, so later columns are not drawn and
                // SetPaneItemType is not reached either.
                if (propertyTypeY != typeof(Double) &&
                    propertyTypeY != typeof(SpeciesCollection) &&
                    propertyTypeY != typeof(Double[]) &&
                    propertyTypeY != typeof(ReadOnlyCollection<double>) &&
                    propertyTypeY != typeof(float) &&
                    propertyTypeY != typeof(float[]) &&
                    propertyTypeY != typeof(ReadOnlyCollection<float>))
                        return;
                // Period diagrams plot only properties whose declaring type carries
                // TreatmentUnitResultAttribute; class diagrams pass regardless, since they read
                // Tree arrays.
                if (Attribute.GetCustomAttribute(piY.DeclaringType, typeof(TreatmentUnitResultAttribute)) != null || _diagram.SupportsClasses())
                {
                    if (volumeOrHa && (yAxisColumn.TreatmentUnitResultType == TreatmentUnitResultType.BEFORE_TREATMENT ||
                                       yAxisColumn.TreatmentUnitResultType == TreatmentUnitResultType.AFTER_TREATMENT))
                    {
                        if (addNonePeriodicContent.Contains(piY))
                            continue;
                        else
                            addNonePeriodicContent.Add(piY);
                    }

                    int[][] speciesGroups;
                    string[] speciesNames;
                    ColorsAndSymbols[] speciesColors;

                    // Per-group series: each group gets the species indices whose Groups entry
                    // equals the group number. For example Groups = {0, 1, 0} gives group 0 the
                    // species {0, 2} and group 1 the species {1}.
                    if (isSpeciesGroupData || yAxisColumn.UseUserDefinedSpeciesGroups)
                    {
                        speciesGroups = new int[speciesClassControlTable.NumGroups][];
                        speciesNames = new string[speciesClassControlTable.NumGroups];
                        speciesColors = new ColorsAndSymbols[speciesClassControlTable.NumGroups];

                        for (int i = 0; i < speciesClassControlTable.NumGroups; i++)
                        {
                            List<int> speciesInGroup = new List<int>();
                            for (int s = 0; s < speciesClassControlTable.Groups.Length; s++)
                            {
                                if (speciesClassControlTable.Groups[s] == i)
                                    speciesInGroup.Add(s);
                            }
                            speciesGroups[i] = speciesInGroup.ToArray();
                            speciesNames[i] = (isResultTypeColumns ? yAxisColumn.FriendlyNameWithoutResultType + " " : "") + speciesClassControlTable.Names[i];
                            // Cloned so that setting the group's colour does not alter the shared
                            // palette entry.
                            speciesColors[i] = _colorsAndSymbols[i].Clone();
                            speciesColors[i].Color = speciesClassControlTable.Colors[i];
                        }
                    }
                    else if(!yAxisColumn.Species.HasValue)
                    {
                        speciesGroups = new int[1][];
                        speciesNames = new string[] { _diagram.SupportsClasses() && yAxisColumn.FriendlyName.IndexOf("Array") > 0 ? yAxisColumn.FriendlyName.Replace("Array", "") : yAxisColumn.FriendlyNameWithoutResultType };
                        speciesColors = new ColorsAndSymbols[] { _colorsAndSymbols[c].Clone() };
                    }
                    else
                    {
                        speciesGroups = new int[1][];
                        speciesNames = new string[] { yAxisColumn.FriendlyNameWithoutResultType };
                        speciesColors = new ColorsAndSymbols[] { _colorsAndSymbols[c].Clone() };
                        speciesGroups[0] = new int[] { (int)yAxisColumn.Species.Value };
                    }

                    for (int i = 0; i < speciesGroups.Length; i++)
                    {
                        PointPairList list = new PointPairList();
                        double?[] points = null;
                        double?[] pointsVolSpec = null;
                        if (!_diagram.SupportsClasses())
                        {
                            // Merged before/after: points holds the before-treatment values and
                            // pointsVolSpec the after-treatment values, each summed over the group
                            // for every result entry.
                            if (volumeOrHa && (yAxisColumn.TreatmentUnitResultType == TreatmentUnitResultType.BEFORE_TREATMENT ||
                                               yAxisColumn.TreatmentUnitResultType == TreatmentUnitResultType.AFTER_TREATMENT))
                            {
                                // Handle volume species data or Ha HarvestMethod
                                Column column = new Column(yAxisColumn, TreatmentUnitResultType.BEFORE_TREATMENT);
                                points = generatePeriodContent(t, column, piY, speciesGroups, i);
                                Column column2 = new Column(yAxisColumn, TreatmentUnitResultType.AFTER_TREATMENT);
                                pointsVolSpec = generatePeriodContent(t, column2, piY, speciesGroups, i);
                            } 
                            else
                            {
                                points = generatePeriodContent(t, yAxisColumn, piY, speciesGroups, i); // Handle none class diagrams
                            }
                        }
                        else // Handle class diagrams
                        {
                            // When splitting by group, class content is limited to that group's
                            // species; null means all trees are counted.
                            List<SpeciesGroupCode> species = isSpeciesGroupData ? speciesGroups[i].Select(sp => (SpeciesGroupCode)sp).ToList() : null;                      
                            points = generateClassContent(t, yAxisColumn, piY, _diagram.XAxisType, species);
                        }
                        // Groups without a single tree in any class are left out of the chart and
                        // the legend.
                        if (isSpeciesGroupData && points.All(v => !v.HasValue))
                            continue;
                        // Result index p becomes x = p, and missing values are plotted as 0. With
                        // merged data a second point with the after value follows at the same x;
                        // for example before 120 and after 80 at p = 5 add (5,120) then (5,80).
                        for (int p = 0; p < points.Length; p++) 
                        {
                            list.Add(p, points[p].HasValue ? points[p].Value : 0);
                            if (pointsVolSpec != null && pointsVolSpec[p].HasValue) 
                                list.Add(p, pointsVolSpec[p].Value);
                        }
                        // Custom fill is turned off for user-defined group columns, so their bars
                        // keep the fill AddBar gives them.
                        AddPaneItem(pane, _diagram.ChartType, speciesNames[i], list, speciesColors[i],  !yAxisColumn.UseUserDefinedSpeciesGroups);
                    }
                } 
            }
            SetPaneItemType(pane, _diagram.ChartType);
        }

        /// <summary>
        /// Returns one value per entry of _results, read from that entry's before, after or
        /// treatment list for the property's declaring type and summed over every non-null object.
        /// An entry stays null only when nothing was found; with a non-empty group, any object
        /// makes it at least 0.
        /// </summary>
        private double?[] generatePeriodContent(TreatmentUnit t, Column yAxisColumn, PropertyInfo piY, int[][] speciesGroups, int i)
        {
            double?[] ret = new double?[_results.Count];
            for (int y = 0; y < _results.Count; y++)
            {
                IList data;
                if (yAxisColumn.TreatmentUnitResultType == TreatmentUnitResultType.BEFORE_TREATMENT)
                    data = _results[y].Before(piY.DeclaringType);
                else if (yAxisColumn.TreatmentUnitResultType == TreatmentUnitResultType.AFTER_TREATMENT)
                    data = _results[y].After(piY.DeclaringType);
                else
                    data = _results[y].Treatment(piY.DeclaringType);
                foreach (object o in data)
                {
                    if (o == null) continue;
                    if (speciesGroups[i] != null)
                    {
                        for (int s = 0; s < speciesGroups[i].Length; s++)
                        {
                            if (!ret[y].HasValue)
                                ret[y] = 0;
                            // The int species index is cast to SpeciesGroupCode, which getValue
                            // needs for SpeciesCollection; array property types given a group
                            // index throw there. Missing values and NaN add 0.
                            double value = getValue(o, piY, (SpeciesGroupCode)speciesGroups[i][s]).GetValueOrDefault();
                            ret[y] = ret[y] + (Double.IsNaN(value) ? 0 : value);
                        }
                    }
                    else
                    {
                        // With a null group, index is null, so only scalar double or float
                        // properties succeed; NaN adds 0 and null values are ignored.
                        double? value = getValue(o, piY, speciesGroups[i]);
                        if (value.HasValue)
                            ret[y] = (ret[y] ?? 0) + (Double.IsNaN( value.Value) ? 0 : value.Value);
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// Bins the trees of every prediction unit by their x value at _currentPeriod and sums a
        /// weighted y per class. Stems are scaled by expansion factor and weight, volume also by
        /// the tree's Stems and 0.001, and other arrays by Stems, expansion factor and weight.
        /// Classes with no tree stay null.
        /// </summary>
        private double?[] generateClassContent(TreatmentUnit t, Column yAxisColumn, PropertyInfo piY, XAxisColumnType xAxisColumnType, IList<SpeciesGroupCode> species = null)
        {
            int period = _currentPeriod;
            int nClasses = _diagram.Classes == 0 ? 10 : _diagram.Classes;
            int classWidth = _diagram.ClassWidth == 0 ? 10 : _diagram.ClassWidth;

            PropertyInfo piX = createXAxisColumnForClassDiagram(xAxisColumnType, yAxisColumn).Property;

            double?[] ret = new double?[nClasses];
            foreach(PredictionUnit pu in t.PredictionUnits)
            {
                foreach (Tree tree in pu.Trees)
                { 
                    // The comparison uses enum order, so every category ordered at or after STUB
                    // is left out as well.
                    if (tree.TreeCategoryArray[period] < TreeCategory.STUB) // exclude stubs
                    {
                        if ((species == null || species.Contains(tree.SpeciesGroup)))
                        {
                            double x = getValue(tree, piX, _currentPeriod).GetValueOrDefault();
                            // The class index is x divided by the class width and truncated, with
                            // the last class taking everything above; NaN counts as 0. For
                            // example, with width 10 and 10 classes, x = 37.5 goes to class 3 and
                            // x = 250 to class 9.
                            int c = (int)Math.Min(nClasses - 1, (double.IsNaN(x) ? 0 : x) / classWidth);
                            double y = getValue(tree, piY, _currentPeriod).GetValueOrDefault();
                            if (!ret[c].HasValue)
                                ret[c] = 0;
                            if (piY.Name == "StemsArray")
                            {
                                ret[c] = ret[c] + (double.IsNaN(y) ? 0 : y) * pu.TreeExpansionFactor * pu.Weight;
                            }
                            else if (piY.Name == "VolumeArray")
                            {
                                // Example: VolumeArray 150, Stems 2, expansion factor 4 and weight
                                // 1 add 150 × 2 × 4 × 1 × 0.001 = 1.2.
                                ret[c] = ret[c] + (double.IsNaN(y) ? 0 : y) * tree.Stems * pu.TreeExpansionFactor * pu.Weight * 0.001;
                            }
                            else
                            {
                                ret[c] = ret[c] + (double.IsNaN(y) ? 0 : y) * tree.Stems * pu.TreeExpansionFactor * pu.Weight;
                            }
                        }
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// Maps the x-axis choice to a Tree per-period array: Age to AgeTotalArray, Height to
        /// HeightArray, and any other value to DiameterArray; the caller uses only the returned
        /// column's property.
        /// </summary>
        private Column createXAxisColumnForClassDiagram(XAxisColumnType xAxisType, Column yAxisColumn)
        {
            Type typeTree = typeof(Tree);
            PropertyInfo propertyInfo;
            // Create a column that has right information to be used
            if (xAxisType == XAxisColumnType.Age)
            {
                propertyInfo = typeTree.GetProperty("AgeTotalArray");
            }
            else if (xAxisType == XAxisColumnType.Height)
            {
                propertyInfo = typeTree.GetProperty("HeightArray");
            }
            else
            {
                propertyInfo = typeTree.GetProperty("DiameterArray");
            }
            return new Column(propertyInfo, yAxisColumn.Species, yAxisColumn.TreatmentUnitResultType, false);
        }
    
        /// <summary>
        /// Reads a property value for one index. The index must match the property type: a species
        /// code for SpeciesCollection, an int for arrays and collections, and null for a scalar
        /// double or float. Any other combination throws.
        /// </summary>
        private double? getValue(object data, PropertyInfo pi, object index)
        {
            Type type = HGeneric.ConvertNullableToUnderlyingType(pi.PropertyType);
            if (type == typeof(SpeciesCollection) && index is SpeciesGroupCode)
            {
                SpeciesCollection sc = (SpeciesCollection)pi.GetValue(data, null);
                if (sc == null)
                    return null;
                // A missing collection yields null, which the callers count as no value or as 0.
                return sc[(SpeciesGroupCode)index];
            }
            else if (type == typeof(Double[]) && index is Int32)
            {
                return ((Double[])pi.GetValue(data, null))[(Int32)index];
            }
            else if (type == typeof(float[]) && index is Int32)
            {
                return Convert.ToDouble(((float[])pi.GetValue(data, null))[(Int32)index]);
            }
            else if (type == typeof(Double) && index == null)
            {
                // For Nullable<double> the boxed value may be null and is returned as null; a
                // plain double is unboxed directly.
                if (pi.PropertyType.IsGenericType)
                    return (Double?)pi.GetValue(data, null);
                return (Double)pi.GetValue(data, null);
            }
            else if (type == typeof(float) && index == null)
            {
                // Casting to float? unboxes both a plain and a nullable float, and the result
                // widens to double?.
                return (float?)pi.GetValue(data, null);
            }
            else if (type == typeof(ReadOnlyCollection<double>) && index is Int32)
            {
                return ((ReadOnlyCollection<double>)pi.GetValue(data, null))[(Int32)index];
            }
            else if (type == typeof(ReadOnlyCollection<float>) && index is Int32)
            {
                return Convert.ToDouble(((ReadOnlyCollection<float>)pi.GetValue(data, null))[(Int32)index]);
            }
            else
                throw new ApplicationException("Unexpected combination of property and index");
        }
			
        /// <summary>
        /// Adds one curve styled for the chart type: bars for H28 and S2, symbols without a
        /// connecting line for V3D, and lines with symbols for V3DB; other ChartType values add
        /// nothing.
        /// </summary>
        protected void AddPaneItem(GraphPane pane, ChartType chartType, string label, PointPairList ppList, ColorsAndSymbols colorAndSymbol, bool customFill)
        {
            switch (chartType)
            {
                case ChartType.H28:
                case ChartType.S2:
                    BarItem barItem = pane.AddBar(label, ppList, colorAndSymbol.Color);
                    // customFill replaces the bar's fill with a solid fill in the series colour.
                    if (customFill)
                        barItem.Bar.Fill = new Fill(colorAndSymbol.Color);
                    break;
                case ChartType.V3D:
                    LineItem lineItem = pane.AddCurve(label, ppList, colorAndSymbol.Color, colorAndSymbol.SymbolType);
                    lineItem.Line.IsVisible = false;
                    lineItem.Symbol.Border.IsVisible = true;
                    if (colorAndSymbol.FillSymbol)
                    {
                        lineItem.Symbol.Fill = new Fill(colorAndSymbol.Color);
                    }
                    break;
                case ChartType.V3DB:
                    lineItem = pane.AddCurve(label, ppList, colorAndSymbol.Color, colorAndSymbol.SymbolType);
                    lineItem.Line.Style = colorAndSymbol.LineStyle;
                    // Dash is replaced by a custom pattern of 8 on and 10 off, the same pattern
                    // itmCopySeries_Click applies to saved lines.
                    if (colorAndSymbol.LineStyle == DashStyle.Dash)
                    {
                        lineItem.Line.Style = DashStyle.Custom;
                        lineItem.Line.DashOn = 8;
                        lineItem.Line.DashOff = 10;
                    }
                    lineItem.Symbol.Border.IsVisible = true;
                    if (colorAndSymbol.FillSymbol)
                    {
                        lineItem.Symbol.Fill = new Fill(colorAndSymbol.Color);
                    }
                    break;
            }
        }

        /// <summary>
        /// H28 draws the bars of different series side by side at each x, and S2 stacks them; both
        /// use small gaps, and line charts leave the bar settings as they are.
        /// </summary>
        protected void SetPaneItemType(GraphPane pane, ChartType chartType)
        {
            switch (chartType)
            {
                case ChartType.H28:
                    pane.BarSettings.Type = BarType.Cluster;
                    pane.BarSettings.MinBarGap = 0.1f;
                    pane.BarSettings.MinClusterGap = 0.1f;
                    break;
                case ChartType.S2:
                    pane.BarSettings.Type = BarType.Stack;
                    pane.BarSettings.MinBarGap = 0.1f;
                    pane.BarSettings.MinClusterGap = 0.1f;
                    break;
            }
        }

        /// <summary>
        /// ZedGraph calls this each time its context menu opens, so these items are built anew per
        /// opening. Class diagrams get period navigation, copy items appear only when
        /// copySeriesAllowed returns true, and the Excel and chart-type items are always added.
        /// </summary>
        private void zedGraphControl1_ContextMenuBuilder(ZedGraphControl sender, ContextMenuStrip menuStrip, Point mousePt, ZedGraphControl.ContextMenuObjectState objState)
        {
            if(_diagram.SupportsClasses())
            {
                ToolStripMenuItem itmPrev = new ToolStripMenuItem();
                itmPrev.Name = "Previous Period";
                itmPrev.Tag = "Previous Period";
                itmPrev.Text = "Previous Period";
                itmPrev.Click += new System.EventHandler(this.itmPrev_Click);
                
                ToolStripMenuItem itmNext = new ToolStripMenuItem();
                itmNext.Name = LocalizationHelper.ml_string(28, "Next Period");
                itmNext.Tag = LocalizationHelper.ml_string(28, "Next Period");
                itmNext.Text = LocalizationHelper.ml_string(28, "Next Period");
                itmNext.Click += new System.EventHandler(this.itmNext_Click);

                // Previous is enabled above period 0 and Next below the unit's current period;
                // both need a unit.
                itmPrev.Enabled = _currentPeriod > 0 && _treatmentManager.TreatmentUnit != null;
                itmNext.Enabled = _treatmentManager.TreatmentUnit != null && _currentPeriod < _treatmentManager.TreatmentUnit.CurrentPeriod;
                
                menuStrip.Items.Add(new ToolStripSeparator());
                menuStrip.Items.Add(itmPrev);
                menuStrip.Items.Add(itmNext);
            }
            // Removes ZedGraph's own page-setup and show-values items by their keys.
            string[] removeItems = { "page_setup", "show_val" };
            foreach(string s in removeItems){
                menuStrip.Items.RemoveByKey(s);
            }
            if (copySeriesAllowed())
            {
                menuStrip.Items.Add(new ToolStripSeparator());
                ToolStripMenuItem itmCopySeries = new ToolStripMenuItem();
                itmCopySeries.Text = LocalizationHelper.ml_string(92, "Save last data series");
                itmCopySeries.Click += new System.EventHandler(this.itmCopySeries_Click);
                // It saves the last curve, in the palette entry after it.
                itmCopySeries.Enabled = zedGraphControl1.GraphPane.CurveList.Count > 0 && zedGraphControl1.GraphPane.CurveList.Count < _colorsAndSymbols.Count;
                menuStrip.Items.Add(itmCopySeries);
                // The removal submenu lists saved series only: every curve except the last, live
                // one, or every curve when only saved ones are shown.
                if (zedGraphControl1.GraphPane.CurveList.Count > 1 || _onlyCopiedSeries)
                {
                    ToolStripMenuItem removeSeriesItem = new ToolStripMenuItem(Resources.DiagramControl_Remove_series);
                    for (int i = 0; i < (zedGraphControl1.GraphPane.CurveList.Count - (!_onlyCopiedSeries ? 1 : 0)); i++)
                    {
                        CurveItem curveItem = zedGraphControl1.GraphPane.CurveList[i];
                        ToolStripMenuItem legendItem = new ToolStripMenuItem(curveItem.Label.Text);
                        // Each entry gets a 16×16 swatch, filled with the bar's own fill brush
                        // when it has one (such as the gradient set when saving) and otherwise
                        // with the curve colour.
                        Bitmap bm = new Bitmap(16, 16);
                        using (Graphics graphics = Graphics.FromImage(bm))
                        using (Brush brush = new SolidBrush(curveItem.Color))
                            graphics.FillRectangle(curveItem is BarItem && ((BarItem)curveItem).Bar.Fill.Brush != null ? ((BarItem)curveItem).Bar.Fill.Brush : brush,
                                0, 0, 16, 16);
                        legendItem.Image = bm;
                        // The curve itself is kept in Tag so removeSingleSeries_Click removes
                        // exactly this item.
                        legendItem.Tag = curveItem;
                        removeSeriesItem.DropDownItems.Add(legendItem);
                        legendItem.Click += new EventHandler(this.removeSingleSeries_Click);
                    }
                    if (removeSeriesItem.DropDownItems.Count > 0)
                        menuStrip.Items.Add(removeSeriesItem);

                    if (!_onlyCopiedSeries)
                    {
                        ToolStripMenuItem itmClearSeries = new ToolStripMenuItem();
                        itmClearSeries.Text = LocalizationHelper.ml_string(93, "Clears all saved data series");
                        itmClearSeries.Click += new System.EventHandler(this.itmClearSeries_Click);
                        menuStrip.Items.Add(itmClearSeries);
                    }

                    ToolStripMenuItem itmShowOnlyCopiedSeries = new ToolStripMenuItem();
                    itmShowOnlyCopiedSeries.Text = _onlyCopiedSeries ? LocalizationHelper.ml_string(94, "Show all data series") : LocalizationHelper.ml_string(95, "Show only copied data series");
                    itmShowOnlyCopiedSeries.Click += new System.EventHandler(this.itmShowOnlyCopiedSeries_Click);
                    menuStrip.Items.Add(itmShowOnlyCopiedSeries);
                }
            }
            // The designer's Excel item is reused; a ToolStripItem has one owner, so adding it
            // here moves it out of contextMenuStrip1, and the visibility set by
            // initExcelContextMenu carries over.
            menuStrip.Items.Add(openInExcelToolStripMenuItem);
            addDiagramTypeToolStripMenuItems(menuStrip);
        }

        /// <summary>
        /// Builds one checkable item per ChartType value, checks the diagram's current type, and
        /// stores the items in _chartTypeMenuItems for the click handler.
        /// </summary>
        private void addDiagramTypeToolStripMenuItems(ContextMenuStrip parent)
        {
            parent.Items.Add(new ToolStripSeparator());
            ToolStripMenuItem itmChartTypes = new ToolStripMenuItem(Resources.DiagramControl_Diagram_type);
            parent.Items.Add(itmChartTypes);
            List<ChartType> chartTypes = Enum.GetValues(typeof(ChartType)).Cast<ChartType>().ToList();
            _chartTypeMenuItems = chartTypes.Select(s => new ToolStripMenuItem(s.ToString()) { Tag = s, CheckOnClick = true }).ToArray();
            foreach (ToolStripMenuItem chartTypeItem in _chartTypeMenuItems)
            {
                ChartType chartType = (ChartType)chartTypeItem.Tag;
                if (_diagram.ChartType == chartType)
                {
                    chartTypeItem.Checked = true;
                }
                chartTypeItem.Click += new EventHandler(this.onChartTypeMenuItemClick);
            }
            itmChartTypes.DropDownItems.AddRange(_chartTypeMenuItems.Cast<ToolStripItem>().ToArray());
        }

        /// <summary>
        /// Changes the diagram's chart type and redraws without the header, the y axis or the
        /// Graphics-based AxisChange of CreateDiagram.
        /// </summary>
        private void onChartTypeMenuItemClick(object o, EventArgs e)
        {
            ToolStripMenuItem newSelected = o as ToolStripMenuItem;
            if (newSelected == null) return;

            foreach (ToolStripMenuItem chartTypeItem in _chartTypeMenuItems)
            {
                if(o != chartTypeItem)
                    chartTypeItem.Checked = false;
            }

            _diagram.ChartType = (ChartType)newSelected.Tag;
            // When only saved series were shown, GetPane removes nothing, and GenerateDiagram adds
            // the live curve back next to them; otherwise GetPane drops the live curve or, without
            // saving on, every curve.
            GraphPane pane = GetPane();
            GenerateXAxis(pane);
            GenerateDiagram(pane);
            zedGraphControl1.AxisChange();
            zedGraphControl1.Refresh();
            // The live curve is back on the pane.
            _onlyCopiedSeries = false;
        }

        /// <summary>
        /// Saving is offered only when the chart holds one live curve built from a single property.
        /// It is refused for class diagrams, stacked bars (S2), diagrams with x columns, and a
        /// single user-group column.
        /// </summary>
        private bool copySeriesAllowed()
        {
            if (_diagram.SupportsClasses())
                return false;
            if (_diagram.ChartType == ChartType.S2)
                return false;
            if (_diagram.XAxisColumns != null && _diagram.XAxisColumns.Count >= 1)
                return false;
            if (_diagram.YAxisColumns.Count == 1 && _diagram.YAxisColumns[0].UseUserDefinedSpeciesGroups)
                return false;
            // Two columns pass only as a before/after pair of the same property on a V3D or V3DB
            // chart, which GenerateDiagram merges into one curve; any other column count but one
            // is refused.
            if (_diagram.YAxisColumns.Count == 2 &&
                (_diagram.ChartType == ChartType.V3DB || _diagram.ChartType == ChartType.V3D) &&
                _diagram.YAxisColumns[0].Property == _diagram.YAxisColumns[1].Property &&
                (_diagram.YAxisColumns[0].TreatmentUnitResultType == TreatmentUnitResultType.BEFORE_TREATMENT || _diagram.YAxisColumns[0].TreatmentUnitResultType == TreatmentUnitResultType.AFTER_TREATMENT) &&
                (_diagram.YAxisColumns[1].TreatmentUnitResultType == TreatmentUnitResultType.BEFORE_TREATMENT || _diagram.YAxisColumns[1].TreatmentUnitResultType == TreatmentUnitResultType.AFTER_TREATMENT))
                return true;
            if (_diagram.YAxisColumns.Count != 1)
                return false;
            return true;
        }

        /// <summary>
        /// Toggles between only saved series and all series. Hiding takes off the last, live curve.
        /// Showing regenerates it while the flag is still set, so with _copySeries on, GetPane
        /// removes nothing first.
        /// </summary>
        private void itmShowOnlyCopiedSeries_Click(object sender, EventArgs e)
        {
            if (_onlyCopiedSeries)
            {
                GraphPane pane = GetPane();
                GenerateDiagram(pane);
                zedGraphControl1.Refresh();
                _onlyCopiedSeries = false;
            }
            else
            {
                zedGraphControl1.GraphPane.CurveList.RemoveAt(zedGraphControl1.GraphPane.CurveList.Count - 1);
                zedGraphControl1.Refresh();
                _onlyCopiedSeries = true;
            }
        }

        /// <summary>
        /// Removes the chosen saved curve after a yes/no confirmation; if that empties the pane
        /// while only saved series were shown, the live curve is generated again and the normal
        /// view restored.
        /// </summary>
        private void removeSingleSeries_Click(object sender, EventArgs e)
        {
            ToolStripMenuItem itm = sender as ToolStripMenuItem;
            if (itm == null) return;
            CurveItem curveItem = (CurveItem)itm.Tag;
            if(curveItem != null)
            {
                if (MessageBox.Show(string.Format(Resources.DiagramControl_Delete_series, curveItem.Label.Text), Resources.DiagramControl_Confirm_delete, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                {
                    zedGraphControl1.GraphPane.CurveList.Remove(curveItem);
                    if (_onlyCopiedSeries && zedGraphControl1.GraphPane.CurveList.Count == 0)
                    {
                        GraphPane pane = GetPane();
                        GenerateDiagram(pane);
                        _onlyCopiedSeries = false;
                    }
                    zedGraphControl1.Refresh();
                }
            }
        }

        /// <summary>
        /// Removes curves from the front until one remains, the live curve at the end of the list,
        /// and turns saving off so the next redraw clears the pane completely.
        /// </summary>
        private void itmClearSeries_Click(object sender, EventArgs e)
        {
            while (zedGraphControl1.GraphPane.CurveList.Count > 1)
            {
                zedGraphControl1.GraphPane.CurveList.RemoveAt(0);
            }
            zedGraphControl1.Refresh();
            _copySeries = false;
            _onlyCopiedSeries = false;
        }

        /// <summary>
        /// Saves the live (last) curve. The dialog is pre-filled from the palette entry at the
        /// current curve count, and the user's name, colour, symbol, dash and fill are applied to
        /// that curve. GenerateDiagram then appends a fresh live curve, for example with one curve,
        /// entry 1 styles the saved one and the new live curve again uses its column's entry 0.
        /// </summary>
        private void itmCopySeries_Click(object sender, EventArgs e)
        {
            CurveList curveList = zedGraphControl1.GraphPane.CurveList;
            int curveIndex = curveList.Count;
            CurveItem curveItem = curveList[curveIndex - 1];

            CopySeriesDialog dlg = new CopySeriesDialog();
            dlg.SeriesColor = _colorsAndSymbols[curveIndex].Color;
            dlg.SeriesName = curveItem.Label.Text;
            dlg.SeriesSymbol = _colorsAndSymbols[curveIndex].SymbolType;
            dlg.FillSymbol = _colorsAndSymbols[curveIndex].FillSymbol;
            dlg.LineStyle = _colorsAndSymbols[curveIndex].LineStyle;
            if (dlg.ShowDialog() == DialogResult.OK)
            {
                curveItem.Label.Text = dlg.SeriesName;
                // Bars get a gradient from the chosen colour to white rather than a plain colour.
                if (curveItem.IsBar)
                {
                    ((BarItem)curveItem).Bar.Fill = new Fill(new LinearGradientBrush(new Point(0, 0), new Point(20, 10), dlg.SeriesColor, Color.White));
                }
                else
                {
                    curveItem.Color = dlg.SeriesColor;
                    if (curveItem.IsLine)
                    {
                        LineItem line = (LineItem)curveItem;
                        // When the dialog returns no symbol, a diamond is used.
                        line.Symbol.Type = dlg.SeriesSymbol.GetValueOrDefault(SymbolType.Diamond);
                        if (dlg.LineStyle == DashStyle.Dash)
                        {
                            line.Line.Style = DashStyle.Custom;
                            line.Line.DashOn = 8;
                            line.Line.DashOff = 10;
                        }
                        else
                        {
                            line.Line.Style = dlg.LineStyle;
                        }
                        if (dlg.FillSymbol)
                        {
                            line.Symbol.Fill = new Fill(curveItem.Color);
                        }
                        else
                        {
                            // Without fill the symbol keeps its border only.
                            line.Symbol.Fill.IsVisible = false;
                        }
                    }
                }
                // From now on GetPane drops only the newest curve on later redraws, so this saved
                // curve survives unit and project changes.
                _copySeries = true;
                _onlyCopiedSeries = false;
                GenerateDiagram(zedGraphControl1.GraphPane);
                zedGraphControl1.Refresh();
            }
        }

        private void itmPrev_Click(object sender, EventArgs e)
        {
            MovePrev();
        }

        /// <summary>
        /// Steps one period back and redraws; the decrement happens before the clamp, so at 0 the
        /// value goes to -1 and is clamped back to 0.
        /// </summary>
        public void MovePrev()
        {
            _currentPeriod = Math.Max(0, --_currentPeriod);
            CreateDiagram();
        }

        private void itmNext_Click(object sender, EventArgs e)
        {
            MoveNext();
        }

        /// <summary>
        /// Steps one period forward, capped at the unit's current period; for example at 4 with
        /// unit period 4 it stays 4. It reads the unit, so a unit must be set.
        /// </summary>
        public void MoveNext()
        {
            _currentPeriod = Math.Min(_treatmentManager.TreatmentUnit.CurrentPeriod, ++_currentPeriod);
            CreateDiagram();
        }

        /// <summary>
        /// Probes for Excel by looking up its COM ProgID; when the lookup yields no type, the Excel
        /// menu item is hidden.
        /// </summary>
        private void initExcelContextMenu()
        {
            Type excelType = null;
            try { excelType = Type.GetTypeFromProgID("Excel.Application"); }
            catch (NotImplementedException) { } // Mono has no COM activation.
            if (excelType == null)
            {
                //Microsoft Excel is not installed
                openInExcelToolStripMenuItem.Visible = false;
            }
            _excelInstalled = excelType != null;
        }

        /// <summary>
        /// Passes the pane with all curves currently shown, saved and live, to ExcelChartHandler.
        /// </summary>
        private void openInExcelToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ExcelChartHandler.OpenChartInExcel(zedGraphControl1.GraphPane);
        }

        /// <summary>
        /// Disposes designer components when disposing, then unsubscribes from manager and project
        /// regardless of the flag and drops both references. Removal with a new delegate works
        /// because delegates for the same method and target compare equal.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
            if (_treatmentManager != null)
            {
                _treatmentManager.TreatmentUnitChanged -= new EventHandler<TreatmentManager.TreatmentUnitEventArgs>(_treatmentManager_TreatmentUnitChanged);
                _treatmentManager = null;
            }
            if (_project != null)
            {
                _project.PropertyChanged -= new PropertyChangedEventHandler(_project_PropertyChanged);
                _project = null;
            }
        }

        /// <summary>
        /// Creates the ZedGraph control with all scroll limits at zero and hooks ContextMenuBuilder
        /// so zedGraphControl1_ContextMenuBuilder extends the chart's own menu. Localized layout is
        /// applied from resources, and contextMenuStrip1 holds the Excel item only until the first
        /// menu opening moves it.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(DiagramControl));
            this.zedGraphControl1 = new ZedGraphControl();
            this.contextMenuStrip1 = new ContextMenuStrip(this.components);
            this.openInExcelToolStripMenuItem = new ToolStripMenuItem();
            this.contextMenuStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // zedGraphControl1
            // 
            resources.ApplyResources(this.zedGraphControl1, "zedGraphControl1");
            this.zedGraphControl1.Name = "zedGraphControl1";
            this.zedGraphControl1.ScrollGrace = 0D;
            this.zedGraphControl1.ScrollMaxX = 0D;
            this.zedGraphControl1.ScrollMaxY = 0D;
            this.zedGraphControl1.ScrollMaxY2 = 0D;
            this.zedGraphControl1.ScrollMinX = 0D;
            this.zedGraphControl1.ScrollMinY = 0D;
            this.zedGraphControl1.ScrollMinY2 = 0D;
            this.zedGraphControl1.UseExtendedPrintDialog = true;
            this.zedGraphControl1.ContextMenuBuilder += new ZedGraphControl.ContextMenuBuilderEventHandler(this.zedGraphControl1_ContextMenuBuilder);
            // 
            // contextMenuStrip1
            // 
            resources.ApplyResources(this.contextMenuStrip1, "contextMenuStrip1");
            this.contextMenuStrip1.Items.AddRange(new ToolStripItem[] {
            this.openInExcelToolStripMenuItem});
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            // 
            // openInExcelToolStripMenuItem
            // 
            resources.ApplyResources(this.openInExcelToolStripMenuItem, "openInExcelToolStripMenuItem");
            this.openInExcelToolStripMenuItem.Name = "openInExcelToolStripMenuItem";
            this.openInExcelToolStripMenuItem.Click += new System.EventHandler(this.openInExcelToolStripMenuItem_Click);
            // 
            // DiagramControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.zedGraphControl1);
            this.Name = "DiagramControl";
            this.Load += new System.EventHandler(this.DiagramControl_Load);
            this.contextMenuStrip1.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
