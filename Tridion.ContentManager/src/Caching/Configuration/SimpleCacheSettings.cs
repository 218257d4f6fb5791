/*
 * Holds the top-level cache settings: a global object limit, a default limit for regions created
 * on demand, and the list of named regions. SimpleCache copies both limits and builds one region
 * per list entry.
 */
using System.Configuration;

namespace Tridion.ContentManager.Caching.Configuration
{
    public class SimpleCacheSettings : ConfigurationElement
    {
        private const string _maxObjects = "maxObjects";
        private const string _defaultMaxObjectsPerRegion = "defaultMaxObjectsPerRegion";
        private const string _regions = "regions";

        /// <summary>
        /// Defaults to -1, which TryIncreaseCount reads as no global limit.
        /// </summary>
        [ConfigurationProperty(_maxObjects, DefaultValue = -1)]
        [IntegerValidator(MinValue = -1)]
        public int MaxObjects
        {
            get { return (int)this[_maxObjects]; }
            set { this[_maxObjects] = value; }
        }

        /// <summary>
        /// Applies to regions not listed by name, which are created the first time a key is added
        /// or read.
        /// </summary>
        [ConfigurationProperty(_defaultMaxObjectsPerRegion, DefaultValue = -1)]
        [IntegerValidator(MinValue = -1)]
        public int DefaultMaxObjectsPerRegion
        {
            get { return (int)this[_defaultMaxObjectsPerRegion]; }
            set { this[_defaultMaxObjectsPerRegion] = value; }
        }

        [ConfigurationProperty(_regions)]
        public SimpleCacheRegions Regions
        {
            get { return (SimpleCacheRegions)this[_regions]; }
        }
    }
}
