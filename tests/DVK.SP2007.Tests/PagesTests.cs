/*
 * HTTP tests of the DVK _layouts pages on the shared example site. The WebPage helper sends a GET,
 * then replays postbacks and button clicks with overridden form fields and reads values, options,
 * status and redirect location. Every test uses the same site from WebPage.Site(), so list items
 * created in one test stay visible to the others. The metadata mapping test deletes its mapping at
 * the end so it cannot affect later mapping lookups. The send test also resets the UK tables in
 * PostgreSQL and runs the organisation synchronization job, so the send page has organisations to
 * offer.
 */
using System;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Web.Script.Serialization;
using System.Xml.Linq;
using DVK.SP2007.UniversalClient;
using Microsoft.SharePoint;
using Xunit;

namespace DVK.SP2007.Tests
{
    /// <summary>The _layouts pages over HTTP against the running example (scripts/example).</summary>
    public class PagesTests
    {
        /// <summary>
        /// Builds the query string the pages expect: the list ID, the item's server-relative URL
        /// with spaces escaped, and a Source URL the pages redirect to on success. For example, an
        /// item URL of "Shared Documents/letter.pdf" gives ItemUrl=/Shared%20Documents/letter.pdf.
        /// </summary>
        private static string Query(SPListItem item)
        {
            return "?List=" + item.ParentList.ID + "&ItemUrl=/" + Uri.EscapeUriString(item.Url) + "&Source=/Shared%20Documents/Forms/AllItems.aspx";
        }

