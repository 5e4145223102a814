/*
 * Wraps the transport block of a DVK document and reads and writes its sender (saatja) and
 * recipient (saaja) children in the dhl namespace. The XElement passed in is kept by reference, so
 * AddSender and AddRecipient change that element in place. DvkXml hands in its own child element,
 * so such edits show up in the whole document. Writing fills each party element with organisation,
 * unit, person, email and job code children through XmlHelper.CreateElement, and reading maps the
 * same names back through XmlHelper.SafeGetElement. At most one sender is accepted, while any
 * number of recipients can be added.
 */
using System.Collections.Generic;
using System.Xml.Linq;

namespace DVK.SP2007.UniversalClient
{
    /// <summary>
    /// Transport block of a dvk dokument, provides interaction(add/get) with  transpoert element.
    /// </summary>
    public class DvkTransportXmlPart
    {
        /// <summary>
        /// Rexipent element name.
        /// </summary>
        public static readonly XName ElementNameReceiver = XName.Get("saaja", DvkXml.RootNamespace);
        
        /// <summary>
        /// Message sender element name.
        /// </summary>
        public static readonly XName ElementNameSender = XName.Get("saatja", DvkXml.RootNamespace);

        /// <summary>
        /// These name the children of each saatja or saaja element. All of them are in
        /// DvkXml.RootNamespace, so lookups with a different namespace will not match.
        /// </summary>
        public static readonly XName ElementNameOrganizationCode = XName.Get("regnr", DvkXml.RootNamespace);
        public static readonly XName ElementNamePersonCode = XName.Get("isikukood", DvkXml.RootNamespace);
        public static readonly XName ElementNameJobCode = XName.Get("ametikoha_kood", DvkXml.RootNamespace);
        public static readonly XName ElementNameEmail = XName.Get("epost", DvkXml.RootNamespace);
        public static readonly XName ElementNamePersonName = XName.Get("nimi", DvkXml.RootNamespace);
        public static readonly XName ElementNameOrganizationUnitCode = XName.Get("osakonna_kood", DvkXml.RootNamespace);
        public static readonly XName ElementNameOrganizationUnitName = XName.Get("osakonna_nimi", DvkXml.RootNamespace);
        /// <summary>
        /// This is the name DvkXml uses to find the transport block among its direct children.
        /// </summary>
        public static readonly XName ElementNameTransport = XName.Get("transport", DvkXml.RootNamespace);

        private XElement _transportXmlElement;

        /// <summary>
        /// Creates an empty transport element with no parent. DvkXml's parameterless constructor
        /// attaches it to the new document.
        /// </summary>
        public DvkTransportXmlPart()
            : this(new XElement(ElementNameTransport))
        {
        }

        /// <summary>
        /// Malformed XML makes XElement.Parse throw. The root element's name is not checked.
        /// </summary>
        public DvkTransportXmlPart(string xml)
            : this(XElement.Parse(xml))
        {
        }

        /// <summary>
        /// The element is stored as given, with no check of its name.
        /// </summary>
        public DvkTransportXmlPart(XElement xml)
        {
            this._transportXmlElement = xml;
        }

        public XElement Element
        {
            get
            {
                return _transportXmlElement;
            }
        }

        /// <summary>
        /// Adds recipient to the transport part of document.
        /// </summary>
        /// <param name="recipient">Info about recipient</param>
        /// <returns>Recipient element</returns>
        public XElement AddRecipient(SenderReceiverInfo recipient)
        {
            // There is no duplicate check: each call appends another saaja element after the
            // existing children.
            return AddSenderOrRecipient(ElementNameReceiver, recipient);
        }

        /// <summary>
        /// Adds Sender to the transport part of document.
        /// </summary>
        /// <param name="sender">Info about Sender</param>
        /// <returns>Sender element</returns>
        public XElement AddSender(SenderReceiverInfo sender)
        {
            // Only direct children are checked. A second call throws DvkException and keeps the
            // first sender unchanged.
            if (_transportXmlElement.Element(ElementNameSender) != null)
            {
                throw new DvkException("Only one sender can be added.");
            }
            return AddSenderOrRecipient(ElementNameSender, sender);
        }

