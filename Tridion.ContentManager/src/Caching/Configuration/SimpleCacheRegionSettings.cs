/*
 * Describes one named cache region in configuration. The name is required and serves as the
 * collection key. SimpleCache builds a region with this object limit for each entry.
 */
using System.Configuration;

namespace Tridion.ContentManager.Caching.Configuration
{
    public class SimpleCacheRegionSettings : ConfigurationElement
    {
        private const string _name = "name";
        private const string _maxObjects = "maxObjects";

        [ConfigurationProperty(_name, IsRequired = true, IsKey = true)]
        public string Name
        {
            get { return (string)this[_name]; }
            set { this[_name] = value; }
        }

        /// <summary>
        /// -1 is the lowest accepted value. A region reads -1 as no limit and 0 as storing nothing.
        /// </summary>
        [ConfigurationProperty(_maxObjects, IsRequired = true)]
        [IntegerValidator(MinValue = -1)]
        public int MaxObjects
        {
            get { return (int)this[_maxObjects]; }
            set { this[_maxObjects] = value; }
        }
    }
}
