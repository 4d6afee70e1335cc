/*
 * Draws one tree as a camera-facing textured quad whose placement, size and bounding cylinder come
 * from a VisualTree. UpdateProperties sets the texture, world translation, per-instance size and
 * bounds. ApplyHeightMap then raises the tree by the sampled ground height through
 * PositionAboveOrigin. WriteProperties streams the size so it can be used when drawing.
 */
using System.Collections.Generic;
using Teldevex.Galrivik.BaseLayer.Graphics;
using Teldevex.Galrivik.DomainLayer.StandVis.Visual;
using SlimDX;

namespace Teldevex.Galrivik.ApplicationLayer.StandVis.Drawable
{
    internal class Tree : IDrawable
    {
        enum TreeType
        {
            Dead,
            Spruce //Close enough
        }

        enum HeightClass
        {
            Small,
            Medium,
            Large
        }

        public DrawableDescription DrawableDescription { get; set; }
        public Matrix World { get { return _world; } }
        /// <summary>
        /// The old offset is removed before the new one is added, so repeated sets replace the
        /// offset rather than stacking it; e.g. Y 5 with offset 2, set to 3, becomes 5 - 2 + 3 = 6.
        /// </summary>
        public float PositionAboveOrigin { get { return _originHeight; } set { var pos = World.TranslationComponent(); pos.Y -= _originHeight; _originHeight = value; pos.Y += _originHeight; _world = Matrix.Translation(pos); } }
        public Bounds Bounds { get { return _bounds; } }

        public Tree()
        {
            DrawableDescription = new DrawableDescription()
            {
                Effect = "Shaders/CylindricalBillboard.fx",
                MeshDescription = new MeshDescription(BuiltinMesh.Quad),
                Textures = new Dictionary<string, string>() { { "Albedo", @"Textures/Beech/large/Fagus_sylvatica_m2_25m.dds" } },
                BlendMode = BlendMode.Frontmost,
                Camera = DrawableDescription.RenderingCamera.RegularCamera
            };
            _world = Matrix.Identity;
            _properties = new Properties();
            _bounds = new BoundingCylinder(0f, 0f);
        }

        public void UpdateProperties(VisualTree visualTree, string texture)
        {
            DrawableDescription.Textures["Albedo"] = texture;
            // The quad is centred on its translation, so half the height is added to put its base
            // at the tree position; e.g. height 10 raises the centre by 5, plus any ground offset.
            _world = Matrix.Translation(visualTree.Position + new Vector3(0, visualTree.Height * 0.5f + _originHeight, 0));
            _properties.Size = new Vector2(visualTree.CrownDiameter, visualTree.Height);
            // Trees shorter than 7 get a radius of a third of their height; taller ones use the
            // full crown diameter.
            if (visualTree.Height < 7)
            {
                _bounds.Radius = visualTree.Height * 0.333f;
            }
            else
            {
                _bounds.Radius = visualTree.CrownDiameter;
            }
            _bounds.HalfHeight = visualTree.Height * 0.5f;
        }

        public void WriteProperties(DataStream writeStream)
        {
            // Only the Size vector is written, since it is the sole field of the Properties
            // struct.
            writeStream.Write(_properties);
        }

        public void ApplyHeightMap(HeightMap heightMap, Vector3 offsetToBounds)
        {
            float height;
            var treePos = World.TranslationComponent();
            heightMap.TrySample(treePos+offsetToBounds, out height);
            PositionAboveOrigin = height;
        }

        struct Properties
        {
            public Vector2 Size;
        }

        float _originHeight;
        Matrix _world;
        Properties _properties;
        BoundingCylinder _bounds;
    }
}
