// Stand-in: the data layer of the plan evaluation web application (PlanEvalWeb.Data, not to be had). It keeps the
// web database in text files under the folder <Data Source>/<Initial Catalog> of the connection string: per model
// <model id>/model.txt (what was published) and <model id>/users/<user name>.txt (an online user's weights).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace PlanEvalWeb.Data.Data
{
	public class PlanEvalDbContext
	{
		/// <param name="connectionString">"Data Source=folder;Initial Catalog=name".</param>
		public PlanEvalDbContext(string connectionString)
		{
			var parts = connectionString.Split(';').Select(p => p.Split(new[] { '=' }, 2)).Where(p => p.Length == 2)
				.ToDictionary(p => p[0].Trim(), p => p[1].Trim(), StringComparer.OrdinalIgnoreCase);
			if (!parts.TryGetValue("Data Source", out string source) || !parts.TryGetValue("Initial Catalog", out string catalog))
				throw new ArgumentException("The connection string names no Data Source and Initial Catalog: " + connectionString);
			Folder = Path.Combine(source, catalog);
		}

		public string Folder { get; }

		private string modelFolder(Guid modelId) => Path.Combine(Folder, modelId.ToString());

		/// <summary>
		/// Stores the model's records (one line each, fields joined by ';'), replacing what was stored.
		/// </summary>
		public void SaveModel(Guid modelId, IEnumerable<string[]> records)
		{
			Directory.CreateDirectory(Path.Combine(modelFolder(modelId), "users"));
			File.WriteAllLines(Path.Combine(modelFolder(modelId), "model.txt"), records.Select(r => string.Join(";", r)));
		}

		/// <summary>
		/// The weights stored by the online users of the model: per user, a weight per criterion id.
		/// A user's file holds lines "criterion id;weight"; empty lines and lines starting with # are skipped.
		/// </summary>
		public Dictionary<string, Dictionary<Guid, double>> GetUserWeights(Guid modelId)
		{
			var users = new Dictionary<string, Dictionary<Guid, double>>();
			string folder = Path.Combine(modelFolder(modelId), "users");
			if (!Directory.Exists(folder))
				return users;
			foreach (string file in Directory.GetFiles(folder, "*.txt").OrderBy(f => f))
			{
				var weights = new Dictionary<Guid, double>();
				int number = 0;
				foreach (string line in File.ReadAllLines(file))
				{
					number++;
					if (line.Trim().Length == 0 || line.TrimStart().StartsWith("#"))
						continue;
					var fields = line.Split(';');
					if (fields.Length != 2 || !Guid.TryParse(fields[0].Trim(), out Guid node)
						|| !double.TryParse(fields[1].Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out double weight))
						throw new InvalidDataException($"{file}, line {number}: expected \"criterion id;weight\", found \"{line}\".");
					weights[node] = weight;
				}
				users[Path.GetFileNameWithoutExtension(file)] = weights;
			}
			return users;
		}
	}
}
