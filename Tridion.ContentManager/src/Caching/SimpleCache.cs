using System;
using System.Collections.Generic;
using Tridion.ContentManager.Caching.Configuration;

namespace Tridion.ContentManager.Caching
{
    /// <summary>
    /// In memory Cache. Is very limited in max object count.
    /// </summary>
    /// <remarks>
    /// The cache is divided into regions; each region holds a limited number of objects and replaces the oldest object when it is full.
    /// </remarks>
    public class SimpleCache : ICache
    {
        #region Private members

        /// <summary>
        /// The upper bound is enforced only by the property setters. The constructors take their
        /// values unchecked.
        /// </summary>
        private const int MaxObjectLimit = 100000;
        private int _maxObjects;
        private int _defaultMaxObjectsPerRegion;
        private int _objectCount = 0;
        private IDictionary<string, SimpleCacheRegion> _regionMap = new Dictionary<string, SimpleCacheRegion>();
        //Handle increase and decrease by a number
        private object _countLockObject = new object();
        //Handle add and remove simple regions by a number
        private object _regionLockObject = new object();

        #endregion

        #region Constructors

        public SimpleCache()
        {
            // -1 means no global limit. Regions created on demand hold up to 1000 objects each.
            _maxObjects = -1;
            _defaultMaxObjectsPerRegion = 1000;
        }

        public SimpleCache(int maxObjects, int defaultMaxObjectsPerRegion)
        {
            _maxObjects = maxObjects;
            _defaultMaxObjectsPerRegion = defaultMaxObjectsPerRegion;
        }

        public SimpleCache(SimpleCacheSettings settings)
        {
            _maxObjects = settings.MaxObjects;
            _defaultMaxObjectsPerRegion = settings.DefaultMaxObjectsPerRegion;
            // Configured regions are created up front with their own limit. A repeated name would
            // make Dictionary.Add throw.
            foreach (SimpleCacheRegionSettings region in settings.Regions)
            {
                // The region gets this cache as owner so that inserts and flushes update the
                // global count.
                SimpleCacheRegion regionInstance = new SimpleCacheRegion(region.MaxObjects, this);
                _regionMap.Add(region.Name, regionInstance);
            }
        }

        #endregion

        #region Public members

        public int DefaultMaxObjectsPerRegion
        {
            get { return _defaultMaxObjectsPerRegion; }
            set
            {
                // Range is -1 to MaxObjectLimit. Only regions created after the change use the new
                // default.
                if (value < -1 || value > MaxObjectLimit)
                {
                    throw new Tridion.TridionArgumentOutOfRangeException("DefaultMaxObjectsPerRegion", value, -1, MaxObjectLimit);
                }
                _defaultMaxObjectsPerRegion = value;
            }
        }

        public int MaxObjects
        {
            get { return _maxObjects; }
            set
            {
                // Lowering the limit below ObjectCount removes nothing. It only blocks new inserts
                // until the count drops.
                if (value < -1 || value > MaxObjectLimit)
                {
                    throw new Tridion.TridionArgumentOutOfRangeException("MaxObjects", value, -1, MaxObjectLimit);
                }
                _maxObjects = value;
            }
        }

        public int ObjectCount
        {
            get { return _objectCount; }
        }

        public int Hits
        {
            get
            {
                int countHits = 0;
                // Sums the per-region counters as they stand at the moment of the call.
                lock (_regionLockObject)
                {
                    foreach (SimpleCacheRegion region in _regionMap.Values)
                    {
                        countHits += region.Hits;
                    }
                }
                return countHits;
            }
        }

        public int Misses
        {
            get
            {
                int countMisses = 0;
                lock (_regionLockObject)
                {
                    foreach (SimpleCacheRegion region in _regionMap.Values)
                    {
                        countMisses += region.Misses;
                    }
                }
                return countMisses;
            }
        }

        /// <summary>
        /// The live dictionary is returned, so changes made by callers affect the cache directly.
        /// </summary>
        public IDictionary<string, SimpleCacheRegion> Regions
        {
            get { return _regionMap; }
        }

        /// <summary>
        /// Each region reduces the global count by what it held, so ObjectCount returns to zero.
        /// Hit and miss counters are kept.
        /// </summary>
        public void Flush()
        {
            lock (_regionLockObject)
            {
                foreach (SimpleCacheRegion region in _regionMap.Values)
                {
                    region.Flush();
                }
            }
        }

        #endregion

        #region ICache

        public void Add(string regionName, string key, object value)
        {
            GetRegion(regionName).Add(key, value);
        }

        public object Get(string regionName, string key)
        {
            return GetRegion(regionName).Get(key);
        }

        #endregion

        #region Auxiliary methods

        /// <summary>
        /// Auxiliary method to get a SimpleCacheRegion in the configured SimpleCache; the region is created if it does not exist yet.
        /// </summary>
        /// <returns>The region instance.</returns>
        /// <param name="name">Name of region to retrieve.</param>
        private SimpleCacheRegion GetRegion(string name)
        {
            SimpleCacheRegion region;
            lock (_regionLockObject)
            {
                // An unknown name creates a region on first use. Regions are never removed, so
                // every distinct name used stays in the map.
                if (!_regionMap.TryGetValue(name, out region))
                {
                    region = new SimpleCacheRegion(_defaultMaxObjectsPerRegion, this);
                    _regionMap.Add(name, region);
                }
            }
            return region;
        }
        /// <summary>
        /// Auxiliary method to update the global object count.
        /// </summary>
        /// <returns>True if object count is already updated with one instance of a new object to cache.</returns>
        internal bool TryIncreaseCount()
        {
            bool increased = false;
            lock (_countLockObject)
            {
                // A false result makes the region skip the insert, and the value is then not
                // cached. Example: with MaxObjects 2 and two objects cached, a third insert into
                // any region fails.
                if (_maxObjects == -1 || _objectCount < _maxObjects)
                {
                    _objectCount++;
                    increased = true;
                }
            }
            return increased;
        }

        /// <summary>
        /// Auxiliary method to update the global object count.
        /// </summary>
        /// <param name="amount">Object count to decrease.</param>
        internal void DecreaseCount(int amount)
        {
            lock (_countLockObject)
            {
                // No lower bound is checked here. Flush passes only the count the region itself
                // added.
                _objectCount -= amount;
            }
        }

        public override string ToString()
        {
            return string.Format("SimpleCache: {0} Regions, {1} Objects, {2} Hits, {3} Misses", _regionMap.Count, _objectCount, Hits, Misses);
        }

        #endregion
    }
}
