namespace DVK.SP2007.Constants
{
    /// <summary>
    /// Field definitions shared by the lists. The ID must match the provisioned site column; code
    /// reads and writes items by the internal Name.
    /// </summary>
    public static class Fields
    {
        /// <summary>
        /// Contains "Author" field's ID and name.
        /// </summary>
        public static class Author
        {
            public const string ID = "{3B4F37FC-73B6-45f8-AD63-D3ACAFC763CC}";
            public const string Name = "Author";
        }
        /// <summary>
        /// Field that shows local message unique name
        /// </summary>
        public static class CaseName
        {
            public const string ID = "{AEC978C9-B0C9-4DD1-B6CA-2F3B8D6704AE}";
            public const string Name = "CaseName";
            public const string Type = "Text";
        }
        /// <summary>
        /// Contains "Comments" field's ID and name.
        /// </summary>
        public static class Comments
        {
            public const string ID = "{52578FC3-1F01-4f4d-B016-94CCBCF428CF}";
            public const string Name = "Comments";
        }

        /// <summary>
        /// Contains "DateCreated" field's ID and name.
        /// </summary>
        public static class DateCreated
        {
            public const string ID = "{9f8b4ee0-84b7-42c6-a094-5cbde2115eb9}";
            public const string Name = "DateCreated";
        }

        public static class Department
        {
            public const string ID = "{05fdf852-4b64-4096-9b2b-d2a62a86bc59}";
            public const string Name = "Department";
        }
        /// <summary>
        /// Contains DepartmentCode field ID and name.
        /// </summary>
        public static class DepartmentCode
        {
            public const string ID = "{89AD8178-694E-44B4-A45A-E553E27560E3}";
            public const string Name = "DepartmentCode";
            public const string Type = "Text";
        }
        
        /// <summary>
        /// Contains DocumentLibraryItemId field ID and name.
        /// </summary>
        public static class DocumentLibraryItemId
        {
            public const string ID = "{2B006810-1B8E-4BD4-BF28-985A691E3F0E}";
            public const string Name = "DocumentLibraryItemId";
            public const string Type = "Integer";
        }

        /// <summary>
        /// Contains "DvkCapable" field's ID and name.
        /// </summary>
        public static class DvkCapable
        {
            public const string ID = "{8A53E183-0FA6-4B52-973B-A03AB92496B5}";
            public const string Name = "DvkCapable";
            public const string Type = "Boolean";
        }

        /// <summary>
        /// Contains "DvkCustomMetaXml" field's ID and name.
        /// </summary>
        public static class DvkCustomMetaXml
        {
            public const string ID = "{72CB063A-D167-4098-BA91-BC8B01B2E328}";
            public const string Name = "DvkCustomMetaXml";
            public const string Type = "Note";
        }

        /// <summary>
        /// Contains "DvkDirectCapable" field's ID and name.
        /// </summary>
        public static class DvkDirectCapable
        {
            public const string ID = "{AB60A303-7893-4C56-83BC-679028A82346}";
            public const string Name = "DvkDirectCapable";
            public const string Type = "Boolean";
        }

        /// <summary>
        /// Contains "DvkDirectCapableProducerName" field's ID and name.
        /// </summary>
        public static class DvkDirectCapableProducerName
        {
            public const string ID = "{A0603D10-2DA1-4DF0-B414-334EFB3570D1}";
            public const string Name = "DvkDirectCapableProducerName";
            public const string Type = "Text";
        }

        /// <summary>
        /// Contains "DvkHistoryXml" field's ID and name.
        /// </summary>
        public static class DvkHistoryXml
        {
            public const string ID = "{43E18BEB-0CDD-4A88-87AC-EE59A66085D4}";
            public const string Name = "DvkHistoryXml";
            public const string Type = "Note";
        }

        /// <summary>
        /// Contains "DvkId" field's ID and name.
        /// </summary>
        public static class DvkId
        {
            public const string ID = "{4EA17C22-2657-46DA-84DE-5845A7404479}";
            public const string Name = "DvkId";
            public const string Type = "Integer";
        }

        /// <summary>
        /// Contains "DvkMappingApplyingTo" field's ID, name and choices.
        /// </summary>
        public static class DvkMappingApplyingTo
        {
            /// <summary>
            /// Numeric values are used as stored choices, so renumbering changes the meaning of
            /// existing mapping items.
            /// </summary>
            public enum DvkMappingApplyingToChoices
            {
                All = 0,
                In = 1,
                Out = 2
            }

