/*
 * Describes one XML element by local name and namespace, plus a parent element's name and
 * namespace, and turns them into empty XElements or a combined "name;parent" string.
 * ParentNamespace falls back to DvkXml.RootNamespace when unset. The string properties build on
 * Get and GetParent, so they need Name, Namespace and Parent to be non-empty.
 */
using System.Xml.Linq;
using DVK.SP2007.UniversalClient;

namespace DVK.SP2007
{
    public class DvkElement
    {
        public string Name { get; set; }
        public string Namespace { get; set; }
        public string Parent { get; set; }

        string _parentNamespace;
        public string ParentNamespace
        {
            get
            {
                // Both null and "" count as unset, so assigning "" still yields the dhl root
                // namespace.
                if (string.IsNullOrEmpty(_parentNamespace))
                {
                    return DvkXml.RootNamespace;
                }
                else
                {
                    return _parentNamespace;
                }
            }
            set
            {
                _parentNamespace = value;
            }
        }

        public XElement Get()
        {
            if (string.IsNullOrEmpty(Name) || string.IsNullOrEmpty(Namespace))
            {
                return null;
            }
            return new XElement(XName.Get(Name, Namespace));
        }

        public XElement GetParent()
        {
            if (string.IsNullOrEmpty(Parent) || string.IsNullOrEmpty(ParentNamespace))
            {
                return null;
            }
            return new XElement(XName.Get(Parent, ParentNamespace));
        }

        [System.Web.Script.Serialization.ScriptIgnore]
        public string NameWithNamespace { get { return this.Get().Name.ToString(); } }

        [System.Web.Script.Serialization.ScriptIgnore]
        public string ParentNameWithNamespace { get { return this.GetParent().Name.ToString(); } }

        [System.Web.Script.Serialization.ScriptIgnore]
        public string SelectionValue { get { return NameWithNamespace + ";" + ParentNameWithNamespace; } }
    }
}
