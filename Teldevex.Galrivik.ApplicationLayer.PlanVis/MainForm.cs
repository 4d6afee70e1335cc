/*
 * Main window titled PlanVis whose list of project starts puts a PlanwiseStart ahead of every
 * start that the base main form offers.
 */
using System.Collections.Generic;
using System.Linq;
using Teldevex.Galrivik.ApplicationLayer.Common;
using Teldevex.Galrivik.ApplicationLayer.PlanVis.ProjectHandling;
using Teldevex.Galrivik.DomainLayer.ProjectHandling.ProjectWizard;

namespace Teldevex.Galrivik.ApplicationLayer.PlanVis
{
	public class MainForm : ExtendedMainForm
	{
		public MainForm()
		{
			Text = "PlanVis";
		}

		protected override IEnumerable<IProjectStart> GetProjectStarts()
		{
			return new IProjectStart[] { new PlanwiseStart() }.Concat(base.GetProjectStarts());
		}
	}
}
