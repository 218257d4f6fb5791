/*
 * Numbers the item kinds a TCM URI's type part names. TcmUri casts the parsed number straight to
 * this enum, so an unlisted number keeps its value with no name, and Component is assumed when the
 * part is absent.
 */
namespace Tridion.ContentManager
{
    /// <summary>
    /// The type part of a TCM URI.
    /// </summary>
    public enum ItemType
    {
        None = 0,
        Publication = 1,
        Folder = 2,
        StructureGroup = 4,
        Schema = 8,
        Component = 16,
        ComponentTemplate = 32,
        TargetGroup = 64,
        Page = 128,
        PageTemplate = 256,
        Category = 512,
        Keyword = 1024,
        TemplateBuildingBlock = 2048,
        VirtualFolder = 4096,
        PublicationTarget = 65537,
        TargetType = 65538,
        MultimediaType = 65544,
        User = 65552,
        Group = 65568,
        PublicationXAction = 66560,
        ApprovalStatus = 131074
    }
}
