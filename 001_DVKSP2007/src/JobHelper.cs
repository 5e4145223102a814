/*
 * Builds a named Logger for a SharePoint job at level Error, unless the job's "LogSourceLevel"
 * property is a string exactly matching a SourceLevels name. Matching is case-sensitive, so
 * "Verbose" works but "verbose" or "Error, Warning" leave Error.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.Linq;

namespace DVK.SP2007
{
    public static class JobHelper
    {
        public static Logger GetLoggerForSPJob(string name, Hashtable jobProperties)
        {
            SourceLevels sourceLevel = SourceLevels.Error;

            string sourceLevelString = jobProperties["LogSourceLevel"] as string;
            if (!String.IsNullOrEmpty(sourceLevelString) && Enum.GetNames(typeof(SourceLevels)).Contains(sourceLevelString))
            {
                sourceLevel = (SourceLevels)Enum.Parse(typeof(SourceLevels), sourceLevelString);
            }
            return new Logger(name, sourceLevel);
        }
    }
}
