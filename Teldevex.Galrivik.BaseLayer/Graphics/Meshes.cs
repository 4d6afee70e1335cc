// Stand-in: the 3D engine's terrain mesh, text mesh and height map (the engine is a Direct3D
// renderer that is not rebuilt). The terrain is a grid of heights; the text mesh keeps its text.
using System;
using System.Drawing;
using SlimDX;

namespace Teldevex.Galrivik.BaseLayer.Graphics
{
	/// <summary>
	/// A square grid over -0.5..0.5 in X and Z (a drawable's World scales it) with a height at each
	/// point, 0 until a height map lifts it.
	/// </summary>
	public class TerrainMesh
	{
		public const int Cells = 16;

		public float[,] Heights { get; } = new float[Cells + 1, Cells + 1];

		public void Reset() => Array.Clear(Heights, 0, Heights.Length);

		/// <summary>
		/// Gives each grid point the height map's height at its place, the grid spanning min..max in
		/// X and Z.
		/// </summary>
		public void ApplyHeightMap(HeightMap heightMap, Vector3 min, Vector3 max)
		{
			for (int i = 0; i <= Cells; i++)
				for (int j = 0; j <= Cells; j++)
					heightMap.TrySample(new Vector3(min.X + (max.X - min.X) * i / Cells, 0, min.Z + (max.Z - min.Z) * j / Cells), out Heights[i, j]);
		}
	}

	public class Font
	{
		public Font(string file) => File = file;

		public string File { get; }
	}

	public class TextMesh
	{
		public TextMesh(Font font, string value)
		{
			Font = font;
			Value = value;
		}

		public Font Font { get; }
		public string Value { get; set; }
	}

	/// <summary>
	/// Heights over a rectangle (min..max in X and Z), from a greyscale image: black is min.Y, white
	/// max.Y. The image's top row is the rectangle's far (max Z) edge.
	/// </summary>
	public class HeightMap
	{
		private readonly float[,] _heights;
		private readonly Vector3 _min, _max;

		private HeightMap(float[,] heights, Vector3 min, Vector3 max)
		{
			_heights = heights;
			_min = min;
			_max = max;
		}

		/// <param name="quality">The engine's sampling quality; this stand-in reads every pixel.</param>
		public static HeightMap FromTiff(string file, Vector3 min, Vector3 max, int quality)
		{
			using (var image = new Bitmap(file))
			{
				var heights = new float[image.Width, image.Height];
				for (int x = 0; x < image.Width; x++)
					for (int y = 0; y < image.Height; y++)
						heights[x, y] = min.Y + (max.Y - min.Y) * image.GetPixel(x, y).GetBrightness();
				return new HeightMap(heights, min, max);
			}
		}

		/// <summary>
		/// The height at the position's X and Z (its nearest pixel); false, and 0, outside the
		/// rectangle.
		/// </summary>
		public bool TrySample(Vector3 position, out float height)
		{
			double u = (position.X - _min.X) / (_max.X - _min.X), v = (_max.Z - position.Z) / (_max.Z - _min.Z);
			height = 0;
			if (!(u >= 0 && u <= 1 && v >= 0 && v <= 1))
				return false;
			height = _heights[(int)Math.Round(u * (_heights.GetLength(0) - 1)), (int)Math.Round(v * (_heights.GetLength(1) - 1))];
			return true;
		}
	}
}