        [Fact]
        public void SendToDvkWrapsTheDocumentForTheRecipientsIntoTheOutbox()
        {
            UkDatabase.Clear();
            // Org B is inserted before Org A, yet the dropdown below lists A first, so the page
            // sorts by name. Org C, with 0 in the third column, must not appear at all.
            UkDatabase.Execute("INSERT INTO dbo.dhl_organization VALUES ('70000002', 'Org B', 1, 0, NULL), ('70000001', 'Org A', 1, 0, NULL), ('70000003', 'Org C', 0, 0, NULL)");
            SPSite site = WebPage.Site();
            // The synchronization job copies the organisations from the UK database into the site;
            // without it the organisation dropdown would be empty.
            site.WebApplication.JobDefinitions.Single(j => j is SynchronizeOrganisationsJob).Execute(Guid.Empty);
            // One person is registered under 70000001, so the person dropdown shows that personal
            // code after an empty entry meaning "organisation only".
            new OrganisationRecipientsRepository(site.RootWeb).AddNewOrganisationRecipient("38001010000", "70000001", "Jaan", "Tamm", "jaan@example.ee", "Clerk", "Office", "5550101");
            byte[] pdf = Encoding.ASCII.GetBytes("%PDF-1.4 letter");
            SPListItem document = site.RootWeb.GetFolder("/Shared Documents").Files.Add("/Shared Documents/letter.pdf", pdf, true).Item;
            // The Drafts folder is used at the end to check that the page refuses an item that is
            // not a file.
            SPFolder folder = site.RootWeb.GetFolder("/Shared Documents").SubFolders.Add("Drafts");

            WebPage page = new WebPage().Get("/_layouts/DVK/SendToDVK.aspx" + Query(document));
            // The title is the file name without its extension, while the document name keeps the
            // extension.
            Assert.Equal("letter", page.Value("txtTitle"));
            Assert.Equal("Document", page.Value("txtDvkType"));
            Assert.Equal(DateTime.Now.ToShortDateString(), page.Value("txtSendDate"));
            Assert.Equal("letter.pdf", page.Value("txtDocumentName"));
            Assert.Equal(DateTime.Now.ToShortDateString(), page.Value("txtCreationDate"));
            Assert.Equal("1.0", page.Value("txtDocumentVersion"));
            Assert.Equal("DVK\\mari", page.Value("peAuthor"));
            Assert.Equal("DVK\\mari", page.Value("peCompilators"));
            Assert.Equal(new[] { "Org A", "Org B" }, page.OptionTexts("ddlOrganisations"));
            Assert.Equal(new[] { "", "38001010000" }, page.OptionValues("ddlOrganisationPerson"));

            page.Click("btnSend");
            Assert.Contains("Add at least one recipient for document.", page.Text("lbErrorMessage"));

            // Adding the same organisation-only recipient twice is rejected; the first add stays
            // in the recipient list.
            page.Click("btnAddRecipient", "ddlOrganisationPerson", "");
            page.Click("btnAddRecipient", "ddlOrganisationPerson", "");
            Assert.Contains("cannot add same recipient twice", page.Text("lbErrorMessage"));

            // Adding a new person both stores it in the recipients repository and selects its code
            // in the person dropdown, so the next add includes that person.
            page.Click("btnAddNewOrganisationPerson", "txtFirstName", "Mari", "txtSurName", "Mets", "txtPersonalCode", "49002020000", "txtEmail", "mari.mets@example.ee");
            Assert.Equal("49002020000", page.Value("ddlOrganisationPerson"));
            Assert.NotNull(new OrganisationRecipientsRepository(WebPage.Site().RootWeb).FindRecipient("70000001", "49002020000"));
            page.Click("btnAddRecipient");
            Assert.Equal(2, Regex.Matches(page.Html, "class=\"recipient\"").Count);

            // The first delete button in the markup belongs to the organisation-only recipient
            // added first, so removing it leaves only the person recipient.
            string orgOnlyDelete = Regex.Match(page.Html, "name=\"([^\"]*btnDelete)\"").Groups[1].Value;
            page.Click(orgOnlyDelete);
            Assert.Single(Regex.Matches(page.Html, "class=\"recipient\"").Cast<Match>());
            Assert.Contains("Mari Mets", page.Text("listRecipients"));

            page.Click("btnSend");
            // A successful send answers with a redirect to the Source URL passed in the query, not
            // with a page.
            Assert.Equal(302, page.Status);
            Assert.Equal("/Shared Documents/Forms/AllItems.aspx", Uri.UnescapeDataString(page.Location));

            SPListItem outboxItem = WebPage.Site().RootWeb.GetList("/DvkOutbox/Forms/AllItems.aspx").Items.Cast<SPListItem>()
                .Single(i => (int?)i["DocumentLibraryItemId"] == document.ID && i.Name.EndsWith("_letter.ddoc"));
            XElement signedDoc = XElement.Parse(Encoding.UTF8.GetString(outboxItem.File.OpenBinary()));
            // The .ddoc content is XML whose single child holds the original bytes as base64 plus
            // their MIME type.
            XElement dataFile = signedDoc.Elements().Single();
            Assert.Equal("application/pdf", (string)dataFile.Attribute("MimeType"));
            Assert.Equal(pdf, Convert.FromBase64String(dataFile.Value));
            // The sender code and name are asserted even though the page had no inputs for them.
            Assert.Equal("10000001", outboxItem["SenderOrganisationCode"]);
            Assert.Equal("Mari Maasikas", outboxItem["SenderPersonName"]);
            Assert.Equal(true, outboxItem["ToBeProcessed"]);
            SenderReceiverInfo recipient = new DvkTransportXmlPart(XElement.Parse((string)outboxItem["DvkTransportXml"])).GetRecipients().Single();
            // The transport XML holds one recipient combining the organisation code and the added
            // person's personal code.
            Assert.Equal("70000001:49002020000", recipient.Organisation.Code + ":" + recipient.Person.Code);
            Assert.Contains("Mets", (string)outboxItem["DvkMetaXml"]);

            // ItemUrl points at the Drafts folder, for which the page shows only an error and
            // leaves out the form and the send button.
            page = new WebPage().Get("/_layouts/DVK/SendToDVK.aspx?List=" + document.ParentList.ID + "&ItemUrl=/Shared%20Documents/Drafts");
            Assert.Contains("Cannot send this document", page.Text("lbErrorMessage"));
            Assert.DoesNotContain("inputFormContent", page.Html);
            Assert.DoesNotContain("btnSend", page.Html);
        }

