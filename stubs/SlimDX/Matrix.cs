// Stand-in: SlimDX's 4x4 matrix (SlimDX is not served): row vectors times the matrix, as in
// Direct3D, so a product A * B applies A first; a translation sits in the fourth row.
using System;

namespace SlimDX
{
	public struct Matrix
	{
		public float M11, M12, M13, M14;
		public float M21, M22, M23, M24;
		public float M31, M32, M33, M34;
		public float M41, M42, M43, M44;

		public static Matrix Identity => new Matrix { M11 = 1, M22 = 1, M33 = 1, M44 = 1 };

		public static Matrix RotationZ(float angle)
		{
			var m = Identity;
			m.M11 = m.M22 = (float)Math.Cos(angle);
			m.M12 = (float)Math.Sin(angle);
			m.M21 = -m.M12;
			return m;
		}

		public static Matrix Scaling(Vector3 scale)
		{
			var m = Identity;
			m.M11 = scale.X;
			m.M22 = scale.Y;
			m.M33 = scale.Z;
			return m;
		}

		public static Matrix Translation(float x, float y, float z)
		{
			var m = Identity;
			m.M41 = x;
			m.M42 = y;
			m.M43 = z;
			return m;
		}

		public static Matrix Translation(Vector3 v) => Translation(v.X, v.Y, v.Z);

		public static Matrix operator *(Matrix a, Matrix b)
		{
			float[] x = a.ToArray(), y = b.ToArray(), r = new float[16];
			for (int i = 0; i < 4; i++)
				for (int j = 0; j < 4; j++)
					for (int k = 0; k < 4; k++)
						r[i * 4 + j] += x[i * 4 + k] * y[k * 4 + j];
			return new Matrix
			{
				M11 = r[0], M12 = r[1], M13 = r[2], M14 = r[3], M21 = r[4], M22 = r[5], M23 = r[6], M24 = r[7],
				M31 = r[8], M32 = r[9], M33 = r[10], M34 = r[11], M41 = r[12], M42 = r[13], M43 = r[14], M44 = r[15]
			};
		}

		private float[] ToArray() => new[] { M11, M12, M13, M14, M21, M22, M23, M24, M31, M32, M33, M34, M41, M42, M43, M44 };
	}
}
