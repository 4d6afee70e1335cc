// Stand-in: the 3D engine's description of what to draw (the engine is a Direct3D renderer that is
// not rebuilt). The effect, texture and font names are kept as given; the GDI+ renderer stand-in
// only checks that their files exist.
using System.Collections.Generic;
using SlimDX;

namespace Teldevex.Galrivik.BaseLayer.Graphics
{
	/// <summary>
	/// Something the renderer draws: its description, its place (World) and the properties that it
	/// writes for its effect.
	/// </summary>
	public interface IDrawable
	{
		DrawableDescription DrawableDescription { get; set; }
		Matrix World { get; }
		Bounds Bounds { get; }
		void WriteProperties(DataStream writeStream);
	}

	public class DrawableDescription
	{
		public enum RenderingCamera { Orthogonal, Main, UI, RegularCamera }

		public string Effect { get; set; }
		public MeshDescription MeshDescription { get; set; }
		public BlendMode BlendMode { get; set; }
		public Dictionary<string, string> Textures { get; set; }
		public RenderingCamera Camera { get; set; }
		public TextMesh TextureProvider { get; set; }
	}

	public enum BuiltinMesh { Quad, Billboard }

	public enum BlendMode { Alpha, Transparent, Opaque, Frontmost }

	public class MeshDescription
	{
		public MeshDescription(BuiltinMesh builtinMesh) => BuiltinMesh = builtinMesh;
		public MeshDescription(TerrainMesh terrain) => Terrain = terrain;
		public MeshDescription(TextMesh text) => Text = text;

		public BuiltinMesh? BuiltinMesh { get; }
		public TerrainMesh Terrain { get; }
		public TextMesh Text { get; }
	}

	public abstract class Bounds
	{
	}

	public class BoundingCylinder : Bounds
	{
		public BoundingCylinder(float radius, float halfHeight)
		{
			Radius = radius;
			HalfHeight = halfHeight;
		}

		public float Radius { get; set; }
		public float HalfHeight { get; set; }
	}

	public static class MatrixExtensions
	{
		public static Vector3 TranslationComponent(this Matrix matrix) => new Vector3(matrix.M41, matrix.M42, matrix.M43);
	}
}