            public const string ID = "{BB71CFCD-BFF9-4EB3-A6CB-2CDE3E50FE33}";
            public const string Name = "DvkMappingApplyingTo";
            public const string Type = "Choice";
        }

        /// <summary>
        /// Contains "DvkMappingId" field's ID and name.
        /// </summary>
        public static class DvkMappingId
        {
            public const string ID = "{C7D7CD5A-B448-4746-8B9D-3695CEA4738A}";
            public const string Name = "DvkMappingId";
            public const string Type = "Text";
        }

        /// <summary>
        /// Contains "DvkMappingLevel" field's ID, name and choices.
        /// </summary>
        public static class DvkMappingLevel
        {
            /// <summary>
            /// Mapping level decides whether the identifier is a web URL, list name or content type
            /// ID.
            /// </summary>
            public enum DvkMappingLevelChoices
            {
                Web = 0,
                List = 1,
                ContentType = 2
            }

            public const string ID = "{BD3DBCFA-B6F8-4F62-AD61-4154015D4DF6}";
            public const string Name = "DvkMappingLevel";
            public const string Type = "Choice";
        }

        /// <summary>
        /// Contains "DvkMetaXml" field's ID and name.
        /// </summary>
        public static class DvkMetaXml
        {
            public const string ID = "{89EDA5BD-EE03-4E27-9608-26FF41919DAC}";
            public const string Name = "DvkMetaXml";
            public const string Type = "Note";
        }

        /// <summary>
        /// Contains "DvkMetadataMapping" field's ID and name.
        /// </summary>
        public static class DvkMetadataMapping
        {
            public const string ID = "{25161F77-7CCF-4229-B632-FBAB95E28F4C}";
            public const string Name = "DvkMetadataMapping";
            public const string Type = "Note";
        }

        /// <summary>
        /// Contains "DvkMetainfoXml" field's ID and name.
        /// </summary>
        public static class DvkMetainfoXml
        {
            public const string ID = "{525FE616-8A18-473F-8D8B-1D6874884416}";
            public const string Name = "DvkMetainfoXml";
            public const string Type = "Note";
        }

        /// <summary>
        /// Contains "DvkSettingDescription" field's ID and name.
        /// </summary>
        public static class DvkSettingDescription
        {
            public const string ID = "{FB8B361E-A657-443B-BB68-565057172118}";
            public const string Name = "DvkSettingDescription";
            public const string Type = "Text";
        }

        /// <summary>
        /// Contains "DvkSettingId" field's ID and name.
        /// </summary>
        public static class DvkSettingId
        {
            public const string ID = "{23999420-C2F4-464A-89A4-583B3E143FE7}";
            public const string Name = "DvkSettingId";
            public const string Type = "Text";
        }

        /// <summary>
        /// Contains "DvkSettingValue" field's ID and name.
        /// </summary>
        public static class DvkSettingValue
        {
            public const string ID = "{581B2672-3425-4C2B-865F-7E6EFA50D851}";
            public const string Name = "DvkSettingValue";
            public const string Type = "Note";
        }

        /// <summary>
        /// Contains "DvkTransportXml" field's ID and name.
        /// </summary>
        public static class DvkTransportXml
        {
            public const string ID = "{EC5DEB58-3AFC-4F77-BAFF-0FAF271E6A6B}";
            public const string Name = "DvkTransportXml";
            public const string Type = "Note";
        }

        /// <summary>
        /// Contains "Email" field's ID and name.
        /// </summary>
        public static class Email
        {
            public const string ID = "{fce16b4c-fe53-4793-aaab-b4892e736d15}";
            public const string Name = "Email";
        }

        /// <summary>
        /// Contains "Fault" field's ID along with name.
        /// </summary>
        public static class Fault
        {
            public const string ID = "{D769DC34-82D1-4844-B8E9-37016CBA1A86}";
            public const string Name = "Fault";
            public const string Type = "Note";
        }

        public static class FirstName
        {
            public const string ID = "{4a722dd4-d406-4356-93f9-2550b8f50dd0}";
            public const string Name = "FirstName";
        }
        
        /// <summary>
        /// Contains the name of the folder where document was moved to.
        /// </summary>
        public static class FolderName
        {
            public const string ID = "{5CC95546-91FE-4061-AC27-A20B878EE3A4}";
            public const string Name = "FolderName";
            public const string Type = "Text";
        }

