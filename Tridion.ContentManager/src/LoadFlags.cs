using System;

namespace Tridion.ContentManager
{
    /// <summary>
    /// Represents flags that can change the loading behavior of properties.
    /// </summary>
    [Flags]
    public enum LoadFlags
    {
        /// <summary>
        /// Flags can be combined, so each value must be a distinct power of two.
        /// </summary>
        None = 0,
        WebDavUrls = 1,
        KeywordXlinks = 2,
        Expanded = 4
    }

    /// <summary>
    /// Specifies which base columns to include when retrieving a list with the <see cref="Session.GetList(System.Type,Tridion.ContentManager.Filter)"/>.
    /// </summary>
    public enum ListBaseColumns
    {
        /// <summary>
        /// Filter.GetListColumnFilter treats any value it does not handle explicitly the same as
        /// Default.
        /// </summary>
        Id = 0,
        IdAndTitle = 1,
        Default = 2,
        Extended = 3
    }
}
