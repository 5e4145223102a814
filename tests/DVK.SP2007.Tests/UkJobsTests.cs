/*
 * Runs the SharePoint timer jobs against a test site and a UK database, and each test empties that
 * database first. OutboxItem builds outbox items through the same mappers the sending page uses.
 * Run finds a job by its definition on the web application and executes it. Each test checks the
 * results both in the database tables and in the reopened list items. Several tests run a job
 * twice, to show that the second pass updates state rather than adding rows. Failures are checked
 * through the local event log's text files, filtered by the time the test started.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using DVK.SP2007.UniversalClient;
using Microsoft.SharePoint;
using Microsoft.SharePoint.Administration;
using Xunit;

namespace DVK.SP2007.Tests
{
    public class UkJobsTests
    {
        /// <summary>
        /// Executes the web application's one job definition of type TJob. Single throws when there
        /// is none or more than one, so the test fails at once if the jobs are registered
        /// differently.
        /// </summary>
        private static void Run<TJob>(SPSite site)
        {
            // The site is reopened from its URL, so the job definitions are read through a new
            // site object rather than the caller's.
            new SPSite(site.Url).WebApplication.JobDefinitions.Single(j => j is TJob).Execute(Guid.Empty);
        }

        /// <summary>An outbox item as the SendToDVK page leaves it, made through the page's mappers.</summary>
        public static SPListItem OutboxItem(SPSite site, string documentName = "report.txt")
        {
            SPWeb web = site.RootWeb;
            // The document is uploaded with overwrite on, so repeated calls with the default name
            // replace the same file.
            SPListItem document = web.GetFolder("/Shared Documents").Files.Add("/Shared Documents/" + documentName, Encoding.UTF8.GetBytes("hello"), true).Item;
            SPList outbox = web.GetList("/DvkOutbox/Forms/AllItems.aspx");
            // The outbox file holds a signed container wrapping one data file, whose Size matches
            // its five content bytes.
            DigiDocFileData data = new DigiDocFileData { Filename = "report.txt", MimeType = "text/plain", Contents = Encoding.UTF8.GetBytes("hello"), Size = 5 };
            // The status test calls this twice and expects two separate outbox items, so each call
            // needs its own target URL from GetValidTargetUrl.
            SPListItem item = outbox.RootFolder.Files.Add(InboxOutboxItemHelper.GetValidTargetUrl(web, outbox, "Report"),
                Encoding.UTF8.GetBytes(new SignedDoc(data).ToString()),
                new System.Collections.Hashtable { { "ContentTypeId", "0x010100BA8F1926190B40C0A02ECC093F1C13F9" } }, true).Item;
            // Two recipients are given, one with a person and one with only an organisation. The
            // send test reads them back as "org:person" pairs.
            IDvkMessage message = new OutgoingMessageMapper(web, document, item)
            {
                Organisation = new UnitInfo { Code = "10000001", Name = "Sender Org" },
                Sender = new PersonMetadata { FirstName = "Mari", SurName = "Maasikas", PersonName = "Mari Maasikas", PersonCode = "47001010000" },
                Recipients = new List<SenderReceiverInfo>
                {
                    new SenderReceiverInfo { Organisation = new UnitInfo { Code = "70000001", Name = "Org A" }, Person = new UnitInfo { Code = "38001010000", Name = "Jaan Tamm" } },
                    new SenderReceiverInfo { Organisation = new UnitInfo { Code = "70000002", Name = "Org B" } },
                },
                Compilators = new List<PersonMetadata>(),
                DvkFolder = "/",
                Title = "Report",
                SendDate = DateTime.Now,
            }.Map();
            // The second mapper writes the message back onto the outbox item.
            // UpdateOverwriteVersion then saves it without a new version, leaving the item as the
            // sending page would.
            item = new OutgoingMessageToListitemMapper(document, message, item, new AspNetResourceManager()).Map();
            item.UpdateOverwriteVersion();
            return item;
        }

        [Fact]
        public void SendJobHandsOutboxItemsToTheUkDatabaseOnce()
        {
            // The database is cleared so that the Single calls below see only this test's rows.
            UkDatabase.Clear();
            SPSite site = TestSite.Create("DVKSP2007Jobs");
            int itemId = OutboxItem(site).ID;

            // The job runs twice, and the second run must not add another dhl_message row for the
            // same item.
            Run<SendReceiveJob>(site);
            Run<SendReceiveJob>(site);

            Dictionary<string, object> row = UkDatabase.Rows("SELECT * FROM dbo.dhl_message").Single();
            Assert.Contains("<SignedDoc format=\"DIGIDOC-XML\"", (string)row["data"]);
            // The namespace declaration is removed so the recipient element can be found as a bare
            // tag.
            Assert.Contains("<saaja>", ((string)row["data"]).Replace(" xmlns=\"http://www.riik.ee/schemas/dhl\"", ""));
            Assert.Equal("Report", row["title"]);
            Assert.Equal("10000001", row["sender_org_code"]);
            Assert.Equal("Mari Maasikas", row["sender_name"]);
            Assert.Equal("/", row["dhl_folder_name"]);
            Assert.Equal(0, row["is_incoming"]);
            Assert.Equal((int)DvkSendingStatus.Waiting, row["sending_status_id"]);
            Assert.Equal(1, row["status_update_needed"]);
            Assert.Equal(itemId, row["local_item_id"]);
            // Recipients are ordered by org code and joined as "org:person". The organisation-only
            // recipient has an empty person part, e.g. "70000002:".
            Assert.Equal(new[] { "70000001:38001010000", "70000002:" },
                UkDatabase.Rows("SELECT * FROM dbo.dhl_message_recipient WHERE dhl_message_id = @p0 ORDER BY recipient_org_code", row["dhl_message_id"])
                    .Select(r => r["recipient_org_code"] + ":" + r["recipient_person_code"]));

            // The item is read from a reopened site, so the values come from what was stored.
            SPListItem item = new SPSite(site.Url).RootWeb.GetList("/DvkOutbox/Forms/AllItems.aspx").GetItemById(itemId);
            // The item keeps the database row's id, which ties the row and the item together on
            // later runs.
            Assert.Equal(row["dhl_message_id"], item["UkMessageId"]);
            Assert.Equal((int)DvkSendingStatus.Waiting, item["SendingStatus"]);
            Assert.Equal("Waiting", item["SendingStatusText"]);
            Assert.Equal(false, item["ToBeProcessed"]);

            // A message added straight through the data access object, with only an organisation
            // as sender, still stores the sender's organisation code. The query relies on
            // AddMessage having set the message's Id.
            DvkMessage organisationOnly = new DvkMessage { DataXml = new DvkXml(), Title = "Organisation only", Sender = new SenderReceiverInfo { Organisation = new UnitInfo { Code = "10000001", Name = "Sender Org" } } };
            new UniversalClient.DataAccess.UniversalClientDao(new DvkSettingsRepository(site.RootWeb).QuerySetting("DvkUKDatabaseConnectionString")).AddMessage(organisationOnly);
            Assert.Equal("10000001", UkDatabase.Rows("SELECT * FROM dbo.dhl_message WHERE dhl_message_id = @p0", organisationOnly.Id).Single()["sender_org_code"]);
        }

        [Fact]
        public void StatusJobShowsTheStoredStatusAndFaultUntilSent()
        {
            UkDatabase.Clear();
            SPSite site = TestSite.Create("DVKSP2007Jobs");
            // The first item will be marked as sent in the database. The second stays waiting as
            // the control.
            int sent = OutboxItem(site).ID;
            int waiting = OutboxItem(site).ID;
            Run<SendReceiveJob>(site);
            // Sets status 3 on the first item's row, along with a fault code and text. The
            // assertions below read that status back as Sent.
            UkDatabase.Execute("UPDATE dbo.dhl_message SET sending_status_id = 3, fault_code = 'F1', fault_string = 'rejected' WHERE local_item_id = @p0", sent);

            // The second run copies the database status and fault onto the items.
            Run<SendReceiveJob>(site);

            SPList outbox = new SPSite(site.Url).RootWeb.GetList("/DvkOutbox/Forms/AllItems.aspx");
            SPListItem sentItem = outbox.GetItemById(sent);
            Assert.Equal((int)DvkSendingStatus.Sent, sentItem["SendingStatus"]);
            Assert.Equal("Sent", sentItem["SendingStatusText"]);
            // The fault column carries both parts, as "Code: ..." and "Message: ...".
            Assert.Contains("Code: F1", (string)sentItem["Fault"]);
            Assert.Contains("Message: rejected", (string)sentItem["Fault"]);
            // Once the sent status is copied, the update flag is cleared on the item and on its
            // row. The waiting item keeps its flag, so later runs check it again.
            Assert.Equal(false, sentItem["StatusUpdateNeeded"]);
            Assert.Equal(true, outbox.GetItemById(waiting)["StatusUpdateNeeded"]);
            Assert.Equal(0, UkDatabase.Rows("SELECT * FROM dbo.dhl_message WHERE local_item_id = @p0", sent).Single()["status_update_needed"]);
        }

        /// <summary>
        /// The expected content of inbox files: a minimal signed container with one data file.
        /// </summary>
        private const string SignedDoc = "<SignedDoc format=\"DIGIDOC-XML\" version=\"1.3\" xmlns=\"http://www.sk.ee/DigiDoc/v1.3.0#\"><DataFile Id=\"D0\" Filename=\"in.txt\">aGVsbG8=</DataFile></SignedDoc>";

        /// <summary>
        /// Builds an incoming message's data, from one organisation to the sending organisation.
        /// With withSignedDoc false no container is set, which the message factory rejects with
        /// DvkException (see DataWithoutSignedDocRaisesDvkException).
        /// </summary>
        private static string IncomingData(bool withSignedDoc)
        {
            DvkXml xml = new DvkXml();
            xml.Transport.AddSender(new SenderReceiverInfo { Organisation = new UnitInfo { Code = "70000001", Name = "Org A" } });
            xml.Transport.AddRecipient(new SenderReceiverInfo { Organisation = new UnitInfo { Code = "10000001", Name = "Sender Org" } });
            xml.SignedDocInBytes = withSignedDoc ? Encoding.UTF8.GetBytes(SignedDoc) : null;
            return xml.ToString();
        }

        private static void AddIncoming(string data, string title)
        {
            // Inserts an incoming row directly. The receive test reads status ids 5 and 4 back as
            // Received and Finished, and dhl_id 991 back as the item's DvkId.
            UkDatabase.Execute("INSERT INTO dbo.dhl_message (is_incoming, data, title, sender_org_code, sender_org_name, sender_name, recipient_org_code, recipient_org_name, sending_status_id, recipient_status_id, unit_id, dhl_id, sending_date, received_date) " +
                               "VALUES (1, @p0, @p1, '70000001', 'Org A', 'Jaan Tamm', '10000001', 'Sender Org', 5, 4, 0, 991, '2026-01-02 10:00:00', '2026-01-02 10:05:00')", data, title);
        }

        [Fact]
        public void ReceiveJobStoresIncomingMessagesInTheInbox()
        {
            UkDatabase.Clear();
            SPSite site = TestSite.Create("DVKSP2007Jobs");
            AddIncoming(IncomingData(true), "Incoming letter");

            Run<SendReceiveJob>(site);

            SPListItem item = new SPSite(site.Url).RootWeb.GetList("/DvkInbox/Forms/AllItems.aspx").Items.Cast<SPListItem>().Single();
            // The inbox file is named after the message title, with a .ddoc extension.
            Assert.EndsWith("Incoming letter.ddoc", item.Name);
            // Only the text from the first "<SignedDoc" onward is compared, so anything before the
            // container, such as an XML declaration, is ignored.
            Assert.Equal(SignedDoc, Encoding.UTF8.GetString(item.File.OpenBinary()).Substring(Encoding.UTF8.GetString(item.File.OpenBinary()).IndexOf("<SignedDoc")));
            Assert.Equal("70000001", item["SenderOrganisationCode"]);
            Assert.Equal("Jaan Tamm", item["SenderPersonName"]);
            Assert.Equal("Sender Org", item["RecipientOrganisationName"]);
            Assert.Equal(991, item["DvkId"]);
            Assert.Equal((int)DvkSendingStatus.Received, item["SendingStatus"]);
            Assert.Equal("Received", item["SendingStatusText"]);
            Assert.Equal("Finished", item["RecipientStatusText"]);
            Assert.Equal(new DateTime(2026, 1, 2, 10, 5, 0), item["ReceivedDate"]);
            Assert.Equal("Incoming letter", item["Title"]);
            Assert.Contains("transport", (string)item["DvkTransportXml"]);
            Assert.Contains("metainfo", (string)item["DvkMetainfoXml"]);
            Assert.Contains("metaxml", (string)item["DvkMetaXml"]);
            // The receive job writes the new inbox item's id back into the row's local_item_id.
            Assert.Equal(item.ID, UkDatabase.Rows("SELECT local_item_id FROM dbo.dhl_message").Single()["local_item_id"]);
        }

        [Fact]
        public void UnreadableIncomingMessagesAreLoggedAndSendingGoesOn()
        {
            // The start time is taken before anything runs, so EventLogText returns only log files
            // written during this test.
            DateTime start = DateTime.Now;
            UkDatabase.Clear();
            SPSite site = TestSite.Create("DVKSP2007Jobs");
            // An incoming message without a container is placed next to an ordinary outbox item.
            AddIncoming(IncomingData(false), "Broken");
            int outboxItem = OutboxItem(site).ID;

            Run<SendReceiveJob>(site);

            SPWeb web = new SPSite(site.Url).RootWeb;
            // The broken message never reaches the inbox, yet the outbox item is still processed.
            // A receive failure therefore does not stop sending in the same run.
            Assert.Equal(0, web.GetList("/DvkInbox/Forms/AllItems.aspx").Items.Count);
            Assert.Equal(false, web.GetList("/DvkOutbox/Forms/AllItems.aspx").GetItemById(outboxItem)["ToBeProcessed"]);
            Assert.Contains(EventLogText(start), e => e.Contains("ReceiveDocumentFailed : " + site.Url + ": Failed to get incoming messages"));
        }

        [Fact]
        public void OrganisationJobAddsThenUpdatesOrganisations()
        {
            UkDatabase.Clear();
            SPSite site = TestSite.Create("DVKSP2007Jobs");
            // Inserts three organisations. The assertions below read the third and fourth values
            // back as DvkCapable and DvkDirectCapable, and Org C has both at 0.
            UkDatabase.Execute("INSERT INTO dbo.dhl_organization VALUES ('70000002', 'Org B', 1, 0, NULL), ('70000001', 'Org A', 1, 1, 'Producer'), ('70000003', 'Org C', 0, 0, NULL)");

            Run<SynchronizeOrganisationsJob>(site);
            // The producer name changes between runs, so the second run has to update an existing
            // item.
            UkDatabase.Execute("UPDATE dbo.dhl_organization SET dhl_direct_producer_name = 'Other' WHERE org_code = '70000001'");
            Run<SynchronizeOrganisationsJob>(site);

            SPWeb web = new SPSite(site.Url).RootWeb;
            List<SPListItem> items = web.GetList("/Lists/DvkOrganisations/AllItems.aspx").Items.Cast<SPListItem>().ToList();
            // There are still three items after two runs, so existing organisations were updated,
            // not added again.
            Assert.Equal(3, items.Count);
            SPListItem a = items.Single(i => (string)i["OrganisationCode"] == "70000001");
            Assert.Equal("Org A", a["OrganisationName"]);
            Assert.Equal(true, a["DvkCapable"]);
            Assert.Equal(true, a["DvkDirectCapable"]);
            Assert.Equal("Other", a["DvkDirectCapableProducerName"]);
            // An item added by hand, with no capability flags set.
            SPListItem unknown = web.GetList("/Lists/DvkOrganisations/AllItems.aspx").Items.Add();
            unknown["OrganisationCode"] = "70000004";
            unknown["OrganisationName"] = "Org D";
            unknown.Update();
            // Both cache entries are removed so that the repository reads the list as it now
            // stands.
            System.Web.HttpRuntime.Cache.Remove(Constants.Caching.DvkCapableOrganisationList);
            System.Web.HttpRuntime.Cache.Remove(Constants.Caching.DvkOrganisationListitems);
            // Only the rows with the capable flag at 1 come back. Org C and the hand-made item are
            // left out.
            Assert.Equal(new[] { "Org A", "Org B" }, new OrganisationRepository(web).GetDvkCapableOrganisations().Select(o => o.Name));
        }

        [Fact]
        public void JobsWithoutConnectionStringLogTheErrorAndEnd()
        {
            DateTime start = DateTime.Now;
            SPSite site = TestSite.Create("DVKSP2007Jobs");
            // Deletes the connection string setting, so the job finds no connection string.
            SPListItem setting = site.RootWeb.GetList("/Lists/DvkSettings/AllItems.aspx").Items.Cast<SPListItem>()
                .Single(i => (string)i["DvkSettingId"] == "DvkUKDatabaseConnectionString");
            setting.Delete();

            Run<SendReceiveJob>(site);

            // Run returned without throwing, so the job logged the missing setting with the site
            // URL and ended.
            Assert.Contains(EventLogText(start), e => e.Contains("ConnectionStringIsNotConfigured : " + site.Url + ": ConnectionString is null."));
        }

        /// <summary>The event log entries written since the given time.</summary>
        public static List<string> EventLogText(DateTime since)
        {
            // MONO_EVENTLOG_TYPE holds "local:" followed by the log root. The prefix is cut off
            // and the Application subfolder is read, e.g. "local:/tmp/log" gives
            // /tmp/log/Application.
            string folder = Path.Combine(Environment.GetEnvironmentVariable("MONO_EVENTLOG_TYPE").Substring("local:".Length), "Application");
            // Returns the whole text of every .log file last written at or after since, so one
            // string may hold several entries.
            return Directory.GetFiles(folder, "*.log").Where(f => File.GetLastWriteTime(f) >= since).Select(File.ReadAllText).ToList();
        }
    }
}
