using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Teldevex.Galrivik.DomainLayer
{
	/// <summary>
	/// The lines of the plain text import files: fields separated by ';', the first field naming
	/// the line's table. Empty lines and lines starting with '#' are skipped.
	/// </summary>
	internal static class TableFileReader
	{
		public static IEnumerable<(int LineNo, string[] Fields)> Lines(TextReader reader)
		{
			int lineNo = 0;
			for (string line; (line = reader.ReadLine()) != null;)
			{
				lineNo++;
				line = line.Trim();
				if (line.Length > 0 && line[0] != '#')
					yield return (lineNo, line.Split(';').Select(s => s.Trim()).ToArray());
			}
		}

		public static void Fields(string[] f, int count, int lineNo)
		{
			if (f.Length != count)
				throw Error(lineNo, $"a {f[0]} line has {count} fields, this one {f.Length}");
		}

		public static InvalidDataException Error(int lineNo, string message) =>
			new InvalidDataException($"Line {lineNo}: {message}.");
	}
}
