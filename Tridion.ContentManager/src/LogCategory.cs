/*
 * Declares log categories as explicit integer values running without gaps from 1 to 26, so each
 * category's number stays fixed even if members are reordered.
 */
namespace Tridion.ContentManager
{
    /// <summary>
    ///  For use with CMListenerLogEvent.
    /// </summary>
    public enum LogCategory
    {
        /// <summary>
        /// No member has the value 0, so a default-initialized LogCategory matches no named
        /// category.
        /// </summary>
        Blueprinting = 1,
        Configuration = 2,
        Data = 3,
        Database = 4,
        EventSystem = 5,
        FileAccess = 6,
        General = 7,
        Localization = 8,
        Logging = 9,
        MultipleOperations = 10,
        Profiling = 11,
        Publishing = 12,
        Rendering = 13,
        Scheduling = 14,
        Search = 15,
        Security = 16,
        Structure = 17,
        System = 18,
        Validation = 19,
        // ReSharper disable InconsistentNaming
        Versioning = 20,
        WhereUsed = 21,
        // ReSharper restore InconsistentNaming
        Workflow = 22,
        Licensing = 23,
        Custom = 24,
        Transporting = 25,
        Resolving = 26

    }
}
