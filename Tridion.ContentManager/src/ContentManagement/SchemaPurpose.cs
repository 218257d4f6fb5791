// ReSharper disable CheckNamespace
// ReSharper disable InconsistentNaming
namespace Tridion.ContentManager.ContentManagement
// ReSharper restore InconsistentNaming
// ReSharper restore CheckNamespace
{
    /// <summary>
    /// List describing purposes of a schema.
    /// </summary>
    public enum SchemaPurpose
    {
        /// <summary>
        /// Values are explicit, so new purposes must take unused numbers. An unset SchemaPurpose is
        /// 0, which reads as Component.
        /// </summary>
        Component = 0,
        Multimedia = 1,
        Embedded = 2,
        Metadata = 3,
        Protocol = 4,
        VirtualFolderType = 5,
        TemplateParameters = 6
    }
}
