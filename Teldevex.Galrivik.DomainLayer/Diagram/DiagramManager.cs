namespace Teldevex.Galrivik.DomainLayer.Diagram
{
	/// <summary>
	/// The service that keeps the diagram definitions.
	/// </summary>
	public class DiagramManager
	{
		public virtual string Name => "Diagrams";
	}
}