        /// <summary>
        /// Contains data about whether the document was removed or not.
        /// </summary>
        public static class IsDocumentMoved
        {
            public const string ID = "{2BFD9F4E-FB32-487F-B248-5684EB3A7365}";
            public const string Name = "IsDocumentMoved";
            /// <summary>
            /// A calculated field, so its value is derived from other fields and is not written by
            /// code.
            /// </summary>
            public const string Type = "Calculated";
        }

        /// <summary>
        /// Contains "JobCode" field's ID and name.
        /// </summary>
        public static class JobCode
        {
            public const string ID = "{8B522AF2-BDFC-41F9-92D3-4DBE79AA474E}";
            public const string Name = "JobCode";
            public const string Type = "Text";
        }

        /// <summary>
        /// Contains "JobTitle" field's ID and name.
        /// </summary>
        public static class JobTitle
        {
            public const string ID = "{c4e0f350-52cc-4ede-904c-dd71a3d11f7d}";
            public const string Name = "JobTitle";
        }

        /// <summary>
        /// Contains OrganisationCode field ID and name.
        /// Used in DvkOrganisations.
        /// </summary>
        public static class OrganisationCode
        {
            public const string ID = "{B68D5727-D87B-4D0A-9F93-D814BC255B5E}";
            public const string Name = "OrganisationCode";
            public const string Type = "Text";
        }
      
        /// <summary>
        /// Contains OrganisationName field ID and name.
        /// Used in DvkOrganisations.
        /// </summary>
        public static class OrganisationName
        {
            public const string ID = "{EE926752-45F4-4243-A7A8-3165A83AED3E}";
            public const string Name = "OrganisationName";
            public const string Type = "Text";
        }

        /// <summary>
        /// Contains "ReceivedDate" field's ID and name.
        /// </summary>
        public static class ReceivedDate
        {
            public const string ID = "{25640BD7-01E4-4A0D-9F2F-2125EF70C3F0}";
            public const string Name = "ReceivedDate";
            public const string Type = "DateTime";
        }

        /// <summary>
        /// Contains RecipientOrganisationCode field ID and name.
        /// </summary>
        public static class RecipientOrganisationCode
        {
            public const string ID = "{625C3BB0-E446-476C-AE42-3A86F086C941}";
            public const string Name = "RecipientOrganisationCode";
            public const string Type = "Text";
        }
        
        /// <summary>
        /// Contains RecipientOrganisationName field ID and name.
        /// </summary>
        public static class RecipientOrganisationName
        {
            public const string ID = "{6325946D-DD77-406D-A42F-8B746993E94F}";
            public const string Name = "RecipientOrganisationName";
            public const string Type = "Text";
        }
        
        /// <summary>
        /// Contains RecipientPersonCode field ID and name.
        /// </summary>
        public static class RecipientPersonCode
        {
            public const string ID = "{15D90318-4920-4FAC-8FB6-8F7DAFC56579}";
            public const string Name = "RecipientPersonCode";
            public const string Type = "Text";
        }
        
        /// <summary>
        /// Contains RecipientPersonName field ID and name.
        /// </summary>
        public static class RecipientPersonName
        {
            public const string ID = "{3564C6DB-237F-489A-A09E-B49CD950467E}";
            public const string Name = "RecipientPersonName";
            public const string Type = "Text";
        }

        /// <summary>
        /// Contains recipient status field ID and name.
        /// </summary>
        public static class RecipientStatus
        {
            public const string ID = "{D697702E-CBF3-48A7-A420-E02E32B6CCAC}";
            public const string Name = "RecipientStatus";
            /// <summary>
            /// Stores the recipient status enum as an integer; the text field holds its localised
            /// form.
            /// </summary>
            public const string Type = "Integer";
        }

        /// <summary>
        /// Contains recipient status text field ID and name.
        /// </summary>
        public static class RecipientStatusText
        {
            public const string ID = "{DF6A28E4-97BE-4C86-BB3B-F5FCC163C855}";
            public const string Name = "RecipientStatusText";
            public const string Type = "Text";
        }
        /// <summary>
        /// Contains "SenderOrganisationCode" field's ID and name.
        /// </summary>
        public static class SenderOrganisationCode
        {
            public const string ID = "{3CB379DC-69ED-4950-B857-24A5EB7C45BA}";
            public const string Name = "SenderOrganisationCode";
            public const string Type = "Text";
        }

