/*
 * Adds a "Map Tool" button to the header that, when clicked, selects the features of the map's
 * first polygon layer that intersect any feature of a shapefile the user picks. The click handler
 * finds that layer, opens the chosen file, reprojects it to the layer's projection when the two
 * differ, clears the layer's selection, and then tests every layer feature against every clip
 * feature.
 */
using DotSpatial.Controls;
using DotSpatial.Controls.Header;
using DotSpatial.Data;
using DotSpatial.Plugins.Galrivik.SelectIntersectingPolygons.Properties;
using System;
using System.Linq;
using System.Windows.Forms;

namespace DotSpatial.Plugins.Galrivik.SelectIntersectingPolygons
{
    internal class SelectIntersectingPolygonsPlugin : Extension
    {
        public override void Activate()
        {
            IHeaderControl header = App.HeaderControl;
            header.Add(new SimpleActionItem("kHome", Resources.ClipPolygon_Caption, ClipPolygon_Click)
            {
                LargeImage = Resources.clip_32x32,
                SmallImage = Resources.clip_16x16,
                GroupCaption = "Map Tool"
            });
            base.Activate();
        }

        public override void Deactivate()
        {
            App.HeaderControl.RemoveAll();
            base.Deactivate();
        }

        private void ClipPolygon_Click(object sender, EventArgs e)
        {
            selectIntersectingPolygons();
        }

        private void selectIntersectingPolygons()
        {
            var polygonListLayers = App?.Map?.GetPolygonLayers();
            // Only the first polygon layer is used; with no map or no polygon layers the method
            // returns before any dialog opens.
            var oldFeatureSet = polygonListLayers != null && polygonListLayers.Length > 0 ? polygonListLayers[0].DataSet : null;
            if (oldFeatureSet == null)
                return;

            IFeatureSet clipFeatureSet;
            using (var ofdial = new OpenFileDialog())
            {
                ofdial.Filter = "Shape files (*.shp)|*.shp";
                ofdial.Title = Resources.ClipPolygon_Title_Select_Clip_Layer;
                if (ofdial.ShowDialog() != DialogResult.OK)
                    return;

                string filename = ofdial.FileName;
                try
                {
                    clipFeatureSet = FeatureSet.Open(filename);
                }
                catch (Exception ex)
                {
                    // The full exception text, stack trace included, is appended to the localized
                    // message, and nothing is selected.
                    MessageBox.Show(Resources.Could_not_open_shapefile_Error_from_DotSpatial_library_ + ex.ToString());
                    return;
                }
            }

            if (clipFeatureSet == null)
                return;

            // Intersection compares raw coordinates, so the clip set is first converted into the
            // layer's projection.
            if (!oldFeatureSet.Projection.Equals(clipFeatureSet.Projection))
                clipFeatureSet.Reproject(oldFeatureSet.Projection);
            // Clearing first leaves only this run's matches selected.
            polygonListLayers[0].Selection.Clear();
            foreach (IFeature feature in oldFeatureSet.Features)
            {
                // Every pair is tested, so 100 layer features against 20 clip features costs 2000
                // intersection checks.
                foreach (IFeature clipFeature in clipFeatureSet.Features)
                {
                    if (feature.Geometry.Intersects(clipFeature.Geometry))
                    {
                        polygonListLayers[0].Select(feature);
                    }
                }
            }
        }
    }
}
