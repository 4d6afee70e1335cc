using System;
using System.Globalization;
using System.IO;
using System.Linq;
using Teldevex.Galrivik.DomainLayer.CommonForestModels;

namespace Teldevex.Galrivik.DomainLayer.Forest
{
	/// <summary>
	/// Reads a forest file: lines of fields separated by ';', the first field naming the table.
	/// "unit;id;area;hectares" starts a treatment unit (the area may be empty), and
	/// "tree;species;stems per ha;diameter cm;height m;age years" adds a tree class to the unit
	/// above it. Empty lines and lines starting with '#' are skipped; numbers use '.'.
	/// </summary>
	public static class ForestFileReader
	{
		public static ForestData Read(string fileName)
		{
			using (var reader = new StreamReader(fileName))
				return Read(reader);
		}

		public static ForestData Read(TextReader reader)
		{
			var forest = new ForestData();
			TreatmentUnit unit = null;
			foreach (var (lineNo, f) in TableFileReader.Lines(reader))
			{
				string table = f[0].ToLowerInvariant();
				if (table == "unit")
				{
					TableFileReader.Fields(f, 4, lineNo);
					if (forest.TreatmentUnits.Any(u => u.Id == f[1]))
						throw error(lineNo, $"treatment unit '{f[1]}' appears twice");
					unit = new TreatmentUnit { Id = f[1], Hectares = number(f[3], lineNo) };
					forest.TreatmentUnits.Add(unit);
					if (f[2].Length > 0)
					{
						var area = forest.Areas.FirstOrDefault(a => a.Name == f[2]);
						if (area == null)
							forest.Areas.Add(area = new Area { Name = f[2] });
						area.TreatmentUnitIds.Add(unit.Id);
					}
				}
				else if (table == "tree")
				{
					TableFileReader.Fields(f, 6, lineNo);
					if (unit == null)
						throw error(lineNo, "a tree comes before the first unit");
					if (!Enum.TryParse(f[1], true, out SpeciesGroupCode species) || !Enum.IsDefined(typeof(SpeciesGroupCode), species))
						throw error(lineNo, $"unknown species '{f[1]}'");
					unit.Trees.Add(new Tree
					{
						SpeciesGroup = species,
						Stems = number(f[2], lineNo),
						Diameter = number(f[3], lineNo),
						Height = number(f[4], lineNo),
						Age = (int)number(f[5], lineNo)
					});
				}
				else
					throw error(lineNo, $"unknown table '{f[0]}'");
				if (!forest.Tables.Contains(table))
					forest.Tables.Add(table);
			}
			return forest;
		}

		private static double number(string s, int lineNo)
		{
			if (!double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out double value) || value < 0)
				throw error(lineNo, $"'{s}' is not a number of 0 or more");
			return value;
		}

		private static InvalidDataException error(int lineNo, string message) => TableFileReader.Error(lineNo, message);
	}
}
