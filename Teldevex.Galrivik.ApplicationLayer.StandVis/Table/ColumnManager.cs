/*
 * Holds a single process-wide column list, read once from the "TableColumns" store and then shared
 * by reference, so callers edit it in place before SaveColumnsToStore writes it back.
 */
using System;
using System.Collections.Generic;
using Teldevex.Galrivik.BaseLayer.ConfigurationHandling;

namespace Teldevex.Galrivik.ApplicationLayer.StandVis.Table
{
	/// <summary>
	/// Loads and saves the selected table columns.
	/// </summary>
	public class ColumnManager
	{
		/// <summary>
		/// Null until the first load; afterwards every load returns this same list without
		/// rereading the store.
		/// </summary>
		private static List<ColumnHandler> _columns;

		public static List<ColumnHandler> LoadColumnsFromStore()
		{
			if (_columns == null)
			{
				_columns = new List<ColumnHandler>();
				List<string> addedColumn = new List<string>();//don't add uplicates in config file

				ConfigurationStore store =
					Configuration.Instance.GetStore("TableColumns");
				int colCount = store.GetInt32("ColumnCount", 0);
				for (int i=0; i<colCount; i++)
				{
					ColumnHandler col = ColumnHandler.Factory(store, i);
					// Columns Factory rejects are skipped, and so are repeats of a FullName
					// already added.
					if (col != null && !addedColumn.Contains(col.FullName))
					{
						_columns.Add(col);
						addedColumn.Add(col.FullName);
					}
				}
			}
			return _columns;
		}


		public static void SaveColumnsToStore()
		{
			int colCount = 0;
			ConfigurationStore store =
				Configuration.Instance.GetStore("TableColumns");
			if (_columns != null)
			{
				foreach (ColumnHandler col in _columns)
				{
					col.SaveColumn(store, ref colCount);
				}
			}
			// The count is the number of columns actually written, so skipped entries leave no
			// gaps; if the list was never loaded, a count of 0 is stored.
			store.SetInt32("ColumnCount", colCount);
			store.Save();
		}

	}
}
