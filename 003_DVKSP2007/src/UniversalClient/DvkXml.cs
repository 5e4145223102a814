using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml.Linq;

namespace DVK.SP2007.UniversalClient
{
    /// <summary>
    /// Represents DVK dokument.
    /// </summary>
    public class DvkXml
    {
        /// <summary>
        /// The signed container uses its own namespace, not the DVK root namespace.
        /// </summary>
        public static readonly XName ElementNameSignedDoc = XName.Get("SignedDoc", "http://www.sk.ee/DigiDoc/v1.3.0#");
        public static readonly XName ElementNameDvkDocument = XName.Get("dokument", RootNamespace);

        /// <summary>
        /// Defines namespace for a documents transporting via X-tee.
        /// </summary>
        public const string RootNamespace = "http://www.riik.ee/schemas/dhl";

        private DvkMetainfoXmlPart _metainfoMessagePart;
        private DvkMetaXmlPart _metaxmlMessagePart;
        private DvkTransportXmlPart _transportMessagePart;
        /// <summary>
        /// The signed container is kept as raw bytes outside the XML tree. It is merged back as
        /// text only in ToString.
        /// </summary>
        private byte[] _signedDocInBytes;
        private XElement _dvkXml;

        /// <summary>
        /// Extracts and returns Signed Doc in xml format.
        /// </summary>
        /// <remarks> SignedDoc taken out from Xelement always misses xml declaration. DigiSign parses using Xelemtnt, so 
        /// </remarks>
        public string SignedDocXml
        {
            // Cuts from the first "<SignedDoc" through the end of the first "</SignedDoc>", which
            // drops any declaration in front. Example: for "ab<SignedDoc>x</SignedDoc>",
            // startIndex is 2, the closing tag starts at 14, and length is 14 - 2 + 12 = 24.
            get
            {
                string signedDocInXml;
                string xml = Encoding.UTF8.GetString(SignedDocInBytes);

                string start = "<SignedDoc";
                string end = "</SignedDoc>";
                int startIndex = xml.IndexOf(start);
                int length = xml.IndexOf(end) - xml.IndexOf(start) + end.Length;
                signedDocInXml = xml.Substring(startIndex, length);
                return signedDocInXml;
            }
        }

        /// <summary>
        /// Keeps signed docuement in bytes. 
        /// </summary>
        public byte[] SignedDocInBytes
        {
            get
            {
                return _signedDocInBytes;
            }
            set
            {
                _signedDocInBytes = value;
            }
        }

        /// <summary>
        /// Returns Metainfo block of DVK document.
        /// </summary>
        public DvkMetainfoXmlPart Metainfo
        {
            get
            {
                return _metainfoMessagePart;
            }
        }

        /// <summary>
        /// Returns Metaxml block of DVK document.
        /// </summary>
        public DvkMetaXmlPart MetaXml
        {
            get
            {
                return _metaxmlMessagePart;
            }
        }

        /// <summary>
        /// Returns Transport block of DVK document.
        /// </summary>
        public DvkTransportXmlPart Transport
        {
            get
            {
                return _transportMessagePart;
            }
        }

        /// <summary>
        /// Returns all document XML element.
        /// </summary>
        public XElement Element
        {
            get
            {
                return _dvkXml;
            }
        }

        /// <summary>
        /// Initializes instancies for contained blocks of information.
        /// </summary>
        public DvkXml()
        {
            // The parts are appended in this order: metainfo, metaxml, transport. Each part object
            // wraps the same node that sits in the document.
            this._dvkXml = new XElement(ElementNameDvkDocument);
            _metainfoMessagePart = new DvkMetainfoXmlPart();
            _dvkXml.Add(_metainfoMessagePart.Element);
            _metaxmlMessagePart = new DvkMetaXmlPart();
            _dvkXml.Add(_metaxmlMessagePart.Element);
            _transportMessagePart = new DvkTransportXmlPart();
            _dvkXml.Add(_transportMessagePart.Element);
        }

        /// <summary>
        /// Parses xml contents to XML element and initializes class inner dvk xml blocs.
        /// </summary>
        /// <param name="dvkXml">String representation of xml. </param>
        public DvkXml(string dvkXml)
        {
            // All three parts must be direct children of the root, or GetXmlPart throws
            // DvkException.
            this._dvkXml = XElement.Parse(dvkXml);
            _metainfoMessagePart = new DvkMetainfoXmlPart(GetXmlPart(DvkMetainfoXmlPart.ElementNameMetainfo));
            _metaxmlMessagePart = new DvkMetaXmlPart(GetXmlPart(DvkMetaXmlPart.ElementNameMetaXml));
            _transportMessagePart = new DvkTransportXmlPart(GetXmlPart(DvkTransportXmlPart.ElementNameTransport));
        }

        /// <summary>
        /// Creates new instance with provided element.
        /// </summary>
        /// <param name="element"></param>
        public DvkXml(XElement element)
        {
            this._dvkXml = element;
            // The element is used as given, so the parts edit it in place.
            _metainfoMessagePart = new DvkMetainfoXmlPart(GetXmlPart(DvkMetainfoXmlPart.ElementNameMetainfo));
            _metaxmlMessagePart = new DvkMetaXmlPart(GetXmlPart(DvkMetaXmlPart.ElementNameMetaXml));
            _transportMessagePart = new DvkTransportXmlPart(GetXmlPart(DvkTransportXmlPart.ElementNameTransport));
        }
        

