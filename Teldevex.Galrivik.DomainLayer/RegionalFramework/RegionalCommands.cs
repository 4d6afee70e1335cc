using Teldevex.Galrivik.BaseLayer.CommandHandling;
using Teldevex.Galrivik.BaseLayer.ProgressHandling;

namespace Teldevex.Galrivik.DomainLayer.RegionalFramework
{
	public class RegionalSimulationCommand : CommandBase
	{
		private readonly UpdateStatus _updateStatus;

		public RegionalSimulationCommand(UpdateStatus updateStatus) => _updateStatus = updateStatus;

		public override void Do()
		{
		}
	}
}

namespace Teldevex.Galrivik.DomainLayer.RegionalFramework.MonteCarlo
{
	public class RegionalMonteCarloCommand : CommandBase
	{
		private readonly UpdateStatus _updateStatus;

		public RegionalMonteCarloCommand(UpdateStatus updateStatus) => _updateStatus = updateStatus;

		public override void Do()
		{
		}
	}
}

namespace Teldevex.Galrivik.DomainLayer.RegionalFramework.StartYearManagement.UI
{
	public class GrowToStartYearCommand : CommandBase
	{
		private readonly UpdateStatus _updateStatus;

		public GrowToStartYearCommand(UpdateStatus updateStatus) => _updateStatus = updateStatus;

		public override void Do()
		{
		}
	}

	public class RemoveStartYearSimulationCommand : CommandBase
	{
		private readonly UpdateStatus _updateStatus;

		public RemoveStartYearSimulationCommand(UpdateStatus updateStatus) => _updateStatus = updateStatus;

		public override void Do()
		{
		}
	}
}

namespace Teldevex.Galrivik.DomainLayer.HabitatModel
{
	public class RunHabitatModelCommand : CommandBase
	{
		public override void Do()
		{
		}
	}
}

namespace Teldevex.Galrivik.DomainLayer.Forest.SpeciesClass
{
	public class OpenSpeciesClassEditorCommand : CommandBase
	{
		private readonly ProjectHandling.Project _project;

		public OpenSpeciesClassEditorCommand(ProjectHandling.Project project) => _project = project;

		public override void Do()
		{
		}
	}
}

namespace Teldevex.Galrivik.DomainLayer.ProductionModel
{
	public class ProductionModelControlTable : ProjectHandling.IControlTable
	{
	}
}

namespace Teldevex.Galrivik.DomainLayer.LpOptimizationModelManagement.ModelHandling
{
	public static class ModelManager
	{
	}
}