        /// <summary>
        /// Children are written in a fixed order: regnr, osakonna_kood, osakonna_nimi, isikukood,
        /// nimi, epost, ametikoha_kood. Organisation.Code is read unconditionally, so Organisation
        /// must be set, but OrganisationUnit and Person may be null. When Person is null, the
        /// organisation name is written into nimi.
        /// </summary>
        private XElement AddSenderOrRecipient(XName senderOrRecipientName, SenderReceiverInfo senderOrRecipientInfo)
        {
            XElement senderOrRecipientElement = new XElement(senderOrRecipientName,
                                            XmlHelper.CreateElement(ElementNameOrganizationCode, senderOrRecipientInfo.Organisation.Code),
                                            XmlHelper.CreateElement(ElementNameOrganizationUnitCode, senderOrRecipientInfo.OrganisationUnit == null? null: senderOrRecipientInfo.OrganisationUnit.Code),
                                            XmlHelper.CreateElement(ElementNameOrganizationUnitName, senderOrRecipientInfo.OrganisationUnit == null? null: senderOrRecipientInfo.OrganisationUnit.Name),
                                            XmlHelper.CreateElement(ElementNamePersonCode, senderOrRecipientInfo.Person == null? null: senderOrRecipientInfo.Person.Code),
                                            XmlHelper.CreateElement(ElementNamePersonName,  senderOrRecipientInfo.Person == null?  senderOrRecipientInfo.Organisation.Name: senderOrRecipientInfo.Person.Name),
                                            XmlHelper.CreateElement(ElementNameEmail, senderOrRecipientInfo.Email),
                                            XmlHelper.CreateElement(ElementNameJobCode, senderOrRecipientInfo.JobCode)
                                            );
            // The new element becomes the last child of the wrapped transport element.
            _transportXmlElement.Add(senderOrRecipientElement);
            return senderOrRecipientElement;
        }

        /// <summary>
        /// Returns information about a message sender.
        /// </summary>
        /// <returns>Sender info.</returns>
        public SenderReceiverInfo GetSender()
        {
            XElement senderElement = GetSenderElement();
            return CreateSenderReceiverInfo(senderElement);
        }

        /// <summary>
        /// Returns the sender element.
        /// </summary>
        /// <returns></returns>
        public XElement GetSenderElement()
        {
            // Returns the first direct saatja child, or null when none has been added.
            return _transportXmlElement.Element(ElementNameSender);
        }

        /// <summary>
        /// Return recipients elements.
        /// </summary>
        /// <returns>An xml element containing the recipient element</returns>
        public IEnumerable<XElement> GetRecipientElements()
        {
            // Elements is evaluated lazily, so enumerating the result later reflects recipients
            // added since the call. It returns only direct children, in document order.
            return _transportXmlElement.Elements(ElementNameReceiver);
        }

        /// <summary>
        /// Builds one info object per saaja element, in document order. With no recipients the
        /// result is an empty list.
        /// </summary>
        public IList<SenderReceiverInfo> GetRecipients()
        {
            List<SenderReceiverInfo> senderReceiverInfoList = new List<SenderReceiverInfo>();
            foreach (XElement element in GetRecipientElements())
            {
                senderReceiverInfoList.Add(CreateSenderReceiverInfo(element));
            }
            return senderReceiverInfoList;
        }

        /// <summary>
        /// Person, Organisation and OrganisationUnit are always new non-null objects, even when
        /// their elements are absent. Organisation.Name is never filled, and nimi goes to
        /// Person.Name. So a party written with Person null reads back with the organisation name
        /// as Person.Name.
        /// </summary>
        private SenderReceiverInfo CreateSenderReceiverInfo(XElement element)
        {
            SenderReceiverInfo senderInfo = new SenderReceiverInfo()
            {
                Person = new UnitInfo()
                {
                    Code = XmlHelper.SafeGetElement(element, ElementNamePersonCode),
                    Name = XmlHelper.SafeGetElement(element, ElementNamePersonName)
                },
                Email = XmlHelper.SafeGetElement(element, ElementNameEmail),
                JobCode = XmlHelper.SafeGetElement(element, ElementNameJobCode),
                Organisation = new UnitInfo()
                {
                    Code = XmlHelper.SafeGetElement(element, ElementNameOrganizationCode),
                },
                OrganisationUnit = new UnitInfo()
                {
                    Code = XmlHelper.SafeGetElement(element, ElementNameOrganizationUnitCode),
                    Name = XmlHelper.SafeGetElement(element, ElementNameOrganizationUnitName),
                }
            };
            return senderInfo;
        }

        /// <summary>
        /// Returns the indented XML of the transport element alone, not of the surrounding
        /// document.
        /// </summary>
        public override string ToString()
        {
            return _transportXmlElement.ToString();
        }
    }
}
