using System;
namespace Tridion.ContentManager
{
    /// <summary>
    /// Represents a cache that can be used by the CM Core Service.
    /// </summary>
    /// <remarks>
    /// In your implementation this interface you can assume that any object that is added, will only be requested for the exact
    /// same regionName + key combination.
    /// </remarks>
    public interface ICache
    {
        /// <summary>
        /// Adds a value to the cache for a specific key, divided in regions.
        /// </summary>
        /// <param name="regionName">The region to add the value to.</param>
        /// <param name="key">The key to add the value to.</param>
        /// <param name="value">The value that will be added.</param>
        void Add(String regionName, String key, Object value);

        /// <summary>
        /// Gets a the value of the key from the cache, divided in regions.
        /// </summary>
        /// <param name="regionName">The region to get the value from.</param>
        /// <param name="key">The key to get the value for.</param>
        /// <returns>The value belonging to the key, or null if the value is not found.</returns>
        Object Get(String regionName, String key);
    }
}
