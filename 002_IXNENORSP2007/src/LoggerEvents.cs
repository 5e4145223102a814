/*
 * Error events whose numeric values Logger.LogError uses as event log event ids.
 */
namespace IXNENOR.SP2007 {
    public enum LoggerEvents
    {
        UnhandledExceptionEncountered = 0,
        SendDocumentFailed = 1, 
        ReceiveDocumentFailed = 2,
        UpdateDocumentStatusFailed = 3,
        SynchronizingOrganizationsFailed = 4,
        ArchivingMessageFailed = 5,
        ConnectionStringIsNotConfigured = 6,
        CouldNotAddOrganisationToSPList = 7,
        FailedToCopyResourcesToWebApp = 8,
        InvalidFeatureParent = 9,
        /// <summary>
        /// Logged by every IxnenorException constructor, so it appears with event id 10.
        /// </summary>
        IxnenorExceptionOccured = 10,
        FailedToCreateTimerJobs = 11
    }
}
