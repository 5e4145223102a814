/*
 * Integration tests that build a fresh site for each case through TestSite and check what the DVK
 * features leave behind. They cover resource files copied into the default zone's
 * App_GlobalResources folder, three timer job definitions registered on activation and removed on
 * deactivation, and the archive job moving aged inbox and outbox items into a monthly archive
 * folder. They also check that the WSS and MOSS user info managers fill PersonMetadata through a
 * JSON field mapping. Results are read back through new SPSite objects opened by URL, so the
 * assertions see persisted state rather than the objects that made the changes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DVK.SP2007.UniversalClient;
using IXNENOR.SP2007.Moss;
using Microsoft.SharePoint;
using Microsoft.SharePoint.Administration;
using Xunit;

namespace DVK.SP2007.Tests
{
    public class HostJobsTests
    {
        [Fact]
        public void DvkFeatureCopiesResourcesIntoTheZonesGlobalResources()
        {
            SPSite site = TestSite.Create("DVKSP2007");

            string folder = Path.Combine(site.WebApplication.IisSettings[SPUrlZone.Default].Path.FullName, "App_GlobalResources");
            // Sorting by name keeps the check independent of the order Directory.GetFiles returns,
            // and the exact array means any extra file in the folder fails the test.
            Assert.Equal(new[] { "Dvk.resx", "DvkWeb.resx" }, Directory.GetFiles(folder).Select(Path.GetFileName).OrderBy(n => n));
        }

        [Fact]
        public void JobsFeatureRegistersThreeJobsOnceAndDeactivationDeletesThem()
        {
            SPSite site = TestSite.Create("DVKSP2007Jobs");
            // TestSite.Create already activated this feature, so this second activation is what
            // the count of three below checks: activating again must not add duplicate job
            // definitions.
            SPStandInHost.ActivateFeature(site, "DVKSP2007Jobs");

            List<SPJobDefinition> jobs = new SPSite(site.Url).WebApplication.JobDefinitions.ToList();
            Assert.Equal(3, jobs.Count);
            SPJobDefinition archive = jobs.Single(j => j is DvkMessagesArchiveJob);
            Assert.Equal("DvkMessagesArchiveJob", archive.Name);
            Assert.Equal("DVK messages archiving", archive.Title);
            Assert.Equal("daily at 02:00:00", archive.Schedule.ToString());
            // The job's property bag carries the URL of the site it was activated on and a log
            // level, both set at activation.
            Assert.Equal(site.Url, archive.Properties["SiteUrl"]);
            Assert.Equal("Information", archive.Properties["LogSourceLevel"]);
            Assert.Equal("DVK send and receive", jobs.Single(j => j is SendReceiveJob).Title);
            Assert.Equal("every 5 minutes between 0 and 59", jobs.Single(j => j is SendReceiveJob).Schedule.ToString());
            Assert.Equal("DvkSynchronizeOrganisationsJob", jobs.Single(j => j is SynchronizeOrganisationsJob).Name);

            SPStandInHost.DeactivateFeature(new SPSite(site.Url), "DVKSP2007Jobs");
            // Deactivation is done through a freshly opened SPSite, and it must remove all three
            // definitions, not only the archive job.
            Assert.Empty(new SPSite(site.Url).WebApplication.JobDefinitions);
        }

        /// <summary>
        /// Uploads a three-byte file, overwriting any file of the same name, and sets a sender code
        /// and the Sent status. It backdates Modified by daysOld so the archive job's age check has
        /// something to act on. For example, daysOld 40 stores the current time minus 40 days.
        /// </summary>
        private static SPListItem AddMessage(SPList list, string name, int daysOld)
        {
            SPFile file = list.RootFolder.Files.Add(name, new byte[] { 1, 2, 3 }, true);
            SPListItem item = file.Item;
            item["SenderOrganisationCode"] = "10000001";
            item["SendingStatus"] = (int)DvkSendingStatus.Sent;
            item["Modified"] = DateTime.Now.AddDays(-daysOld);
            item.UpdateOverwriteVersion();
            return item;
        }

        [Fact]
        public void ArchiveJobMovesOldInboxAndOutboxItemsIntoThisMonthsFolder()
        {
            SPSite site = TestSite.Create("DVKSP2007Jobs");
            SPWeb web = site.RootWeb;
            SPListItem oldIn = AddMessage(web.GetList("/DvkInbox/Forms/AllItems.aspx"), "in.ddoc", 40);
            AddMessage(web.GetList("/DvkInbox/Forms/AllItems.aspx"), "new.ddoc", 2);
            // The 40- and 31-day-old items must be archived while the 2-day-old one stays, so the
            // job's age cutoff lies between 2 and 31 days.
            SPListItem oldOut = AddMessage(web.GetList("/DvkOutbox/Forms/AllItems.aspx"), "out.ddoc", 31);

            // Execute is called directly with an empty Guid, so the job runs at once instead of
            // waiting for its daily schedule.
            site.WebApplication.JobDefinitions.Single(j => j is DvkMessagesArchiveJob).Execute(Guid.Empty);

            SPWeb after = new SPSite(site.Url).RootWeb;
            Assert.Equal(new[] { "new.ddoc" }, after.GetList("/DvkInbox/Forms/AllItems.aspx").Items.Cast<SPListItem>().Select(i => i.Name));
            Assert.Equal(0, after.GetList("/DvkOutbox/Forms/AllItems.aspx").Items.Count);
            // The archive folder name is the two-digit month followed by the four-digit year of
            // the time the job runs, not of the item's Modified date.
            string month = DateTime.Now.ToString("MMyyyy");
            // Archived files are renamed to a direction prefix plus the original item ID, keeping
            // the extension, so an inbox item with ID 1 becomes in_1.ddoc.
            SPListItem archivedIn = after.GetListItem("/DvkArchive/" + month + "/in_" + oldIn.ID + ".ddoc");
            SPListItem archivedOut = after.GetListItem("/DvkArchive/" + month + "/out_" + oldOut.ID + ".ddoc");
            Assert.Equal("10000001", archivedIn["SenderOrganisationCode"]);
            Assert.Equal((int)DvkSendingStatus.Sent, archivedOut["SendingStatus"]);
            Assert.Equal(new byte[] { 1, 2, 3 }, archivedOut.File.OpenBinary());
        }

        /// <summary>
        /// Keys are PersonMetadata property names and values are user info field names; JobTitle
        /// points at a field the user lacks, which must give null rather than an error.
        /// </summary>
        private const string Mapping = "{\"FirstName\":\"FirstName\",\"SurName\":\"LastName\",\"Email\":\"EMail\",\"DepartmentName\":\"Department\",\"JobTitle\":\"NoSuchField\"}";

        [Fact]
        public void UserInfoManagersFillPersonMetadataThroughTheFieldMapping()
        {
            SPSite site = TestSite.Create();
            // The department value contains double quotes to check that quoting survives both the
            // stored profile and the mapping.
            SPUser user = SPStandInHost.AddUser(site, "DVK\\mari", new Dictionary<string, string>
            {
                { "FirstName", "Mari" }, { "LastName", "Maasikas" }, { "EMail", "mari@example.ee" }, { "Department", "Archive \"North\"" }
            });

            // The WSS manager looks the user up by numeric ID through the site's user information
            // list page, while the MOSS manager below takes the account name.
            PersonMetadata wss = new WssUserInfoManager(site.RootWeb, "/_catalogs/users/simple.aspx", new UserInfoFieldMapping(Mapping)).GetUserInfo(user.ID);
            PersonMetadata moss = new MossUserInfoManager(new UserInfoFieldMapping(Mapping)).GetUserInfo("DVK\\mari");

            foreach (PersonMetadata person in new[] { wss, moss })
            {
                Assert.Equal("Mari", person.FirstName);
                Assert.Equal("Maasikas", person.SurName);
                Assert.Equal("mari@example.ee", person.Email);
                Assert.Null(person.JobTitle);
                Assert.Equal("Archive \"North\"", person.DepartmentName);
            }
            // The lambda covers both building the manager with an empty mapping and reading with
            // it, so a DvkException from either step passes.
            Assert.Throws<DvkException>(() => new MossUserInfoManager(new UserInfoFieldMapping("")).GetUserInfo("DVK\\mari"));
        }
    }
}
