/*
 * Exercises the cache a session reads items through: it counts hits and misses, stores objects up
 * to a global limit and per-region limits, and refuses limits outside their allowed range. Each
 * test builds its own cache, so the counters and object counts start at zero. Limits come from
 * constructor arguments, from a settings object filled in code, or from a settings object bound
 * from the application configuration.
 */
using System.Configuration;
using Tridion;
using Tridion.ContentManager;
using Tridion.ContentManager.Caching;
using Tridion.ContentManager.Caching.Configuration;
using Xunit;

namespace Tests
{
    public class CacheTests
    {
        /// <summary>
        /// A caller's configuration section holding cache settings (see App.config).
        /// </summary>
        public class CacheSection : ConfigurationSection
        {
            [ConfigurationProperty("cache")]
            public SimpleCacheSettings Cache
            {
                get { return (SimpleCacheSettings)this["cache"]; }
            }
        }

        [Fact]
        public void SessionReadsItemsThroughTheCache()
        {
            using (Session session = TestData.Session())
            {
                SimpleCache cache = new SimpleCache();
                // The cache is attached before the first read so that the first lookup is counted
                // as a miss and the item is stored.
                session.Cache = cache;
                Assert.Equal("Home", session.GetObject("tcm:1-420-128").Title);
                // The second read of the same URI is served from the cache, giving one miss, one
                // hit and one stored object.
                Assert.Equal("Home", session.GetObject("tcm:1-420-128").Title);
                Assert.Equal(1, cache.Misses);
                Assert.Equal(1, cache.Hits);
                Assert.Equal(1, cache.ObjectCount);

                // Flush drops the stored objects but keeps the counters, so the next read raises
                // Misses from 1 to 2 instead of restarting at 1.
                cache.Flush();
                Assert.Equal(0, cache.ObjectCount);
                Assert.Equal(1, cache.Hits);
                Assert.Equal("Home", session.GetObject("tcm:1-420-128").Title);
                Assert.Equal(2, cache.Misses);
            }
        }

        [Fact]
        public void RegionAndGlobalLimitsFromSettings()
        {
            // Global limit 3 and a default of 2 per region; "small" overrides this to 1 and "off"
            // to 0, so "off" keeps nothing.
            SimpleCacheSettings settings = new SimpleCacheSettings { MaxObjects = 3, DefaultMaxObjectsPerRegion = 2 };
            settings.Regions.Add(new SimpleCacheRegionSettings { Name = "small", MaxObjects = 1 });
            settings.Regions.Add(new SimpleCacheRegionSettings { Name = "off", MaxObjects = 0 });
            SimpleCache cache = new SimpleCache(settings);

            // Trace: "small" keeps only b, "off" keeps nothing and "other" keeps e and f, so 1 + 0
            // + 2 = 3 objects fill the global limit before "last" is reached.
            cache.Add("small", "a", "A");
            cache.Add("small", "b", "B");
            cache.Add("off", "c", "C");
            cache.Add("other", "d", "D");
            cache.Add("other", "e", "E");
            cache.Add("other", "f", "F");
            // The global limit of 3 is reached: a new region stores nothing.
            cache.Add("last", "g", "G");

            // The older entry is the one dropped when a region is full: a and d are gone, while b
            // and f remain.
            Assert.Null(cache.Get("small", "a"));
            Assert.Equal("B", cache.Get("small", "b"));
            Assert.Null(cache.Get("off", "c"));
            Assert.Null(cache.Get("other", "d"));
            Assert.Equal("F", cache.Get("other", "f"));
            Assert.Null(cache.Get("last", "g"));
            Assert.Equal(3, cache.ObjectCount);
            Assert.Equal(2, cache.Regions["other"].ObjectCount);
        }

        [Fact]
        public void SettingsFromAConfigurationSection()
        {
            // The cast assumes a "testCache" section of type CacheSection in the test's
            // configuration file; the expected 50, -1 and 5 are the values set there.
            SimpleCacheSettings settings = ((CacheSection)ConfigurationManager.GetSection("testCache")).Cache;
            SimpleCache cache = new SimpleCache(settings);

            Assert.Equal(50, cache.MaxObjects);
            Assert.Equal(-1, cache.DefaultMaxObjectsPerRegion);
            Assert.Equal(5, cache.Regions["Page"].MaxObjects);
        }

        [Fact]
        public void OutOfRangeLimitsAreRefused()
        {
            // The first argument becomes MaxObjects, as the check for 10 below shows.
            SimpleCache cache = new SimpleCache(10, 5);
            // A refused setter throws and leaves the earlier value in place, so MaxObjects is
            // still 10 afterwards.
            Assert.Throws<TridionArgumentOutOfRangeException>(() => cache.MaxObjects = 100001);
            Assert.Throws<TridionArgumentOutOfRangeException>(() => cache.DefaultMaxObjectsPerRegion = -2);
            Assert.Equal(10, cache.MaxObjects);
            // The settings class refuses the same kind of value with a configuration error rather
            // than the out-of-range exception the cache throws.
            Assert.Throws<ConfigurationErrorsException>(() => new SimpleCacheSettings { MaxObjects = -2 });
        }
    }
}
