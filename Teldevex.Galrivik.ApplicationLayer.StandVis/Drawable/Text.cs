/*
 * Draws a text string on the UI camera. The same TextMesh is both the mesh and the texture
 * provider. Value reads and writes the mesh's string directly, so no separate copy is kept here.
 * The constructor shrinks the text by 0.02 in X and Y and lifts it to Y 1. WriteProperties writes
 * the colour struct for the shader.
 */
using System.Runtime.InteropServices;
using SlimDX;
using Teldevex.Galrivik.BaseLayer.Graphics;

namespace Teldevex.Galrivik.ApplicationLayer.StandVis.Drawable
{
    class Text : IDrawable
    {
        public DrawableDescription DrawableDescription { get; set; }
        private Matrix _world;
        public Matrix World => _world;

        public Bounds Bounds => null;

        public TextMesh Mesh;

        [StructLayout(LayoutKind.Sequential, Pack = 16)]
        private struct Properties
        {
            public Vector3 Color;
        }
        private Properties _properties;

        /// <summary>
        /// Setting this changes what the mesh supplies for drawing.
        /// </summary>
        public string Value
        {
            get
            {
                return Mesh.Value;
            }
            set
            {
                Mesh.Value = value;
            }
        }

        /// <summary>
        /// This is the X and Y scale in World, so 50 mesh units span 1 world unit.
        /// </summary>
        private const float _size = 0.02f;

        public Text(Font font)
        {
            // Create mesh
            Mesh = new TextMesh(font, "");

            // Create drawable description
            DrawableDescription = new DrawableDescription
            {
                Effect = "Shaders/Text.fx",
                MeshDescription = new MeshDescription(Mesh),
                BlendMode = BlendMode.Transparent,
                TextureProvider = Mesh,
                Camera = DrawableDescription.RenderingCamera.UI,
            };

            // Create the "World" matrix. It positions, rotates and scales the object in the world.
            _world = Matrix.Scaling(new Vector3(_size, _size, 1)) * Matrix.Translation(new Vector3(0, 1, 0));

            // Set up initial shader properties.
            _properties = new Properties();
            // The colour starts as white, with each channel at 1.
            _properties.Color = new Vector3(1, 1, 1);
        }

        public void WriteProperties(DataStream writeStream)
        {
            writeStream.Write(_properties);
        }
    }
}
