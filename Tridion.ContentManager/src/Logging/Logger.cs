/*
 * Turns every entry into one line of severity, component, category and message on Trace, so it
 * reaches whichever listeners are registered, such as Program's console listener; exceptions are
 * logged by their ToString text.
 */
using System;
using System.Diagnostics;
using Tridion.ContentManager;

namespace Tridion.Logging
{
    /// <summary>
    /// Writes log entries to <see cref="Trace"/>.
    /// </summary>
    public static class Logger
    {
        public static void Write(TridionException exception, string component)
        {
            // A TridionException given alone is always logged as General category at Error
            // severity.
            Write(exception.ToString(), component, LogCategory.General, TraceEventType.Error);
        }

        public static void Write(Exception exception, string component, LogCategory category, TraceEventType severity)
        {
            Write(exception.ToString(), component, category, severity);
        }

        public static void Write(string message, string component, LogCategory category, TraceEventType severity)
        {
            Trace.WriteLine(String.Format("{0} {1} [{2}] {3}", severity, component, category, message));
        }
    }
}
