using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Serialization;
using Teldevex.Galrivik.BaseLayer.Services;
using Teldevex.Galrivik.DomainLayer.ProjectHandling;
using Teldevex.Galrivik.DomainLayer.ProjectHandling.UI;

namespace Teldevex.Galrivik.DomainLayer.ForestDomainHandling
{
	/// <summary>
	/// How the treatment units of a forest domain get their control categories.
	/// </summary>
	public enum CategoryAssignmentMethodType
	{
		/// <summary>The project's default control categories.</summary>
		Default,
		/// <summary>The categories of the domain's control category configuration.</summary>
		Configuration,
		/// <summary>The domain is left untreated.</summary>
		Excluded
	}

	public class ControlCategoryConfiguration
	{
		[XmlAttribute] public Guid Guid { get; set; } = Guid.NewGuid();
		[XmlAttribute] public string Name { get; set; }
	}

	public class ForestDomain
	{
		[XmlAttribute] public string Name { get; set; }
		[XmlAttribute] public CategoryAssignmentMethodType CategoryAssignmentMethod { get; set; }
		[XmlAttribute] public Guid ControlCategoryConfigurationGuid { get; set; }
	}

	/// <summary>
	/// A model of forest domains and the control category configurations they may use.
	/// </summary>
	public class ForestDomainTemplate
	{
		[XmlAttribute] public string Name { get; set; }
		[XmlAttribute] public bool Active { get; set; }
		public List<ForestDomain> ForestDomains { get; set; } = new List<ForestDomain>();
		public List<ControlCategoryConfiguration> Configurations { get; set; } = new List<ControlCategoryConfiguration>();

		/// <summary>
		/// The template new projects get: coniferous, broadleaved and mixed forest, with a production and
		/// a conservation configuration, all domains on the default categories.
		/// </summary>
		public static ForestDomainTemplate CreateDefault() => new ForestDomainTemplate
		{
			Name = "Default",
			Active = true,
			ForestDomains = new[] { "Coniferous forest", "Broadleaved forest", "Mixed forest" }.Select(n => new ForestDomain { Name = n }).ToList(),
			Configurations = { new ControlCategoryConfiguration { Name = "Production" }, new ControlCategoryConfiguration { Name = "Conservation" } }
		};
	}

	/// <summary>
	/// Gives new projects the default forest domain template.
	/// </summary>
	public class ForestDomainService : IService
	{
		public void Activate() => Service<ProjectService>.Get().ProjectCreated += projectCreated;

		public void Deactivate() => Service<ProjectService>.Get().ProjectCreated -= projectCreated;

		private static void projectCreated(object sender, ProjectEventArgs e) => e.Project.AddItem(ForestDomainTemplate.CreateDefault());
	}
}

namespace Teldevex.Galrivik.DomainLayer.ForestDomainHandling.UI
{
	/// <summary>
	/// The template's forest domains with their assignment method and configuration; DomainData holds
	/// the edited rows (domain name, method, configuration) in the order of the domains.
	/// </summary>
	public class CategoryAssignmentOverviewDialog : GridDialog
	{
		private readonly List<ControlCategoryConfiguration> _configurations;

		public CategoryAssignmentOverviewDialog(ForestDomainTemplate template) : base("Control category assignment: " + template.Name)
		{
			_configurations = new[] { new ControlCategoryConfiguration { Guid = Guid.Empty, Name = "(none)" } }.Concat(template.Configurations).ToList();
			Grid.Columns.Add(new DataGridViewTextBoxColumn { HeaderText = "Forest domain", ReadOnly = true });
			Grid.Columns.Add(new DataGridViewComboBoxColumn { HeaderText = "Assignment method", DataSource = Enum.GetValues(typeof(CategoryAssignmentMethodType)), ValueType = typeof(CategoryAssignmentMethodType) });
			var configuration = new DataGridViewComboBoxColumn { HeaderText = "Configuration" };
			configuration.Items.AddRange(_configurations.Select(c => c.Name).ToArray());
			Grid.Columns.Add(configuration);
			foreach (var domain in template.ForestDomains)
				Grid.Rows.Add(domain.Name, domain.CategoryAssignmentMethod, (_configurations.FirstOrDefault(c => c.Guid == domain.ControlCategoryConfigurationGuid) ?? _configurations[0]).Name);
		}

		public IList<Tuple<string, CategoryAssignmentMethodType, Guid>> DomainData { get; } = new List<Tuple<string, CategoryAssignmentMethodType, Guid>>();

		protected override bool Save(out string error)
		{
			DomainData.Clear();
			foreach (DataGridViewRow row in Grid.Rows)
			{
				var method = (CategoryAssignmentMethodType)row.Cells[1].Value;
				var guid = _configurations.First(c => c.Name == (string)row.Cells[2].Value).Guid;
				if (method == CategoryAssignmentMethodType.Configuration && guid == Guid.Empty)
				{
					error = $"Choose a configuration for {row.Cells[0].Value}.";
					return false;
				}
				DomainData.Add(Tuple.Create((string)row.Cells[0].Value, method, guid));
			}
			error = null;
			return true;
		}
	}
}
