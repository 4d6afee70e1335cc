using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using PlanEvalWeb.Data.Data;
using Teldevex.Galrivik.BaseLayer.Projects;
using Teldevex.Galrivik.BaseLayer.Services;
using Teldevex.Galrivik.DomainLayer.Forest;
using Teldevex.Galrivik.DomainLayer.ProjectHandling;
using Teldevex.Galrivik.DomainLayer.ResultHandling;

namespace Teldevex.Galrivik.DomainLayer.Mcda
{
	/// <summary>
	/// A plan alternative: a simulation of the project's results with its figures (m³ over the
	/// forest's hectares).
	/// </summary>
	public class PlanAlternative
	{
		public const string TotalHarvest = "Harvest, total (m³)", FinalVolume = "Volume at the end (m³)";

		public PlanAlternative(Simulation simulation, ForestData forest)
		{
			Id = simulation.SimulationGuid;
			Name = simulation.Name ?? simulation.SimulationGuid.ToString();
			var hectares = forest?.TreatmentUnits.ToDictionary(u => u.Id, u => u.Hectares) ?? new Dictionary<string, double>();
			double total(IEnumerable<PeriodResult> results, Func<PeriodResult, double> value) =>
				results.Sum(r => value(r) * (hectares.TryGetValue(r.TreatmentUnitId, out double ha) ? ha : 0));
			Figures[TotalHarvest] = total(simulation.Results, r => r.Harvest);
			int last = simulation.Results.Count == 0 ? 0 : simulation.Results.Max(r => r.Period);
			Figures[FinalVolume] = total(simulation.Results.Where(r => r.Period == last), r => r.Volume);
			for (int period = 1; period <= last; period++)
				Figures[$"Harvest, period {period} (m³)"] = total(simulation.Results.Where(r => r.Period == period), r => r.Harvest);
		}

		public Guid Id { get; }
		public string Name { get; }
		public Dictionary<string, double> Figures { get; } = new Dictionary<string, double>();
	}

	/// <summary>
	/// The multi-criteria model of a project (a project item): the weighting method, the criteria
	/// tree, the plans checked for evaluation and the stakeholders. Online users' weights fetched
	/// from the web database are held as temporary stakeholders.
	/// </summary>
	public class McdaModel : IProjectItem, ITemplateItem
	{
		private WeightMethod _planWeightMethod;

		[XmlAttribute] public Guid ModelId { get; set; } = Guid.NewGuid();

		[XmlAttribute]
		public WeightMethod PlanWeightMethod
		{
			get => _planWeightMethod;
			set
			{
				_planWeightMethod = value;
				NotifyChanged();
			}
		}

		/// <summary>
		/// The goal: the criteria are its descendants.
		/// </summary>
		public CriteriaNode Root { get; set; } = new CriteriaNode { Name = "Goal" };

		[XmlArrayItem("Plan")] public List<Guid> SelectedPlans { get; set; } = new List<Guid>();
		public List<Stakeholder> Stakeholders { get; set; } = new List<Stakeholder>();
		[XmlIgnore] public List<TemporaryStakeholder> TemporaryStakeholders { get; } = new List<TemporaryStakeholder>();
		[XmlIgnore] public IEnumerable<IStakeholder> StakeHoldersAndTemporaryStakeholders => Stakeholders.Cast<IStakeholder>().Concat(TemporaryStakeholders);
		[XmlIgnore] public IProject Project { get; set; }

		public event EventHandler ItemChanged;
		public event EventHandler FetchFromWebComplete;
		public event Action<IStakeholder> StakeholderAdded;
		public event Action<IStakeholder> StakeholderRemoved;
		public event Action<IStakeholder> StakeholderIncludedNodesChanged;

		/// <summary>
		/// The active project's model, added to the project if it has none; null without a project.
		/// </summary>
		public static McdaModel GetCurrentMcdaModel()
		{
			var project = Service<IProjectService>.Get().ActiveProject;
			return project == null ? null : Of(project);
		}

		/// <summary>
		/// The project's model, added to it if it has none.
		/// </summary>
		public static McdaModel Of(IProject project)
		{
			var model = project.GetItem<McdaModel>();
			if (model == null)
				project.AddItem(model = new McdaModel());
			return model;
		}

		/// <summary>
		/// A model taken from a template is a model of its own on the web, without the template's plans.
		/// </summary>
		public void TakenFromTemplate()
		{
			ModelId = Guid.NewGuid();
			SelectedPlans.Clear();
		}

		public void NotifyChanged() => ItemChanged?.Invoke(this, EventArgs.Empty);

		/// <summary>
		/// Every criterion (the goal left out) by its id.
		/// </summary>
		public Dictionary<Guid, CriteriaNode> GetFlatNodesStructure() => Root.Descendants().ToDictionary(n => n.Id);

		/// <summary>
		/// The plans: the simulations of the project's results.
		/// </summary>
		public List<PlanAlternative> GetPlans()
		{
			var forest = Project?.GetItem<ForestData>();
			return Project?.GetItem<ResultStore>()?.Simulations.Select(s => new PlanAlternative(s, forest)).ToList() ?? new List<PlanAlternative>();
		}

		public List<PlanAlternative> GetSelectedPlans() => GetPlans().Where(p => SelectedPlans.Contains(p.Id)).ToList();

		public void SelectPlan(Guid plan, bool selected)
		{
			SelectedPlans.Remove(plan);
			if (selected)
				SelectedPlans.Add(plan);
		}

