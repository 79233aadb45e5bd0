using System;
using CalmeMex.Model.Common.Generation;

namespace CalmeMex.Model.Common.V2Api
{
    /// <summary>
    /// Used to control the parameters controlling the putting and getting of cached entries.
    /// </summary>
    public class RedisCacheParameter
    {
        // <summary>
        /// Option to use the cache implementation.
        /// </summary>
        public bool UseRedis { get; set; }

        // <summary>
        /// The key of the cache.
        /// </summary>
        public string Key { get; set; }

        // <summary>
        /// The subkey of the cache to cache lists within a family of caches.
        /// It will always default to 'Default'.
        /// </summary>
        public string SubKey { get; set; } = "Default";

        // <summary>
        /// The time to live
        /// </summary>
        public TimeSpan TimeToLive { get; set; } = new TimeSpan(days: 0, hours: 0, minutes: 30, seconds: 0, milliseconds: 0);

    }

    /// <summary>
    /// Container class to hold item which is being cached with an expiry time.
    /// </summary>
    /// <typeparam name="TReturn"></typeparam>
    [IgnoreGeneration]
    public class RedisCacheEntry<TReturn>
    {
        public DateTime ExpiryTime { get; set; }
        public TReturn Payload { get; set; }
    }
}
