// Stand-in for the DotSpatial GIS host: the plug-in base, the application and its map.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using DotSpatial.Controls.Header;
using DotSpatial.Data;

namespace DotSpatial.Controls
{
    public abstract class Extension
    {
        public AppManager App { get; set; }

        public virtual void Activate() { }

        public virtual void Deactivate() { }
    }

    public class AppManager
    {
        public IHeaderControl HeaderControl { get; set; } = new HeaderControl();

        public IMap Map { get; set; } = new Map();

        public List<Extension> Extensions { get; } = new List<Extension>();

        /// <summary>Makes one of each plug-in class in the assembly and activates it.</summary>
        public void LoadExtensions(Assembly assembly)
        {
            foreach (var type in assembly.GetTypes().Where(t => t.IsSubclassOf(typeof(Extension)) && !t.IsAbstract))
            {
                var extension = (Extension)Activator.CreateInstance(type);
                extension.App = this;
                Extensions.Add(extension);
                extension.Activate();
            }
        }
    }

    public interface IMap
    {
        IMapPolygonLayer[] GetPolygonLayers();
    }

    public class Map : IMap
    {
        public List<IMapFeatureLayer> Layers { get; } = new List<IMapFeatureLayer>();

        public IMapPolygonLayer[] GetPolygonLayers() => Layers.OfType<IMapPolygonLayer>().ToArray();
    }

    public interface IMapFeatureLayer
    {
        IFeatureSet DataSet { get; }

        FeatureSelection Selection { get; }

        void Select(IFeature feature);
    }

    public interface IMapPolygonLayer : IMapFeatureLayer { }

    public class MapPolygonLayer : IMapPolygonLayer
    {
        public MapPolygonLayer(IFeatureSet dataSet)
        {
            DataSet = dataSet;
            Selection = new FeatureSelection(dataSet);
        }

        public IFeatureSet DataSet { get; }

        public FeatureSelection Selection { get; }

        /// <summary>
        /// Selecting only adds the feature to the selection set. No event is raised and nothing is
        /// redrawn, unlike a DotSpatial layer, which signals that its selection changed.
        /// </summary>
        public void Select(IFeature feature) => Selection.Add(feature);
    }

    /// <summary>The selected features of a layer, in the order of its data set.</summary>
    public class FeatureSelection : IEnumerable<IFeature>
    {
        private readonly IFeatureSet _dataSet;
        private readonly HashSet<IFeature> _selected = new HashSet<IFeature>();

        public FeatureSelection(IFeatureSet dataSet) => _dataSet = dataSet;

        public void Add(IFeature feature) => _selected.Add(feature);

        public void Clear() => _selected.Clear();

        public IEnumerator<IFeature> GetEnumerator() => _dataSet.Features.Where(_selected.Contains).GetEnumerator();

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
