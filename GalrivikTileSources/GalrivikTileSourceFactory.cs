/*
 * Builds map tile sources for a fixed set of WMS and WMTS endpoints and checks whether an
 * arbitrary endpoint answers with a capabilities document that parses. Each derived factory class
 * holds its endpoint URLs in static fields and pairs one with a layer list and tuning values in a
 * WmsSchemaFromCapabilities. It then hands that schema to the shared TileSource method, which
 * wraps it in an HttpTileSource. When a schema has no online resource, or the WMTS path finds no
 * matching source, callers receive an EmptyTileSource carrying a message instead of null.
 * Connection probes one endpoint by downloading and parsing its capabilities, and VerifyConnection
 * chooses WMS or WMTS from the URL's SERVICE parameter.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net;
using System.Xml.Serialization;
using BruTile;
using BruTile.Wms;
using BruTile.Wmsc;
using BruTile.Wmts;
using BruTile.Wmts.Generated;
using BruTile.Web;

namespace GalrivikTileSources
{
    /// <summary>
    /// Probes an endpoint by fetching and parsing its capabilities document; any failure, from a
    /// malformed URL through network errors to a parse error, is reported as false rather than
    /// thrown.
    /// </summary>
    public class Connection
    {
        /// <summary>
        /// Returns true only when the response body is accepted by the WmsCapabilities parser; the
        /// parsed object is discarded because only success matters here.
        /// </summary>
        public bool VerifyWmsConnection(string url)
        {
            try
            {
                var req = WebRequest.Create(new Uri(url));
                using (var resp = req.GetResponse())
                {
                    using (var stream = resp.GetResponseStream())
                    {
                        // The constructor is called for its side effect: if the stream is not a
                        // readable WMS capabilities document it throws, and the catch below turns
                        // that into false.
                        new WmsCapabilities(stream);
                    }
                }
                return true;
            }
            catch (System.Exception)
            {
                return false;
            }
        }
        /// <summary>
        /// WMTS counterpart of the WMS check, using the generated Capabilities type and
        /// XmlSerializer instead of a dedicated parser; as before, only whether deserialization
        /// throws decides the result.
        /// </summary>
        public bool verifyWmtsConnection(string url)
        {
            try
            {
                var capabilitiesUri = new Uri(url);
                // The serializer is built before the request is sent, so an unsupported type would
                // fail here without any network traffic.
                var capabilitiesParser = new XmlSerializer(typeof(Capabilities));
                var request = WebRequest.Create(capabilitiesUri);
                using (var response = request.GetResponse())
                {
                    using (var stream = response.GetResponseStream())
                    {
                        using (var reader = new StreamReader(stream))
                        {
                            // The deserialized object is not kept; a document that does not match
                            // the Capabilities schema throws and leads to false.
                            capabilitiesParser.Deserialize(reader);
                            
                        }
                    }
                }
                return true;
            }
            catch 
            {
                return false;
            }
        }
    }
    /// <summary>
    /// Placeholder source returned when no real tile source can be built, so callers always get a
    /// non-null ITileSource and can read Message to learn why. It has no schema and yields no tile
    /// data.
    /// </summary>
    public class EmptyTileSource : ITileSource
    {
        /// <summary>
        /// Copies the schema's message and each supported CRS into a fresh list, so later edits to
        /// this list do not touch the schema's collection; with no schema, Message stays null and
        /// the list stays empty.
        /// </summary>
        public EmptyTileSource(WmsSchemaFromCapabilities schema = null)
        {
            CrsSupported = new List<string>();
            if (schema != null)
            {
                Message = schema.Message;
                foreach (var epsg in schema.CrsSupported)
                {
                    CrsSupported.Add(epsg);
                }
            }
        }
        public IList<string> CrsSupported { get; set; }

        /// <summary>
        /// Always returns null, since there is no server behind this source.
        /// </summary>
        public byte[] GetTile(TileInfo tileInfo)
        {
            return null;
        }

        /// <summary>
        /// Null schema; code that reads Schema.Srs or tile levels must check for the empty source
        /// first.
        /// </summary>
        public ITileSchema Schema => null;

        public string Name => "Empty";

        public BruTile.Attribution Attribution => new BruTile.Attribution();

        public string Message { get; set; }
    }

    /// <summary>
    /// Base class whose static members are inherited by the per-endpoint factories, letting them
    /// call TileSource and DefaultAuthorityCode without qualification.
    /// </summary>
    public class GalrivikTileSourceFactory
    {
        /// <summary>
        /// Used as the default authorityCode parameter by every Create method below; in the WMTS
        /// factory it is matched against each parsed source's Schema.Srs.
        /// </summary>
        public const string DefaultAuthorityCode = "EPSG:3006";
        /// <summary>
        /// Dispatches on the SERVICE parameter found in the URL, compared in upper case so
        /// "service=wmts" and "SERVICE=WMTS" are treated alike. A URL with neither marker returns
        /// false without any request.
        /// </summary>
        public static bool VerifyConnection(string url)
        {
            try
            {
                var cx = new Connection();
                // A null url throws on ToUpper; the surrounding catch turns that into false, like
                // any other failure.
                if (url.ToUpper().Contains("SERVICE=WMTS"))
                    return cx.verifyWmtsConnection(url);
                else if (url.ToUpper().Contains("SERVICE=WMS") || url.ToUpper().Contains("SERVICE=OGC:WMS"))
                    return cx.VerifyWmsConnection(url);
                else
                    return false;
            }
            catch
            {
                return false;
            }

        }
        /// <summary>
        /// Turns a schema into a live tile source. The schema is marked transparent and combined
        /// with its own layer names, style names, custom parameters and version string into a WMS-C
        /// request, which the HttpTileSource uses to fetch tiles. Without an online resource the
        /// schema cannot be requested, so an EmptyTileSource carrying the schema's message and CRS
        /// list is returned instead.
        /// </summary>
        public static ITileSource TileSource(WmsSchemaFromCapabilities schema, IList<string> layerNames, bool includeImages = false)
        {
            if (schema.OnlineResource != null)
            {
                // Set before the request is built, so the transparency flag is in place when
                // WmscRequest reads the schema.
                schema.Transparent = true;
                // The layerNames argument is what the request draws, and it is passed separately
                // from the style names that the schema itself holds.
                var request = new WmscRequest(schema.OnlineResource, schema, layerNames, schema.StyleNames, schema.CustomParameters, schema.Version.VersionString);
                var provider = new HttpTileSource(schema, request);
                // Legend images are only fetched on request because each one costs a blocking HTTP
                // download; the result is stored on the schema, not on the returned source.
                if (includeImages)
                    schema.Images = GetImages(schema);


                return provider;
            }
            return new EmptyTileSource(schema);

        }

        /// <summary>
        /// Downloads the first legend image of each style that has one and decodes it as a Bitmap.
        /// Styles without a legend URL are skipped. Any exception, whether from the download, from
        /// image decoding, or from a LayerTitles index out of range, ends the method with null,
        /// dropping images already collected. An empty result is also returned as null, so callers
        /// see null for both no legends and failure.
        /// </summary>
        public static IList<object> GetImages(WmsSchemaFromCapabilities schema)
        {
            var images = new List<object>();
            for (int i = 0; i < schema.Styles.Count; i++)
            {
                // Every entry in Styles is cast to BruTile.Wms.Style; an entry of another type
                // throws outside the try block and is not caught here.
                if (((BruTile.Wms.Style)schema.Styles[i]).LegendURL.Count > 0)
                {
                    var url = ((BruTile.Wms.Style)schema.Styles[i]).LegendURL[0].OnlineResource.Href;

                    try
                    {
                        // Blocks on the asynchronous download through Result; a failure arrives
                        // wrapped in an AggregateException, which the catch below handles the same
                        // way as any other error.
                        var bytes = new System.Net.Http.HttpClient().GetByteArrayAsync(new Uri(url)).Result;
                        if (bytes != null)
                        {
                            var memoryStream = new MemoryStream(bytes);
                            memoryStream.Flush();
                            // The stream is left open: GDI+ bitmaps read from their stream
                            // lazily, so it must live as long as the bitmap.
                            var image = new Bitmap(memoryStream);
                            // LayerTitles is indexed by the style position, so it must have at
                            // least as many entries as Styles or this throws and the whole method
                            // returns null.
                            var title = schema.LayerTitles[i];
                            images.Add(image);
                        }
                    }
                    catch
                    {
                        return null;
                    }
                }
            }
            // For example, two styles each with a legend that decodes give a list of two bitmaps;
            // styles with no legend URLs give null.
            return images.Count > 0 ? images : null;
        }
    }
    /// <summary>
    /// WMTS factory that needs an API key inserted into the capabilities URL and chooses one source
    /// from everything the capabilities list.
    /// </summary>
    public class LantMaterietTopowebbWMTSTileSource : GalrivikTileSourceFactory
    {

        /// <summary>
        /// The {0} placeholder receives the API key through string.Format in GetCapabilitiesUrl.
        /// </summary>
        public static string Lmv_Topowebb_TELDEVEX_GetCapabilties_Url = "https://api.lantmateriet.se/open/topowebb-ccby/v1/wmts/token/{0}/?request=GetCapabilities&service=wmts";
        /// <summary>
        /// Fetches and parses the WMTS capabilities, then picks a source in this order of
        /// preference: one named "topowebb" (case-insensitive) whose Srs equals authorityCode, then
        /// any source named "topowebb", then the first source of any name. For example, if only
        /// "topowebb" in a different Srs is offered, the second rule picks it. Network and parse
        /// errors are not caught and reach the caller, and an empty source list makes First throw.
        /// </summary>
        public static ITileSource Create(string apiKey, string authorityCode = DefaultAuthorityCode)
        {
            // Checked before building the URL because GetCapabilitiesUrl returns an empty string
            // for a blank key, and new Uri on that would throw.
            if (string.IsNullOrWhiteSpace(apiKey))
                return new EmptyTileSource { Message = "Api key required for Lantmateriet topowebb" };
            ITileSource result = null;
            var request = WebRequest.Create(new Uri(GetCapabilitiesUrl(apiKey)));
            // Blocks on the asynchronous response; both the response and its stream are disposed
            // before the method returns, after parsing has finished.
            using (var response = request.GetResponseAsync().Result)
            using (var stream = response.GetResponseStream())
            {
                IEnumerable<ITileSource> sources = WmtsCapabilitiesParser.Parse(stream);
                if (sources != null)
                {
                    // Materialized once so the repeated Any and First scans below do not enumerate
                    // the parser's sequence several times.
                    var tileSources = sources as ITileSource[] ?? sources.ToArray();
                    if (tileSources.Any(s => s.Name.Equals("topowebb", StringComparison.CurrentCultureIgnoreCase) && s.Schema.Srs == authorityCode))
                        result = tileSources.First(s => s.Name.Equals("topowebb", StringComparison.CurrentCultureIgnoreCase) && s.Schema.Srs == authorityCode);
                    else if (tileSources.Any(s => s.Name.Equals("topowebb", StringComparison.CurrentCultureIgnoreCase)))
                        result = tileSources.First(s => s.Name.Equals("topowebb", StringComparison.CurrentCultureIgnoreCase));
                    else
                        result = tileSources.First();
                }
            }

            // Only reached with a null result when the parser returned null; the message text does
            // not separate that case from others.
            return result ?? new EmptyTileSource { Message = "Coordinate system not supported" };
        }

        /// <summary>
        /// Blank or whitespace keys give an empty string rather than a URL with an empty token.
        /// </summary>
        public static string GetCapabilitiesUrl(string apiKey)
        {
            return string.IsNullOrWhiteSpace(apiKey) ? string.Empty : string.Format(Lmv_Topowebb_TELDEVEX_GetCapabilties_Url, apiKey);
        }
    }

    /// <summary>
    /// WMS factories for fixed layers: each method builds a schema from a capabilities URL, a layer
    /// list, two numeric values, the authority code and, in some cases, a version 1.3 flag, then
    /// delegates to TileSource.
    /// </summary>
    public class LantmaterietWmsTileSourceFactory : GalrivikTileSourceFactory
    {
        public static string Lmv_AllmannaKartor_TELDEVEX_GetCapabilties_Url = "http://maps-proxy.example/lm/allmannakartor/wms/v1?request=GetCapabilities&service=wms";
        public static string Lmv_AllmannaKartor_TELDEVEX_GetCapabilties_1_3_Url = "http://maps-proxy.example/lm/allmannakartor/wms/v1?request=GetCapabilities&service=wms&version=1.3.0";
        public static string Lmv_Ortofoto_TELDEVEX_GetCapabilties_Url = "http://maps-proxy.example/lm/ortofoto/wms/v1.1?request=GetCapabilities&service=wms";

        /// <summary>
        /// Uses the capabilities URL without an explicit version and does not set version_1_3,
        /// unlike the variant below, which differs only in those two points.
        /// </summary>
        public static ITileSource CreateSverigekartan(string authorityCode = DefaultAuthorityCode)
        {
            var url = new Uri(Lmv_AllmannaKartor_TELDEVEX_GetCapabilties_Url);
            var layerNames = new List<string> { "sverigekartan" };
            var schema = new WmsSchemaFromCapabilities(url, layerNames,  1, 4096, authorityCode);
            return TileSource(schema, layerNames);
        }

        public static ITileSource CreateSverigekartanVersion_1_3(string authorityCode = DefaultAuthorityCode)
        {
            var url = new Uri(Lmv_AllmannaKartor_TELDEVEX_GetCapabilties_1_3_Url);
            var layerNames = new List<string> { "sverigekartan" };
            var schema = new WmsSchemaFromCapabilities(url, layerNames,  1, 4096, authorityCode, version_1_3: true);
            return TileSource(schema, layerNames);
        }

        public static ITileSource CreateVagkartan(string authorityCode = DefaultAuthorityCode)
        {
            var url = new Uri(Lmv_AllmannaKartor_TELDEVEX_GetCapabilties_Url);
            var layerNames = new List<string> { "vagkartan" };
            var schema = new WmsSchemaFromCapabilities(url, layerNames,  10, 20000, authorityCode);
            return TileSource(schema, layerNames);
        }

        public static ITileSource CreateTerrangkartan(string authorityCode = DefaultAuthorityCode)
        {
            var url = new Uri(Lmv_AllmannaKartor_TELDEVEX_GetCapabilties_Url);
            var layerNames = new List<string> { "terrangkartan" };
            var schema = new WmsSchemaFromCapabilities(url, layerNames,  5, 20000, authorityCode);
            return TileSource(schema, layerNames);
        }

        /// <summary>
        /// Requests two layers in one schema; the URL and numeric values are passed as shown, with
        /// a fractional first value.
        /// </summary>
        public static ITileSource CreateOrtophoto(string authorityCode = DefaultAuthorityCode)
        {
            var url = new Uri(Lmv_Ortofoto_TELDEVEX_GetCapabilties_Url);
            var layerNames = new List<string> { "orto", "ortoir" };
            var schema = new WmsSchemaFromCapabilities(url, layerNames, 0.25, 4096, authorityCode, version_1_3: true);
            return TileSource(schema, layerNames);
        }

        public static ITileSource CreateFjallkartan(string authorityCode = DefaultAuthorityCode)
        {
            var url = new Uri(Lmv_AllmannaKartor_TELDEVEX_GetCapabilties_Url);
            var layerNames = new List<string> { "fjallkartan" };
            var schema = new WmsSchemaFromCapabilities(url, layerNames,  1, 4096, authorityCode, version_1_3: true);
            return TileSource(schema, layerNames);
        }
    }
    /// <summary>
    /// WMS factories whose schemas set version 1.3 and, in most of them, override how bounding box
    /// axes are read from the capabilities.
    /// </summary>
    public class NaturvardsVerketTileSourceFactory : GalrivikTileSourceFactory
    {
        public static string NV_Natura2000_GetCapabilties_Url = "http://gis-services.metria.se/arcgis/rest/services/nv/InspireNV_N2K/MapServer/exts/InspireView/service?SERVICE=WMS&REQUEST=GETCAPABILITIES";
        public static string NV_Vatmark_GetCapabilties_Url = "http://nvpub.vic-metria.nu/arcgis/services/Vatmarksinventering/MapServer/WmsServer?version=1.3.0&service=WMS&REQUEST=GETCAPABILITIES";
        public static string NV_ProtectedSites_GetCapabilties_Url = "http://gis-services.metria.se/arcgis/rest/services/nv/InspireNV_protectedSitesIC/MapServer/exts/InspireView/service?service=WMS&REQUEST=GETCAPABILITIES";
        public static string NV_ForbudMarkavvattning_GetCapabilties_Url = "http://gis-services.metria.se/arcgis/rest/services/nv/InspireNV_AM/MapServer/exts/InspireView/service?service=WMS&REQUEST=GETCAPABILITIES";
        /// <summary>
        /// The only factory here that passes true for includeImages, so building it also downloads
        /// legend images on the calling thread.
        /// </summary>
        public static ITileSource CreateNatura2000TileSource(string authorityCode = DefaultAuthorityCode)
        {
            var url = new Uri(NV_Natura2000_GetCapabilties_Url);
            var layerNames = new List<string>() { "PS.N2K.Habitatdirektivet", "PS.N2K.Fageldirektivet" };
            // Legend images are requested for this schema.
            var schema = new WmsSchemaFromCapabilities(url, layerNames,  10, 20000, authorityCode, version_1_3: true);
            return TileSource(schema, layerNames, true);
        }
        public static ITileSource CreateVatmarksinventeringenTileSource(string authorityCode = DefaultAuthorityCode)
        {
            var url = new Uri(NV_Vatmark_GetCapabilties_Url);
            var layerNames = new List<string>() { "VMI_ytor", "VMI_punkter"};
            // RightUp is set in the object initializer, so it takes effect after the constructor
            // has run; anything the constructor derives from bounding boxes uses the default
            // interpretation.
            var schema = new WmsSchemaFromCapabilities(url, layerNames, 0.1, 20000, authorityCode, version_1_3: true) {BoundingBoxAxisOrderInterpretation = BoundingBoxAxisOrderInterpretation.RightUp};

            return TileSource(schema, layerNames);
        }
        public static ITileSource CreateInternationalAndWorldHeritageTileSource(string authorityCode = DefaultAuthorityCode)
        {
            var url = new Uri(NV_ProtectedSites_GetCapabilties_Url);
            var layerNames = new List<string>() { "PS.VARLDSARV", "PS.BIOSFARSOMRADEN", "PS.RAMSAR"};
            var schema = new WmsSchemaFromCapabilities(url, layerNames, 0.1, 20000, authorityCode, version_1_3: true) { BoundingBoxAxisOrderInterpretation = BoundingBoxAxisOrderInterpretation.RightUp };

            return TileSource(schema, layerNames);
        }
        public static ITileSource CreateForbudMarkavvattning(string authorityCode = DefaultAuthorityCode)
        {
            var url = new Uri(NV_ForbudMarkavvattning_GetCapabilties_Url);
            var layerNames = new List<string>() { "AM.FORBUD_MOT_MARKAVVATTNING" };
            // Besides the axis order override, this schema also passes a tileWidth of 1024, unlike
            // the other factories in this class.
            var schema = new WmsSchemaFromCapabilities(url, layerNames, 0.1, 20000, authorityCode, tileWidth: 1024, version_1_3: true) { BoundingBoxAxisOrderInterpretation = BoundingBoxAxisOrderInterpretation.RightUp };
            return TileSource(schema, layerNames);
        }
    }
    /// <summary>
    /// WMS factories that all request version 1.3 and differ in URL, layer name and the first
    /// numeric value.
    /// </summary>
    public class SguWmsTileSourceFactory : GalrivikTileSourceFactory
    {
        public static string Sgu_Jordarter_GetCapabilities_Url = "http://resource.sgu.se/service/wms/130/jordarter-25-100-tusen";
        public static string Sgu_Grundvatten_GetCapabilities_Url = "http://resource.sgu.se/service/wms/130/grundvatten";
        public static string Sgu_Berggrund_GetCapabilities_Url = "http://resource.sgu.se/service/wms/130/berggrund_1M";

        public static ITileSource CreateJordarterTileSource(string authorityCode = DefaultAuthorityCode)
        {
            var url = new Uri(Sgu_Jordarter_GetCapabilities_Url);
            var layerNames = new List<string> { "jord:SE.GOV.SGU.JORD.TACKNINGSKARTA.25K" };
            var schema = new WmsSchemaFromCapabilities(url, layerNames,  1, 4096, authorityCode, version_1_3: true);
            return TileSource(schema, layerNames);
        }

        /// <summary>
        /// Shares its capabilities URL with the Jordarter factory; only the layer name and the
        /// first numeric value (10 rather than 1) differ.
        /// </summary>
        public static ITileSource CreateLandformTileSource(string authorityCode = DefaultAuthorityCode)
        {
            var url = new Uri(Sgu_Jordarter_GetCapabilities_Url);
            var layerNames = new List<string> { "jord:SE.GOV.SGU.JORD.LANDFORM.25K" };
            var schema = new WmsSchemaFromCapabilities(url, layerNames,  10, 4096, authorityCode, version_1_3: true);
            return TileSource(schema, layerNames);
        }

        public static ITileSource CreateBerggrundTileSource(string authorityCode = DefaultAuthorityCode)
        {
            var url = new Uri(Sgu_Berggrund_GetCapabilities_Url);
            var layerNames = new List<string> { "berg:SE.GOV.SGU.BERGGRUND_NA10" };
            var schema = new WmsSchemaFromCapabilities(url, layerNames,  1, 4096, authorityCode, version_1_3: true);
            return TileSource(schema, layerNames);
        }

        public static ITileSource CreateGrundvattenTileSource(string authorityCode = DefaultAuthorityCode)
        {
            var url = new Uri(Sgu_Grundvatten_GetCapabilities_Url);
            var layerNames = new List<string> { "grundvatten:SE.GOV.SGU.GRUNDVATTEN.JORD.1M" };
            var schema = new WmsSchemaFromCapabilities(url, layerNames,  1, 4096, authorityCode, version_1_3: true);
            return TileSource(schema, layerNames);
        }
    }
    /// <summary>
    /// WMS factories with version 1.3; all but the first also pass a tileWidth of 256.
    /// </summary>
    public class SkogsstyrelsenWmsTileSourceFactory : GalrivikTileSourceFactory
    {
        public static string SKS_Skogsdataportalen_GetCapabilities_Url = @"http://skogsdataportalen.skogsstyrelsen.se/geoserver/wms?service=WMS&request=GetCapabilities";
        public static string SKS_ContortaGrans_GetCapabilities_Url = @"http://geodpags.skogsstyrelsen.se/arcgis/services/Geodataportal/GeodataportalVisaContortagransyta/MapServer/WmsServer?service=WMS&request=GetCapabilities";
        public static string SKS_FjallnaraGrans_GetCapabilities_Url = @"http://geodpags.skogsstyrelsen.se/arcgis/services/Geodataportal/GeodataportalVisaFjallnaragransyta/MapServer/WmsServer?service=WMS&request=GetCapabilities";
        public static string SKS_Nyckelbiotoper_GetCapabilities_Url = @"http://geodpags.skogsstyrelsen.se/arcgis/services/Geodataportal/GeodataportalVisaNyckelbiotoper/MapServer/WmsServer?service=WMS&request=GetCapabilities";
        public static string SKS_Sumpskogar_GetCapabilities_Url = @"http://geodpags.skogsstyrelsen.se/arcgis/services/Geodataportal/GeodataportalVisaSumpskog/MapServer/WmsServer?service=WMS&request=GetCapabilities";

        /// <summary>
        /// The only method in this class that leaves tileWidth at its default.
        /// </summary>
        public static ITileSource CreateTestTileSource(string authorityCode = DefaultAuthorityCode)
        {
            var url = new Uri(SKS_Skogsdataportalen_GetCapabilities_Url);
            var layerNames = new List<string> { "gde:Ametagis_poly" };
            var schema = new WmsSchemaFromCapabilities(url, layerNames,  1, 4096, authorityCode, version_1_3: true);
            return TileSource(schema, layerNames);
        }

        public static ITileSource CreateGransContortaOdling(string authorityCode = DefaultAuthorityCode)
        {
            var url = new Uri(SKS_ContortaGrans_GetCapabilities_Url);
            var layerNames = new List<string> { "Contortagransyta" };
            var schema = new WmsSchemaFromCapabilities(url, layerNames,  1, 4096, authorityCode, version_1_3: true, tileWidth: 256);
            return TileSource(schema, layerNames);
        }

        public static ITileSource CreateGransFjallnaraSkog(string authorityCode = DefaultAuthorityCode)
        {
            var url = new Uri(SKS_FjallnaraGrans_GetCapabilities_Url);
            var layerNames = new List<string> { "Fjallnaragransyta" };
            var schema = new WmsSchemaFromCapabilities(url, layerNames,  1, 4096, authorityCode, version_1_3:true, tileWidth:256);
            return TileSource(schema, layerNames);
        }

        public static ITileSource CreateNyckelbiotoper(string authorityCode = DefaultAuthorityCode)
        {
            var url = new Uri(SKS_Nyckelbiotoper_GetCapabilities_Url);
            // Four layers are requested together in one schema and so drawn through one request.
            var layerNames = new List<string> { "TOLKNING_YTA", "NATURAOBJEKT_YTA", "NATURAOBJEKT_LIN", "NATURAOBJEKT_PKT" };
            var schema = new WmsSchemaFromCapabilities(url, layerNames,  1, 4096, authorityCode, version_1_3: true, tileWidth: 256);
            return TileSource(schema, layerNames);
        }

        public static ITileSource CreateSumpskogar(string authorityCode = DefaultAuthorityCode)
        {
            var url = new Uri(SKS_Sumpskogar_GetCapabilities_Url);
            var layerNames = new List<string> { "Sumpskog_Skogsstyrelsen" };
            var schema = new WmsSchemaFromCapabilities(url, layerNames,  1, 4096, authorityCode, version_1_3: true, tileWidth: 256);
            return TileSource(schema, layerNames);
        }
    }

    /// <summary>
    /// Single-layer WMS factory whose schema uses a larger second value and tile width than the
    /// other factories.
    /// </summary>
    public class TrafikverketTileSourceFactory : GalrivikTileSourceFactory
    {
        public static string TrafikVerket_Vagnat_GetCapabilities_Url = @"http://geo-netinfo.trafikverket.se/mapservice/wms.axd/NetInfo?service=wms&request=getcapabilities";

        public static ITileSource CreateVagtrafiknatTileSource(string authorityCode = DefaultAuthorityCode)
        {
            var url = new Uri(TrafikVerket_Vagnat_GetCapabilities_Url);
            var layerNames = new List<string> { "Vagtrafiknat" };
            // Passes 8192 as the second numeric value and 4096 as tileWidth, the largest values
            // used by any factory in this code.
            var schema = new WmsSchemaFromCapabilities(url, layerNames, 1, 8192, authorityCode, tileWidth: 4096, version_1_3: true);
            return TileSource(schema, layerNames);
        }
    }
}
