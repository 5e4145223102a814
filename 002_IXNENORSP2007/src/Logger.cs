/*
 * A trace source that writes application messages to the Windows event log. Callers share one
 * instance, created on first access and named after the application. The constructor sets up the
 * listeners before anything is traced. LogError puts the event name in front of the text, adds
 * exception details, and uses the enum's numeric value as the event id. The default level is
 * Error.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace IXNENOR.SP2007
{
    public class Logger : TraceSource
    {
        public const string ApplicationLoggingSource = "IXNENOR.SP2007";

        private static Logger _logger;

        public static Logger Instance
        {
            get
            {
                if (_logger == null)
                {
                    _logger = new Logger(ApplicationLoggingSource);
                }

                return _logger;
            }
        }

        public Logger(string name)
            : this (name, SourceLevels.Error)
        {
        }

        public Logger(string name, SourceLevels loggingLevel)
            : base(name, loggingLevel)
        {
            // Scans the listeners already attached to this source by configuration.
            bool alreadyLoggingToEventLog = false;

            TraceListener defaultTraceListener = null;

            foreach (TraceListener listener in this.Listeners)
            {
                if (listener is DefaultTraceListener)
                {
                    defaultTraceListener = listener;
                }

                if (listener is EventLogTraceListener)
                {
                    alreadyLoggingToEventLog = true;
                }
            }

            if (defaultTraceListener != null)
            {
                // Drops the debugger output listener, so traces go only to the remaining
                // listeners.
                Listeners.Remove(defaultTraceListener);
            }

            // Adds the event log listener only if one is not already attached, so entries are not
            // written twice.
            if (!alreadyLoggingToEventLog)
            {
                Listeners.Add(new EventLogTraceListener(this.Name));
            }
        }

        public void LogInformative(string message, params object[] messageParamters)
        {
            // Informational entries always use event id 1. The Error level set by the default
            // constructor filters them out.
            base.TraceData(System.Diagnostics.TraceEventType.Information, 1, string.Format(message, messageParamters));
        }

        public void LogError(LoggerEvents eventId, string message, params object[] messageParamters)
        {
            LogError(eventId, null, message, messageParamters);
        }

        public void LogError(LoggerEvents eventId, Exception exc, string message, params object[] messageParamters)
        {
            // The message is a composite format string, so literal braces in it must be doubled.
            string messageText = string.Format(message, messageParamters);

            messageText = eventId.ToString() + " : " + messageText;
            if (exc != null)
            {
                messageText += "\n\n Exception details: \n" + exc.ToString();
            }

            base.TraceData(System.Diagnostics.TraceEventType.Error, GetAsInt(eventId), messageText);
        }

        private static int GetAsInt<T>(T eventId)
        {
            // Converts the enum by its name. For example, IxnenorExceptionOccured becomes the
            // string "IxnenorExceptionOccured" and then parses to 10.
            return (int)Enum.Parse(typeof(T), eventId.ToString());
        }
    }
}
