using System;
using System.Linq;
using System.Reflection;
using DotSpatial.Controls;
using DotSpatial.Controls.Header;
using DotSpatial.Data;

// Does the host's part for the plug-in: the polygon shapefile given is the map's layer; the
// plug-in is activated, its button clicked, and after its own dialog is answered the selected
// polygons are printed.
internal static class Program
{
    [STAThread]
    private static int Main(string[] args)
    {
        if (args.Length != 1)
        {
            Console.Error.WriteLine("usage: SelectIntersectingPolygons.Example <polygons.shp>");
            return 1;
        }
        var layer = new MapPolygonLayer(FeatureSet.Open(args[0]));
        var app = new AppManager();
        ((Map)app.Map).Layers.Add(layer);
        app.LoadExtensions(Assembly.Load("DotSpatial.Plugins.Galrivik.SelectIntersectingPolygons"));

        var button = ((HeaderControl)app.HeaderControl).Items.Single();
        Console.WriteLine($"Clicking \"{button.Caption}\" on {button.RootKey}; choose the shapefile to intersect with.");
        button.PerformClick();

        var selected = layer.Selection.ToList();
        Console.WriteLine($"{selected.Count} of {layer.DataSet.Features.Count} polygons selected:");
        foreach (var feature in selected)
            Console.WriteLine($"  #{layer.DataSet.Features.IndexOf(feature)}: {feature.Geometry}");
        app.Extensions.ForEach(e => e.Deactivate());
        return 0;
    }
}