        [Fact]
        public void MoveDocumentMovesAReceivedDocumentWithItsMappedMetadata()
        {
            SPSite site = WebPage.Site();
            // This mapping applies at Web level to incoming documents and maps the LetterMetaData
            // Title element of the DVK meta XML onto the SharePoint Title field.
            SPListItem mapping = site.RootWeb.GetList("/Lists/DvkMetadataMapping/AllItems.aspx").Items.Add();
            mapping["Title"] = "Incoming";
            mapping["DvkMappingLevel"] = "Web";
            mapping["DvkMappingApplyingTo"] = "In";
            mapping["DvkMetadataMapping"] = new JavaScriptSerializer().Serialize(new[]
            {
                new DvkMapping { SPFieldName = "Title", ElementName = "Title", Namespace = DvkMetaXmlPart.MetaXmlNamespace, ParentElementName = "LetterMetaData", ParentNamespace = DvkMetaXmlPart.MetaXmlNamespace }
            });
            mapping.Update();
            DvkXml xml = new DvkXml();
            // The letter metadata gets the title "Letter title", which the mapping should copy
            // onto the moved item.
            xml.MetaXml.AddOrUpdateLetterMetadata(null, "S-1", "Letter", "EST", "Letter title");
            // The page strips the two underscore-separated prefixes from the inbox file name, so
            // "1200_132026_Moved.ddoc" arrives in the library as "Moved.ddoc".
            SPListItem received = site.RootWeb.GetList("/DvkInbox/Forms/AllItems.aspx").RootFolder.Files.Add("1200_132026_Moved.ddoc", Encoding.UTF8.GetBytes("<SignedDoc/>"), true).Item;
            received["DvkMetainfoXml"] = xml.Metainfo.ToString();
            received["DvkMetaXml"] = xml.MetaXml.ToString();
            received["DvkTransportXml"] = xml.Transport.ToString();
            received.Update();

            WebPage page = new WebPage().Get("/_layouts/DVK/MoveDocument.aspx" + Query(received));
            // Besides the empty first entry, only Shared Documents is offered as a target library.
            Assert.Equal(new[] { "", "/Shared Documents" }, page.OptionValues("ddlDocLibLocations"));

            page.Click("Move");
            // Pressing Move while no library is chosen yields the content type error rather than a
            // move.
            Assert.Contains("content type does not match", page.Text("lbErrorMessage"));

            // Choosing the library posts back, which fills the content type list and a preview of
            // each mapped field, element and value.
            page.PostBack("ddlDocLibLocations", "ddlDocLibLocations", "/Shared Documents");
            Assert.Equal(new[] { "Document" }, page.OptionTexts("ddlContentTypes"));
            Assert.Contains("Title Title Letter title", Regex.Replace(page.Text("mappedMetadata_listMappedMetadata"), "\\s+", " "));

            page.Click("Move");
            Assert.Equal(302, page.Status);
            SPWeb web = WebPage.Site().RootWeb;
            SPListItem moved = web.GetListItem("/Shared Documents/Moved.ddoc");
            Assert.Equal("Letter title", moved["Title"]);
            // 0x0101 is the ID of the built-in Document content type, the only one offered above.
            Assert.Equal("0x0101", moved["ContentTypeId"]);
            // After the move, the inbox item records the ID of the new library item, linking the
            // received message to the document.
            Assert.Equal(moved.ID, web.GetList("/DvkInbox/Forms/AllItems.aspx").GetItemById(received.ID)["DocumentLibraryItemId"]);
            // Removing the mapping keeps it from applying to incoming documents in other tests on
            // this shared site.
            web.GetList("/Lists/DvkMetadataMapping/AllItems.aspx").GetItemById(mapping.ID).Delete();
        }

