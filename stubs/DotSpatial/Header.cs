// Stand-in for the DotSpatial GIS host: the header (ribbon) that plug-ins put their buttons on.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace DotSpatial.Controls.Header
{
    public interface IHeaderControl
    {
        object Add(SimpleActionItem item);

        void RemoveAll();
    }

    /// <summary>Keeps the items; RemoveAll removes those that the calling assembly added.</summary>
    public class HeaderControl : IHeaderControl
    {
        private readonly Dictionary<SimpleActionItem, Assembly> _owners = new Dictionary<SimpleActionItem, Assembly>();

        public List<SimpleActionItem> Items { get; } = new List<SimpleActionItem>();

        [MethodImpl(MethodImplOptions.NoInlining)]
        public object Add(SimpleActionItem item)
        {
            // The item is only kept in Items, and no button is drawn. A click happens only through
            // PerformClick.
            Items.Add(item);
            _owners[item] = Assembly.GetCallingAssembly();
            return item;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void RemoveAll()
        {
            var caller = Assembly.GetCallingAssembly();
            Items.RemoveAll(i => _owners[i] == caller);
        }
    }

    public class SimpleActionItem
    {
        private readonly EventHandler _click;

        public SimpleActionItem(string rootKey, string caption, EventHandler click)
        {
            RootKey = rootKey;
            Caption = caption;
            _click = click;
        }

        public string RootKey { get; }

        public string Caption { get; }

        public string GroupCaption { get; set; }

        public Image LargeImage { get; set; }

        public Image SmallImage { get; set; }

        public void PerformClick() => _click?.Invoke(this, EventArgs.Empty);
    }
}
