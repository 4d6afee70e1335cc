using System;
using System.Collections.Generic;
using System.Linq;
using BruTile;
using BruTile.Wms;
using BruTile.Wmts;

namespace GalrivikTileSources
{
    /// <summary>
    /// How the corners of a bounding box in WMS 1.3 capabilities are read: in the axis order that the
    /// coordinate system defines (northing first for EPSG:3006), or always as x = right, y = up.
    /// </summary>
    public enum BoundingBoxAxisOrderInterpretation
    {
        Crs,
        RightUp
    }

    /// <summary>
    /// Tile schema for WMS layers, read from the service's capabilities. The resolutions halve from
    /// the coarsest to the finest given; the extent is the layers' bounding box in the requested
    /// coordinate system. When the capabilities can't be read, a layer is missing or the coordinate
    /// system isn't offered, OnlineResource stays null and Message tells why; the ctor never throws.
    /// </summary>
    public class WmsSchemaFromCapabilities : TileSchema
    {
        private Extent _box;
        private bool _boxIn_1_3;
        private BoundingBoxAxisOrderInterpretation _axisOrder;

        public WmsSchemaFromCapabilities(Uri capabilitiesUrl, IList<string> layerNames, double minResolution, double maxResolution,
            string authorityCode, int tileWidth = 512, bool version_1_3 = false)
        {
            Name = string.Join(",", layerNames);
            Srs = authorityCode;
            Format = "image/png";
            YAxis = YAxis.OSM;
            Version = new WmsVersion(version_1_3 ? WmsVersionEnum.Version_1_3_0 : WmsVersionEnum.Version_1_1_1);
            var level = 0;
            for (var resolution = maxResolution; resolution >= minResolution; resolution /= 2, level++)
                Resolutions[level] = new Resolution(level, resolution, tileWidth, tileWidth);
            try
            {
                Read(new WmsCapabilities(capabilitiesUrl), layerNames, authorityCode);
            }
            catch (System.Exception e)
            {
                Message = "Capabilities could not be read: " + e.Message;
            }
        }

        public Uri OnlineResource { get; private set; }
        public bool Transparent { get; set; }
        public IDictionary<string, string> CustomParameters =>
            new Dictionary<string, string> { ["TRANSPARENT"] = Transparent ? "TRUE" : "FALSE" };
        public WmsVersion Version { get; }
        public IList<string> StyleNames { get; } = new List<string>();
        public IList<object> Styles { get; } = new List<object>();
        public IList<string> LayerTitles { get; } = new List<string>();
        public IList<object> Images { get; set; }
        public string Message { get; private set; }
        public IList<string> CrsSupported { get; private set; } = new List<string>();

        public BoundingBoxAxisOrderInterpretation BoundingBoxAxisOrderInterpretation
        {
            get => _axisOrder;
            set { _axisOrder = value; ApplyExtent(); }
        }

        private void Read(WmsCapabilities capabilities, IList<string> layerNames, string authorityCode)
        {
            var paths = new List<List<Layer>>();
            foreach (var name in layerNames)
            {
                var path = FindPath(capabilities.Capability.Layer, name);
                if (path == null)
                {
                    Message = "Layer not found: " + name;
                    return;
                }
                paths.Add(path);
            }
            // Coordinate systems are inherited from parent layers; every layer asked for must offer one.
            CrsSupported = paths.Select(p => p.SelectMany(l => l.CRS.Concat(l.SRS)).Distinct())
                .Aggregate((a, b) => a.Intersect(b)).ToList();
            if (!CrsSupported.Contains(authorityCode, StringComparer.OrdinalIgnoreCase))
            {
                Message = "Coordinate system not supported";
                return;
            }
            var boxes = paths.Select(p => p.SelectMany(l => l.BoundingBox)
                .FirstOrDefault(b => string.Equals(b.CRS, authorityCode, StringComparison.OrdinalIgnoreCase))).ToList();
            if (boxes.Contains(null))
            {
                Message = "No bounding box in " + authorityCode;
                return;
            }
            _box = new Extent(boxes.Min(b => b.MinX), boxes.Min(b => b.MinY), boxes.Max(b => b.MaxX), boxes.Max(b => b.MaxY));
            _boxIn_1_3 = capabilities.Version.Version == WmsVersionEnum.Version_1_3_0;
            ApplyExtent();
            foreach (var layer in paths.Select(p => p[0]))
            {
                var style = layer.Style.FirstOrDefault();
                StyleNames.Add(style?.Name ?? "");
                if (style == null)
                    continue;
                Styles.Add(style);
                LayerTitles.Add(layer.Title);
            }
            OnlineResource = new Uri(capabilities.Capability.Request.GetMap.DCPType[0].Http.Get.OnlineResource.Href);
        }

        /// <summary>The layer named, then its parents up to the root, or null.</summary>
        private static List<Layer> FindPath(Layer layer, string name)
        {
            if (layer == null)
                return null;
            if (layer.Name == name)
                return new List<Layer> { layer };
            foreach (var child in layer.ChildLayers)
            {
                var path = FindPath(child, name);
                if (path != null)
                {
                    path.Add(layer);
                    return path;
                }
            }
            return null;
        }

        private void ApplyExtent()
        {
            var swap = _boxIn_1_3 && _axisOrder == BoundingBoxAxisOrderInterpretation.Crs &&
                       CrsIdentifier.TryParse(Srs, out var crs) && new CrsAxisOrderRegistry()[crs][0] == 1;
            Extent = swap ? new Extent(_box.MinY, _box.MinX, _box.MaxY, _box.MaxX) : _box;
            OriginX = Extent.MinX;
            OriginY = Extent.MaxY;
        }
    }
}
