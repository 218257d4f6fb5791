using System;

namespace Tridion.ContentManager
{
    /// <summary>
    ///  For use with XmlSectionFilter.
    /// </summary>
    [Flags]
    public enum XmlSections
    {
        /// <summary>
        /// All is 0, so in this flags enum HasFlag(All) is always true and OR-ing All into a mask
        /// does nothing. Test for it with equality, for example mask == All.
        /// </summary>
        All = 0,
        Context = 1,
        Info = 2,
        Data = 4,
        Permissions = 8
    }
}