		/// <summary>
		/// A leaf is configured when it has a figure that every checked plan holds.
		/// </summary>
		public bool IsConfigured(CriteriaNode leaf, IList<PlanAlternative> plans) =>
			leaf.IsLeaf && leaf.Figure != null && plans.All(p => p.Figures.ContainsKey(leaf.Figure));

		public void AddStakeholder(Stakeholder stakeholder)
		{
			Stakeholders.Add(stakeholder);
			StakeholderAdded?.Invoke(stakeholder);
		}

		public void RemoveStakeholder(Stakeholder stakeholder)
		{
			if (Stakeholders.Remove(stakeholder))
				StakeholderRemoved?.Invoke(stakeholder);
		}

		public static bool IsIncluded(IStakeholder stakeholder, CriteriaNode node) => !stakeholder.ExcludedNodes.Contains(node.Id);

		public void SetIncluded(IStakeholder stakeholder, CriteriaNode node, bool included)
		{
			stakeholder.ExcludedNodes.Remove(node.Id);
			if (!included)
				stakeholder.ExcludedNodes.Add(node.Id);
			StakeholderIncludedNodesChanged?.Invoke(stakeholder);
		}

		/// <summary>
		/// The weight the stakeholder set for the node, or null.
		/// </summary>
		public static double? GetWeight(IStakeholder stakeholder, CriteriaNode node) =>
			stakeholder.Weights.FirstOrDefault(w => w.NodeId == node.Id)?.Weight;

		/// <summary>
		/// Sets the stakeholder's weight of the node; null removes it.
		/// </summary>
		public void SetWeight(IStakeholder stakeholder, CriteriaNode node, double? weight)
		{
			stakeholder.Weights.RemoveAll(w => w.NodeId == node.Id);
			if (weight != null)
				stakeholder.Weights.Add(new NodeWeight { NodeId = node.Id, Weight = weight.Value });
			NotifyChanged();
		}

		/// <summary>
		/// The node's weight among its siblings that count for the stakeholder (included, and holding
		/// a configured leaf): equal under NoWeighting, else the weights set (1 where none is set)
		/// divided by their sum. Zero for a node that doesn't count.
		/// </summary>
		public double NormalizedWeight(IStakeholder stakeholder, CriteriaNode node, IList<PlanAlternative> plans)
		{
			var parent = Root.ParentOf(node);
			if (parent == null || !counts(stakeholder, node, plans))
				return 0;
			var siblings = parent.Children.Where(c => counts(stakeholder, c, plans)).ToList();
			double raw(CriteriaNode n) => PlanWeightMethod == WeightMethod.NoWeighting ? 1 : GetWeight(stakeholder, n) ?? 1;
			double sum = siblings.Sum(raw);
			return sum > 0 ? raw(node) / sum : 0;
		}

		/// <summary>
		/// The product of the normalised weights from the goal down to the node.
		/// </summary>
		public double PathWeight(IStakeholder stakeholder, CriteriaNode node, IList<PlanAlternative> plans)
		{
			double weight = 1;
			for (var n = node; n != Root; n = Root.ParentOf(n))
				weight *= NormalizedWeight(stakeholder, n, plans);
			return weight;
		}

		private bool counts(IStakeholder stakeholder, CriteriaNode node, IList<PlanAlternative> plans) =>
			IsIncluded(stakeholder, node) && (node.IsLeaf ? IsConfigured(node, plans) : node.Children.Any(c => counts(stakeholder, c, plans)));

		/// <summary>
		/// Each checked plan's score for the stakeholder: the sum over the configured leaves of the
		/// leaf's path weight times the plan's value scaled 0..1 over the checked plans (1 for the
		/// best; all 1 where the plans are equal).
		/// </summary>
		public Dictionary<Guid, double> Evaluate(IStakeholder stakeholder)
		{
			var plans = GetSelectedPlans();
			var scores = plans.ToDictionary(p => p.Id, p => 0.0);
			if (plans.Count == 0)
				return scores;
			foreach (var leaf in Root.Descendants().Where(n => IsConfigured(n, plans)))
			{
				double weight = PathWeight(stakeholder, leaf, plans);
				double min = plans.Min(p => p.Figures[leaf.Figure]), max = plans.Max(p => p.Figures[leaf.Figure]);
				foreach (var plan in plans)
				{
					double scaled = max > min ? (plan.Figures[leaf.Figure] - min) / (max - min) : 1;
					scores[plan.Id] += weight * (leaf.MoreIsBetter || max == min ? scaled : 1 - scaled);
				}
			}
			return scores;
		}

		/// <summary>
		/// Reads the weights online users stored for this model in the web database, replacing the
		/// temporary stakeholders of the last fetch, and raises FetchFromWebComplete.
		/// </summary>
		public void FetchFromWebServer(PlanEvalDbContext context)
		{
			if (context == null)
				throw new InvalidOperationException("No web database: check the server settings.");
			var users = context.GetUserWeights(ModelId);
			var nodes = GetFlatNodesStructure();
			foreach (var old in TemporaryStakeholders.ToList())
			{
				TemporaryStakeholders.Remove(old);
				StakeholderRemoved?.Invoke(old);
			}
			foreach (var user in users)
			{
				var stakeholder = new TemporaryStakeholder(user.Key);
				stakeholder.Weights.AddRange(user.Value.Where(w => nodes.ContainsKey(w.Key)).Select(w => new NodeWeight { NodeId = w.Key, Weight = w.Value }));
				TemporaryStakeholders.Add(stakeholder);
				StakeholderAdded?.Invoke(stakeholder);
			}
			FetchFromWebComplete?.Invoke(this, EventArgs.Empty);
		}
	}
}
