// ReSharper disable CheckNamespace


namespace Tridion.ContentManager.ContentManagement
// ReSharper restore CheckNamespace
{
    /// <summary>
    /// List describing types of components.
    /// </summary>
    public enum ComponentType
    {
        /// <summary>
        /// Normal is 0, so a ComponentType that is never set reads as Normal.
        /// </summary>
        Normal = 0,
        Multimedia = 1
    }
}
