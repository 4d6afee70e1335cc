using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Teldevex.Galrivik.BaseLayer.ProgressHandling;
using Teldevex.Galrivik.DomainLayer.ForestDomainHandling;
using Teldevex.Galrivik.DomainLayer.ResultHandling;
using Teldevex.Galrivik.DomainLayer.ResultHandling.UI;

namespace Teldevex.Galrivik.DomainLayer.RegionalFramework.UI
{
	public class InitialStateContainerControl : UserControl
	{
		private readonly InitialStateManager _manager;

		public InitialStateContainerControl(InitialStateManager manager) => _manager = manager;

		public event EventHandler OnNewBufferZoneResults;
	}

	public class SettingsContainerControl : UserControl
	{
		private readonly UpdateStatus _updateStatus;
		private readonly ToolStripProgressBar _progressBar;

		public SettingsContainerControl(UpdateStatus updateStatus, ToolStripProgressBar progressBar)
		{
			_updateStatus = updateStatus;
			_progressBar = progressBar;
		}
	}
}

namespace Teldevex.Galrivik.DomainLayer.ResultHandling.UI
{
	public class ResultsContainerControl : UserControl
	{
		public ResultListControl ResultListControl { get; } = new ResultListControl();
		public bool ShowAllTreatmentUnitsTab { get; set; }
	}

	public class ResultListControl : UserControl
	{
		public bool UseOptimizationsAsSimulations { get; set; }
		public ResultType ResultType { get; set; }
		public bool ShowToolbar { get; set; }
		public bool ShowSimulationTypeControl { get; set; }
	}
}

namespace Teldevex.Galrivik.DomainLayer.GIS.UI
{
	public class MapControlSingle : UserControl
	{
		private readonly ResultType _resultType;

		public MapControlSingle(ResultType resultType) => _resultType = resultType;

		public bool SimulationTypeIsSelectable { get; set; }
	}
}

namespace Teldevex.Galrivik.DomainLayer.ReportHandling.UI
{
	public class ReportContainerControl : UserControl
	{
		private readonly bool _showResults;

		public ReportContainerControl(bool showResults) => _showResults = showResults;

		public bool ShowSimulationTypeControl { get; set; }
		public bool ShowResults { get; set; }
		public bool IncludeOptimization { get; set; }
	}
}

namespace Teldevex.Galrivik.DomainLayer.UserDefined.UI
{
	public class UserResultDialog : Form
	{
	}
}

namespace Teldevex.Galrivik.DomainLayer.ForestDomainHandling
{
	public enum CategoryAssignmentMethodType
	{
	}

	public class ForestDomain
	{
		public CategoryAssignmentMethodType CategoryAssignmentMethod { get; set; }
		public Guid ControlCategoryConfigurationGuid { get; set; }
	}

	public class ForestDomainTemplate
	{
		public bool Active { get; set; }
		public List<ForestDomain> ForestDomains { get; set; } = new List<ForestDomain>();
	}
}

namespace Teldevex.Galrivik.DomainLayer.ForestDomainHandling.UI
{
	public class CategoryAssignmentOverviewDialog : Form
	{
		private readonly ForestDomainTemplate _template;

		public CategoryAssignmentOverviewDialog(ForestDomainTemplate template) => _template = template;

		public IList<Tuple<string, CategoryAssignmentMethodType, Guid>> DomainData { get; } = new List<Tuple<string, CategoryAssignmentMethodType, Guid>>();
	}
}
