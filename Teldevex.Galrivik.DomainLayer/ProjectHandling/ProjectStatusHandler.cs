using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Teldevex.Galrivik.BaseLayer.Projects;
using Teldevex.Galrivik.DomainLayer.Forest;

namespace Teldevex.Galrivik.DomainLayer.ProjectHandling
{
	/// <summary>
	/// Enable rules for tool strip items: Evaluate enables each item whose rule holds for the
	/// project.
	/// </summary>
	public static class ProjectStatusHandler
	{
		private static readonly List<KeyValuePair<ToolStripItem, Func<IProject, bool>>> _rules =
			new List<KeyValuePair<ToolStripItem, Func<IProject, bool>>>();

		public static void AddToolStripItemsToEvaluate(Func<IProject, bool> rule, params ToolStripItem[] items)
		{
			foreach (var item in items)
				_rules.Add(new KeyValuePair<ToolStripItem, Func<IProject, bool>>(item, rule));
		}

		public static void Evaluate(IProject project)
		{
			_rules.RemoveAll(r => r.Key.IsDisposed);
			foreach (var rule in _rules)
				rule.Key.Enabled = rule.Value(project);
		}

		public static bool ProjectNotNull(IProject project) => project != null;

		/// <summary>
		/// The project's analysis area holds a treatment unit.
		/// </summary>
		public static bool ProjectHasTreatmentUnit(IProject project) => project?.GetItem<AnalysisArea>()?.GetTreatmentUnitCount(1) == 1;

		/// <summary>
		/// The project has a forest with treatment units, and areas.
		/// </summary>
		public static bool ProjectHasTargetAndAreas(IProject project) =>
			project?.GetItem<ForestData>() is ForestData forest && forest.IsValid && forest.Areas.Count > 0;
	}
}