        /// <summary>
        /// Contains "SenderOrganisationName" field's ID and name.
        /// </summary>
        public static class SenderOrganisationName
        {
            public const string ID = "{14CDC0BA-8056-4930-8337-37F94912D4D2}";
            public const string Name = "SenderOrganisationName";
            public const string Type = "Text";
        }

        /// <summary>
        /// Contains "SenderPersonCode" field's ID and name.
        /// </summary>
        public static class SenderPersonCode
        {
            public const string ID = "{6A3B0F44-9DB9-4A09-BB27-732D13AC203B}";
            public const string Name = "SenderPersonCode";
            public const string Type = "Text";
        }

        /// <summary>
        /// Contains "SenderPersonName" field's ID and name.
        /// </summary>
        public static class SenderPersonName
        {
            public const string ID = "{87D0C3AB-58D5-4110-A9AF-DC6610308F30}";
            public const string Name = "SenderPersonName";
            public const string Type = "Text";
        }

        /// <summary>
        /// Contains SendingDate field ID and name.
        /// </summary>
        public static class SendingDate
        {
            public const string ID = "{00D71FBC-7B46-4BE1-9731-9478FE8D7086}";
            public const string Name = "SendingDate";
            public const string Type = "DateTime";
        }
      
        /// <summary>
        /// Contains SendingStatus field ID and name.
        /// </summary>
        public static class SendingStatus
        {
            public const string ID = "{96017373-1DB8-48C3-8808-9DDED7D5BBCE}";
            public const string Name = "SendingStatus";
            /// <summary>
            /// Holds the numeric sending status; SendingStatusText keeps the localised text written
            /// alongside it.
            /// </summary>
            public const string Type = "Integer";
        }

        /// <summary>
        /// Contains SendingStatusText field ID and name.
        /// </summary>
        public static class SendingStatusText
        {
            public const string ID = "{8E8CD8E1-F4DB-4CE0-A355-A8607668A613}";
            public const string Name = "SendingStatusText";
            public const string Type = "Text";
        }

        /// <summary>
        /// Contains StatusUpdateNeeded field ID and name.
        /// </summary>
        public static class StatusUpdateNeeded
        {
            public const string ID = "{0E8A880A-480C-4F6C-A050-A7861628A95D}";
            public const string Name = "StatusUpdateNeeded";
            /// <summary>
            /// Read with a direct boolean cast, so items must always have a value.
            /// </summary>
            public const string Type = "Boolean";
        }

        /// <summary>
        /// Contains SurName field ID and name.
        /// </summary>
        public static class SurName
        {
            public const string ID = "{2BFB9F59-DA7A-4B12-9D30-3F0E8E25CD84}";
            public const string Name = "SurName";
            public const string Type = "Text";
        }

        /// <summary>
        /// Constains Title field's ID and name.
        /// </summary>
        public static class Title
        {
            public const string ID = "{fa564e0f-0c70-4ab9-b863-0177e6ddd247}";
            public const string Name = "Title";
        }


        /// <summary>
        /// Contains ToBeProcessed field ID and name.
        /// </summary>
        public static class ToBeProcessed
        {
            public const string ID = "{829F5C28-7FC3-4605-8105-7217A573C2D1}";
            public const string Name = "ToBeProcessed";
            /// <summary>
            /// Set on new outbox entries so the sending job picks them up.
            /// </summary>
            public const string Type = "Boolean";
        }

        /// <summary>
        /// Contains "UkMessageId" field's ID and name.
        /// </summary>
        public static class UkMessageId
        {
            public const string ID = "{5CE331BD-2331-4E52-9408-D8608B5239AC}";
            public const string Name = "UkMessageId";
            public const string Type = "Integer";
        }

        /// <summary>
        /// Contains "UnitId" field's ID and name.
        /// </summary>
        public static class UnitId
        {
            public const string ID = "{143D0B31-6B18-4A30-A9DD-37EF90EBD1EA}";
            public const string Name = "UnitId";
            public const string Type = "Integer";
        }

        /// <summary>
        /// Contains WorkPhone field ID and name.
        /// </summary>
        public static class WorkPhone
        {
            public const string ID = "{fd630629-c165-4513-b43c-fdb16b86a14d}";
            public const string Name = "WorkPhone";
        }
    }
}
