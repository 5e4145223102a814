using System.Diagnostics;

namespace DVK.SP2007
{
    /// <summary>
    /// Helper class that encapsulates functionality used in feature receivers.
    /// </summary>
    public class FeatureReceiverHelper
    {
        /// <summary>
        /// Creates event log source if it does not exist.
        /// </summary>
        public static void CreateEventLogSource(string sourceName)
        {
            // Creating a source needs administrative rights, so this belongs in feature activation
            // rather than job runtime.
            if (!EventLog.SourceExists(sourceName))
                EventLog.CreateEventSource(sourceName, "Application");
        }
    }
}
