using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using DotSpatial.Controls;
using DotSpatial.Controls.Header;
using DotSpatial.Data;
using NetTopologySuite.Geometries;
using NetTopologySuite.IO.Esri;
using Xunit;
using NtsFeature = NetTopologySuite.Features.Feature;

public class SelectIntersectingPolygonsPluginTests : IDisposable
{
    private const string Wgs84 = "GEOGCS[\"GCS_WGS_1984\",DATUM[\"D_WGS_1984\",SPHEROID[\"WGS_1984\",6378137.0,298.257223563]],PRIMEM[\"Greenwich\",0.0],UNIT[\"Degree\",0.0174532925199433]]";
    private const string Utm33N = "PROJCS[\"WGS_1984_UTM_Zone_33N\",GEOGCS[\"GCS_WGS_1984\",DATUM[\"D_WGS_1984\",SPHEROID[\"WGS_1984\",6378137.0,298.257223563]],PRIMEM[\"Greenwich\",0.0],UNIT[\"Degree\",0.0174532925199433]],PROJECTION[\"Transverse_Mercator\"],PARAMETER[\"False_Easting\",500000.0],PARAMETER[\"False_Northing\",0.0],PARAMETER[\"Central_Meridian\",15.0],PARAMETER[\"Scale_Factor\",0.9996],PARAMETER[\"Latitude_Of_Origin\",0.0],UNIT[\"Meter\",1.0]]";

    private readonly string _dir = Path.Combine(Path.GetTempPath(), "sip-" + Guid.NewGuid().ToString("N"));
    private readonly AppManager _app = new AppManager();
    private readonly MapPolygonLayer _layer;

    public SelectIntersectingPolygonsPluginTests()
    {
        Directory.CreateDirectory(_dir);
        // Three polygons side by side, in degrees.
        _layer = new MapPolygonLayer(FeatureSet.Open(Write("layer", Wgs84, Box(14, 59, 14.5, 59.5), Box(15, 59, 15.5, 59.5), Box(16, 59, 16.5, 59.5))));
        ((Map)_app.Map).Layers.Add(_layer);
        _app.LoadExtensions(Assembly.Load("DotSpatial.Plugins.Galrivik.SelectIntersectingPolygons"));
    }

    public void Dispose() => Directory.Delete(_dir, true);

    [Fact]
    public void Activate_PutsOneButtonOnHome_AndDeactivateRemovesIt()
    {
        var header = (HeaderControl)_app.HeaderControl;
        var button = Assert.Single(header.Items);
        Assert.Equal("kHome", button.RootKey);
        Assert.Equal("Clip Polygon", button.Caption);
        Assert.NotNull(button.LargeImage);
        Assert.NotNull(button.SmallImage);

        _app.Extensions.Single().Deactivate();

        Assert.Empty(header.Items);
    }

    [Fact]
    public void Click_SelectsOnlyThePolygonsThatTheFileIntersects()
    {
        _layer.Select(_layer.DataSet.Features[0]);
        var clip = Write("clip", Wgs84, Box(15.2, 59.2, 16.2, 59.3));

        var user = Click(clip);

        Assert.Equal(new[] { "Select Clip Layer" }, user.DialogsSeen);
        Assert.Equal(new[] { 1, 2 }, SelectedIndices());
    }

    [Fact]
    public void Click_ReprojectsAFileInAnotherProjectionBeforeIntersecting()
    {
        // Lon 14.4..15.1, lat 59.2..59.3 in UTM 33N metres: over the first two polygons.
        var clip = Write("clip_utm", Utm33N, Box(465729, 6562477, 505695, 6573462));

        Click(clip);

        Assert.Equal(new[] { 0, 1 }, SelectedIndices());
    }

    [Fact]
    public void Click_WithoutPolygonLayer_DoesNothing()
    {
        ((Map)_app.Map).Layers.Clear();

        var user = Click(Write("clip", Wgs84, Box(14, 59, 17, 60)));

        Assert.Empty(user.DialogsSeen);
        Assert.Empty(_layer.Selection);
    }

    [Fact]
    public void Click_WithUnreadableFile_ShowsTheErrorAndSelectsNothing()
    {
        var bad = Path.Combine(_dir, "bad.shp");
        File.WriteAllText(bad, "not a shapefile");

        var user = Click(bad);

        Assert.StartsWith("Could not open shapefile. Error from DotSpatial library: ", Assert.Single(user.Messages));
        Assert.Empty(_layer.Selection);
    }

    private int[] SelectedIndices() => _layer.Selection.Select(f => _layer.DataSet.Features.IndexOf(f)).ToArray();

    private static Polygon Box(double x0, double y0, double x1, double y1) =>
        new GeometryFactory().CreatePolygon(new[] { new Coordinate(x0, y0), new Coordinate(x1, y0), new Coordinate(x1, y1), new Coordinate(x0, y1), new Coordinate(x0, y0) });

    private string Write(string name, string prj, params Polygon[] polygons)
    {
        var path = Path.Combine(_dir, name + ".shp");
        Shapefile.WriteAllFeatures(polygons.Select((p, i) => new NtsFeature(p, new NetTopologySuite.Features.AttributesTable { { "id", i } })), path, prj);
        return path;
    }

    /// <summary>Clicks the plug-in's button on a UI thread while a user answers its dialogs.</summary>
    private User Click(string file)
    {
        var user = new User(file);
        Exception error = null;
        var thread = new Thread(() =>
        {
            try { user.Watch(((HeaderControl)_app.HeaderControl).Items.Single().PerformClick); }
            catch (Exception ex) { error = ex; }
        });
        thread.SetApartmentState(ApartmentState.STA);
        thread.Start();
        thread.Join();
        if (error != null)
            throw new Exception("click failed", error);
        return user;
    }

    /// <summary>Types the file name into the open dialog and presses Open; reads and closes message boxes.</summary>
    private class User
    {
        private readonly string _file;

        public User(string file) => _file = file;

        public List<string> DialogsSeen { get; } = new List<string>();

        public List<string> Messages { get; } = new List<string>();

        public void Watch(Action action)
        {
            using (var timer = new System.Windows.Forms.Timer { Interval = 100 })
            {
                timer.Tick += (s, e) => Answer();
                timer.Start();
                action();
            }
        }

        private void Answer()
        {
            foreach (var form in Application.OpenForms.Cast<Form>().Where(f => f.Visible).ToList())
            {
                var buttons = form.Controls.OfType<Button>().ToList();
                if (buttons.Any(b => b.Text == "Open") && !DialogsSeen.Contains(form.Text))
                {
                    DialogsSeen.Add(form.Text);
                    form.Controls.OfType<ComboBox>().First(c => c.DropDownStyle == ComboBoxStyle.DropDown).Text = _file;
                    buttons.Single(b => b.Text == "Open").PerformClick();
                }
                else if (form.GetType().Name == "MessageBoxForm")
                {
                    // The message is painted, not held by a control; the form keeps its text.
                    Messages.Add((string)form.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form));
                    buttons.Single(b => b.Text == "OK").PerformClick();
                }
            }
        }
    }
}
