/*
 * Describes one stand-table column as a property of a result type, optionally narrowed to one
 * species group and marked as before, after or during treatment. Factory rebuilds a handler from
 * numbered keys in a configuration store, and SaveColumn writes the same keys back while advancing
 * the caller's column counter. AddColumnHeader adds the column or columns to a DataTable, and
 * AddColumn later fills the matching cells of a row, so headers must exist before rows are filled.
 * For user result and stand object properties, AddColumnHeader rewrites the name, which changes
 * the FullName that AddColumn and setEmpty use. Species class data expands into one double column
 * per species group, named after the groups of the project's deciduous control table.
 */
using System;
using System.Text;
using System.Reflection;
using Teldevex.Galrivik.DomainLayer.Forest;
using System.Data;
using Teldevex.Galrivik.DomainLayer.CommonForestModels;
using Teldevex.Galrivik.DomainLayer.Forest.SpeciesClass;
using Teldevex.Galrivik.DomainLayer.ProjectHandling;
using Teldevex.Galrivik.DomainLayer.UserDefined;
using Teldevex.Galrivik.BaseLayer.Reflection;
using Teldevex.Galrivik.BaseLayer.Projects;
using Teldevex.Galrivik.BaseLayer.ConfigurationHandling;
using Teldevex.Galrivik.DomainLayer.ResultHandling;

namespace Teldevex.Galrivik.ApplicationLayer.StandVis.Table
{
	/// <summary>
	/// This class describes a column for a datatable cell
	/// </summary>
	public class ColumnHandler
	{
		/// <summary>
		/// Display name plus suffix, set in the constructor; AddColumnHeader replaces it for user
		/// result and stand object properties.
		/// </summary>
		private string _name;
        /// <summary>
        /// Description from the TreatmentUnitResultAttribute on the declaring type, or else the
        /// type's name; it prefixes FullName.
        /// </summary>
        private string _resultTypeName;
		private PropertyInfo _property;
		/// <summary>
		/// Factory keeps a species only for SpeciesCollection properties, but the constructor
		/// accepts any value.
		/// </summary>
		private SpeciesGroupCode? _species;
		private TreatmentUnitResultType _treatmentUnitResultType;

		/// <summary>
		/// This factory method creates a column handler
		/// from data collected in a configuration store (registry)
		/// </summary>
		/// <param name="store">the configuration store</param>
		/// <param name="colNo">the column index</param>
		/// <returns>a new column handler</returns>
		public static ColumnHandler Factory(Teldevex.Galrivik.BaseLayer.ConfigurationHandling.ConfigurationStore store, int colNo)
		{
			// Keys carry the column index, so column 3 reads "ColumnAssembly3", "ColumnType3" and
			// so on; a missing key yields an empty string.
			string assembly = store.GetString("ColumnAssembly" + colNo.ToString(), "");
			string type = store.GetString("ColumnType" + colNo.ToString(), "");
			string property = store.GetString("ColumnProperty" + colNo.ToString(), "");
			string species = store.GetString("ColumnSpecies" + colNo.ToString(), "");
            string resultTypeString = store.GetString("ColumnResultType" + colNo.ToString(), "");

            // Without assembly, type and property the column cannot be resolved, and returning
            // null makes ColumnManager skip it.
            if (assembly.Length == 0 || type.Length == 0 || property.Length == 0) return null;
			// Assembly.Load throws, rather than returning null, for an assembly that is not found.
			Assembly asm;
			// Only IOException is turned into null; any other load failure propagates to the
			// caller.
			try { asm = Assembly.Load(assembly); }
			catch (System.IO.IOException) { return null; }
			if (asm == null) return null;
			// Passing false makes GetType return null for an unknown type name instead of
			// throwing.
			System.Type t = asm.GetType(type, false);
			if (t == null) return null;
			PropertyInfo p = t.GetProperty(property);
			if (p == null) return null;
			SpeciesGroupCode? sp = null;
			// An empty or unknown species name leaves sp null.
			if (Enum.IsDefined(typeof(SpeciesGroupCode), species))
			{
				sp = (SpeciesGroupCode)Enum.Parse(typeof(SpeciesGroupCode), species, true);
			}
			// A SpeciesCollection property needs a species to select a single value, so without
			// one the column is dropped; any other property ignores a stored species.
			if (p.PropertyType.Equals(typeof(SpeciesCollection)) && sp == null) return null;
			if (!p.PropertyType.Equals(typeof(SpeciesCollection)) && sp != null) sp = null;

            // A missing or unknown result type falls back to TREATMENT.
            TreatmentUnitResultType resultType = TreatmentUnitResultType.TREATMENT;
            if (Enum.IsDefined(typeof(TreatmentUnitResultType), resultTypeString))
            {
                resultType = (TreatmentUnitResultType)Enum.Parse(typeof(TreatmentUnitResultType), resultTypeString, true);
            }

            return new ColumnHandler(p, sp, resultType);
		}

