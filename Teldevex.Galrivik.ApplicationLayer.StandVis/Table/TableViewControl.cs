/*
 * Shows the results of the current treatment unit as a read-only grid with one row per variable
 * and one column per period. A frozen result-type column and a frozen variable column come first,
 * followed by a unit column. ReloadData copies results from the TreatmentManager and calls
 * LoadData. LoadData builds a period-by-variable DataTable from the stored column handlers,
 * transposes it and copies it cell by cell into the grid. The control reloads when the manager
 * reports a replaced unit or the active project changes, and it keeps column widths, sort order
 * and scroll position across reloads.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Linq;
using Teldevex.Galrivik.DomainLayer.StandVis;
using Teldevex.Galrivik.DomainLayer.Forest;
using Teldevex.Galrivik.DomainLayer.CommonForestModels;
using Teldevex.Galrivik.DomainLayer.ValueModel;
using System.Data;
using System.Reflection;
using System.ComponentModel;
using Teldevex.Galrivik.DomainLayer.StandVis.TreatmentHandling;
using Teldevex.Galrivik.BaseLayer.Services;
using Teldevex.Galrivik.BaseLayer.EnvironmentHandling;
using Teldevex.Galrivik.BaseLayer.GalrivikForms;
using Teldevex.Galrivik.BaseLayer.Projects;
using Teldevex.Galrivik.DomainLayer.ProjectHandling;
using Teldevex.Galrivik.ApplicationLayer.StandVis.Properties;

namespace Teldevex.Galrivik.ApplicationLayer.StandVis.Table
{
    public class TableViewControl : TableAndDiagramControl, IControlMenu
    {
        private IProjectService _projectService;
        /// <summary>
        /// Column handlers in display order, loaded from ColumnManager. LoadData walks them both to
        /// build the table and to label the grid rows.
        /// </summary>
        private List<ColumnHandler> _columns;
        TreatmentUnit _treatmentUnit;
        List<Result> _results;
        Project _project;
        private TreatmentManager _treatmentManager;
        private ToolStripItem[] _mainMenuItems;
        /// <summary>
        /// Period count of the last LoadData. A larger count on the next load scrolls the grid to
        /// its right end.
        /// </summary>
        private int _numLoadedPeriods = 0;
        /// <summary>
        /// Direction of the last custom sort on the first column. Each click on that header flips
        /// it, and every reload sorts with it again.
        /// </summary>
        private SortOrder _lastSortOrderFirstCol = SortOrder.Ascending;

        /// <summary>
        /// Also chained by the public constructor. When the designer creates the control, the
        /// service wiring and the column load are skipped.
        /// </summary>
        private TableViewControl()
        {
            InitializeComponent();

            if (!this.DesignMode)
            {
                _projectService = Service<IProjectService>.Get();
                _projectService.ActiveProjectChanged += new EventHandler(_projectService_ActiveProjectChanged);
                SetProject((Project)_projectService.ActiveProject);
                // The menu strip's items are copied into a separate array, which GetMainMenuItems
                // returns.
                _mainMenuItems = new ToolStripItem[menuStrip1.Items.Count];
                this.menuStrip1.Items.CopyTo(_mainMenuItems, 0);
                LoadStateFromStorage();
            }
        }

        /// <summary>
        /// ReloadData dereferences _treatmentManager, so the first reload can run only here, after
        /// the field is set and the handlers are attached.
        /// </summary>
        public TableViewControl(TreatmentManager treatmentManager) : this()
        {
            _treatmentManager = treatmentManager;
            _treatmentManager.TreatmentUnitChanged += new EventHandler<TreatmentManager.TreatmentUnitEventArgs>(manager_TreatmentUnitChanged);
            _treatmentManager.TreatmentUnitReplaced += new EventHandler(manager_TreatmentUnitReplaced);
            ReloadData();
        }



        protected override void Dispose(bool disposing)
        {
            // Handlers are removed using new delegate instances, which C# treats as equal to the
            // ones added because target and method match.
            if (_projectService != null)
                _projectService.ActiveProjectChanged -= new EventHandler(_projectService_ActiveProjectChanged);
            if (_treatmentManager != null)
            {
                _treatmentManager.TreatmentUnitChanged -= new EventHandler<TreatmentManager.TreatmentUnitEventArgs>(manager_TreatmentUnitChanged);
                _treatmentManager.TreatmentUnitReplaced -= new EventHandler(manager_TreatmentUnitReplaced);
                _treatmentManager = null;
            }

            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void manager_TreatmentUnitReplaced(object sender, EventArgs e)
        {
            ReloadData();
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.ToolStrip toolStrip1;
        private System.Windows.Forms.ToolStripButton copyToolStripButton;
        private System.Windows.Forms.ToolStripButton selectColumnsToolStripButton;
        GalrivikDataGridView dataGridView1;
        private System.Windows.Forms.ToolStripButton _helpToolStripButton;
        private MenuStrip menuStrip1;
        private ToolStripMenuItem tableToolStripMenuItem;
        private ToolStripMenuItem selectVariablesToShowInTableToolStripMenuItem;
        private ToolStripMenuItem copyTableToolStripMenuItem;

        #endregion


        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TableViewControl));
            this.toolStrip1 = new System.Windows.Forms.ToolStrip();
            this.selectColumnsToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.copyToolStripButton = new System.Windows.Forms.ToolStripButton();
            this._helpToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.menuStrip1 = new System.Windows.Forms.MenuStrip();
            this.tableToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.selectVariablesToShowInTableToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.copyTableToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.dataGridView1 = new Teldevex.Galrivik.BaseLayer.GalrivikForms.GalrivikDataGridView();
            this.toolStrip1.SuspendLayout();
            this.menuStrip1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).BeginInit();
            this.SuspendLayout();
            // 
            // toolStrip1
            // 
            resources.ApplyResources(this.toolStrip1, "toolStrip1");
            this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.selectColumnsToolStripButton,
            this.copyToolStripButton,
            this._helpToolStripButton});
            this.toolStrip1.Name = "toolStrip1";
            // 
            // selectColumnsToolStripButton
            // 
            resources.ApplyResources(this.selectColumnsToolStripButton, "selectColumnsToolStripButton");
            this.selectColumnsToolStripButton.Image = global::Teldevex.Galrivik.ApplicationLayer.StandVis.Properties.Resources.table_preferences;
            this.selectColumnsToolStripButton.Name = "selectColumnsToolStripButton";
            this.selectColumnsToolStripButton.Click += new System.EventHandler(this.btnColumns_Click);
            // 
            // copyToolStripButton
            // 
            resources.ApplyResources(this.copyToolStripButton, "copyToolStripButton");
            this.copyToolStripButton.Name = "copyToolStripButton";
            this.copyToolStripButton.Click += new System.EventHandler(this.itmCopy_Click);
            // 
            // _helpToolStripButton
            // 
            resources.ApplyResources(this._helpToolStripButton, "_helpToolStripButton");
            this._helpToolStripButton.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this._helpToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this._helpToolStripButton.Image = global::Teldevex.Galrivik.ApplicationLayer.StandVis.Properties.Resources.help2;
            this._helpToolStripButton.Name = "_helpToolStripButton";
            this._helpToolStripButton.Click += new System.EventHandler(this._helpToolStripButton_Click);
            // 
            // menuStrip1
            // 
            resources.ApplyResources(this.menuStrip1, "menuStrip1");
            this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tableToolStripMenuItem});
            this.menuStrip1.Name = "menuStrip1";
            // 
            // tableToolStripMenuItem
            // 
            resources.ApplyResources(this.tableToolStripMenuItem, "tableToolStripMenuItem");
            this.tableToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.selectVariablesToShowInTableToolStripMenuItem,
            this.copyTableToolStripMenuItem});
            this.tableToolStripMenuItem.Name = "tableToolStripMenuItem";
            // 
            // selectVariablesToShowInTableToolStripMenuItem
            // 
            resources.ApplyResources(this.selectVariablesToShowInTableToolStripMenuItem, "selectVariablesToShowInTableToolStripMenuItem");
            this.selectVariablesToShowInTableToolStripMenuItem.Image = global::Teldevex.Galrivik.ApplicationLayer.StandVis.Properties.Resources.table_preferences;
            this.selectVariablesToShowInTableToolStripMenuItem.Name = "selectVariablesToShowInTableToolStripMenuItem";
            this.selectVariablesToShowInTableToolStripMenuItem.Click += new System.EventHandler(this.btnColumns_Click);
            // 
            // copyTableToolStripMenuItem
            // 
            resources.ApplyResources(this.copyTableToolStripMenuItem, "copyTableToolStripMenuItem");
            this.copyTableToolStripMenuItem.Name = "copyTableToolStripMenuItem";
            this.copyTableToolStripMenuItem.Click += new System.EventHandler(this.itmCopy_Click);
            // 
            // dataGridView1
            // 
            this.dataGridView1.AllowUserToAddRows = false;
            this.dataGridView1.AllowUserToDeleteRows = false;
            this.dataGridView1.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            resources.ApplyResources(this.dataGridView1, "dataGridView1");
            this.dataGridView1.Name = "dataGridView1";
            this.dataGridView1.ReadOnly = true;
            this.dataGridView1.CellContentClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGridView1_CellClick);
            this.dataGridView1.ColumnHeaderMouseClick += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.dataGridView1_ColumnHeaderMouseClick);
            this.dataGridView1.RowHeaderMouseClick += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.dataGridView1_RowHeaderMouseClick);
            // 
            // TableViewControl
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.dataGridView1);
            this.Controls.Add(this.toolStrip1);
            this.Controls.Add(this.menuStrip1);
            this.Name = "TableViewControl";
            this.Load += new System.EventHandler(this.TablePanel_Load);
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            this.menuStrip1.ResumeLayout(false);
            this.menuStrip1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        /// <summary>
        /// Saves nothing; the column list is only ever loaded, from ColumnManager.
        /// </summary>
        public override void SaveStateToStorage()
        {
        }

        public override void LoadStateFromStorage()
        {
            _columns = ColumnManager.LoadColumnsFromStore();
        }

        /// <summary>
        /// Rebuilds the grid from the results and treatment unit kept by the last load.
        /// </summary>
        public void LoadData()
        {
            LoadData(_results, _treatmentUnit);
        }

        /// <summary>
        /// Works in three stages: a DataTable with one row per period (or per sub-row of a period)
        /// and one column per variable, then its transpose, then a grid filled from that transpose.
        /// Both arguments are stored before anything else, so a later LoadData() repeats with them.
        /// If either argument is null, only the grid rows are cleared.
        /// </summary>
        public override void LoadData(List<Result> results, TreatmentUnit t)
        {
            _results = results;
            _treatmentUnit = t;

            if (t == null || results == null)
            {
                dataGridView1.Rows.Clear();
                return;
            }

            DataTable res = new DataTable();
            res.Columns.Add("Period", typeof(string));

            // numRowsPerResult[i] becomes the largest row count among the columns whose data type
            // result i holds for that column's result type.
            int[] numRowsPerResult = new int[results.Count + 1];

            for (int i = 0; i < results.Count; i++)
            {
                Result result = results[i];
                int numRows = 1;

                foreach (ColumnHandler prop in _columns)
                {
                    if ((prop.TreatmentUnitResultType == TreatmentUnitResultType.BEFORE_TREATMENT && result.ContainsBefore(prop.Property.DeclaringType))
                        || (prop.TreatmentUnitResultType == TreatmentUnitResultType.AFTER_TREATMENT && result.ContainsAfter(prop.Property.DeclaringType))
                        || (prop.TreatmentUnitResultType == TreatmentUnitResultType.TREATMENT && result.ContainsTreatment(prop.Property.DeclaringType)))
                    {
                        Forest.TreatmentUnitResultAttribute attr = (Forest.TreatmentUnitResultAttribute)Attribute.GetCustomAttribute(prop.Property.DeclaringType, typeof(Forest.TreatmentUnitResultAttribute));
                        if (attr != null)
                        {
                            if (attr.MultipleResultRows)
                            {
                                if (attr.TreatmentResult)
                                {
                                    // Treatments are counted up to the first null entry, so a list
                                    // [a, b, null, c] gives 2 rows.
                                    object[] treatments = result.Treatment(prop.Property.DeclaringType);

                                    int numTreatments = 0;
                                    for (int j = 0; j < treatments.Length; j++)
                                    {
                                        if (treatments[j] == null)
                                            break;
                                        numTreatments++;
                                    }
                                    numRows = numTreatments;
                                }
                                else
                                {
                                    // For before-treatment multi-row data, the row count is the
                                    // length of the before array for that type.
                                    numRows = result.Before(prop.Property.DeclaringType).Length;
                                }
                            }
                        }
                        if (numRows > numRowsPerResult[i])
                            numRowsPerResult[i] = numRows;
                    }
                }
            }

            // A period with no matching data, or with zero counted rows, still gets one row, so
            // every period becomes a column after the transpose.
            for (int i = 0; i < numRowsPerResult.Length; i++)
            {
                if (numRowsPerResult[i] == 0)
                    numRowsPerResult[i] = 1;
            }

            // The number of table columns (grid rows) of each column: species class data has one per
            // class, a TerminalValue column none.
            var rowsOfColumn = new Dictionary<ColumnHandler, int>();
            foreach (ColumnHandler prop in _columns)
            {
                // TerminalValue columns are left out of the table. They get no rowsOfColumn entry,
                // so the labelling loop below gives them no rows.
                if (prop.Property != typeof(ValueData).GetProperty("TerminalValue"))
                {
                    int count = res.Columns.Count;
                    prop.AddColumnHeader(res.Columns, _project, t);
                    // The count difference before and after AddColumnHeader is how many table
                    // columns this handler added.
                    rowsOfColumn[prop] = res.Columns.Count - count;
                }
            }

            if (t != null)
            {
                for (int resultIt = 0; resultIt < results.Count; resultIt++)
                {
                    Result result = results[resultIt];

                    for (int i = 0; i < numRowsPerResult[resultIt]; i++)
                    {
                        DataRow row = res.NewRow();
                        // The label is the period index, or the index plus the sub-row when a
                        // period has two or more rows: period 3 with two rows gives "3  [0] " and
                        // "3  [1] ". These labels become DataTable column names in the transpose,
                        // so they must all differ.
                        row["Period"] = numRowsPerResult[resultIt] < 2 ? resultIt.ToString() : resultIt.ToString() + "  [" + i.ToString() + "] ";
                        foreach (ColumnHandler prop in _columns)
                        {
                            if (prop.Property != typeof(ValueData).GetProperty("TerminalValue"))
                            {
                                // A column without the attribute gets data only in the first row
                                // of period 0. With the attribute, the first sub-row of every
                                // period gets data, and all sub-rows do when MultipleResultRows is
                                // set. Every other cell is passed a null result.
                                Forest.TreatmentUnitResultAttribute attr = (Forest.TreatmentUnitResultAttribute)Attribute.GetCustomAttribute(prop.Property.DeclaringType, typeof(Forest.TreatmentUnitResultAttribute));
                                // Has no attribute (i.e. it is a single tree attribute) or is at the start of a multiple tree list
                                if ((attr == null && resultIt == 0 && i == 0) || (attr != null && (i == 0 || attr.MultipleResultRows)))
                                    prop.AddColumn(result, row, _project, i);
                                else
                                    prop.AddColumn(null, row, _project, i);
                            }
                        }
                        res.Rows.Add(row);
                    }
                }
            }

            // After the transpose, each variable is a row and each period label is a column. Only
            // the view's table is used below.
            DataView dva = transposeDataTable(res).DefaultView;

            // Keep column widths between reload
            int[] columnwidths = new int[dataGridView1.Columns.Count];
            for (int i = 0; i < dataGridView1.Columns.Count; ++i)
                columnwidths[i] = dataGridView1.Columns[i].Width;

            // Preseve selected columns sorting
            SortOrder columnSortOrder = dataGridView1.SortOrder;
            // IndexOf returns -1 when no column is sorted; this is mapped to 0 further down.
            int columnIndex = dataGridView1.Columns.IndexOf(dataGridView1.SortedColumn);


            dataGridView1.Rows.Clear();
            // Any exception from clearing the columns is ignored, and the new columns are added
            // anyway.
            try
            {
                dataGridView1.Columns.Clear();
            }
            catch { }
            // Resulting layout: column 0 holds the result type, column 1 the variable name (the
            // transpose's first column, whose header gets no "Period " prefix), column 2 the unit,
            // then one column per period label.
            dataGridView1.Columns.Add("0", "Result type");
            for (int i = 0; i < dva.Table.Columns.Count; ++i)
            {
                dataGridView1.Columns.Add((i + 1).ToString(), (i > 0 ? "Period " : "") + dva.Table.Columns[i]?.ToString());
                dataGridView1.Columns[i + 1].ToolTipText = "Period " + dva.Table.Columns[i];
            }
            // Inserting the unit column at index 2 shifts every period column right by one; each
            // row gets a matching cell inserted at 2 below.
            dataGridView1.Columns.Insert(2, new DataGridViewColumn() { HeaderText = "Unit" });
            foreach (DataRow row in dva.Table.Rows)
            {
                DataGridViewRow r = new DataGridViewRow();
                // This first cell belongs to the result-type column and is filled in the labelling
                // loop. The row's values follow it, starting with the variable name.
                int index = r.Cells.Add(new DataGridViewTextBoxCell());
                r.Cells[index].Value = "";
                for (int i = 0; i < dva.Table.Columns.Count; ++i)
                {
                    int index_i = r.Cells.Add(new DataGridViewTextBoxCell());
                    r.Cells[index_i].Value = row[i].ToString();
                }
                r.Cells.Insert(2, new DataGridViewTextBoxCell());
                r.Cells[2].Value = "";
                dataGridView1.Rows.Add(r);
            }
            // The result-type and variable columns stay in view while the periods scroll.
            dataGridView1.Columns[0].Frozen = true;
            dataGridView1.Columns[1].Frozen = true;


            // Set tooltip values and row texts
            int rowCounter = 0;
            // Rows follow _columns in order, each column's rows in a block.
            for (int i = 0; i < _columns.Count; ++i)
            {
                var column = _columns[i];

                // Tooltips
                StandRegisterColumnAliasAttribute stdregAttribue = (StandRegisterColumnAliasAttribute)System.Attribute.GetCustomAttribute(column.Property, typeof(StandRegisterColumnAliasAttribute));
                // The tooltip is set only when an alias, description or unit exists. Joining with
                // spaces leaves extra spaces wherever a part is empty.
                string stdregAlias = t.StandRegisterColumnAlias.GetAlias(stdregAttribue);

                DescriptionAttribute descriptionAttribute = (DescriptionAttribute)System.Attribute.GetCustomAttribute(column.Property, typeof(DescriptionAttribute));
                string description = (descriptionAttribute == null) ? "" : descriptionAttribute.Description;

                UnitAttribute unitAttribute = (UnitAttribute)System.Attribute.GetCustomAttribute(column.Property, typeof(UnitAttribute));
                string unit = (unitAttribute == null) ? "" : "(" + unitAttribute.Description + ")";

                // Handlers with no entry, such as TerminalValue, get 0 and label no rows.
                // rowCounter advances only through this handler's rows, which relies on the grid
                // rows still being in table order, since sorting happens afterwards.
                rowsOfColumn.TryGetValue(column, out int rows);
                for (int row = 0; row < rows; row++, rowCounter++)
                {
                    if (descriptionAttribute != null || unitAttribute != null || !string.IsNullOrEmpty(stdregAlias))
                        dataGridView1.Rows[rowCounter].Cells[1].ToolTipText = string.Join(" ", new[] { stdregAlias, description, unit });

                    // Text; the rows of a column of several keep their names from the table
                    dataGridView1.Rows[rowCounter].Cells[0].Value = column.ResultTypeName;
                    // When a handler has several rows, the variable cell keeps the name that came
                    // from the transposed table instead of the handler name.
                    if (rows == 1)
                        dataGridView1.Rows[rowCounter].Cells[1].Value = column.Name;
                    dataGridView1.Rows[rowCounter].Cells[2].Value = (unitAttribute == null) ? "" : unitAttribute.Description;
                }
            }


            // Ensure that columnIndex is within index range of columns - if not reset index to first column
            columnIndex = (columnIndex >= 0 && columnIndex < dataGridView1.Columns.Count) ? columnIndex : 0;

            // Reapply selected columns sorting
            if (columnIndex == 0)
                sortOnFirstColumn(_lastSortOrderFirstCol);
            else
                dataGridView1.Sort(dataGridView1.Columns[columnIndex], columnSortOrder == SortOrder.Descending ? ListSortDirection.Descending : ListSortDirection.Ascending);

            // Restore preveiously column widths
            if (columnwidths.Length > 0)
            {
                // Each column takes the old width at the same index, and columns beyond the old
                // count take the last old width. When the old grid had at most two columns, every
                // column from index 2 on gets 60 instead. For example, old widths [120, 80, 50,
                // 70] with six new columns give 120, 80, 50, 70, 70, 70.
                for (int i = 0; i < dataGridView1.Columns.Count; ++i)
                {
                    // For large tables beyond screen size we set minimum width of 60 columns (gets rid this strange flickering on scrolling by setting column width steadily down when out-of-bound column visibles).
                    dataGridView1.Columns[i].Width = (i > 1) && (columnwidths.Length <= 2) ? 60 : columnwidths[Math.Min(i, columnwidths.Length - 1)];
                }
            }
            else
            {
                // With no previous columns, only the unit and period columns are set to 60; the
                // first two keep their defaults.
                for (int i = 2; i < dataGridView1.Columns.Count; ++i)
                    dataGridView1.Columns[i].Width = 60;
            }

            // When more periods are loaded than last time, the grid scrolls to its right end. An
            // offset outside the scroll range throws ArgumentOutOfRangeException, which is
            // ignored.
            if (results.Count > _numLoadedPeriods)
            {
                try { dataGridView1.HorizontalScrollingOffset = dataGridView1.Width; }
                catch (System.ArgumentOutOfRangeException) { }
            }
            _numLoadedPeriods = results.Count;

        }

        /// <summary>
        /// Turns variables into rows. For a source with rows "0" and "1" and columns Period, A and
        /// B, the result has columns Variable, "0" and "1", and rows A and B, each holding that
        /// variable's value per period.
        /// </summary>
        private DataTable transposeDataTable(DataTable table)
        {
            //Create a new DataTable to transpose the source.
            DataTable dtnew = new DataTable();
            //The first column of the new output table holds the variable names.
            dtnew.Columns.Add("Variable");
            //Then add all the rows of the DataTable as column using their period values.
            for (int i = 0; i < table.Rows.Count; i++)
            {
                //Here the columns of the source data table, i.e (rows) will be used as column names for our new table.
                dtnew.Columns.Add(table.Rows[i]["Period"].ToString());
            }

            // Transpose all available rows.
            for (int i = 0; i < table.Columns.Count; i++)
            {
                // Skip period
                if (table.Columns[i].ColumnName == "Period")
                    continue;

                DataRow dr = dtnew.NewRow();
                dr[0] = table.Columns[i].ToString();
                //Needed for iterate thru every columns of a rows one by one.
                for (int j = 1; j <= table.Rows.Count; j++)
                {
                    // Target column j holds source row j - 1, because column 0 holds the variable
                    // name.
                    dr[j] = table.Rows[j - 1][i];
                }
                //At the end add the new rows to the newly created transpose table.
                dtnew.Rows.Add(dr);
            }
            return dtnew;
        }

        /// <summary>
        /// Opens the column chooser through the command manager. Any exception is shown in an error
        /// dialog instead of propagating.
        /// </summary>
        private void btnColumns_Click(object sender, EventArgs e)
        {
            this.Focus();
            try
            {
                Service<IEnvironmentService>.Get().CommandManager.ExecuteCommand(new OpenTableColumnsFormCommand(this));
            }
            catch (Exception ex)
            {
                new ErrorDialog(ex, true).ShowDialog();
            }
        }

        /// <summary>
        /// Reloads the column list when the control loads, as LoadStateFromStorage already does in
        /// the constructor.
        /// </summary>
        private void TablePanel_Load(object sender, EventArgs e)
        {
            if (!this.DesignMode)
            {
                _columns = ColumnManager.LoadColumnsFromStore();
            }
        }

        private void itmCopy_Click(object sender, EventArgs e)
        {
            dataGridView1.CopyAll();
        }

        /// <summary>
        /// The grid is emptied first, so it stays empty when there is no treatment unit, no project
        /// or no results. The unit's results are copied for the manager's expected result types
        /// before LoadData runs.
        /// </summary>
        public override void ReloadData()
        {
            dataGridView1.Rows.Clear();
            dataGridView1.Columns.Clear();
            if (_treatmentManager.TreatmentUnit != null && _project != null)
            {
                _treatmentUnit = _treatmentManager.TreatmentUnit;
                _results = _treatmentManager.TreatmentUnit.CopyResults(_treatmentManager.GetExpectedResultTypes(false)); 
                if (_results != null)
                    LoadData();
            }
        }

        private void _projectService_ActiveProjectChanged(object sender, EventArgs e)
        {
            // A page closed during this same change is disposed and has nothing to reload.
            if (IsDisposed)
                return;
            SetProject((Project)_projectService.ActiveProject);
            ReloadData();
        }

        private void SetProject(Project project)
        {
            _project = project;
        }

        private void _helpToolStripButton_Click(object sender, EventArgs e)
        {
            this.Focus();
            GalrivikHelp.ShowHelp(this, Resources.TablePanel__helpPage);
        }

        public ToolStripItem[] GetMainMenuItems()
        {
            return this._mainMenuItems;
        }

        private void dataGridView1_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            this.Focus();
        }

        private void contextMenuStrip1_Opened(object sender, EventArgs e)
        {
            this.Focus();
        }

        private void dataGridView1_ColumnHeaderMouseClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            this.Focus();
            // Every header click clears the first column's sort glyph. Only a click on column 0
            // flips the stored direction and reapplies the custom sort.
            dataGridView1.Columns[0].HeaderCell.SortGlyphDirection = SortOrder.None;
            if (e.ColumnIndex != 0) return;
            _lastSortOrderFirstCol = _lastSortOrderFirstCol == SortOrder.Ascending ? SortOrder.Descending : SortOrder.Ascending;
            sortOnFirstColumn(_lastSortOrderFirstCol);
        }

        private void sortOnFirstColumn(SortOrder sortOrder)
        {
            // With at most one row there is nothing to order.
            if (dataGridView1.Rows.Count <= 1) return;

            dataGridView1.Sort(new ResultTypePropertyComparer(sortOrder));
            dataGridView1.Columns[0].HeaderCell.SortGlyphDirection = sortOrder;
        }

        private class ResultTypePropertyComparer : System.Collections.IComparer
        {
            public ResultTypePropertyComparer(SortOrder sortOrder)
            {
                // The direction is kept as a sign, -1 for descending and 1 otherwise, and
                // multiplied into each comparison result.
                _sortOrderModifier = sortOrder == SortOrder.Descending ? -1 : 1;
            }

            private static int _sortOrderModifier = 1;

            public int Compare(object x, object y)
            {
                // Both cells are read with ToString, so a null cell value would throw. LoadData
                // writes a string into cells 0 and 1 of every row before any sort.
                DataGridViewRow r1 = (DataGridViewRow)x;
                DataGridViewRow r2 = (DataGridViewRow)y;

                // Sort first on result type name and then on column name
                int compResult = string.Compare(r1.Cells[0].Value.ToString(), r2.Cells[0].Value.ToString());
                if (compResult == 0)
                    compResult = string.Compare(r1.Cells[1].Value.ToString(), r2.Cells[1].Value.ToString());

                // Multiply with sort order
                return compResult * _sortOrderModifier;
            }
        }

        private void dataGridView1_RowHeaderMouseClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            this.Focus();
        }
    }
}
