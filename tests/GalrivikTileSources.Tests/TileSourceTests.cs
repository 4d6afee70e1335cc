/*
 * Tests for the Galrivik tile-source factories, run against a LocalServer that serves capability
 * documents, a tile and a legend. Most tests point a factory's static capabilities URL at the
 * server, build a source and check its schema, its name, the message of an EmptyTileSource, or the
 * URLs the server logged. Those static URLs keep the last value a test assigned.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using BruTile;
using BruTile.Web;
using Xunit;

namespace GalrivikTileSources.Tests
{
    public class TileSourceTests : IDisposable
    {
        /// <summary>
        /// xUnit makes a new class instance for each test and disposes it afterwards, so each test
        /// gets its own server, port and request log.
        /// </summary>
        private readonly LocalServer _server = new LocalServer();

        public void Dispose() => _server.Dispose();

        private string Wms => _server.Url + "wms?request=GetCapabilities&service=wms";

        [Fact]
        public void VerifyConnection_IsTrueOnlyForParsedWmsOrWmtsCapabilities()
        {
            Assert.True(GalrivikTileSourceFactory.VerifyConnection(Wms));
            Assert.True(GalrivikTileSourceFactory.VerifyConnection(_server.Url + "topowebb/token/k/?request=GetCapabilities&SERVICE=WMTS"));
            Assert.False(GalrivikTileSourceFactory.VerifyConnection(_server.Url + "legend.png?service=WMS"));
            // Each of the three checks reached the server, including the PNG one, which still
            // gives false.
            Assert.Equal(3, _server.Requests.Count);
            // Without a service parameter the result is false and no request is sent, so the count
            // stays at 3.
            Assert.False(GalrivikTileSourceFactory.VerifyConnection(_server.Url + "wms?request=GetCapabilities"));
            Assert.Equal(3, _server.Requests.Count);
            // A freshly released port has no listener, so the connection fails and the result is
            // false.
            Assert.False(GalrivikTileSourceFactory.VerifyConnection("http://127.0.0.1:" + LocalServer.FreePort() + "/wms?service=WMS"));
        }

        [Fact]
        public async Task WmsFactory_TileRequestReachesServerAndReturnsItsBytes()
        {
            LantmaterietWmsTileSourceFactory.Lmv_AllmannaKartor_TELDEVEX_GetCapabilties_Url = Wms;
            var source = Assert.IsType<HttpTileSource>(LantmaterietWmsTileSourceFactory.CreateSverigekartan());
            // The first tile of level 0 over the schema's whole extent.
            var tile = source.Schema.GetTileInfos(source.Schema.Extent, 0).First();
            using var http = new HttpClient();
            http.DefaultRequestHeaders.UserAgent.ParseAdd("GalrivikTileSources.Tests");

            Assert.Equal(LocalServer.Data("tile.png"), await source.GetTileAsync(http, tile));
            var getMap = _server.Requests.Last();
            Assert.Contains("REQUEST=GetMap", getMap);
            // The GetMap URL must carry these parameters in this order and case.
            Assert.Contains("SRS=EPSG:3006&LAYERS=sverigekartan&STYLES=default&TRANSPARENT=TRUE", getMap);
        }

        [Fact]
        public void GetImages_ReturnsLegendBitmaps_OrNullWhenOneFails()
        {
            NaturvardsVerketTileSourceFactory.NV_Natura2000_GetCapabilties_Url = Wms;
            var schema = (WmsSchemaFromCapabilities)NaturvardsVerketTileSourceFactory.CreateNatura2000TileSource().Schema;
            Assert.Equal(2, schema.Images.Count);
            // Both legends are expected to be bitmaps whose pixel (1,1) is red.
            Assert.All(schema.Images, i => Assert.Equal(Color.Red.ToArgb(), ((Bitmap)i).GetPixel(1, 1).ToArgb()));

            // A second layer is named whose legend cannot be fetched; one failed legend makes
            // GetImages return null.
            var broken = new WmsSchemaFromCapabilities(new Uri(Wms), new List<string> { "sverigekartan", "trasig" }, 1, 4096, "EPSG:3006");
            Assert.Null(GalrivikTileSourceFactory.GetImages(broken));
        }

        [Fact]
        public void Topowebb_NeedsKey_ThenPicksTopowebbLayerInCrs()
        {
            // A blank key gives an EmptyTileSource with a message and sends no request.
            var empty = Assert.IsType<EmptyTileSource>(LantMaterietTopowebbWMTSTileSource.Create(" "));
            Assert.Equal("Api key required for Lantmateriet topowebb", empty.Message);
            Assert.Empty(_server.Requests);

            // {0} takes the key, as the logged path KEY shows.
            LantMaterietTopowebbWMTSTileSource.Lmv_Topowebb_TELDEVEX_GetCapabilties_Url = _server.Url + "topowebb/token/{0}/?request=GetCapabilities&service=wmts";
            var source = LantMaterietTopowebbWMTSTileSource.Create("KEY");
            Assert.Equal("topowebb", source.Name);
            Assert.Equal("EPSG:3006", source.Schema.Srs);
            Assert.StartsWith("/topowebb/token/KEY/", _server.Requests.Last());
            // Asking for EPSG:4326 is expected to yield a schema in EPSG:3857.
            Assert.Equal("EPSG:3857", LantMaterietTopowebbWMTSTileSource.Create("KEY", "EPSG:4326").Schema.Srs);
        }

        [Fact]
        public void SchemaWithoutOnlineResource_GivesEmptyTileSourceWithReason()
        {
            LantmaterietWmsTileSourceFactory.Lmv_AllmannaKartor_TELDEVEX_GetCapabilties_Url = Wms;
            // An unsupported CRS gives an EmptyTileSource that lists the CRSs it does support.
            var empty = Assert.IsType<EmptyTileSource>(LantmaterietWmsTileSourceFactory.CreateSverigekartan("EPSG:4326"));
            Assert.Equal("Coordinate system not supported", empty.Message);
            Assert.Equal(new[] { "EPSG:3006", "EPSG:3857" }, empty.CrsSupported);

            // With nothing listening, the message must start with "Capabilities could not be
            // read".
            LantmaterietWmsTileSourceFactory.Lmv_AllmannaKartor_TELDEVEX_GetCapabilties_Url = "http://127.0.0.1:" + LocalServer.FreePort() + "/wms?service=wms";
            empty = Assert.IsType<EmptyTileSource>(LantmaterietWmsTileSourceFactory.CreateSverigekartan());
            Assert.StartsWith("Capabilities could not be read", empty.Message);
        }

        [Fact]
        public void Wms13BoundingBox_FollowsCrsAxisOrderUnlessRightUp()
        {
            LantmaterietWmsTileSourceFactory.Lmv_AllmannaKartor_TELDEVEX_GetCapabilties_1_3_Url = Wms + "&version=1.3.0";
            var source = LantmaterietWmsTileSourceFactory.CreateSverigekartanVersion_1_3();
            // By default the WMS 1.3.0 bounding box is read following the CRS axis order.
            Assert.Equal(new Extent(200000, 6100000, 1000000, 7700000), source.Schema.Extent);

            var rightUp = new WmsSchemaFromCapabilities(new Uri(Wms), new List<string> { "sverigekartan" }, 1, 4096, "EPSG:3006", version_1_3: true)
                { BoundingBoxAxisOrderInterpretation = BoundingBoxAxisOrderInterpretation.RightUp };
            // RightUp takes the values as they stand, so the same numbers come back with the axes
            // exchanged.
            Assert.Equal(new Extent(6100000, 200000, 7700000, 1000000), rightUp.Extent);
        }
    }
}
