using System.Collections.Generic;
using System.Runtime.InteropServices;
using SlimDX;
using Teldevex.Galrivik.BaseLayer.Graphics;

namespace Teldevex.Galrivik.ApplicationLayer.StandVis.Drawable
{
    /// <summary>
    /// The terrain that the scene is built on.
    /// It consists of a quad and a texture.
    /// </summary>
    class Terrain : IDrawable
    {
        public DrawableDescription DrawableDescription { get; set; }
        private Matrix _world;
        public Matrix World => _world;

        public Bounds Bounds => null;

        public TerrainMesh Mesh;

        /// <summary>
        /// Pack = 16 pads the struct to the shader constant buffer's 16-byte alignment; the field
        /// order must match the layout the effect expects.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 16)]
        private struct Properties
        {
            public Vector2 UVScale;
        }
        private Properties _properties;

        public Terrain()
        {
            // Create mesh
            Mesh = new TerrainMesh();

            // Create drawable description
            DrawableDescription = new DrawableDescription
            {
                Effect = "Shaders/Standard.fx",
                MeshDescription = new MeshDescription(Mesh),
                Textures = new Dictionary<string, string>()
                {
                    { "Albedo", "Textures/ground.dds" }
                },
                BlendMode = BlendMode.Opaque,
                Camera = DrawableDescription.RenderingCamera.Main,
            };

            // Create the "World" matrix. It positions, rotates and scales the object in the world.
            _world = Matrix.Identity;

            // Set up initial shader properties.
            _properties = new Properties();
            _properties.UVScale = new Vector2(1, 1);
        }

        /// <summary>
        /// Width and height are in world units along X and Z; the mesh is assumed to span one unit
        /// on each axis so scaling gives the stand size.
        /// </summary>
        public void SetDimensions(float width, float height)
        {
            var scale = new Vector3(width, 1f, height);
            // Moving by half the size puts the plane's corner at the origin, so a 40 x 30 stand
            // covers X 0..40 and Z 0..30.
            var translation = new Vector3(width * 0.5f, 0, height * 0.5f);

            _world = Matrix.Scaling(scale) * Matrix.Translation(translation);

            // Tying the texture repeat to the size keeps one repeat per world unit, so ground
            // detail keeps the same scale on any stand size.
            _properties.UVScale = new Vector2(width, height);
        }

        public void WriteProperties(DataStream writeStream)
        {
            writeStream.Write(_properties);
        }

        public void Reset()
        {
            Mesh.Reset();
        }
    }
}
