using System;
using System.IO;

namespace TalriRa.Common.WCMS.Base
{
    public static class Utilities
    {
        /// <summary>
        /// The part of a path after its last '\' or '/'.
        /// </summary>
        public static string GetFilename(string path)
        {
            return path.Substring(path.LastIndexOfAny(new[] { '\\', '/' }) + 1);
        }

        /// <summary>
        /// A bare file name made unique with the given URI, e.g. "movie_tcm2-40.flv" for
        /// "C:\media\movie.flv" and "tcm:2-40".
        /// </summary>
        public static string GetIconFilename(string fileName, string uri)
        {
            string name = GetFilename(fileName);
            return String.Format("{0}_{1}{2}", Path.GetFileNameWithoutExtension(name), uri.Replace(":", String.Empty), Path.GetExtension(name));
        }
    }
}
