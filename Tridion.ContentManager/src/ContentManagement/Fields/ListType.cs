// ReSharper disable CheckNamespace
// ReSharper disable InconsistentNaming

namespace Tridion.ContentManager.ContentManagement.Fields
// ReSharper restore InconsistentNaming
// ReSharper restore CheckNamespace
{
    /// <summary>
    /// Values are plain numbers, not flags, so one field has exactly one style. None (0) is the
    /// default when no style is set.
    /// </summary>
    public enum ListType
    {
        None = 0,
        Select = 1,
        Edit = 2,
        Radio = 3,
        Checkbox = 4,
        Tree = 5,
    }
}
