/*
 * Checks the UK client's message model without running any job. BuildDocument assembles a DVK XML
 * document with transport, metaxml and metainfo parts. The tests read that document back and turn
 * a stored dhl_message row into a message through DvkMessageFactory. They also compare the
 * DataFile hash with a SHA1 computed by hand over the canonical DataFile XML.
 */
using System;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Xml.Linq;
using DVK.SP2007;
using DVK.SP2007.UniversalClient;
using DVK.SP2007.UniversalClient.DataAccess;
using Xunit;

namespace DVK.SP2007.Tests
{
    public class UniversalClientTests
    {
        /// <summary>
        /// A signed container with one five-byte data file. A message built from a row must return
        /// it unchanged.
        /// </summary>
        private const string SignedDocXml =
            "<SignedDoc format=\"DIGIDOC-XML\" version=\"1.3\" xmlns=\"http://www.sk.ee/DigiDoc/v1.3.0#\">" +
            "<DataFile ContentType=\"EMBEDDED_BASE64\" Filename=\"a.txt\" Id=\"D0\" MimeType=\"text/plain\" Size=\"5\">aGVsbG8=</DataFile></SignedDoc>";

        private static DvkXml BuildDocument()
        {
            DvkXml xml = new DvkXml();
            xml.Transport.AddSender(new SenderReceiverInfo
            {
                Organisation = new UnitInfo { Code = "10000001", Name = "Sender Org" },
                Person = new UnitInfo { Code = "37001010000", Name = "Mari Maasikas" },
                Email = "mari@example.ee"
            });
            // The same recipient goes into the transport part and, as addressee, into the metaxml
            // part.
            SenderReceiverInfo recipient = new SenderReceiverInfo
            {
                Organisation = new UnitInfo { Code = "20000002", Name = "Recipient Org" },
                Person = new UnitInfo { Code = "38002020000", Name = "Jaan Tamm" },
                OrganisationUnit = new UnitInfo { Code = "7", Name = "Office" }
            };
            xml.Transport.AddRecipient(recipient);
            xml.MetaXml.AddAddressee(recipient);
            xml.MetaXml.AddAuthor("Sender Org", new PersonMetadata { FirstName = "Mari", SurName = "Maasikas", Email = "mari@example.ee" }, false);
            // The sign date is later read back in ISO form with seconds and no offset.
            xml.MetaXml.AddOrUpdateLetterMetadata(new DateTime(2009, 3, 5, 14, 7, 9), "S-1", "Letter", "EST", "Report");
            xml.Metainfo.AddMetainfo(DvkMetainfoXmlPart.ElementNameCompilerDocumentName, "report.txt");
            return xml;
        }

        [Fact]
        public void StoredMessageBecomesDvkMessageWithItsSignedDoc()
        {
            DvkXml document = BuildDocument();
            document.SignedDocInBytes = Encoding.UTF8.GetBytes(SignedDocXml);
            // Each mapped column holds a distinct value, so every assertion ties one column to one
            // property. Status ids 3 and 2 are expected back as Sent and InQueue.
            dhl_message row = new dhl_message
            {
                dhl_message_id = 12,
                dhl_id = 345,
                is_incoming = 1,
                title = "Report",
                data = document.ToString(),
                sender_org_code = "10000001",
                sender_org_name = "Sender Org",
                recipient_org_code = "20000002",
                recipient_person_code = "38002020000",
                sending_status_id = 3,
                recipient_status_id = 2,
                status_update_needed = 1,
                fault_code = "F1",
                fault_actor = "dvk",
                metaxml = "<m/>",
                sending_date = new DateTime(2009, 3, 5)
            };

            IDvkMessage message = DvkMessageFactory.CreateMessage(row);

            Assert.Equal(12, message.Id);
            Assert.Equal(345, message.DhlId);
            Assert.True(message.IsIncoming);
            Assert.True(message.StatusUpdateNeeded);
            Assert.Equal(DvkSendingStatus.Sent, message.SendingStatus);
            Assert.Equal(DvkRecipientStatus.InQueue, message.RecipientStatus);
            Assert.Equal("Sender Org", message.Sender.Organisation.Name);
            Assert.Equal("38002020000", message.Recipient.Person.Code);
            Assert.Equal("F1", message.Fault.Code);
            Assert.Equal("m", message.MetaXml.Name.LocalName);
            Assert.Equal("report.txt", message.DataXml.Metainfo.GetMetainfo(DvkMetainfoXmlPart.ElementNameCompilerDocumentName).Value);
            Assert.Equal("Mari Maasikas", message.DataXml.Transport.GetSender().Person.Name);
            Assert.Single(message.DataXml.MetaXml.GetAddressees());
            // SignedDocXml gives the container exactly as stored, while SignedDocInBytes starts
            // with an XML declaration.
            Assert.Equal(SignedDocXml, message.DataXml.SignedDocXml);
            Assert.StartsWith("<?xml", Encoding.UTF8.GetString(message.DataXml.SignedDocInBytes));

            // Serialising again keeps the container. Comparing both documents after parsing
            // ignores differences in whitespace and layout.
            string again = message.DataXml.ToString();
            Assert.Contains(SignedDocXml, again);
            Assert.Equal(XElement.Parse(document.ToString()).ToString(), XElement.Parse(again).ToString());
        }

