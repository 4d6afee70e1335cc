namespace Teldevex.Galrivik.DomainLayer.ValueModel
{
	/// <summary>
	/// A treatment unit's economic value; the terminal value is that of the stand after the last period.
	/// </summary>
	public class ValueData
	{
		public double TerminalValue { get; set; }
	}
}
