using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Teldevex.Galrivik.DomainLayer.CommonForestModels;
using Teldevex.Galrivik.DomainLayer.Forest;

namespace Teldevex.Galrivik.DomainLayer.Diagram
{
	/// <summary>
	/// The service that keeps the diagram definitions. They are read from a plain text file beside
	/// the program, named after the service (Name + ".txt"), of lines of fields separated by ';':
	/// "diagram;name;header;chart type;x axis label;y axis label" starts a period diagram,
	/// "classdiagram;" and the same fields, then "Age, Height or Diameter;classes;class width",
	/// a class diagram, and "column;result class;property;phase;species" adds a y column to the
	/// diagram above (the species is a species group, "classes" for each species class, or empty).
	/// Empty lines and lines starting with '#' are skipped.
	/// </summary>
	public class DiagramManager
	{
		private List<IDiagram> _diagrams;

		public virtual string Name => "Diagrams";

		public string FileName => Path.Combine(AppDomain.CurrentDomain.BaseDirectory, Name + ".txt");

		/// <summary>
		/// The definitions, read from the file the first time.
		/// </summary>
		public List<IDiagram> Diagrams
		{
			get
			{
				if (_diagrams == null)
					using (var reader = new StreamReader(FileName))
						_diagrams = Read(reader);
				return _diagrams;
			}
		}

		public static List<IDiagram> Read(TextReader reader)
		{
			var diagrams = new List<IDiagram>();
			DiagramDefinition diagram = null;
			foreach (var (lineNo, f) in TableFileReader.Lines(reader))
			{
				string table = f[0].ToLowerInvariant();
				if (table == "diagram" || table == "classdiagram")
				{
					bool classes = table == "classdiagram";
					TableFileReader.Fields(f, classes ? 9 : 6, lineNo);
					diagrams.Add(diagram = new DiagramDefinition(classes) { Name = f[1], Header = f[2], ChartType = value<ChartType>(f[3], lineNo), XAxisLabel = f[4], YAxisLabel = f[5] });
					if (classes)
					{
						diagram.XAxisType = value<XAxisColumnType>(f[6], lineNo);
						diagram.Classes = count(f[7], lineNo);
						diagram.ClassWidth = count(f[8], lineNo);
					}
				}
				else if (table == "column")
				{
					TableFileReader.Fields(f, 5, lineNo);
					if (diagram == null)
						throw TableFileReader.Error(lineNo, "a column comes before the first diagram");
					var property = typeof(Result).Assembly.GetType(typeof(Result).Namespace + "." + f[1])?.GetProperty(f[2]);
					if (property == null)
						throw TableFileReader.Error(lineNo, $"no result variable {f[1]}.{f[2]}");
					bool speciesClasses = f[4] == "classes";
					diagram.YAxisColumns.Add(new Column(property, f[4].Length == 0 || speciesClasses ? (SpeciesGroupCode?)null : value<SpeciesGroupCode>(f[4], lineNo),
						value<TreatmentUnitResultType>(f[3], lineNo), speciesClasses));
				}
				else
					throw TableFileReader.Error(lineNo, $"unknown table '{f[0]}'");
			}
			return diagrams;
		}

		private static T value<T>(string s, int lineNo) where T : struct
		{
			if (!Enum.TryParse(s, true, out T value) || !Enum.IsDefined(typeof(T), value))
				throw TableFileReader.Error(lineNo, $"'{s}' is not one of {string.Join(", ", Enum.GetNames(typeof(T)))}");
			return value;
		}

		private static int count(string s, int lineNo)
		{
			if (!int.TryParse(s, NumberStyles.None, CultureInfo.InvariantCulture, out int value))
				throw TableFileReader.Error(lineNo, $"'{s}' is not a whole number of 0 or more");
			return value;
		}
	}
}
