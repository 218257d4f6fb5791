// ReSharper disable CheckNamespace
// ReSharper disable InconsistentNaming
namespace Tridion.ContentManager.ContentManagement
// ReSharper restore InconsistentNaming
// ReSharper restore CheckNamespace
{
    /// <summary>
    /// List describing local, localized or shared blueprint item status.
    /// </summary>
    public enum SearchBlueprintStatus
    {
        /// <summary>
        /// Unspecified is 0, the default for an unset field. It is a separate value, not a
        /// combination of Local, Localized and Shared.
        /// </summary>
        Unspecified = 0,
        Local = 1,
        Localized = 2,
        Shared = 3
    }
}
