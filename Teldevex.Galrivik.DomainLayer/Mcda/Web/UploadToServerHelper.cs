/*
 * Flattens the model into string records, each starting with its kind, and passes them to the web
 * database's SaveModel under the model id, reporting progress at 0 and 100. The records come in
 * this order: one model record, then a criterion record for each descendant of the root, then a
 * plan record followed by its value records for each selected plan, then a stakeholder record
 * followed by its weight records for each stakeholder.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using PlanEvalWeb.Data.Data;
using Teldevex.Galrivik.BaseLayer.ProgressHandling;

namespace Teldevex.Galrivik.DomainLayer.Mcda.Web
{
	/// <summary>
	/// Publishes the model to the web database, for online users to give their weights: the
	/// criteria, the checked plans with their figures, and the stakeholders with their weights.
	/// </summary>
	public class UploadToServerHelper : IProgressWorker
	{
		private readonly PlanEvalDbContext _context;
		private readonly McdaModel _model;

		public UploadToServerHelper(PlanEvalDbContext context, McdaModel model)
		{
			_context = context;
			_model = model;
		}

		public string Title => "Publish";

		public void Run(UpdateStatus updateStatus)
		{
			// Fails before any progress is reported or anything is written.
			if (_context == null)
				throw new InvalidOperationException("No web database: check the server settings.");
			updateStatus("Publishing the model", 0);
			var records = new List<string[]> { new[] { "model", _model.ModelId.ToString(), _model.Project?.Name, _model.PlanWeightMethod.ToString() } };
			var root = _model.Root;
			// Top-level criteria get an empty parent id and deeper ones carry their parent's id. A
			// missing figure becomes empty, and the direction is written as "more" or "less".
			records.AddRange(root.Descendants().Select(n => new[] { "criterion", n.Id.ToString(), root.ParentOf(n) == root ? "" : root.ParentOf(n).Id.ToString(), n.Name, n.Figure ?? "", n.MoreIsBetter ? "more" : "less" }));
			foreach (var plan in _model.GetSelectedPlans())
			{
				records.Add(new[] { "plan", plan.Id.ToString(), plan.Name });
				records.AddRange(plan.Figures.Select(f => new[] { "value", plan.Id.ToString(), f.Key, number(f.Value) }));
			}
			// Only _model.Stakeholders are written, not the wider
			// StakeHoldersAndTemporaryStakeholders list.
			foreach (var stakeholder in _model.Stakeholders)
			{
				records.Add(new[] { "stakeholder", stakeholder.Name });
				// Weights refer to their stakeholder by name, so two stakeholders with the same
				// name cannot be told apart in the records.
				records.AddRange(stakeholder.Weights.Select(w => new[] { "weight", stakeholder.Name, w.NodeId.ToString(), number(w.Weight) }));
			}
			_context.SaveModel(_model.ModelId, records);
			updateStatus($"Published to {_context.Folder}", 100);
		}

		/// <summary>
		/// Round-trip format with the invariant culture, so the text parses back to the same double
		/// on any locale; 0.1 is written as 0.1 and never as 0,1.
		/// </summary>
		private static string number(double value) => value.ToString("R", CultureInfo.InvariantCulture);
	}
}
