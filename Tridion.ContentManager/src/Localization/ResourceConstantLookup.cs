namespace Tridion.ContentManager.Localization
{
    /// <summary>
    /// Maps a kernel message id to a resource name. There is no resource table, so the name is
    /// built from the id.
    /// </summary>
    public static class ResourceConstantLookup
    {
        public static string GetResourceName(int resourceId)
        {
            return "RESID_" + resourceId;
        }
    }
}