        /// <summary>
        /// Fields must be set before the name is built, because getDisplayNameForName reads
        /// _property and getSuffixForName reads _treatmentUnitResultType and _species; for example
        /// DisplayName "Volume", AFTER_TREATMENT and species S give "Volume AFTER_TREATMENT S".
        /// </summary>
        public ColumnHandler(PropertyInfo property, SpeciesGroupCode? species, TreatmentUnitResultType treatmentUnitResultType)
		{
			_property = property;
			_species = species;
			_treatmentUnitResultType = treatmentUnitResultType;
			_name = getDisplayNameForName(property);

			_name += getSuffixForName();
            // The attribute is read from the class that declares the property, not from the
            // property itself.
            TreatmentUnitResultAttribute resultAttribute = (TreatmentUnitResultAttribute)Attribute.GetCustomAttribute(_property.DeclaringType, typeof(TreatmentUnitResultAttribute));
            if (resultAttribute != null && resultAttribute.Description.Length > 0)
            {
                _resultTypeName = resultAttribute.Description; 
            }
            else
            {
                _resultTypeName = _property.DeclaringType.Name; 
            }
		}

		/// <summary>
		/// The DisplayNameAttribute is looked up on _property, while the argument supplies only the
		/// fallback name.
		/// </summary>
		private string getDisplayNameForName(PropertyInfo property)
		{
			System.ComponentModel.DisplayNameAttribute displayNameAttribute =
				(System.ComponentModel.DisplayNameAttribute)System.ComponentModel.DisplayNameAttribute.GetCustomAttribute(_property, typeof(System.ComponentModel.DisplayNameAttribute));
			if (displayNameAttribute == null) return property.Name;
			return displayNameAttribute.DisplayName;
		}

		public PropertyInfo Property { get { return _property; } }
		public SpeciesGroupCode? Species { get { return _species; } }
        public TreatmentUnitResultType TreatmentUnitResultType { get { return _treatmentUnitResultType; } }
		public string Name { get { return _name; } }
        public string ResultTypeName { get { return _resultTypeName; } }

        /// <summary>
        /// For result type name R and name N this gives "R.N"; it is the column name in the
        /// DataTable and the duplicate key in ColumnManager.
        /// </summary>
        public string FullName { get { return _resultTypeName + "." + _name; } }
		/// <summary>
		/// Adds a column headder to the collection
		/// </summary>
		public void AddColumnHeader(
		    DataColumnCollection cols,
            Teldevex.Galrivik.DomainLayer.ProjectHandling.Project project,
            Teldevex.Galrivik.DomainLayer.Forest.TreatmentUnit treatmentUnit)
		{
			// Species class data gets one double column per group, named "<group name> <_name>",
			// instead of a FullName column; AddColumn and setEmpty address cells by the same
			// names.
			if (_property.DeclaringType == typeof(SpeciesClassData))
			{
			    var table =
			        (SpeciesClassControlTable)
			        Teldevex.Galrivik.DomainLayer.ProjectHandling.ControlCategory.GetDefault(project, ControlCategoryType.DECIDUOUS).
			            GetControlTable(typeof (SpeciesClassControlTable), true);
				string[] names = table.Names;
				for (int i=0, n= table.NumGroups; i<n; i++)
				{
					cols.Add(new DataColumn(names[i] + " " + _name, typeof(double)));
				}
				return;
			}
            // User result columns take their name from the project's UserResultDefinition, and the
            // column is typed string.
            if (_property.ReflectedType.Equals(typeof(UserResultData)))
            {
                // Rewriting _name here means later FullName lookups in AddColumn find the column
                // under its custom name.
                _name = this.getUserResultName(this._property, project);
                cols.Add(new DataColumn(this.FullName, typeof(string)));
                return;
            }

            if (_property.ReflectedType.Equals(typeof(StandObjectData)))
            {
                // Stand object columns may carry the treatment unit's alias in their name.
                _name = this.getStandObjectDataName(this._property, treatmentUnit);
                cols.Add(new DataColumn(this.FullName, typeof(string)));
                return;
            }

			// Species columns hold doubles, because AddColumn stores parsed, rounded numbers for
			// them.
			if (_species != null)
				cols.Add(new DataColumn(this.FullName, typeof(double)));
			else
			{
				cols.Add(new DataColumn(this.FullName, typeof(string)));

			}
		}