        [Fact]
        public void MapMetadataSavesLoadsAndDeletesAConfiguration()
        {
            WebPage page = new WebPage().Get("/_layouts/DVK/MapMetadata.aspx");
            // The first DVK element offered is used, so the test does not depend on which elements
            // exist.
            string element = page.OptionValues("ddlDvkFields").First();

            page.Click("btnSaveConfiguration", "txtConfigurationTitle", "Outgoing");
            // Saving with no mappings is refused before any list item is written.
            Assert.Contains("does not contain any metadata mappings", page.Text("lbErrorMessage"));
            page.ForgetSession();
            page.Click("btnAddMapping", "ddlSPFields", "Title", "ddlDvkFields", element);
            page.Click("btnAddMapping", "ddlSPFields", "Title", "ddlDvkFields", element);
            // A second identical field-and-element pair is rejected; the first one stays.
            Assert.Contains("Cannot add the same mapping twice", page.Text("lbErrorMessage"));
            page.Click("btnSaveConfiguration", "txtConfigurationTitle", "Outgoing", "ddlMappingLevel", "List", "ddlMappingApplyingTo", "Out");
            // If the save does not redirect, the error label text becomes the assertion message.
            Assert.True(page.Status == 302, page.Text("lbErrorMessage"));

            SPListItem saved = WebPage.Site().RootWeb.GetList("/Lists/DvkMetadataMapping/AllItems.aspx").Items.Cast<SPListItem>().Single(i => (string)i["Title"] == "Outgoing");
            Assert.Equal("Out", saved["DvkMappingApplyingTo"]);
            // The mappings are stored as a JSON array of DvkMapping in a single field.
            Assert.Equal("Title", new JavaScriptSerializer().Deserialize<DvkMapping[]>((string)saved["DvkMetadataMapping"]).Single().SPFieldName);

            page = new WebPage().Get("/_layouts/DVK/MapMetadata.aspx");
            // Picking the saved configuration by item ID posts back and reloads its title, level,
            // direction and mappings.
            page.PostBack("ddlExistingConfigurations", "ddlExistingConfigurations", saved.ID.ToString());
            Assert.Equal("Outgoing", page.Value("txtConfigurationTitle"));
            Assert.Equal("List", page.Value("ddlMappingLevel"));
            Assert.Equal("Out", page.Value("ddlMappingApplyingTo"));
            Assert.Contains("btnDeleteMapping", page.Html);

            WebPage second = new WebPage().Get("/_layouts/DVK/MapMetadata.aspx");
            second.Click("btnAddMapping", "ddlSPFields", "Title", "ddlDvkFields", element);
            second.Click("btnSaveConfiguration", "txtConfigurationTitle", "Again", "ddlMappingLevel", "List", "ddlMappingApplyingTo", "Out");
            // A second page saves a configuration that differs from the stored one only in title,
            // and the page refuses it.
            Assert.Contains("To delete or modify existing item", second.Text("lbErrorMessage"));

            // A separate site on its own host name gets only the lists feature and a field group
            // filter.
            string otherSite = "site" + Environment.TickCount + ".example:8080";
            SPSite other = SPStandInHost.CreateSite("http://" + otherSite, System.IO.Path.Combine(TestSite.StateFolder, otherSite));
            SPStandInHost.ActivateFeature(other, "DVKSP2007Lists");
            new DvkSettingsRepository(other.RootWeb).AddOrUpdateSetting("SPFieldGroupFilter", "Core Document Columns", null);
            // With the group filter set, the SharePoint field dropdown offers only that group's
            // two fields.
            Assert.Equal(new[] { "Comments", "DateCreated" }, new WebPage(otherSite).Get("/_layouts/DVK/MapMetadata.aspx").OptionValues("ddlSPFields"));

            // The first page still has the saved configuration loaded, so its delete button
            // removes that item.
            page.Click("btnDeleteConfiguration");
            Assert.DoesNotContain(saved.ID.ToString(), page.OptionValues("ddlExistingConfigurations"));
            Assert.Equal(0, WebPage.Site().RootWeb.GetList("/Lists/DvkMetadataMapping/AllItems.aspx").Items.Cast<SPListItem>().Count(i => (string)i["Title"] == "Outgoing"));
        }

