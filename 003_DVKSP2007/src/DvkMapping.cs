using System;
using System.Xml.Linq;
using System.Web.Script.Serialization;

namespace DVK.SP2007
{
    /// <summary>
    /// This class represents DVK XML mapping to SharePoint LetterMeta fields, which contains MetaXML or other DVK related metadata
    /// </summary>
    [Serializable]
    public class DvkMapping
    {
        public string SPFieldName { get; set; }

        public string ElementName { get; set; }

        public string Namespace { get; set; }

        public string ParentElementName { get; set; }

        public string ParentNamespace { get; set; }

        /// <summary>
        /// Hidden from JavaScriptSerializer output, so only the plain string properties are
        /// serialized; the XName is rebuilt from ElementName and Namespace on every read.
        /// </summary>
        [ScriptIgnore]
        public XName DvkElementName
        {
            get
            {
                return XName.Get(this.ElementName, this.Namespace);
            }
        }

        /// <summary>
        /// Same rule as DvkElementName: derived, not serialized, rebuilt from ParentElementName and
        /// ParentNamespace on each read.
        /// </summary>
        [ScriptIgnore]
        public XName DvkParentElementName
        {
            get
            {
                return XName.Get(this.ParentElementName, this.ParentNamespace);
            }
        }
    }
}
