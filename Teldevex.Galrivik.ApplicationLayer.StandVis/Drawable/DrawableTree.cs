/*
 * Draws one tree as a transparent cylindrical billboard on the main camera. UpdateProperties takes
 * the tree's data and sets the albedo texture, the world translation and the billboard size, and
 * it derives the bounding cylinder from that size. WriteProperties writes the size struct for the
 * shader. ApplyHeightMap samples the height map at the current position plus an offset and passes
 * the value to PositionAboveOrigin. That setter swaps the old origin height for the new one in the
 * translation's Y.
 */
using System.Collections.Generic;
using System.Runtime.InteropServices;
using SlimDX;
using Teldevex.Galrivik.BaseLayer.Graphics;
using Teldevex.Galrivik.DomainLayer.StandVis.Visual;

namespace Teldevex.Galrivik.ApplicationLayer.StandVis.Drawable
{
    class DrawableTree : IDrawable
    {
        public DrawableDescription DrawableDescription { get; set; }
        private Matrix _world;
        public Matrix World => _world;
        public float PositionAboveOrigin
        {
            get
            {
                return _originHeight;
            }
            set
            {
                // Update internal number
                var originalPosition = World.TranslationComponent();

                // The old origin height is removed before the new one is added, so repeated sets
                // replace each other instead of adding up. For example, Y 10 with height 2, set to
                // 3, gives 8 and then 11.
                originalPosition.Y -= _originHeight;
                _originHeight = value;
                originalPosition.Y += _originHeight;

                // World is rebuilt as a pure translation.
                _world = Matrix.Translation(originalPosition);
            }
        }

        private float _originHeight;

        private BoundingCylinder _bounds;
        public Bounds Bounds => _bounds;

        [StructLayout(LayoutKind.Sequential, Pack = 16)]
        private struct Properties
        {
            public Vector2 Size;
        }

        private enum TreeType
        {
            Dead = 0,
            Spruce = 1,
        }

        private enum HeightClass
        {
            Small = 0,
            Medium = 1,
            Large = 2,
        }

        private Properties _properties;

        public DrawableTree()
        {
            DrawableDescription = new DrawableDescription
            {
                Effect = "Shaders/CylindricalBillboard.fx",
                MeshDescription = new MeshDescription(BuiltinMesh.Billboard),
                Textures = new Dictionary<string, string>()
                {
                    { "Albedo", "Textures/Beech/large/Fagus_sylvatica_m2_25m.dds" }
                },
                BlendMode = BlendMode.Transparent,
                Camera = DrawableDescription.RenderingCamera.Main,
            };

            _world = Matrix.Identity;
            _properties = new Properties();
            _bounds = new BoundingCylinder(0, 0);
        }

        public void UpdateProperties(VisualTree visualTree, string texture)
        {
            DrawableDescription.Textures["Albedo"] = texture;
            
            // The billboard is centred at half the tree's height above its base, plus the origin
            // height. For example, base Y 0, height 20 and origin 1 give Y 11.
            _world = Matrix.Translation(visualTree.Position + new Vector3(0, visualTree.Height * 0.5f + _originHeight, 0));

            // Below 7 units the width is a third of the height, so height 6 gives a width of about
            // 2. Otherwise the crown diameter is the width.
            if (visualTree.Height < 7)
            {
                _properties.Size = new Vector2(visualTree.Height * 0.333f, visualTree.Height);
            }
            else
            {
                _properties.Size = new Vector2(visualTree.CrownDiameter, visualTree.Height);
            }

            // Radius takes the full billboard width, and the half-height is half the size's Y.
            _bounds.Radius = _properties.Size.X;
            _bounds.HalfHeight = _properties.Size.Y * 0.5f;
        }

        public void WriteProperties(DataStream writeStream)
        {
            writeStream.Write(_properties);
        }

        public void ApplyHeightMap(HeightMap heightMap, Vector3 offsetToBounds)
        {
            float heightMapValue;
            var actualPosition = World.TranslationComponent();
            // The sampled point already includes the previous origin height, because it comes from
            // World's translation.
            heightMap.TrySample(actualPosition + offsetToBounds, out heightMapValue);
            PositionAboveOrigin = heightMapValue;
        }
    }
}
