// Stand-in for the DotSpatial GIS host: feature sets read from shapefiles by
// NetTopologySuite.IO.Esri.Shapefile and reprojected by ProjNET.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DotSpatial.Projections;
using NetTopologySuite.Geometries;
using NetTopologySuite.IO.Esri;
using ProjNet.CoordinateSystems.Transformations;

namespace DotSpatial.Data
{
    public interface IFeature
    {
        Geometry Geometry { get; }
    }

    public class Feature : IFeature
    {
        public Feature(Geometry geometry) => Geometry = geometry;

        public Geometry Geometry { get; }
    }

    public interface IFeatureSet
    {
        ProjectionInfo Projection { get; }

        IList<IFeature> Features { get; }

        void Reproject(ProjectionInfo destination);
    }

    public class FeatureSet : IFeatureSet
    {
        public ProjectionInfo Projection { get; private set; }

        public IList<IFeature> Features { get; private set; }

        /// <summary>Reads a shapefile; its projection comes from the .prj beside it, if any.</summary>
        public static IFeatureSet Open(string fileName)
        {
            var prj = Path.ChangeExtension(fileName, ".prj");
            return new FeatureSet
            {
                Features = Shapefile.ReadAllFeatures(fileName).Select(f => (IFeature)new Feature(f.Geometry)).ToList(),
                Projection = File.Exists(prj) ? ProjectionInfo.FromEsriString(File.ReadAllText(prj)) : null
            };
        }

        /// <summary>Moves every coordinate into the destination projection; with no own projection the coordinates are kept.</summary>
        public void Reproject(ProjectionInfo destination)
        {
            if (Projection != null)
            {
                var filter = new TransformFilter(new CoordinateTransformationFactory()
                    .CreateFromCoordinateSystems(Projection.CoordinateSystem, destination.CoordinateSystem).MathTransform);
                foreach (var feature in Features)
                    feature.Geometry.Apply(filter);
            }
            Projection = destination;
        }

        private class TransformFilter : ICoordinateSequenceFilter
        {
            private readonly MathTransform _transform;

            public TransformFilter(MathTransform transform) => _transform = transform;

            public bool Done => false;

            public bool GeometryChanged => true;

            public void Filter(CoordinateSequence seq, int i)
            {
                var (x, y) = _transform.Transform(seq.GetX(i), seq.GetY(i));
                seq.SetX(i, x);
                seq.SetY(i, y);
            }
        }
    }
}
