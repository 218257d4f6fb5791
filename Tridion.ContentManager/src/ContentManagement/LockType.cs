// ReSharper disable CheckNamespace

using System;

namespace Tridion.ContentManager.ContentManagement
// ReSharper restore CheckNamespace
{
    /// <summary>
    /// List describing ways that you can lock an item.
    /// </summary>
    [Flags]
    public enum LockType
    {
        /// <summary>
        /// These are bit flags, so an item can hold several locks at once. For example CheckedOut |
        /// InWorkflow is 9. None (0) means no bits are set.
        /// </summary>
        None = 0,
        CheckedOut = 1,
        Permanent = 2,
        NewItem = 4,
        InWorkflow = 8
    }
}
