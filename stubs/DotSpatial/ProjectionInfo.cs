// Stand-in for the DotSpatial GIS host: a projection, parsed and compared by ProjNET.
using ProjNet.CoordinateSystems;

namespace DotSpatial.Projections
{
    public class ProjectionInfo
    {
        private ProjectionInfo(CoordinateSystem coordinateSystem) => CoordinateSystem = coordinateSystem;

        public CoordinateSystem CoordinateSystem { get; }

        public static ProjectionInfo FromEsriString(string wkt) => new ProjectionInfo(new CoordinateSystemFactory().CreateFromWkt(wkt));

        /// <summary>Equal when both describe the same coordinate system.</summary>
        public override bool Equals(object obj) => obj is ProjectionInfo other && CoordinateSystem.EqualParams(other.CoordinateSystem);

        public override int GetHashCode() => CoordinateSystem.Name.GetHashCode();
    }
}
