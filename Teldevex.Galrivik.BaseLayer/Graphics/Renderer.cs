// Stand-in: the 3D engine's renderer (a Direct3D renderer that is not rebuilt). It draws with GDI+:
// terrain meshes as their grid in perspective, billboards as upright quads of their size (the
// first two values of their properties) at their World position, in a colour of their texture's
// name, and quads of the orthogonal camera (the compass) as turned squares in the lower left
// corner. Effects, meshes and textures are not interpreted; their files must exist.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using SlimDX;
using Viewport = Teldevex.Galrivik.BaseLayer.Graphics.UI.Viewport;

namespace Teldevex.Galrivik.BaseLayer.Graphics
{
	/// <summary>
	/// Where the main camera stands (Position) and what it looks at (Target).
	/// </summary>
	public class Camera
	{
		public Vector3 Position { get; set; } = new Vector3(0, 1, -1);
		public Vector3 Target { get; set; }
		public float FieldOfView { get; set; } = (float)Math.PI / 3;
	}

	public class ResourceManager
	{
		public Font GetFont(string file) => File.Exists(file) ? new Font(file) : throw new FileNotFoundException("Font not found: " + file, file);
	}

	public class Renderer
	{
		private readonly List<IDrawable> _drawables = new List<IDrawable>();

		public Renderer(Viewport viewport) => Viewport = viewport;

		public Camera WorldCamera { get; } = new Camera();
		public Viewport Viewport { get; }
		public ResourceManager ResourceManager { get; } = new ResourceManager();

		public void Add(IDrawable drawable)
		{
			var description = drawable.DrawableDescription;
			foreach (var file in new[] { description.Effect }.Concat(description.Textures?.Values ?? Enumerable.Empty<string>()))
				if (!File.Exists(file))
					throw new FileNotFoundException("Art file not found: " + file, file);
			_drawables.Add(drawable);
		}

		public void Remove(IDrawable drawable)
		{
			if (!_drawables.Remove(drawable))
				throw new ArgumentException("The drawable is not in the renderer.");
		}

		/// <summary>
		/// Writes the picture of the viewport's size as a JPEG.
		/// </summary>
		public void Screenshot(string file)
		{
			using (var image = new Bitmap(Math.Max(1, Viewport.ClientSize.Width), Math.Max(1, Viewport.ClientSize.Height)))
			{
				using (var graphics = System.Drawing.Graphics.FromImage(image))
					Draw(graphics, image.Size);
				image.Save(file, ImageFormat.Jpeg);
			}
		}

		public void Draw(System.Drawing.Graphics graphics, Size size)
		{
			graphics.Clear(Color.LightSkyBlue);
			graphics.SmoothingMode = SmoothingMode.AntiAlias;
			var camera = WorldCamera;
			Vector3 forward = Vector3.Normalize(camera.Target - camera.Position), right = Vector3.Normalize(Vector3.Cross(new Vector3(0, 1, 0), forward)), up = Vector3.Cross(forward, right);
			float focal = size.Height / 2f / (float)Math.Tan(camera.FieldOfView / 2);
			// A point's place on the screen and its depth; no place behind the camera.
			PointF? project(Vector3 point, out float depth)
			{
				var d = point - camera.Position;
				depth = Vector3.Dot(d, forward);
				return depth < 0.01f ? (PointF?)null : new PointF(size.Width / 2f + Vector3.Dot(d, right) * focal / depth, size.Height / 2f - Vector3.Dot(d, up) * focal / depth);
			}

			using (var pen = new Pen(Color.DarkOliveGreen))
				foreach (var drawable in _drawables.Where(d => d.DrawableDescription.MeshDescription.Terrain != null))
				{
					var heights = drawable.DrawableDescription.MeshDescription.Terrain.Heights;
					int n = heights.GetLength(0) - 1;
					PointF? at(int i, int j) => project(Vector3.TransformCoordinate(new Vector3(i / (float)n - 0.5f, heights[i, j], j / (float)n - 0.5f), drawable.World), out _);
					for (int i = 0; i <= n; i++)
						for (int j = 0; j <= n; j++)
							foreach (var next in new[] { i < n ? at(i + 1, j) : null, j < n ? at(i, j + 1) : null })
								if (at(i, j) is PointF a && next is PointF b)
									graphics.DrawLine(pen, a, b);
				}

			var billboards = new List<Tuple<float, PointF[], string>>();
			foreach (var drawable in _drawables.Where(d => d.DrawableDescription.MeshDescription.BuiltinMesh == BuiltinMesh.Billboard))
			{
				var properties = new DataStream();
				drawable.WriteProperties(properties);
				properties.Position = 0;
				var extent = properties.Read<Vector2>();
				var centre = drawable.World.TranslationComponent();
				if (project(centre - new Vector3(0, extent.Y / 2, 0), out float depth) is PointF foot && project(centre + new Vector3(0, extent.Y / 2, 0), out _) is PointF top)
				{
					float half = extent.X / 2 * focal / depth;
					billboards.Add(Tuple.Create(depth, new[] { new PointF(foot.X - half, foot.Y), new PointF(foot.X + half, foot.Y), new PointF(top.X + half, top.Y), new PointF(top.X - half, top.Y) },
						drawable.DrawableDescription.Textures["Albedo"]));
				}
			}
			// The farthest first, so the nearer ones cover them.
			foreach (var billboard in billboards.OrderByDescending(b => b.Item1))
				using (var brush = new SolidBrush(textureColour(billboard.Item3)))
				{
					graphics.FillPolygon(brush, billboard.Item2);
					graphics.DrawPolygon(Pens.Black, billboard.Item2);
				}

			// Orthogonal quads: -0.5..0.5 turned, scaled and placed by World in a square of the
			// view's smaller side, 0,0 at the lower left; a line marks the quad's top.
			float side = Math.Min(size.Width, size.Height);
			PointF screen(Vector3 p) => new PointF(p.X * side, size.Height - p.Y * side);
			using (var brush = new SolidBrush(Color.FromArgb(128, Color.White)))
				foreach (var drawable in _drawables.Where(d => d.DrawableDescription.Camera == DrawableDescription.RenderingCamera.Orthogonal))
				{
					var corners = new[] { new Vector3(-0.5f, -0.5f, 0), new Vector3(0.5f, -0.5f, 0), new Vector3(0.5f, 0.5f, 0), new Vector3(-0.5f, 0.5f, 0) }
						.Select(c => screen(Vector3.TransformCoordinate(c, drawable.World))).ToArray();
					graphics.FillPolygon(brush, corners);
					graphics.DrawPolygon(Pens.DimGray, corners);
					graphics.DrawLine(Pens.Red, screen(Vector3.TransformCoordinate(new Vector3(), drawable.World)), screen(Vector3.TransformCoordinate(new Vector3(0, 0.5f, 0), drawable.World)));
				}
		}

		// Each texture its own green-brown colour, the same for its name every time.
		private static Color textureColour(string texture)
		{
			int hash = texture.Aggregate(17, (h, c) => h * 31 + c) & 0xffff;
			return Color.FromArgb(40 + hash % 120, 90 + (hash >> 7) % 120, 20 + (hash >> 11) % 40);
		}
	}
}