        /// <summary>
        /// Fills the cell of this column in the given row with the value of the result.
        /// </summary>
        public void AddColumn(Result p, DataRow r, Project project, int resultNo)
		{
			//if base object is not of the linked property type we cannot proceed
            object propertyOwner = null;
			// With no result, the owner stays null and the cell is emptied below.
			if (p != null)
			{
                // Site and stand object data are taken from the treatment unit whatever the result
                // type.
                if (_property.DeclaringType == typeof(SiteData))
                    propertyOwner = p.TreatmentUnit.SiteData;
                else if (_property.DeclaringType == typeof(StandObjectData))
                    propertyOwner = p.TreatmentUnit.StandObjectData;
                else
                {
                    // Only the branch matching the column's result type can run; resultNo selects
                    // one of that type's result objects, and an index past the end leaves the
                    // owner null.
                    if (_treatmentUnitResultType == TreatmentUnitResultType.BEFORE_TREATMENT && p.ContainsBefore(_property.DeclaringType))
                    {
                        object[] results = p.Before(_property.DeclaringType);
                        if (resultNo < results.Length)
                            propertyOwner = results[resultNo];
                    }
                    if (_treatmentUnitResultType == TreatmentUnitResultType.AFTER_TREATMENT  && p.ContainsAfter(_property.DeclaringType))
                    {
                        object[] results = p.After(_property.DeclaringType);
                        if (resultNo < results.Length)
                            propertyOwner = results[resultNo];
                    }
                    if (_treatmentUnitResultType == TreatmentUnitResultType.TREATMENT && p.ContainsTreatment(_property.DeclaringType))
                    {
                        object[] results = p.Treatment(_property.DeclaringType);
                        if (resultNo < results.Length)
                            propertyOwner = results[resultNo];
                    }
                }
			}
            if (propertyOwner == null)
			{
				setEmpty(r, project);
				return;
			}
			//get the property value
            object val;
			// A getter that throws is treated like a missing value and yields an empty cell.
			try
			{
                val = _property.GetValue(propertyOwner, new object[] { });
			}
			catch (System.Exception)
			{
				setEmpty(r, project);
				return;
			}
			if (val == null)
			{
				setEmpty(r, project);
				return;
			}

			//get the output format
			NumberOfDecimalsAttribute decAttr =
				(NumberOfDecimalsAttribute)NumberOfDecimalsAttribute.GetCustomAttribute(_property, typeof(NumberOfDecimalsAttribute));
			// NumberOfDecimals 2 gives "F2"; without the attribute three decimals are used.
			string format = decAttr != null ? "F" + decAttr.NumberOfDecimals : "F3";

			//handle species spec
			if (_species != null)
			{
				//species collection
                SpeciesCollection speciesVal = (SpeciesCollection)val;
                // Infinity and NaN are stored unrounded; a finite value is rounded by formatting
                // and parsing, e.g. 1.23456 with "F3" becomes "1.235" and then 1.235.
                double? doubleSpeciesVal = speciesVal[(SpeciesGroupCode)_species];
                if (double.IsInfinity((double)doubleSpeciesVal) || double.IsNaN((double)doubleSpeciesVal))
                {
                    r[this.FullName] = doubleSpeciesVal;
                }
                else
                {
                    string s = ((double)doubleSpeciesVal).ToString(format);
                    r[this.FullName] = double.Parse(s);
                }
				return;
			}

			//handle numeric format
            if (HGeneric.ConvertNullableToUnderlyingType(_property.PropertyType).Equals(typeof(double)))
			{
				double d = Convert.ToDouble(val);
                if (double.IsNaN(d))
                {
                    r[this.FullName] = DBNull.Value;
                }
                else
                {
                    string s = d.ToString(format);
                    r[this.FullName] = double.Parse(s);
                }
				return;
			}

			//handle output arrays
			if (_property.DeclaringType == typeof(SpeciesClassData))
			{
				//Add one column per species group
                SpeciesClassControlTable table =
                    (SpeciesClassControlTable)
                    Teldevex.Galrivik.DomainLayer.ProjectHandling.ControlCategory.GetDefault(project, ControlCategoryType.DECIDUOUS).
                        GetControlTable(typeof(SpeciesClassControlTable), true);
				string[] names = table.Names;
				int n = table.NumGroups;
				double[] arr = (double[])val;
				for (int i = 0; i < n; i++)
				{
					string s = arr[i].ToString(format);
					r[names[i] + " " + this._name] = double.Parse(s);
				}
				return;
			}
			// Any other value is stored as returned by the getter.
			r[this.FullName] = val;
		}

