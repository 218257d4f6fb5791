// Stand-in for the publishing host's templating API: the logger of the building blocks, writing
// to System.Diagnostics.Trace.
using System;
using System.Diagnostics;

namespace Tridion.ContentManager.Templating
{
    /// <summary>
    /// Writes each message to Trace, with its level and the name of the logging type as category.
    /// </summary>
    public class TemplatingLogger
    {
        private readonly string _name;

        private TemplatingLogger(string name)
        {
            _name = name;
        }

        public static TemplatingLogger GetLogger(Type type)
        {
            return new TemplatingLogger(type.Name);
        }

        public void Debug(string message)
        {
            Write("Debug", message);
        }

        public void Info(string message)
        {
            Write("Info", message);
        }

        public void Warning(string message)
        {
            Write("Warning", message);
        }

        public void Error(string message)
        {
            Write("Error", message);
        }

        private void Write(string level, string message)
        {
            Trace.WriteLine(message, String.Format("{0} {1}", level, _name));
        }
    }
}