        [Fact]
        public void DataWithoutSignedDocRaisesDvkException()
        {
            // The row's data has no signed container, and the factory throws instead of building a
            // message.
            dhl_message row = new dhl_message { data = BuildDocument().ToString(), sending_status_id = 1 };

            Assert.Throws<DvkException>(() => DvkMessageFactory.CreateMessage(row));
        }

        [Fact]
        public void BuiltDocumentReadsBackTheSame()
        {
            // Parses the serialised text, so every value below has gone through the text form.
            DvkXml read = new DvkXml(BuildDocument().ToString());

            SenderReceiverInfo sender = read.Transport.GetSender();
            Assert.Equal("10000001", sender.Organisation.Code);
            Assert.Equal("mari@example.ee", sender.Email);
            SenderReceiverInfo recipient = read.Transport.GetRecipients().Single();
            Assert.Equal("20000002", recipient.Organisation.Code);
            Assert.Equal("Office", recipient.OrganisationUnit.Name);
            // The recipient was given one person name, but the addressee element holds it split
            // into first name and surname.
            Assert.Equal("Jaan", read.GetElementValue(DvkMetaXmlPart.ElementNameAddressee, DvkMetaXmlPart.ElementNamePersonFirstname));
            Assert.Equal("Tamm", read.GetElementValue(DvkMetaXmlPart.ElementNameAddressee, DvkMetaXmlPart.ElementNamePersonSurname));
            Assert.Equal("Maasikas", read.GetElementValue(DvkMetaXmlPart.ElementNameAuthor, DvkMetaXmlPart.ElementNamePersonSurname));
            Assert.Equal("2009-03-05T14:07:09", read.GetElementValue(DvkMetaXmlPart.ElementNameLetterMetadata, DvkMetaXmlPart.ElementNameLetterMetadataSignDate));
            Assert.Equal("Report", read.MetaXml.GetLetterMetadata().Element(DvkMetaXmlPart.ElementNameLetterMetadataTitle).Value);
            // A document that already holds a sender refuses a second one.
            Assert.Throws<DvkException>(() => read.Transport.AddSender(sender));

            // A null title still writes the title element, with an empty value.
            read.MetaXml.AddOrUpdateLetterMetadata(null, "S-1", "Letter", "EST", null);
            Assert.Equal("", read.MetaXml.GetLetterMetadata().Element(DvkMetaXmlPart.ElementNameLetterMetadataTitle).Value);
            DvkTransportXmlPart transport = new DvkTransportXmlPart();
            transport.AddSender(new SenderReceiverInfo { Organisation = new UnitInfo { Code = "30000003", Name = "Other Org" } });
            // SetXml with a transport element replaces the transport part, so the sender read
            // afterwards is the new one.
            read.SetXml(transport.Element.ToString());
            Assert.Equal("30000003", read.Transport.GetSender().Organisation.Code);
        }

        [Fact]
        public void ComputeSHA1HashHashesTheCanonicalDataFile()
        {
            DigiDocFileData data = new DigiDocFileData { Filename = "a.txt", MimeType = "text/plain", Contents = Encoding.UTF8.GetBytes("hello"), Size = 5 };

            // The text the hash is taken over: the namespace declaration first, then attributes in
            // alphabetical order, then a newline after the base64 content.
            string canonical = "<DataFile xmlns=\"http://www.sk.ee/DigiDoc/v1.3.0#\" ContentType=\"EMBEDDED_BASE64\" Filename=\"a.txt\" Id=\"D0\" MimeType=\"text/plain\" Size=\"5\">aGVsbG8=\n</DataFile>";
            string expected = Convert.ToBase64String(SHA1.Create().ComputeHash(Encoding.UTF8.GetBytes(canonical)));
            Assert.Equal(expected, DigiDocFileData.ComputeSHA1Hash(data));
            // GetDataFileXml ends with that newline, which is trimmed before the element is looked
            // for inside the serialised container.
            Assert.Contains(data.GetDataFileXml().TrimEnd('\n'), new SignedDoc(data).ToString());

            DigiDocFileData ampersand = new DigiDocFileData { Filename = "R&D.txt", MimeType = "text/plain", Contents = Encoding.UTF8.GetBytes("hello"), Size = 5 };
            // A SHA1 digest is 20 bytes, which base64 writes as seven four-character groups with
            // the last one padded, 28 characters in all. A name containing & must still hash.
            Assert.Equal(28, DigiDocFileData.ComputeSHA1Hash(ampersand).Length);
            // Parsing the DataFile XML gives the name back with its ampersand, so the markup
            // escaped it.
            Assert.Equal("R&D.txt", (string)XElement.Parse(ampersand.GetDataFileXml()).Attribute("Filename"));
        }
    }
}
