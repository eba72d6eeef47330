using System.Web.Caching;
using ConfigService.Cache;

namespace VELMEDOR.TestService.Global.Managers
{
    /// <summary>
    /// Katmanlarda cache ile ilgili işlemlerin yapılması için yardımcı metotlar.
    /// </summary>
    public sealed class CacheManager : DI.Global.Managers.ICacheManager
    {
        private static readonly CacheManager _instance = new CacheManager();

        public static CacheManager Instance
        {
            get
            {
                return _instance;
            }
        }

        private CacheManager()
        {
        }

        #region ICacheManager Members
        /// <summary>
        /// Items are kept through DistributedCache on this node only, without expiry.
        /// </summary>
        public object Get(string cacheKey)
        {
            return DistributedCache.GetCacheItem(cacheKey);
        }
        public T Get<T>(string cacheKey)
        {
            // A missing key gives null, so a reference type gets null and a value type T throws on
            // unboxing.
            return (T)Get(cacheKey);
        }

        public bool Set(object value, string cacheKey)
        {
            return DistributedCache.Insert(false, null, cacheKey, value, null, Cache.NoAbsoluteExpiration, Cache.NoSlidingExpiration, CacheItemPriority.Normal, null);
        }

        public bool Remove(string cacheKey)
        {
            return DistributedCache.Remove(false, null, cacheKey);
        }
        #endregion
    }
}
