/*
 * Wraps one XML element that holds document metainfo and gives names for its child elements.
 * Automatic fields sit in one namespace and manually filled fields in another. Sender-defined
 * fields share a single element name and are told apart by a field-name attribute. Callers add
 * children with the raw or custom add methods and read them back by name, and every call works on
 * the same live element, which Element also exposes. XmlHelper supplies null-tolerant element
 * creation and lookup, plus invariant date and time strings for filling such values.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;

namespace DVK.SP2007.UniversalClient
{
    /// <summary>
    /// Class with method to create DVK Metainfo XML part (<metainfo xmlns="http://www.riik.ee/schemas/dhl">...</metainfo>).
    /// <para>NB: Use as many methods provided in this class cause individual field availability can potentially change
    /// in future DVK versions.</para>
    /// </summary>
    public class DvkMetainfoXmlPart
    {
        /// <summary>
        /// Element containing current metainfo. Metainfo is as in <metainfo xmlns="http://www.riik.ee/schemas/dhl">...</metainfo>.
        /// </summary>
        private XElement _metainfoElement;
        /// <summary>
        /// Returns the stored element itself, not a copy, so changes made through it show up in
        /// ToString and in later lookups.
        /// </summary>
        public XElement Element
        {
            get { return _metainfoElement; }
        }

        /// <summary>
        /// Initializes metainfo container with appropriate namespace.
        /// </summary>
        public DvkMetainfoXmlPart()
            : this(new XElement(ElementNameMetainfo))
        {
        }

        /// <summary>
        /// Initializes metainfo container with provided element.
        /// </summary>
        public DvkMetainfoXmlPart(XElement element)
        {
            // The element is kept as given, without cloning or checking its name, so a parsed
            // element can be wrapped and edited in place.
            _metainfoElement = element;
        }

        #region metainfo xml element names

        /// <summary>
        /// Root name used by the parameterless constructor.
        /// </summary>
        public static readonly XName ElementNameMetainfo = XName.Get("metainfo", "http://www.riik.ee/schemas/dhl");

        // DHL Meta Automatic fields
        public static readonly XName ElementNameDhlId = XName.Get("dhl_id", "http://www.riik.ee/schemas/dhl-meta-automatic");
        /// <summary>
        /// All automatic names share one namespace, and each name marks one kind of child; the raw
        /// add and get methods still accept any XName.
        /// </summary>
        public static readonly XName ElementNameDhlFolder = XName.Get("dhl_kaust","http://www.riik.ee/schemas/dhl-meta-automatic");
        public static readonly XName ElementNameDhlArrivalMethod = XName.Get("dhl_saabumisviis","http://www.riik.ee/schemas/dhl-meta-automatic");
        public static readonly XName ElementNameDhlArrivalDateTime = XName.Get("dhl_saabumisaeg","http://www.riik.ee/schemas/dhl-meta-automatic");
        public static readonly XName ElementNameDhlSendMethod = XName.Get("dhl_saatmisviis","http://www.riik.ee/schemas/dhl-meta-automatic");
        public static readonly XName ElementNameDhlSendDateTime = XName.Get("dhl_saatmisaeg","http://www.riik.ee/schemas/dhl-meta-automatic");
        public static readonly XName ElementNameDhlSenderOrganizationCode = XName.Get("dhl_saatja_asutuse_nr","http://www.riik.ee/schemas/dhl-meta-automatic");
        public static readonly XName ElementNameDhlSenderOrganizationName = XName.Get("dhl_saatja_asutuse_nimi","http://www.riik.ee/schemas/dhl-meta-automatic");
        public static readonly XName ElementNameDhlSenderPersonCode = XName.Get("dhl_saatja_isikukood","http://www.riik.ee/schemas/dhl-meta-automatic");
        public static readonly XName ElementNameDhlRecipientOrganizationCode = XName.Get("dhl_saaja_asutuse_nr","http://www.riik.ee/schemas/dhl-meta-automatic");
        public static readonly XName ElementNameDhlRecipientOrganizationName = XName.Get("dhl_saaja_asutuse_nimi","http://www.riik.ee/schemas/dhl-meta-automatic");
        public static readonly XName ElementNameDhlRecipientPersonCode = XName.Get("dhl_saaja_isikukood","http://www.riik.ee/schemas/dhl-meta-automatic");

        // DHL Meta Manual fields
        public static readonly XName ElementNameCompilerOrganizationCode = XName.Get("koostaja_asutuse_nr","http://www.riik.ee/schemas/dhl-meta-manual");
        public static readonly XName ElementNameCompilerOrganizationName = XName.Get("koostaja_asutuse_nimi","http://www.riik.ee/schemas/dhl-meta-manual");
        public static readonly XName ElementNameCompilerOrganizationContact = XName.Get("koostaja_asutuse_kontakt","http://www.riik.ee/schemas/dhl-meta-manual");
        public static readonly XName ElementNameCompilerDocumentName = XName.Get("koostaja_dokumendinimi","http://www.riik.ee/schemas/dhl-meta-manual");
        public static readonly XName ElementNameCompilerDocumentType = XName.Get("koostaja_dokumendityyp","http://www.riik.ee/schemas/dhl-meta-manual");
        public static readonly XName ElementNameCompilerDocumentNr = XName.Get("koostaja_dokumendinr","http://www.riik.ee/schemas/dhl-meta-manual");
        public static readonly XName ElementNameCompilerFileName = XName.Get("koostaja_failinimi","http://www.riik.ee/schemas/dhl-meta-manual");
        public static readonly XName ElementNameCompilerFolder = XName.Get("koostaja_kataloog","http://www.riik.ee/schemas/dhl-meta-manual");
        public static readonly XName ElementNameCompilerPassword = XName.Get("koostaja_votmesona","http://www.riik.ee/schemas/dhl-meta-manual");
        public static readonly XName ElementNameCompilerSummary = XName.Get("koostaja_kokkuvote","http://www.riik.ee/schemas/dhl-meta-manual");
        public static readonly XName ElementNameCompilerDate = XName.Get("koostaja_kuupaev","http://www.riik.ee/schemas/dhl-meta-manual");
        public static readonly XName ElementNameCompilerSituatedDocumentNr = XName.Get("seotud_dokumendinr_koostajal","http://www.riik.ee/schemas/dhl-meta-manual");
        public static readonly XName ElementNameSenderDocumentNr = XName.Get("saatja_dokumendinr","http://www.riik.ee/schemas/dhl-meta-manual");
        public static readonly XName ElementNameSenderDate = XName.Get("saatja_kuupaev","http://www.riik.ee/schemas/dhl-meta-manual");
        public static readonly XName ElementNameSenderOrganizationContact = XName.Get("saatja_asutuse_kontakt","http://www.riik.ee/schemas/dhl-meta-manual");
        public static readonly XName ElementNameSenderSituatedDocumentNr = XName.Get("seotud_dokumendinr_saajal","http://www.riik.ee/schemas/dhl-meta-manual");
        public static readonly XName ElementNameAuthorDepartment = XName.Get("autori_osakond","http://www.riik.ee/schemas/dhl-meta-manual");
        public static readonly XName ElementNameAuthorPersonCode = XName.Get("autori_isikukood","http://www.riik.ee/schemas/dhl-meta-manual");
        public static readonly XName ElementNameAuthorName = XName.Get("autori_nimi","http://www.riik.ee/schemas/dhl-meta-manual");
        public static readonly XName ElementNameAuthorContact = XName.Get("autori_kontakt","http://www.riik.ee/schemas/dhl-meta-manual");
        public static readonly XName ElementNameRecipientOrganizationCode = XName.Get("saaja_asutuse_nr","http://www.riik.ee/schemas/dhl-meta-manual");
        public static readonly XName ElementNameRecipientPersonCode = XName.Get("saaja_isikukood","http://www.riik.ee/schemas/dhl-meta-manual");
        public static readonly XName ElementNameRecipientPersonName = XName.Get("saaja_nimi","http://www.riik.ee/schemas/dhl-meta-manual");
        public static readonly XName ElementNameRecipientDepartment = XName.Get("saaja_osakond","http://www.riik.ee/schemas/dhl-meta-manual");
        public static readonly XName ElementNameSituatedDvkId = XName.Get("seotud_dhl_id","http://www.riik.ee/schemas/dhl-meta-manual");
        public static readonly XName ElementNamePrimaryFileId = XName.Get("sisu_id","http://www.riik.ee/schemas/dhl-meta-manual");

        /// <summary>
        /// Every sender-defined field uses this same element name, and the field name lives in the
        /// attribute below, so lookups must filter on that attribute rather than on the element
        /// name.
        /// </summary>
        public static readonly XName ElementNameSenderDefinedElement = XName.Get("saatja_defineeritud","http://www.riik.ee/schemas/dhl-meta-manual");
        public static readonly XName AttributeNameSenderDefinedFieldName = XName.Get("valjanimi","http://www.riik.ee/schemas/dhl-meta-manual");

        /// <summary>
        /// The same namespace strings as in the XName definitions above, exposed as constants for
        /// callers that build names themselves.
        /// </summary>
        public const string DhlMetaAutomaticNamespace = "http://www.riik.ee/schemas/dhl-meta-automatic";
        public const string DhlMetaManualNamespace = "http://www.riik.ee/schemas/dhl-meta-manual";

        #endregion

        #region METAINFO methods

        /// <summary>
        /// raw add method
        /// </summary>
        public void AddMetainfo(XName elementName, string elementValue)
        {
            // Always appends, so calling twice with one name leaves two children, and GetMetainfo
            // then sees only the first. A null value gives an empty element, since XElement
            // ignores null content.
            _metainfoElement.Add(new XElement(elementName, elementValue));
        }


        /// <summary>
        /// raw get method
        /// </summary>
        public XElement GetMetainfo(XName elementName)
        {
            // Returns the first direct child with this name, or null when there is none.
            return _metainfoElement.Element(elementName);
        }

        public XElement GetCustomInfo(string fieldName)
        {
            // Single requires exactly one match: a missing field or the same name added twice
            // throws InvalidOperationException. Each sender-defined child must have the field-name
            // attribute, because its Value is read with no null check.
            return (from element in _metainfoElement.Elements(ElementNameSenderDefinedElement)
                    where element.Attribute(AttributeNameSenderDefinedFieldName).Value == fieldName
                    select element).Single<XElement>();
        }

        public List<XElement> GetAllCustomInfo()
        {
            // Returns a new list of the current direct children that have the sender-defined name,
            // in document order. Later edits to the element do not change the list, and no match
            // gives an empty list.
            return (from element in _metainfoElement.Elements(ElementNameSenderDefinedElement)
                    select element as XElement).ToList<XElement>();
        }

        public void AddCustomInfo(string fieldName, string fieldValue)
        {
            // Appends without checking for an existing field of this name, so adding the same name
            // twice makes GetCustomInfo throw.
            _metainfoElement.Add(new XElement(ElementNameSenderDefinedElement,
                new XAttribute(AttributeNameSenderDefinedFieldName, fieldName), fieldValue));
        }

        public override string ToString()
        {
            // XElement.ToString formats with indentation, so the result is meant for reading
            // rather than for byte-exact comparison.
            return _metainfoElement.ToString();
        }
        #endregion
    }

    /// <summary>
    /// Static helpers for building and reading elements and for formatting optional dates as
    /// culture-independent text.
    /// </summary>
    public class XmlHelper
    {
        public static XElement CreateElement(XName elementName, string elementValue)
        {
            // Null or empty values give null instead of an empty element. XElement and
            // XContainer.Add skip null content, so the result can be passed straight in and the
            // field is then simply absent.
            if (string.IsNullOrEmpty(elementValue))
                return null;
            return new XElement(elementName, elementValue);
        }

        public static string SafeGetElement(XElement currentElement, XName name)
        {
            // currentElement must not be null; only a missing child is handled, by returning null
            // instead of throwing.
            var element = currentElement.Element(name);
            if (element != null)
                return element.Value;

            return null;
        }

        public static string GetISO8601Date(DateTime? dateTime)
        {
            // The invariant culture keeps digits and separators fixed, so day 7 of month 3 ends in
            // -03-07. A missing date yields an empty string, not null.
            if (dateTime.HasValue)
                return dateTime.Value.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
            return String.Empty;
        }

        public static string GetISO8601DateTime(DateTime? dateTime)
        {
            // The s format is the fixed sortable pattern yyyy-MM-ddTHH:mm:ss, independent of
            // culture, with no fraction and no time zone offset.
            if (dateTime.HasValue)
                return dateTime.Value.ToString("s");
            return String.Empty;
        }

        public static string GetISO8601Time(DateTime? dateTime)
        {
            // HH is the 24-hour clock, so 2:05:09 in the afternoon gives 14:05:09.
            if (dateTime.HasValue)
                return dateTime.Value.ToString("HH:mm:ss", CultureInfo.InvariantCulture);
            return String.Empty;
        }
    }
}
