namespace VELMEDOR.TestService.Global.Managers
{
    /// <summary>
    /// Katmanlarda cache ile ilgili işlemlerin yapılması için yardımcı metotlar.
    /// </summary>
    public sealed class CacheManager : VELMEDOR.Global.Managers.ICacheManager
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
        /// Stores nothing: Get always returns null, and Set and Remove always report success.
        /// </summary>
        public object Get(string cacheKey)
        {
            return null;
        }
        public T Get<T>(string cacheKey)
        {
            // Get returns null here, so a reference type gets null and a value type T throws on
            // unboxing.
            return (T)Get(cacheKey);
        }

        public bool Set(object value, string cacheKey)
        {
            return true;
        }

        public bool Remove(string cacheKey)
        {
            return true;
        }
        #endregion
    }
}
