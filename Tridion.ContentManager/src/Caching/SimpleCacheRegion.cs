/*
 * Stores one region's keyed objects under a per-region limit and, once full, replaces the oldest
 * entry, while counting hits and misses. Each new insert also asks the owning SimpleCache to raise
 * its global count, so a region can refuse an object when the global limit is reached even though
 * it has room. Reads and changes of the map and queue happen under one lock per region.
 */
using System;
using System.Collections.Generic;

namespace Tridion.ContentManager.Caching
{
    public class SimpleCacheRegion
    {
        #region Private members

        private int _objectCount;
        private int _hits;
        private int _misses;
        private int _maxObjects;
        private object _lockObject = new object();
        private IDictionary<string, object> _objectMap;         // Key -> Object
        /// <summary>
        /// Keys in insertion order; the head is the entry dropped when the region is full.
        /// Replacing an existing key's value leaves its place unchanged.
        /// </summary>
        private Queue<string> _keys;                // List with keys inserted order
        /// <summary>
        /// The owner is held weakly. Once it is gone, new inserts are skipped and Flush no longer
        /// lowers a global count.
        /// </summary>
        private WeakReference _ownerWeakRef;

        #endregion

        #region Constructors

        public SimpleCacheRegion(int maxObjects, SimpleCache owner)
        {
            CommonUtilities.AssertArgumentNotNull(owner, "owner");
            _maxObjects = maxObjects;

            // Only a positive limit presizes the map and queue; -1 and 0 use default capacity.
            if (maxObjects > 0)
            {
                _objectMap = new Dictionary<string, object>(maxObjects);
                _keys = new Queue<string>(maxObjects);
            }
            else
            {
                _objectMap = new Dictionary<string, object>();
                _keys = new Queue<string>();
            }
            
            _ownerWeakRef = new WeakReference(owner);
        }
        #endregion

        #region Public members

        public int ObjectCount
        {
            get { return _objectCount; }
        }

        public int Hits
        {
            get { return _hits; }
        }

        public int Misses
        {
            get { return _misses; }
        }

        public int MaxObjects
        {
            get { return _maxObjects; }
            set { _maxObjects = value; }
        }

        public void Add(string key, object value)
        {
            // A limit of 0 switches the region off, so nothing is stored.
            if (_maxObjects == 0)
            {
                return;
            }

            lock (_lockObject)
            {
                if (_objectMap.ContainsKey(key)) // replace object
                {
                    _objectMap[key] = value;
                }
                else if (_maxObjects == -1 || _objectCount < _maxObjects) //insert object
                {
                    // Only true inserts consult the global count; if TryIncreaseCount refuses, the
                    // object is simply not cached.
                    if (_ownerWeakRef.IsAlive)
                    {
                        SimpleCache owner = (SimpleCache)_ownerWeakRef.Target;
                        if (owner.TryIncreaseCount())
                        {
                            _objectMap.Add(key, value);
                            _keys.Enqueue(key);
                            _objectCount++;
                        }
                    }
                }
                else // region is full
                {
                    //replace object with oldest FIFO
                    string removeKey = _keys.Dequeue();
                    // Example: with limit 2 and keys a, b stored, adding c dequeues a, removes it
                    // from the map and queues c, leaving b and c.
                    _objectMap.Remove(removeKey);
                    _objectMap.Add(key, value);
                    _keys.Enqueue(key);
                    //We don't have to increase or decrease total count of object because we replaced objects with new objects 
                }
            }
        }

        public object Get(string key)
        {
            // The same lock as Add and Flush, so the map is never read while it is being changed.
            lock (_lockObject)
            {
                object value;
                if (_objectMap.TryGetValue(key, out value)) // object is in cache
                {
                    _hits++;
                    return value;
                }
                else// object could not be found
                {
                    // A stored null value counts as a hit but returns the same null as a miss.
                    _misses++;
                    return null;
                }
            }
        }

        /// <summary>
        /// This operation flushes all objects in the region.
        /// </summary>
        public void Flush()
        {
            lock (_lockObject)
            {
                _objectMap.Clear();
                _keys.Clear();
                if (_ownerWeakRef.IsAlive)
                {
                    SimpleCache owner = (SimpleCache)_ownerWeakRef.Target;
                    // The owner's total drops by the number of objects this region held before the
                    // count is reset.
                    owner.DecreaseCount(_objectCount);
                }
                _objectCount = 0;
            }
        }

        public override string ToString()
        {
            return string.Format("SimpleCacheRegion: {0} Objects, {1} Hits, {2} Misses", _objectCount, _hits, _misses);
        }

        #endregion
    }
}
