using System;
using System.Collections.Generic;
using System.Diagnostics;
using DVK.SP2007.UniversalClient.DataAccess;
using Microsoft.SharePoint;
using Microsoft.SharePoint.Administration;


namespace DVK.SP2007
{
    /// <summary>
    /// Job for synchronizing organisations in drv database and organisation list.
    /// </summary>
    public class SynchronizeOrganisationsJob : SPJobDefinition
    {
        private Logger _logger;


        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="SynchronizeOrganisationsJob"/> class.
        /// </summary>
        /// <remarks>
        /// This method should not be called within user code.It is called only during SPJobDefinition deserialization.
        /// </remarks>
        public SynchronizeOrganisationsJob()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SynchronizeOrganisationsJob"/> class.
        /// </summary>
        /// <remarks>
        ///  Constructor used to create a job instance for service application.
        /// </remarks>
        public SynchronizeOrganisationsJob(string jobName, SPWebApplication webApplication)
            : base(jobName, webApplication, null, SPJobLockType.Job)
        {
        }


        /// <summary>
        /// Initializes a new instance of the <see cref="SynchronizeOrganisationsJob"/> class.
        /// </summary>
        /// <remarks>
        /// Constructor used to create a job instance.
        /// </remarks>
        public SynchronizeOrganisationsJob(string jobName, SPService service, SPServer server, SPJobLockType lockType) : base(jobName, service, server, lockType)
        {
        }

        #endregion Constructors

        #region SPJobDefinition

        /// <summary>
        /// When overridden in a derived class, defines what happens when the job definition target executes.
        /// </summary>
        /// <param name="targetInstanceId">The unique identifier of the job target.</param>
        public override void Execute(Guid targetInstanceId)
        {
            _logger = JobHelper.GetLoggerForSPJob("DVK.SP2007.SynchronizeOrganisationsJob", Properties);

            _logger.LogInformative("{0}: Logger is logging on {1} level.", "DVK.SP2007.SynchronizeOrganisationsJob", _logger.Switch.Level.ToString());

            Stopwatch stopwatch = new Stopwatch();

            stopwatch.Start();
            base.Execute(targetInstanceId);
            try
            {
                var url = Properties["SiteUrl"] as string;

                using (SPSite spsite = new SPSite(url))
                {
                    using (SPWeb web = spsite.RootWeb)
                    {
                        var repository = new DvkSettingsRepository(web);

                        var connectionstring = repository.QuerySetting("DvkUKDatabaseConnectionString");

                        if (connectionstring == null)
                        {
                            _logger.LogError(LoggerEvents.ConnectionStringIsNotConfigured,"{0}: ConnectionString is null.",web.Url);

                            return;
                        }

                        SynchronizeOrganisations(web, connectionstring);
                    }
                }
            }
            catch (Exception ex)
            {
                _logger.LogError(LoggerEvents.SynchronizingOrganizationsFailed, ex, "DVK Organizations synchronization was interrupted.");
            }
            finally
            {
                stopwatch.Stop();

                _logger.LogInformative("Job last runtime: {0} ms.", stopwatch.ElapsedMilliseconds);
            }
        }
        #endregion SPJobDefinition

        /// <summary>
        /// Synchronises against DVK database and current SharePoint wcf organisations.
        /// </summary>
        /// <param name="web">The web.</param>
        /// <param name="connectionString">The connection string.</param>
        private void SynchronizeOrganisations(SPWeb web, string connectionString)
        {
            // Unlike the other lookups this one uses GetList. A failure to load the list or
            // organisations is not caught per item and ends the whole run.
            var organisationslist = web.GetList(web.Url + "/Lists/DvkOrganisations/AllItems.aspx");
            List<dhl_organization> dvkOrganisations = null;

            using (var dao = new UniversalClientDao(connectionString))
            {
                dvkOrganisations = dao.GetAllOrganisations();
            }

            _logger.LogInformative("{0}: Found {1} organisations from dvk. ", web.Url, dvkOrganisations.Count);

            foreach (var dvkOrganisation in dvkOrganisations)
            {
                try
                {
                    var query = new SPQuery();

                    // A match needs both name and code; a changed name or code adds a new item,
                    // and the old item is never removed.
                    query.RowLimit = 1;
                    // SecurityElement.Escape keeps values containing <, >, & or quotes from
                    // breaking the CAML query.
                    query.Query = "<Where><And><Eq><FieldRef Name='OrganisationName' /><Value Type='Text'>" + System.Security.SecurityElement.Escape(dvkOrganisation.org_name) + "</Value></Eq><Eq><FieldRef Name='OrganisationCode' /><Value Type='Text'>" + System.Security.SecurityElement.Escape(dvkOrganisation.org_code) + "</Value></Eq></And></Where>";

                    var organisationsmatched = organisationslist.GetItems(query);

                    if (organisationsmatched.Count > 0)
                    {
                        // Only the first match is updated; any duplicates stay as they were.
                        AddOrUpdateOrganisation(organisationsmatched[0], dvkOrganisation);
                    }
                    else
                    {
                        var organisationListItem = organisationslist.Items.Add();
                        AddOrUpdateOrganisation(organisationListItem, dvkOrganisation);

                        _logger.LogInformative("{0}: Added new organisation '{1}' to SP organisations list.", web.Url, dvkOrganisation.org_name);
                    }
                }
                catch (Exception ex)
                {
                    _logger.LogError(LoggerEvents.CouldNotAddOrganisationToSPList, ex, "{0}: Adding organisation to Sharepoint list failed (Name: {1}, Code: {2}).", web.Url, dvkOrganisation.org_name, dvkOrganisation.org_code);
                }
            }
        }

        /// <summary>
        /// Adds the or update organisation.
        /// </summary>
        /// <param name="listItem">The list item.</param>
        /// <param name="organisation">The dvk organisation.</param>
        public void AddOrUpdateOrganisation(SPListItem listItem, dhl_organization organisation)
        {
            // Every field is overwritten on each run, so changes made in the list are replaced by
            // the DVK values.
            listItem["OrganisationName"] = organisation.org_name;
            listItem["OrganisationCode"] = organisation.org_code;
            listItem["DvkCapable"] = organisation.dhl_capable;
            listItem["DvkDirectCapable"] = organisation.dhl_direct_capable;
            listItem["DvkDirectCapableProducerName"] = organisation.dhl_direct_producer_name;
            listItem.Update();
        }
    }
}
