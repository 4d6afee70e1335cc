namespace DotSpatial.Plugins.Galrivik.SelectIntersectingPolygons.Properties
{
    /// <summary>Strongly typed access to the plug-in's resources (Resources.resx).</summary>
    [global::System.CodeDom.Compiler.GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCode()]
    [global::System.Runtime.CompilerServices.CompilerGenerated()]
    internal class Resources
    {
        private static global::System.Resources.ResourceManager resourceMan;

        internal static global::System.Resources.ResourceManager ResourceManager =>
            resourceMan ??= new global::System.Resources.ResourceManager("DotSpatial.Plugins.Galrivik.SelectIntersectingPolygons.Properties.Resources", typeof(Resources).Assembly);

        internal static global::System.Globalization.CultureInfo Culture { get; set; }

        internal static string ClipPolygon_Caption => ResourceManager.GetString("ClipPolygon_Caption", Culture);

        internal static string ClipPolygon_Title_Select_Clip_Layer => ResourceManager.GetString("ClipPolygon_Title_Select_Clip_Layer", Culture);

        internal static string Could_not_open_shapefile_Error_from_DotSpatial_library_ => ResourceManager.GetString("Could_not_open_shapefile_Error_from_DotSpatial_library_", Culture);

        internal static global::System.Drawing.Bitmap clip_16x16 => (global::System.Drawing.Bitmap)ResourceManager.GetObject("clip_16x16", Culture);

        internal static global::System.Drawing.Bitmap clip_32x32 => (global::System.Drawing.Bitmap)ResourceManager.GetObject("clip_32x32", Culture);
    }
}