        [Fact]
        public void DocumentHistoryListsTheSentAndReceivedMessagesOfADocument()
        {
            SPSite site = WebPage.Site();
            SPListItem first = UkJobsTests.OutboxItem(site, "history.txt");
            // Two outbox items are created from the same document, and the first is then archived.
            // The two rows asserted below show that the history also lists archived messages.
            UkJobsTests.OutboxItem(site, "history.txt");
            MessageArchiver.ArchiveItem(site.RootWeb, MessageArchiver.AddOrGetMonthlyFolder(site.RootWeb), first);
            SPListItem sentDocument = site.RootWeb.GetListItem("/Shared Documents/history.txt");
            SPListItem receivedDocument = site.RootWeb.GetFolder("/Shared Documents").Files.Add("/Shared Documents/received.txt", new byte[] { 1 }, true).Item;
            SPListItem inboxItem = site.RootWeb.GetList("/DvkInbox/Forms/AllItems.aspx").RootFolder.Files.Add("0900_132026_Received.ddoc", new byte[] { 1 }, true).Item;
            // DocumentLibraryItemId ties the inbox item to the received document, which is how
            // that document's history finds it.
            inboxItem["DocumentLibraryItemId"] = receivedDocument.ID;
            inboxItem["SenderOrganisationName"] = "Org A";
            inboxItem["SenderPersonName"] = "Jaan Tamm";
            inboxItem["Title"] = "Received letter";
            inboxItem.Update();

            WebPage sent = new WebPage().Get("/_layouts/DVK/DocumentHistory.aspx" + Query(sentDocument));
            MatchCollection rows = Regex.Matches(sent.Html, "<tr class=\"sent-message\">(.*?)</tr>", RegexOptions.Singleline);
            Assert.Equal(2, rows.Count);
            // Entities are decoded and tags and whitespace collapsed to single spaces, so the
            // checks below can match plain text.
            string row = Regex.Replace(System.Web.HttpUtility.HtmlDecode(rows[0].Value), "<[^>]+>|\\s+", " ");
            Assert.Contains("Sender Org, Mari Maasikas", row);
            Assert.Contains(DateTime.Now.ToShortDateString(), row);
            Assert.Contains("Report (Waiting)", row);
            // Recipients are joined as "organisation, person;", so a recipient without a person
            // leaves an empty name before the semicolon.
            Assert.Contains("Org A, Jaan Tamm; Org B, ;", row);
            // A document that was only sent shows no received rows.
            Assert.DoesNotContain("received-message", sent.Html);

            WebPage received = new WebPage().Get("/_layouts/DVK/DocumentHistory.aspx" + Query(receivedDocument));
            Assert.Contains("Org A, Jaan Tamm", Regex.Match(received.Html, "<tr class=\"received-message\">(.*?)</tr>", RegexOptions.Singleline).Value);
            Assert.Contains("Received letter", received.Html);

            site.RootWeb.GetFolder("/Shared Documents").Files.Add("/Shared Documents/R&D.txt", new byte[] { 1 }, true);
            // The ampersand must be escaped as %26 in ItemUrl; the page then shows the name and
            // URL HTML-encoded.
            string html = new WebPage().Get("/_layouts/DVK/DocumentHistory.aspx?ItemUrl=/Shared%20Documents/R%26D.txt").Html;
            Assert.Contains("<span id=\"lblDocName\">R&amp;D.txt</span>", html);
            Assert.Contains("<span id=\"lblDocUrl\">/Shared Documents/R&amp;D.txt</span>", html);
        }

        [Fact]
        public void ProcessAgainMarksTheOutboxItemToBeSentAgain()
        {
            SPListItem item = UkJobsTests.OutboxItem(WebPage.Site());
            item["ToBeProcessed"] = false;
            item["StatusUpdateNeeded"] = false;
            // The item is put into a finished, cancelled state so that each value the page sets
            // afterwards can be seen to change.
            item["SendingStatus"] = (int)DvkSendingStatus.Canceled;
            item.Update();

            WebPage page = new WebPage().Get("/_layouts/DVK/ProcessAgain.aspx?ItemUrl=/" + Uri.EscapeUriString(item.Url));
            // Opening the page alone must leave the item unchanged; only the button click acts.
            Assert.Equal(false, WebPage.Site().RootWeb.GetList("/DvkOutbox/Forms/AllItems.aspx").GetItemById(item.ID)["ToBeProcessed"]);
            page.Click("btnProcessAgain");

            Assert.Equal(302, page.Status);
            // After the click the page redirects to the outbox library, not to a Source URL.
            Assert.Equal("/DvkOutbox", page.Location);
            SPListItem after = WebPage.Site().RootWeb.GetList("/DvkOutbox/Forms/AllItems.aspx").GetItemById(item.ID);
            Assert.Equal(true, after["ToBeProcessed"]);
            Assert.Equal(true, after["StatusUpdateNeeded"]);
            Assert.Equal((int)DvkSendingStatus.WaitingInDHS, after["SendingStatus"]);
            Assert.Equal("Waiting In DHS", after["SendingStatusText"]);
        }
    }
}
