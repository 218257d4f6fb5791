/*
 * Holds the configured region entries as a keyed collection, which the configuration system fills
 * and SimpleCache enumerates once when it is constructed. Entries are keyed by region name, so
 * Remove finds an entry through its name rather than by reference.
 */
using System.Configuration;

namespace Tridion.ContentManager.Caching.Configuration
{
    public class SimpleCacheRegions : ConfigurationElementCollection
    {
        public override ConfigurationElementCollectionType CollectionType
        {
            // AddRemoveClearMap lets the configuration build the list with add, remove and clear
            // child elements.
            get { return ConfigurationElementCollectionType.AddRemoveClearMap; }
        }
        protected override ConfigurationElement CreateNewElement()
        {
            return new SimpleCacheRegionSettings();
        }

        //override to facilitate retrieving elements
        protected override object GetElementKey(ConfigurationElement element)
        {
            // The region name is the key that Remove and the configuration system use to match
            // entries.
            return ((SimpleCacheRegionSettings)element).Name;
        }

        //generic collection interface methods

        public void Add(SimpleCacheRegionSettings simpleCacheRegionSettings)
        {
            BaseAdd(simpleCacheRegionSettings);
        }

        public void Remove(SimpleCacheRegionSettings simpleCacheRegionSettings)
        {
            BaseRemove(GetElementKey(simpleCacheRegionSettings));
        }

        public void RemoveAt(int index)
        {
            BaseRemoveAt(index);
        }

        public SimpleCacheRegionSettings this[int index]
        {
            get { return (SimpleCacheRegionSettings)BaseGet(index); }
        }
    }
}
