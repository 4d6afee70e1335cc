// Stand-in: SlimDX's vectors (SlimDX is not served): the fields and the arithmetic that StandVis's
// drawables and the 3D engine stand-in use.
using System;

namespace SlimDX
{
	public struct Vector2
	{
		public float X;
		public float Y;

		public Vector2(float x, float y)
		{
			X = x;
			Y = y;
		}
	}

	public struct Vector3
	{
		public float X;
		public float Y;
		public float Z;

		public Vector3(float x, float y, float z)
		{
			X = x;
			Y = y;
			Z = z;
		}

		public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.X + b.X, a.Y + b.Y, a.Z + b.Z);
		public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.X - b.X, a.Y - b.Y, a.Z - b.Z);
		public static Vector3 operator *(Vector3 v, float s) => new Vector3(v.X * s, v.Y * s, v.Z * s);

		public float LengthSquared() => X * X + Y * Y + Z * Z;

		public static float Dot(Vector3 a, Vector3 b) => a.X * b.X + a.Y * b.Y + a.Z * b.Z;

		public static Vector3 Cross(Vector3 a, Vector3 b) => new Vector3(a.Y * b.Z - a.Z * b.Y, a.Z * b.X - a.X * b.Z, a.X * b.Y - a.Y * b.X);

		public static Vector3 Normalize(Vector3 v) => v * (1 / (float)Math.Sqrt(v.LengthSquared()));

		/// <summary>
		/// The point v (a row vector, w = 1) times the matrix, divided by the resulting w.
		/// </summary>
		public static Vector3 TransformCoordinate(Vector3 v, Matrix m)
		{
			float w = v.X * m.M14 + v.Y * m.M24 + v.Z * m.M34 + m.M44;
			return new Vector3(v.X * m.M11 + v.Y * m.M21 + v.Z * m.M31 + m.M41, v.X * m.M12 + v.Y * m.M22 + v.Z * m.M32 + m.M42,
				v.X * m.M13 + v.Y * m.M23 + v.Z * m.M33 + m.M43) * (1 / w);
		}
	}
}
