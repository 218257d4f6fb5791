/*
 * Sends this assembly's log entries to Tridion.Logging.Logger, tagging each with the same
 * component name.
 */
using System;
using System.Diagnostics;
using Tridion.Logging;

namespace Tridion.ContentManager
{
    internal static class TcmLogger
    {
        private const string _component = "Tridion.ContentManager";

        internal static void Write(Exception e)
        {
            Write(e, TraceEventType.Error);
        }

        internal static void Write(Exception e, TraceEventType severity)
        {
            // A TridionException goes through the logger's own overload, which takes no category
            // or severity, so the severity argument is not used for it.
            if (e is TridionException)
            {
                Tridion.Logging.Logger.Write((TridionException)e, _component);
            }
            else
            {
                Logger.Write(e, _component, LogCategory.General, severity);
            }
        }

        internal static void Write(string message, LogCategory category, TraceEventType severity)
        {
            Logger.Write(message, _component, category, severity);
        }
    }
}
