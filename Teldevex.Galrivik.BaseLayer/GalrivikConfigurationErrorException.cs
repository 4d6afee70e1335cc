using System;

namespace Teldevex.Galrivik.BaseLayer
{
	/// <summary>
	/// A setting or control table that does not fit what the code asks of it.
	/// </summary>
	public class GalrivikConfigurationErrorException : Exception
	{
		public GalrivikConfigurationErrorException(string message) : base(message)
		{
		}
	}
}