        /// <summary>
        /// Empties this column's cells in the row: for species class data the cells of the class
        /// columns, which AddColumnHeader adds instead of one named FullName.
        /// </summary>
        private void setEmpty(DataRow r, Project project)
        {
            if (_property.DeclaringType != typeof(SpeciesClassData))
            {
                r[this.FullName] = DBNull.Value;
                return;
            }
            SpeciesClassControlTable table =
                (SpeciesClassControlTable)
                Teldevex.Galrivik.DomainLayer.ProjectHandling.ControlCategory.GetDefault(project, ControlCategoryType.DECIDUOUS).
                    GetControlTable(typeof(SpeciesClassControlTable), true);
            // These names must match the ones AddColumnHeader gave the group columns.
            for (int i = 0; i < table.NumGroups; i++)
                r[table.Names[i] + " " + this._name] = DBNull.Value;
        }

        /// <summary>
        /// Saves a column to a registry configuration store
        /// </summary>
        /// <param name="colNo">the column index</param>
        /// <param name="store">the store</param>
		public virtual void SaveColumn(
			Teldevex.Galrivik.BaseLayer.ConfigurationHandling.ConfigurationStore store, ref int colNo)
		{
		    // Writes the keys Factory reads, so a saved column can be rebuilt from the same index.
		    string colNoStr = colNo.ToString();

		    // The assembly's full name is what Factory passes to Assembly.Load, and the type's
		    // full name what it passes to GetType.
		    store.SetString("ColumnAssembly" + colNoStr, _property.DeclaringType.Assembly.FullName);
		    store.SetString("ColumnType" + colNoStr, _property.DeclaringType.FullName);
		    store.SetString("ColumnProperty" + colNoStr, _property.Name);
		    store.SetString("ColumnResultType" + colNoStr, _treatmentUnitResultType.ToString());
			if (_species != null)
			{
				// The species key is written only when a species is set.
				store.SetString("ColumnSpecies" + colNoStr, _species.ToString());
			}
			// Advancing the shared counter lets the caller store the number of columns written as
			// the column count.
			colNo++;
		}

        /// <summary>
        /// Gets the result name of the given property and instructs the client how to name the column. (This is really awkward!).
        /// Is done this way to avoid interference with the result table, which may be used outside the scope of a project
        /// </summary>
        private string getUserResultName(PropertyInfo property, Teldevex.Galrivik.DomainLayer.ProjectHandling.Project project)
        {
            // Starts from the display name plus suffix and replaces the name part with the
            // description from the project's user result definition when there is one.
            String name = this.getDisplayNameForName(property);
            String suffix = this.getSuffixForName();
            
            String retVal = name + suffix; //the default name if result could not be retrieved
            
            if (project == null)
                return retVal; //no project, no UserResultDefinition (even though the property can belong to one!)

            var userResultDefinition = project.GetItem<UserResultDefinition>();

            if (userResultDefinition == null)
                return retVal; //has the project been saved yet?

            //get the correct number and query the parameter object for it's "Description"
            Int32 resultNo = UserResultData.PropertyIndex(property) - 1; //numbering is one off
            String customName = userResultDefinition[resultNo].Description;
            
            if (String.IsNullOrEmpty(customName))
                return retVal;  //we want some feedback in the application client (right-click on table header)!

            // The custom description replaces the display name, but the suffix is kept.
            retVal = customName + suffix;
            return retVal;
        }

        /// <summary>
        /// Builds "&lt;display name&gt; : &lt;alias&gt;&lt;suffix&gt;" when the treatment unit has
        /// an alias for the property's StandRegisterColumnAliasAttribute, and otherwise the display
        /// name plus suffix.
        /// </summary>
        private String getStandObjectDataName(PropertyInfo property, TreatmentUnit treatmentUnit)
        {
            String name = this.getDisplayNameForName(property);
            String suffix = this.getSuffixForName();
         
            String retVal = name + suffix;

            if(treatmentUnit == null)
                return retVal;

            StandRegisterColumnAliasAttribute alias = (StandRegisterColumnAliasAttribute)StandRegisterColumnAliasAttribute.GetCustomAttribute(property, typeof(StandRegisterColumnAliasAttribute));
            String customAlias = treatmentUnit.StandRegisterColumnAlias.GetAlias(alias);

            if (String.IsNullOrEmpty(customAlias))
                return retVal;

            retVal = name + " : " + customAlias + suffix;
            return retVal;
        }

        /// <summary>
        /// BEFORE_TREATMENT and AFTER_TREATMENT add a space and the enum name, TREATMENT adds
        /// nothing, and a species adds a space and its name; for example AFTER_TREATMENT with no
        /// species gives " AFTER_TREATMENT".
        /// </summary>
        private string getSuffixForName()
        {
            string suffix = string.Empty;
            if (_treatmentUnitResultType == TreatmentUnitResultType.BEFORE_TREATMENT || _treatmentUnitResultType == TreatmentUnitResultType.AFTER_TREATMENT)
            {
                suffix += " " + _treatmentUnitResultType.ToString();
            }
            if (_species != null)
            {
                suffix += " " + _species.ToString();
            }
            return suffix;
        }
    }
}
