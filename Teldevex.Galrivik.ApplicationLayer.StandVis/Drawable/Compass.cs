/*
 * Draws a compass overlay as two textured quads, a background and a foreground, using the UI
 * shader, the orthographic camera and alpha blending. Both quads get the same size and corner
 * offset and differ only in texture and z value. Compass.SetRotation turns only the foreground,
 * which rebuilds its world matrix each time. The two pieces are added to and removed from a
 * renderer as a pair.
 */
using System.Collections.Generic;
using System.Runtime.InteropServices;
using SlimDX;
using Teldevex.Galrivik.BaseLayer.Graphics;

namespace Teldevex.Galrivik.ApplicationLayer.StandVis.Drawable
{
    class Compass
    {
        class CompassPiece : IDrawable
        {
            /// <summary>
            /// _size scales the quad and _margin leaves a gap, so the quad centre lands at 0.06 / 2
            /// + 0.02 = 0.05 on both x and y.
            /// </summary>
            const float _size = 0.06f;
            const float _margin = 0.02f;

            /// <summary>
            /// Sequential layout fixes the field order, so WriteProperties can write the struct
            /// into the stream as it is laid out in memory.
            /// </summary>
            [StructLayout(LayoutKind.Sequential)]
            private struct Properties
            {
                public Vector3 Color;
            }

            public DrawableDescription DrawableDescription { get; set; }
            public Matrix World { get { return _world; } }
            public Bounds Bounds { get { return null; } }

            private Dictionary<string, string> _textures = new Dictionary<string, string>();
            private Matrix _world;
            private Properties _properties;
            private float _zPosition;
            private float _rotation;


            public CompassPiece(string texture, float zPosition)
            {
                // The same dictionary instance is then given to DrawableDescription, with the
                // texture path under the key "Albedo".
                _textures.Add("Albedo", texture); 

                _zPosition = zPosition;

                DrawableDescription = new DrawableDescription()
                {
                    Effect = "Shaders/UI.fx",
                    MeshDescription = new MeshDescription(BuiltinMesh.Quad),
                    BlendMode = BlendMode.Alpha,
                    Textures = _textures,
                    Camera = DrawableDescription.RenderingCamera.Orthogonal
                };

                _world = Matrix.Identity;

                _properties = new Properties();
                // White, (1, 1, 1), is the only colour ever set.
                _properties.Color = new Vector3(1.0f, 1.0f, 1.0f);

                SetWorldMatrix();
            }

            public void WriteProperties(DataStream writeStream)
            {
                writeStream.Write(_properties);
            }

            public void SetWorldMatrix()
            {
                // Rotation comes first, so the quad turns about the mesh origin before it is
                // scaled and moved. With SlimDX row-vector matrices, the leftmost factor is
                // applied first.
                _world = Matrix.RotationZ(_rotation) *
                         Matrix.Scaling(new Vector3(_size, _size, 1)) *
                          Matrix.Translation(_size / 2 + _margin, _size / 2 + _margin, _zPosition);
            }

            public void SetRotation(float rotation)
            {
                _rotation = rotation;
                SetWorldMatrix();
            }
        }

        /// <summary>
        /// Index 0 is the background at z 0 and index 1 is the foreground at z 0.10; the methods
        /// below rely on this order.
        /// </summary>
        CompassPiece[] _pieces = new CompassPiece[]
        {
            new CompassPiece(@"Textures/compass_bg.png", /*z=*/0.00f),
            new CompassPiece(@"Textures/compass_fg.png", /*z=*/0.10f)
        };

        public Compass()
        {
        }

        public void AddToRenderer(Renderer renderer)
        {
            renderer.Add(_pieces[0]);
            renderer.Add(_pieces[1]);
        }

        public void RemoveFromRenderer(Renderer renderer)
        {
            // Removal runs in the reverse order of AddToRenderer.
            renderer.Remove(_pieces[1]);
            renderer.Remove(_pieces[0]);
        }

        public void SetRotation(float rotation)
        {
            // Only the foreground turns; the background keeps rotation 0.
            _pieces[1].SetRotation(rotation);
        }
    }
}
