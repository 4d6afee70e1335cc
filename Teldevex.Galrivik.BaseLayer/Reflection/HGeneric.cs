using System;

namespace Teldevex.Galrivik.BaseLayer.Reflection
{
	public static class HGeneric
	{
		/// <summary>
		/// The underlying type of a Nullable type (double for double?), else the type itself.
		/// </summary>
		public static Type ConvertNullableToUnderlyingType(Type type) => Nullable.GetUnderlyingType(type) ?? type;
	}
}
