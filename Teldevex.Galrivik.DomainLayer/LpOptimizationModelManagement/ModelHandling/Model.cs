using System.Collections.Generic;
using System.Xml.Serialization;
using Teldevex.Galrivik.BaseLayer.Projects;

namespace Teldevex.Galrivik.DomainLayer.LpOptimizationModelManagement.ModelHandling
{
	/// <summary>
	/// A linear optimization model: an objective to maximize or minimize and linear constraints
	/// over named variables. ModelFileReader reads it from a model file.
	/// </summary>
	public class Model
	{
		public string Name { get; set; }
		public bool Maximize { get; set; }
		public List<Term> Objective { get; set; } = new List<Term>();
		public List<Constraint> Constraints { get; set; } = new List<Constraint>();
	}

	/// <summary>
	/// Coefficient times variable.
	/// </summary>
	public class Term
	{
		[XmlAttribute]
		public string Variable { get; set; }
		[XmlAttribute]
		public double Coefficient { get; set; }
	}

	/// <summary>
	/// Sum of the terms, Relation ("&lt;=", "&gt;=" or "="), right-hand side.
	/// </summary>
	public class Constraint
	{
		[XmlAttribute]
		public string Name { get; set; }
		public List<Term> Terms { get; set; } = new List<Term>();
		[XmlAttribute]
		public string Relation { get; set; }
		[XmlAttribute]
		public double RightHandSide { get; set; }
	}

	/// <summary>
	/// The project's optimization model, a project item.
	/// </summary>
	public class ProjectModel : IProjectItem
	{
		public ProjectModel()
		{
		}

		public ProjectModel(IProject project, Model model)
		{
			Project = project;
			Model = model;
		}

		[XmlIgnore]
		public IProject Project { get; set; }

		public Model Model { get; set; }
	}
}