        /// <summary>
        /// Initializes instancies for contained blocks of information.
        /// </summary>
        /// <param name="content">Any XML-compliant content to be added as content to XML element.</param>
        public DvkXml(params object[] content)
        {
            // The content must already hold the metainfo, metaxml and transport children, or
            // GetXmlPart throws.
            this._dvkXml = new XElement(ElementNameDvkDocument, content);
            _metainfoMessagePart = new DvkMetainfoXmlPart(GetXmlPart(DvkMetainfoXmlPart.ElementNameMetainfo));
            _metaxmlMessagePart = new DvkMetaXmlPart(GetXmlPart(DvkMetaXmlPart.ElementNameMetaXml));
            _transportMessagePart = new DvkTransportXmlPart(GetXmlPart(DvkTransportXmlPart.ElementNameTransport));
        }

        /// <summary>
        /// Returns xml child element.
        /// </summary>
        /// <param name="element">name of child element which to return</param>
        /// <returns></returns>
        public XElement GetXmlPart(XName element)
        {
            // Looks only at direct children of the root, using the exact namespace.
            XElement xmlElement = this._dvkXml.Element(element);
            if (xmlElement == null)
            {
                throw new DvkException("Elementi (" + element.ToString() + ") ei leitud DVK XML -st.");
            }
            return xmlElement;
        }

        /// <summary>
        /// Sets xml for 
        /// </summary>
        /// <param name="xml"></param>
        public void SetXml(string xml)
        {
            // The first direct child with the same name is removed, and the new element is
            // appended last, so a replaced part moves to the end. The part objects are then
            // wrapped again around the document's nodes.
            XElement xEl = XElement.Parse(xml);
            XElement existing = this._dvkXml.Element(xEl.Name);
            if (existing != null)
            {
                existing.Remove();
            }
            this._dvkXml.Add(xEl);
            _metainfoMessagePart = new DvkMetainfoXmlPart(GetXmlPart(DvkMetainfoXmlPart.ElementNameMetainfo));
            _metaxmlMessagePart = new DvkMetaXmlPart(GetXmlPart(DvkMetaXmlPart.ElementNameMetaXml));
            _transportMessagePart = new DvkTransportXmlPart(GetXmlPart(DvkTransportXmlPart.ElementNameTransport));
        }

        public override string ToString()
        {
            string result = string.Empty;
            // The signed container is not in the tree. A bare placeholder is added, the tree is
            // serialized, the placeholder is removed, and its text is swapped for the container
            // XML.
            if (SignedDocInBytes != null)
            {
                // Created in no namespace, so under the DVK default namespace it serializes as
                // <SignedDoc xmlns="" />, the exact text replaced below.
                XElement signedDocPlaceholder = new XElement(XName.Get("SignedDoc"));
                this._dvkXml.Add(signedDocPlaceholder);
                result = this._dvkXml.ToString();
                // Removed right after serializing so the tree is left as it was.
                signedDocPlaceholder.Remove();
                result = result.Replace("<SignedDoc xmlns=\"\" />", SignedDocXml);
            }
            // Reached when there is no signed container.
            if (string.IsNullOrEmpty(result))
            {
                result = this._dvkXml.ToString();
            }
            return result;
        }

        /// <summary>
        /// Returns value of specified element name child.
        /// </summary>
        /// <param name="parentElementName">Parent element full name in case of element ignore namespace to true</param>
        /// <param name="elementName">Element name and namespace.</param>
        /// <returns>Value of queried element.</returns>
        public string GetElementValue(XName parentElementName, XName elementName)
        {
            // Both lookups take the first match at any depth, not only direct children.
            XElement parentElement = GetDescendantElement(this.Element, parentElementName);
            if (parentElement == null)
            {
                return null;
            }

            XElement element = GetDescendantElement(parentElement, elementName);
            if (element == null)
            {
                return null;
            }

            return element.Value;
        }

        /// <summary>
        /// This method is used in GetElemenvValue method. When no items queried by element name 
        /// with specified namespace it searches for descendants with no namesspace (x == null). In 
        /// standard DVK xml there are some elements which has namespace and some doesn not.
        /// </summary>
        /// <param name="parentElement"></param>
        /// <param name="elementName"></param>
        /// <returns></returns>
        private XElement GetDescendantElement(XElement parentElement, XName elementName)
        {
            // Example: if {ns}title is absent, the first descendant named title with no namespace
            // is taken instead. Descendants with the same local name in some other namespace are
            // never matched.
            IEnumerable<XElement> elements = parentElement.Descendants(elementName);
            if (elements == null || elements.Count() == 0)
            {
                XName nameWithoutNamespace = XName.Get(elementName.LocalName);
                elements = parentElement.Descendants(nameWithoutNamespace);
                if (elements == null || elements.Count() == 0)
                {
                    return null;
                }
            }
            // The first match in document order.
            return elements.First();
        }

        /// <summary>
        /// Adds element to specified descendat element. If specified child element already exists 
        /// replaces it with just created.
        /// </summary>
        /// <param name="parent">required element in which added element will appear as the last child contnet.</param>
        /// <param name="child">Element to be added.</param>
        /// <param name="elementValue">Any xml-compliant content to be adde as content to element.</param>
        public void AddElement(XName parent, XName child, object elementValue)
        {
            // Does nothing when no parent is found. The parent is searched among all descendants
            // by its exact name, without the no-namespace fallback.
            IEnumerable<XElement> elements = Element.Descendants(parent);
            if (elements == null || elements.Count() == 0)
            {
                return;
            }

            XElement parentElement = elements.First();
            XElement existing = parentElement.Element(child);
            // Only the first direct child with that name is replaced, and any further ones are
            // left as they are.
            XElement newChild = new XElement(child, elementValue);
            if (existing != null)
            {
                existing.ReplaceWith(newChild);
            }
            else
            {
                parentElement.Add(newChild);
            }
        }
    }
}
