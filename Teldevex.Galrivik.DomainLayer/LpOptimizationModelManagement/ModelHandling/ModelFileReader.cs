// Stand-in: the maker's optimization model import (models built for a commercial LP solver).
// This reads a plain text model file, documented in the README.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace Teldevex.Galrivik.DomainLayer.LpOptimizationModelManagement.ModelHandling
{
	/// <summary>
	/// Reads a model file: lines of fields separated by ';', the first field naming the line's kind.
	/// "model;name", "objective;max or min;variable;coefficient;..." and
	/// "constraint;name;variable;coefficient;...;relation;right-hand side" (relation &lt;=, &gt;= or =).
	/// Empty lines and lines starting with '#' are skipped; numbers use '.'.
	/// </summary>
	public static class ModelFileReader
	{
		private static readonly string[] Relations = { "<=", ">=", "=" };

		public static Model Read(string fileName)
		{
			using (var reader = new StreamReader(fileName))
				return Read(reader);
		}

		public static Model Read(TextReader reader)
		{
			var model = new Model();
			bool hasObjective = false;
			foreach (var (lineNo, f) in TableFileReader.Lines(reader))
			{
				switch (f[0].ToLowerInvariant())
				{
					case "model":
						if (f.Length != 2)
							throw error(lineNo, "a model line has 2 fields");
						model.Name = f[1];
						break;
					case "objective":
						if (hasObjective)
							throw error(lineNo, "a second objective");
						if (f.Length < 2 || f[1] != "max" && f[1] != "min")
							throw error(lineNo, "the objective is max or min");
						model.Maximize = f[1] == "max";
						model.Objective.AddRange(terms(f, 2, f.Length, lineNo));
						hasObjective = true;
						break;
					case "constraint":
						if (f.Length < 6 || !Relations.Contains(f[f.Length - 2]))
							throw error(lineNo, "a constraint ends with <=, >= or = and its right-hand side");
						if (model.Constraints.Any(c => c.Name == f[1]))
							throw error(lineNo, $"constraint '{f[1]}' appears twice");
						model.Constraints.Add(new Constraint
						{
							Name = f[1],
							Terms = terms(f, 2, f.Length - 2, lineNo),
							Relation = f[f.Length - 2],
							RightHandSide = number(f[f.Length - 1], lineNo)
						});
						break;
					default:
						throw error(lineNo, $"unknown line kind '{f[0]}'");
				}
			}
			if (!hasObjective)
				throw new InvalidDataException("The model has no objective.");
			return model;
		}

		private static List<Term> terms(string[] f, int from, int to, int lineNo)
		{
			if (to <= from || (to - from) % 2 != 0)
				throw error(lineNo, "terms are pairs of variable and coefficient");
			if (Enumerable.Range(0, (to - from) / 2).Any(i => f[from + 2 * i].Length == 0))
				throw error(lineNo, "a term has no variable");
			return Enumerable.Range(0, (to - from) / 2)
				.Select(i => new Term { Variable = f[from + 2 * i], Coefficient = number(f[from + 2 * i + 1], lineNo) }).ToList();
		}

		private static double number(string s, int lineNo)
		{
			if (!double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out double value))
				throw error(lineNo, $"'{s}' is not a number");
			return value;
		}

		private static InvalidDataException error(int lineNo, string message) => TableFileReader.Error(lineNo, message);
	}
}
