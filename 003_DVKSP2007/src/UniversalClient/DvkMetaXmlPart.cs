/*
 * Builds and reads back a DVK metaxml tree of LINQ to XML elements. All state lives in the one
 * `_metaXml` element, which the constructors either create or take from the caller and then edit
 * in place. Add methods find or create a container through `AddOrGetElement`. Single-valued fields
 * are then overwritten through `AddOrUpdateElement`. Signatures, compilators, addressees and
 * enclosures get a new entry on every call, while Author is removed and written again. Getters
 * walk the same tree. Several of them dereference containers without checks, so they depend on the
 * skeleton that the constructor or earlier Add calls created.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace DVK.SP2007.UniversalClient
{
    /// <summary>
    /// This class builds and contains MetaXml and its elements as plain XElements.
    /// </summary>
    public class DvkMetaXmlPart
    {
        /// <summary>
        /// Every child element name below is built in this namespace through `GetName`. The root
        /// metaxml element uses a different namespace, so a lookup with the wrong `XName` finds
        /// nothing.
        /// </summary>
        public const string MetaXmlNamespace = "http://www.riik.ee/schemas/dhl/rkel_letter";

        /// <summary>
        /// The root name is the only one not made by `GetName`. An element passed to the
        /// constructor is not checked against this name.
        /// </summary>
        public static readonly XName ElementNameMetaXml = XName.Get("metaxml", "http://www.riik.ee/schemas/dhl");
        /// <summary>
        /// These names compare by local name and namespace together, case-sensitively. The strings
        /// must therefore match the element names used in the XML exactly as written here.
        /// </summary>
        public static readonly XName ElementNameAddressees = GetName("Addressees");
        public static readonly XName ElementNameAddressee = GetName("Addressee");
        public static readonly XName ElementNameAuthor = GetName("Author");
        public static readonly XName ElementNameSignatures = GetName("Signatures");
        public static readonly XName ElementNameSignature = GetName("Signature");
        public static readonly XName ElementNameSignatureData = GetName("SignatureData");
        public static readonly XName ElementNameSignatureDate = GetName("SignatureDate");
        public static readonly XName ElementNameSignatureTime = GetName("SignatureTime");
        public static readonly XName ElementNamePerson = GetName("Person");
        public static readonly XName ElementNamePersonFirstname = GetName("firstname");
        public static readonly XName ElementNamePersonSurname = GetName("surname");
        public static readonly XName ElementNamePersonJobtitle = GetName("jobtitle");
        public static readonly XName ElementNamePersonEmail = GetName("email");
        public static readonly XName ElementNamePersonTelephone = GetName("telephone");
        public static readonly XName ElementNameOrganisation = GetName("Organisation");
        public static readonly XName ElementNameOrganisationName = GetName("organisationName");
        public static readonly XName ElementNameOrganisationDepartmentName = GetName("departmentName");
        public static readonly XName ElementNameCompilators = GetName("Compilators");
        public static readonly XName ElementNameCompilator = GetName("Compilator");
        public static readonly XName ElementNameLetterMetadata = GetName("LetterMetaData");
        public static readonly XName ElementNameLetterMetadataSignDate = GetName("SignDate");
        public static readonly XName ElementNameLetterMetadataSenderIdentifier = GetName("SenderIdentifier");
        public static readonly XName ElementNameLetterMetadataOriginalIdentifier = GetName("OriginalIdentifier");
        public static readonly XName ElementNameLetterMetadataType = GetName("Type");
        public static readonly XName ElementNameLetterMetadataLanguange = GetName("Languange");
        public static readonly XName ElementNameLetterMetadataVersion = GetName("Version");
        public static readonly XName ElementNameLetterMetadataTitle = GetName("Title");
        public static readonly XName ElementNameLetterMetadataDeadline = GetName("Deadline");
        public static readonly XName ElementNameLetterMetadataEnclosures = GetName("Enclosures");
        public static readonly XName ElementNameLetterMetadataEnclosureTitle = GetName("EnclosureTitle");
        public static readonly XName ElementNameLetterMetadataAccessRights = GetName("AccessRights");
        public static readonly XName ElementNameLetterMetadataAccessRightRestriction = GetName("Restriction");
        public static readonly XName ElementNameLetterMetadataAccessRightBeginDate = GetName("BeginDate");
        public static readonly XName ElementNameLetterMetadataAccessRightEndDate = GetName("EndDate");
        public static readonly XName ElementNameLetterMetadataAccessRightReason = GetName("Reason");
        public static readonly XName ElementNameLetterMetadataIntellectualPropertyRights = GetName("IntellectualPropertyRights");
        public static readonly XName ElementNameLetterMetadataIntellectualPropertyRightCopyrightEndDate = GetName("CopyrightEndDate");
        public static readonly XName ElementNameLetterMetadataIntellectualPropertyRightIprOwner = GetName("IprOwner");
        public static readonly XName ElementNameLetterMetadataNoCopies = GetName("NoCopies");
        public static readonly XName ElementNameLetterMetadataSenderSeriesTitle = GetName("SenderSeriesTitle");
        public static readonly XName ElementNameLetterMetadataSenderFolderTitle = GetName("SenderFolderTitle");
        public static readonly XName ElementNameLetterMetadataSenderVitalRecordIndicator = GetName("SenderVitalRecordIndicator");

        /// <summary>
        /// This is the single shared tree that every method reads and mutates. No method makes a
        /// copy of it.
        /// </summary>
        private XElement _metaXml;

        /// <summary>
        /// This returns the live element, not a snapshot. Changes a caller makes through it are
        /// seen by every later call on this instance.
        /// </summary>
        public XElement Element
        {
            get { return _metaXml; }
        }

        #region constuctors

        /// <summary>
        /// This builds a bare root. The chained constructor then finds it empty and fills in the
        /// default skeleton.
        /// </summary>
        public DvkMetaXmlPart()
            : this(new XElement(ElementNameMetaXml))
        {
        }

        /// <summary>
        /// The caller's element is stored by reference, so all later edits change that element
        /// directly. A null argument fails at the `IsEmpty` check.
        /// </summary>
        public DvkMetaXmlPart(XElement metaXml)
        {
            _metaXml = metaXml;

            // `IsEmpty` is true only when the element has no child nodes and no text. A partly
            // filled element gets no skeleton. Add methods still create missing containers on
            // demand, but the list getters assume their container exists.
            if (_metaXml.IsEmpty)
            {
                // The skeleton order is Addressees, Signatures, Author, Compilators,
                // LetterMetaData. `AddAuthor` later moves Author to the end of the root.
                _metaXml.Add(
                    new XElement(ElementNameAddressees),
                    new XElement(ElementNameSignatures),
                    new XElement(ElementNameAuthor),
                    new XElement(ElementNameCompilators),
                    GetLetterMetadataWithRequiredElements()
                    );
            }
        }

        #endregion


        /// <summary>
        /// This creates the three container children, AccessRights, Enclosures and
        /// IntellectualPropertyRights, up front. Scalar fields written later by
        /// `AddOrUpdateElement` are therefore appended after them.
        /// </summary>
        private XElement GetLetterMetadataWithRequiredElements()
        {
            XElement letterMetadata = new XElement(
                ElementNameLetterMetadata,
                new XElement(ElementNameLetterMetadataAccessRights),
                new XElement(ElementNameLetterMetadataEnclosures),
                new XElement(ElementNameLetterMetadataIntellectualPropertyRights)
                );

            return letterMetadata;
        }

        #region xml methods



        /// <summary>
        /// Each call appends a new Signature with its own Person element, so calling twice yields
        /// two signatures. The one nullable timestamp is split into separate date and time elements
        /// by `XmlHelper`.
        /// </summary>
        public void AddSignature(string firstname, string surname, string jobtitle, string email, string telephone, DateTime? signatureDate)
        {
            XElement signatures = AddOrGetElement(ElementNameSignatures);

            signatures.Add(new XElement(ElementNameSignature,
                this.CreatePersonTypeElement(ElementNamePerson, firstname, surname, jobtitle, email, telephone),
                new XElement(
                    ElementNameSignatureData,
                    new XElement(
                        ElementNameSignatureDate,
                        XmlHelper.GetISO8601Date(signatureDate)),
                    new XElement(
                        ElementNameSignatureTime,
                        XmlHelper.GetISO8601Time(signatureDate)))));
        }

        /// <summary>
        /// Compilators are appended in list order, and duplicates are not merged. A null list
        /// throws when enumerated.
        /// </summary>
        public void AddCompilators(List<PersonMetadata> personMetadatas)
        {
            foreach (PersonMetadata personMetadata in personMetadatas)
            {
                AddCompilator(personMetadata);
            }
        }

        /// <summary>
        /// The `PersonMetadata` fields are unpacked positionally into the string overload. A null
        /// argument throws a `NullReferenceException` here.
        /// </summary>
        public void AddCompilator(PersonMetadata personMetadata)
        {
            AddCompilator(personMetadata.FirstName, personMetadata.SurName, personMetadata.JobTitle, personMetadata.Email, personMetadata.Telephone);
        }

        /// <summary>
        /// Unlike Signature and Author, the Compilator element itself holds the person fields
        /// directly, with no wrapping Person element.
        /// </summary>
        public void AddCompilator(string firstname, string surname, string jobtitle, string email, string telephone)
        {
            XElement compilators = AddOrGetElement(ElementNameCompilators);

            compilators.Add(
                this.CreatePersonTypeElement(
                    ElementNameCompilator,
                    firstname,
                    surname,
                    jobtitle,
                    email,
                    telephone));
        }


        /// <summary>
        /// Lisab LetterMeta juurelemendi alla vastava väärtuse.
        /// NB! Tegemist on xsi:all tagiga objektiga, mis ei luba dubleerimist.
        /// Lisatud peab olema kõik, st kui faili kohta pole infot, siis peab olema null
        /// </summary>
        public void AddOrUpdateLetterMetadataElement<T>(XName elementName, T data)
        {
            // LetterMetaData is found or created first. The named child is then created or has its
            // content replaced. A string becomes text, an `XElement` becomes a child, other values
            // are converted to text by LINQ to XML, and null leaves the element empty.
            XElement element = AddOrGetElement(ElementNameLetterMetadata);
            this.AddOrUpdateElement(element, elementName, data);
        }

        /// <summary>
        /// Lisab LetterMeta juurelemendi alla vastava väärtuse.
        /// NB! Tegemist on xsi:all tagiga objektiga, mis ei luba dubleerimist.
        /// Lisatud peab olema kõik, st kui faili kohta pole infot, siis peab olema null
        /// </summary>
        public void AddOrUpdateLetterMetadata(
            DateTime? signDate,
            string senderIdentifier,
            string type,
            string language,
            string title
            )
        {
            // Each field is written even when its value is null, so every element exists in the
            // output. A null value leaves an empty element, on first write and on later calls.
            XElement element = AddOrGetElement(ElementNameLetterMetadata);

            // The sign date is written as one combined date-time value. Signatures, by contrast,
            // split date and time into two elements.
            AddOrUpdateElement(element, ElementNameLetterMetadataSignDate, XmlHelper.GetISO8601DateTime(signDate));
            // On a first call the elements are appended in this order: SignDate, SenderIdentifier,
            // Type, Title, Languange. Title comes before Languange, not in parameter order. On
            // later calls each element is updated where it already stands, so the order does not
            // change.
            AddOrUpdateElement(element, ElementNameLetterMetadataSenderIdentifier, senderIdentifier);
            AddOrUpdateElement(element, ElementNameLetterMetadataType, type);
            AddOrUpdateElement(element, ElementNameLetterMetadataTitle, title);
            AddOrUpdateElement(element, ElementNameLetterMetadataLanguange, language);
        }
        
        /// <summary>
        /// Only one AccessRights block is kept. A second call overwrites Restriction, Reason and
        /// both dates rather than adding a second right.
        /// </summary>
        public void AddAccessRight(
            string restriction, 
            string reason, 
            DateTime beginDate, 
            DateTime endDate 
            )
        {
            // LetterMetaData and then AccessRights are each found or created, so this also works
            // on a tree that lacks them.
            XElement letterMDElement = AddOrGetElement(ElementNameLetterMetadata);
            XElement accessRightsElement = AddOrGetElement(letterMDElement, ElementNameLetterMetadataAccessRights);

            AddOrUpdateElement(accessRightsElement, ElementNameLetterMetadataAccessRightRestriction, restriction);
            AddOrUpdateElement(accessRightsElement, ElementNameLetterMetadataAccessRightReason, reason);
            // Both dates are non-nullable here, so the date elements always get whatever
            // `XmlHelper` returns for a real date.
            AddOrUpdateElement(accessRightsElement, ElementNameLetterMetadataAccessRightBeginDate, XmlHelper.GetISO8601Date(beginDate));
            AddOrUpdateElement(accessRightsElement, ElementNameLetterMetadataAccessRightEndDate, XmlHelper.GetISO8601Date(endDate));
        }

        /// <summary>
        /// This behaves like `AddAccessRight`. The single IntellectualPropertyRights block is
        /// overwritten on every call, never duplicated.
        /// </summary>
        public void AddIntellectgualPropertyRight(
            DateTime copyrightEndDate, 
            String iprOwner
            )
        {
            XElement letterMDElement = AddOrGetElement(ElementNameLetterMetadata);
            XElement iprElement = AddOrGetElement(letterMDElement, ElementNameLetterMetadataIntellectualPropertyRights);

            AddOrUpdateElement(iprElement, ElementNameLetterMetadataIntellectualPropertyRightCopyrightEndDate, XmlHelper.GetISO8601Date(copyrightEndDate));
            AddOrUpdateElement(iprElement, ElementNameLetterMetadataIntellectualPropertyRightIprOwner, iprOwner);
        }

        /// <summary>
        /// Each call appends another EnclosureTitle under Enclosures. The same title added twice
        /// appears twice.
        /// </summary>
        public void AddEnclosure(string title)
        {
            XElement letterMDElement = AddOrGetElement(ElementNameLetterMetadata);
            XElement enclosureElement = AddOrGetElement(letterMDElement, ElementNameLetterMetadataEnclosures);

            enclosureElement.Add(new XElement(ElementNameLetterMetadataEnclosureTitle, title));
        }

        /// <summary>
        /// The person name is split at the first space. For example, "A B C" gives firstname "A"
        /// and lastname "B C". A single word "X" gives firstname "" and lastname "X", because
        /// `IndexOf` returns -1 and `Substring(0)` keeps the whole string. A null or empty name
        /// gives two empty strings.
        /// </summary>
        public void AddAddressee(SenderReceiverInfo recipient)
        {
            string firstname = string.Empty;
            string lastname = string.Empty;
            if (recipient.Person != null)
            {
                firstname = string.IsNullOrEmpty(recipient.Person.Name) || recipient.Person.Name.IndexOf(" ") < 0 ? string.Empty : recipient.Person.Name.Remove(recipient.Person.Name.IndexOf(" "));
                // Everything after the first space is the lastname.
                lastname = string.IsNullOrEmpty(recipient.Person.Name) ? string.Empty : recipient.Person.Name.Substring(recipient.Person.Name.IndexOf(" ") + 1);
            }

            // `Organisation` must be non-null or this line throws. `OrganisationUnit` is optional
            // and becomes a null department name, which leaves an empty departmentName element.
            AddAddressee(recipient.Organisation.Name, recipient.OrganisationUnit == null ? null : recipient.OrganisationUnit.Name, firstname, lastname, recipient.JobTitle, recipient.Email, recipient.Telephone);
        }

        /// <summary>
        /// Each call appends another Addressee party element under the Addressees container, which
        /// is found or created. Addressees are never deduplicated.
        /// </summary>
        public void AddAddressee(string organisationName, string departmentName, string firstname, string surname, string jobtitle, string email, string telephone)
        {
            XElement addressees = AddOrGetElement(ElementNameAddressees);
            addressees.Add(
                this.CreatePartyTypeElement(
                    ElementNameAddressee,
                    organisationName,
                    departmentName,
                    firstname,
                    surname,
                    jobtitle,
                    email,
                    telephone));
        }

        /// <summary>
        /// There are three cases. With no person and the flag off, nothing changes and any existing
        /// Author stays. With the flag on, only an organisation name is written, taken from the
        /// person's `OrganisationName` when that is non-empty. With the flag off and a person
        /// given, the department and person fields come from the metadata, under the given
        /// organisation name.
        /// </summary>
        public void AddAuthor(string organisationName, PersonMetadata personMetadata, bool useAuthorOrganisation)
        {
            if (personMetadata == null && !useAuthorOrganisation)
            {
                return;
            }

            if (useAuthorOrganisation && personMetadata != null)
            {
                // use edited organisationName instead of organisationName, available from UC's organisation selector.
                organisationName = string.IsNullOrEmpty(personMetadata.OrganisationName)
                                    ? organisationName
                                    : personMetadata.OrganisationName;
            }

            // When useAuthorOrganisation is true, every department and person argument is null.
            // The Author still gets an Organisation element and a Person element, but with empty
            // child elements.
            this.AddAuthor(
                organisationName,
                personMetadata == null || useAuthorOrganisation ? null : personMetadata.DepartmentName,
                personMetadata == null || useAuthorOrganisation ? null : personMetadata.FirstName,
                personMetadata == null || useAuthorOrganisation ? null : personMetadata.SurName,
                personMetadata == null || useAuthorOrganisation ? null : personMetadata.JobTitle,
                personMetadata == null || useAuthorOrganisation ? null : personMetadata.Email,
                personMetadata == null || useAuthorOrganisation ? null : personMetadata.Telephone);
        }

        public void AddAuthor(string organisationName, string departmentName, string firstname, string surname, string jobtitle, string email, string telephone)
        {
            // Removing any existing Author first keeps at most one Author in the root. The
            // replacement is appended at the end, so Author then follows LetterMetaData instead of
            // keeping its skeleton position.
            XElement previousAuthor = _metaXml.Element(ElementNameAuthor);
            if (previousAuthor != null)
            {
                previousAuthor.Remove();
            }

            this._metaXml.Add(
                CreatePartyTypeElement(
                    ElementNameAuthor,
                    organisationName,
                    departmentName,
                    firstname,
                    surname,
                    jobtitle,
                    email,
                    telephone));
        }

        /// <summary>
        /// A party is an Organisation element, holding the organisation and department names,
        /// followed by a Person element. Null arguments yield empty elements, so the element
        /// structure is the same whichever values are missing.
        /// </summary>
        private XElement CreatePartyTypeElement(XName elementName, string organisationName, string departmentname, string firstname, string surname, string jobtitle, string email, string telephone)
        {
            XElement element =
                new XElement(elementName,
                    new XElement(ElementNameOrganisation,
                        new XElement(ElementNameOrganisationName, organisationName),
                        new XElement(ElementNameOrganisationDepartmentName, departmentname)),
                    this.CreatePersonTypeElement(ElementNamePerson, firstname, surname, jobtitle, email, telephone));

            return element;
        }

        /// <summary>
        /// All five person fields are always emitted in a fixed order. A null value produces an
        /// empty element rather than omitting it.
        /// </summary>
        private XElement CreatePersonTypeElement(XName elementName, string firstname, string surname, string jobtitle, string email, string telephone)
        {
            XElement element =
                new XElement(elementName,
                    new XElement(ElementNamePersonFirstname, firstname),
                    new XElement(ElementNamePersonSurname, surname),
                    new XElement(ElementNamePersonJobtitle, jobtitle),
                    new XElement(ElementNamePersonEmail, email),
                    new XElement(ElementNamePersonTelephone, telephone));

            return element;
        }

        /// <summary>
        /// This searches only direct children of the root, not deeper descendants.
        /// </summary>
        private XElement AddOrGetElement(XName elementName)
        {
            return this.AddOrGetElement(this._metaXml, elementName);
        }

        /// <summary>
        /// Only the first matching child is returned. A newly created one is appended as the last
        /// child of `mainElement`.
        /// </summary>
        private XElement AddOrGetElement(XElement mainElement, XName elementName)
        {
            XElement element = mainElement.Element(elementName);
            if (element == null)
            {
                element = new XElement(elementName);
                mainElement.Add(element);
            }

            return element;
        }

        /// <summary>
        /// `ReplaceNodes` replaces child nodes and text but keeps attributes already on the
        /// element. The returned element lets callers add further content to it.
        /// </summary>
        public XElement AddOrUpdateElement<T>(XElement mainElement, XName elementName, T elementValue)
        {
            XElement element = mainElement.Element(elementName);
            if (element == null)
            {
                element = new XElement(elementName, elementValue);
                mainElement.Add(element);
            }
            else
            {
                element.ReplaceNodes(elementValue);
            }

            return element;
        }


        /// <summary>
        /// Every name it builds is placed in `MetaXmlNamespace`. The root metaxml name is not built
        /// here.
        /// </summary>
        public static XName GetName(string elementName)
        {
            return XName.Get(elementName, DvkMetaXmlPart.MetaXmlNamespace);
        }

        /// <summary>
        /// This returns null when no Author exists, which happens for example with a
        /// caller-supplied element that lacks one.
        /// </summary>
        public XElement GetAuthor()
        {
            return _metaXml.Element(ElementNameAuthor);
        }

        public XElement GetLetterMetadata()
        {
            return _metaXml.Element(ElementNameLetterMetadata);
        }

        /// <summary>
        /// `Descendants` searches the whole tree, and `Single` throws unless there is exactly one
        /// match. For example, `ElementNamePerson` occurs in Author, in every Signature and in
        /// every Addressee, so it throws as soon as there is more than one.
        /// </summary>
        public XElement GetElement(XName name)
        {
            return _metaXml.Descendants(name).Select(element => element).Single();
        }

        /// <summary>
        /// This throws a `NullReferenceException` if the Compilators container is absent. The list
        /// is new, but its elements are the live nodes of the tree.
        /// </summary>
        public List<XElement> GetCompilators()
        {
            return _metaXml
                    .Element(DvkMetaXmlPart.ElementNameCompilators)
                    .Elements(DvkMetaXmlPart.ElementNameCompilator)
                    .Select(element => element).ToList();
        }

        /// <summary>
        /// This follows the same pattern for Signature entries and throws if the Signatures
        /// container is missing.
        /// </summary>
        public List<XElement> GetSignatures()
        {
           return _metaXml
                   .Element(DvkMetaXmlPart.ElementNameSignatures)
                   .Elements(DvkMetaXmlPart.ElementNameSignature)
                   .Select(element => element).ToList();
        }

        /// <summary>
        /// This returns live Addressee nodes, so editing them changes the stored tree. It throws if
        /// the Addressees container is missing.
        /// </summary>
        public List<XElement> GetAddressees()
        {
            return _metaXml
                    .Element(DvkMetaXmlPart.ElementNameAddressees)
                    .Elements(DvkMetaXmlPart.ElementNameAddressee)
                    .Select(element => element).ToList();
        }

        /// <summary>
        /// This throws if LetterMetaData is missing. It returns null if only the AccessRights child
        /// is missing.
        /// </summary>
        public XElement GetAccessRights()
        {
            return _metaXml
                    .Element(DvkMetaXmlPart.ElementNameLetterMetadata)
                    .Element(DvkMetaXmlPart.ElementNameLetterMetadataAccessRights);
        }

        /// <summary>
        /// This throws if LetterMetaData is missing and returns null if only
        /// IntellectualPropertyRights is missing.
        /// </summary>
        public XElement GetIntellectgualPropertyRights()
        {
            return _metaXml
                    .Element(DvkMetaXmlPart.ElementNameLetterMetadata)
                    .Element(DvkMetaXmlPart.ElementNameLetterMetadataIntellectualPropertyRights);
        }

        /// <summary>
        /// Both LetterMetaData and Enclosures must exist or this throws. An empty Enclosures
        /// container yields an empty list.
        /// </summary>
        public List<XElement> GetEnclosures()
        {
            return _metaXml
                    .Element(DvkMetaXmlPart.ElementNameLetterMetadata)
                    .Element(DvkMetaXmlPart.ElementNameLetterMetadataEnclosures)
                    .Elements(DvkMetaXmlPart.ElementNameLetterMetadataEnclosureTitle)
                    .Select(element => element).ToList();
        }

        #endregion

        /// <summary>
        /// `XElement.ToString` serializes the whole tree with indentation and namespace
        /// declarations, without an XML declaration.
        /// </summary>
        public override string ToString()
        {
            return _metaXml.ToString();
        }


    }
}
