namespace Teldevex.Galrivik.DomainLayer.ValueModel
{
	/// <summary>
	/// A price list, a project item.
	/// </summary>
	public class Pricelist
	{
		public string Name { get; set; }
	}
}
