/*
 * Only a WMS capabilities URL that passes VerifyConnection goes on to the schema and tile source.
 * A WMTS URL, or one that names neither service, stops after the check with exit code 0 if it is
 * reachable. Layer names come from the arguments or from a recursive walk of the capabilities
 * layer tree. If the factory returns an EmptyTileSource, its message and the CRS it offers are
 * printed instead of the schema.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using BruTile.Wms;
using GalrivikTileSources;

// Checks a WMS or WMTS capabilities URL; for WMS it also builds the tile source for the layers given
// (or every named layer) in EPSG:3006 and prints its schema and layers.
if (args.Length == 0)
{
    Console.WriteLine("usage: GalrivikTileSources.Example <capabilities url> [layer ...]");
    return 1;
}
var url = args[0];
var ok = GalrivikTileSourceFactory.VerifyConnection(url);
Console.WriteLine("VerifyConnection: " + ok);
var upper = url.ToUpper();
// The service test runs on the upper-cased URL, so service=wms matches too; a failed connection
// exits with 1.
if (!ok || upper.Contains("SERVICE=WMTS") || !upper.Contains("SERVICE=WMS"))
    return ok ? 0 : 1;

// Collects named layers only, each parent before its children; an unnamed group layer contributes
// just its children.
IEnumerable<string> Named(Layer layer) =>
    (string.IsNullOrEmpty(layer.Name) ? new string[0] : new[] { layer.Name }).Concat(layer.ChildLayers.SelectMany(Named));
var layers = args.Length > 1 ? args.Skip(1).ToList() : Named(new WmsCapabilities(new Uri(url)).Capability.Layer).ToList();
var schema = new WmsSchemaFromCapabilities(new Uri(url), layers, 1, 4096, GalrivikTileSourceFactory.DefaultAuthorityCode);
var source = GalrivikTileSourceFactory.TileSource(schema, layers, includeImages: true);
Console.WriteLine("Source: " + source.GetType().Name);
if (source is EmptyTileSource empty)
{
    Console.WriteLine("Message: " + empty.Message);
    Console.WriteLine("CRS offered: " + string.Join(", ", empty.CrsSupported));
    return 0;
}
var e = schema.Extent;
Console.WriteLine($"Schema: {schema.Srs}, extent {e.MinX} {e.MinY} {e.MaxX} {e.MaxY}, {schema.Format}, tile {schema.GetTileWidth(0)} px");
Console.WriteLine($"Levels: {schema.Resolutions.Count}, {schema.Resolutions[0].UnitsPerPixel} to {schema.Resolutions.Values.Last().UnitsPerPixel} m/px");
Console.WriteLine($"GetMap: {schema.OnlineResource} (WMS {schema.Version.VersionString})");
// StyleNames is read by position, so the i-th style belongs to the i-th entry of layers.
Console.WriteLine("Layers: " + string.Join(", ", layers.Select((l, i) => $"{l} [style {schema.StyleNames[i]}]")));
Console.WriteLine("Titles: " + string.Join(", ", schema.LayerTitles));
Console.WriteLine("Legends: " + (schema.Images == null ? "none" : string.Join(", ", schema.Images.Cast<Bitmap>().Select(b => $"{b.Width}x{b.Height}"))));
return 0;
