// Stand-in for the SharePoint 2007 host (not the real product): feature receivers and their properties.
using System.Collections.Generic;

namespace Microsoft.SharePoint
{
    public enum SPFeatureScope
    {
        Farm,
        WebApplication,
        Site,
        Web,
    }

    public abstract class SPFeatureReceiver
    {
        public abstract void FeatureActivated(SPFeatureReceiverProperties properties);
        public abstract void FeatureDeactivating(SPFeatureReceiverProperties properties);
        public abstract void FeatureInstalled(SPFeatureReceiverProperties properties);
        public abstract void FeatureUninstalling(SPFeatureReceiverProperties properties);
    }

    public class SPFeatureReceiverProperties
    {
        public SPFeature Feature { get; internal set; }
        public SPFeatureDefinition Definition { get; internal set; }
    }

    public class SPFeature
    {
        public object Parent { get; internal set; }
        public SPFeatureDefinition Definition { get; internal set; }
    }

    public class SPFeatureDefinition
    {
        public SPFeatureScope Scope { get; internal set; }
        public SPFeaturePropertyCollection Properties { get; } = new SPFeaturePropertyCollection();
    }

    public class SPFeatureProperty
    {
        internal SPFeatureProperty(string name, string value)
        {
            Name = name;
            Value = value;
        }

        /// <summary>
        /// Name is internal in this stub, so receivers can read only Value; SharePoint's
        /// SPFeatureProperty exposes Name publicly.
        /// </summary>
        internal string Name { get; set; }
        public string Value { get; set; }
    }

    public class SPFeaturePropertyCollection
    {
        private readonly Dictionary<string, SPFeatureProperty> _properties = new Dictionary<string, SPFeatureProperty>();

        public SPFeatureProperty this[string key]
        {
            get
            {
                SPFeatureProperty property;
                return _properties.TryGetValue(key, out property) ? property : null;
            }
        }

        internal void Add(SPFeatureProperty property)
        {
            _properties[property.Name] = property;
        }
    }
}
