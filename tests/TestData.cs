using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Tridion.ContentManager;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// Points the business-layer stand-in at a data folder beside the tests and opens sessions on it.
    /// </summary>
    internal static class TestData
    {
        internal static string Folder(string name)
        {
            return Path.Combine(Path.GetDirectoryName(typeof(TestData).Assembly.Location), name);
        }

        /// <summary>
        /// A session on tests/data, as the given user (or the OS user when null).
        /// </summary>
        internal static Session Session(string userName = null)
        {
            return SessionOn("data", userName);
        }

        /// <summary>
        /// The sorted URIs of the items.
        /// </summary>
        internal static string[] Ids<T>(IEnumerable<T> items) where T : IdentifiableObject
        {
            return items.Select(item => item.Id.ToString()).OrderBy(id => id).ToArray();
        }

        internal static Session SessionOn(string folder, string userName)
        {
            Environment.SetEnvironmentVariable("TCM_DATA", Folder(folder));
            return userName == null ? new Session() : new Session(userName);
        }
    }
}
