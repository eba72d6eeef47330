/*
 * Carries one cache operation as a serializable data contract: an integer action code, the item
 * key, absolute and sliding expiry, a priority name, a distributed flag and a method name. The
 * seven DataMember properties are serialized under their given names in the order set by their
 * Order values. The dependency and removal-callback properties have no DataMember attribute, so
 * DataContractSerializer leaves them out. getCachePriority turns the stored priority string into a
 * System.Web.Caching CacheItemPriority.
 */
using System;
using System.Runtime.Serialization;
using System.Web.Caching;

namespace ConfigService.CacheDataContract
{
    /// <summary>
    /// Defined distributed cache item info
    /// </summary>
    [Serializable]
    [DataContract(Namespace = "ConfigService.Cache")]
    public class DistributedCacheItemInfo
    {
        /// <summary>
        /// Leaves every field at its type default: action 0, null key, priority and method,
        /// DateTime.MinValue absolute expiry, TimeSpan.Zero sliding expiry and Distributed false.
        /// </summary>
        public DistributedCacheItemInfo() { }

        public DistributedCacheItemInfo(int action, string CacheItemKey, DateTime CacheAbsoluteExpire, TimeSpan CacheSlidingExpire, string CachePriority, CacheDependency cacheDependency, CacheItemRemovedCallback cacheItemRemovedCallback, bool distributed, string cacheMethod)
        {
            _action = action;
            _cacheItemKey = CacheItemKey;
            _absoluteExpire = CacheAbsoluteExpire;
            _slidingExpire = CacheSlidingExpire;
            _cachePriority = CachePriority;
            _distributed = distributed;
            _cacheDependency = cacheDependency;
            _itemRemovedCallBack = cacheItemRemovedCallback;
            _cacheMethod = cacheMethod;
        }

        /// <summary>
        /// Sets only the action, key, method and distributed flag. Expiry, priority, dependency and
        /// callback keep their defaults, so getCachePriority returns Normal for an item built this
        /// way.
        /// </summary>
        public DistributedCacheItemInfo(int action, string CacheItemKey, string cacheMethod, bool distributed)
        {
            _action = action;
            _cacheItemKey = CacheItemKey;
            _cacheMethod = cacheMethod;
            _distributed = distributed;
        }


        #region private fields
        private int _action;
        private string _cacheItemKey;
        private DateTime _absoluteExpire;
        private TimeSpan _slidingExpire;
        /// <summary>
        /// Held as a name rather than an enum value; getCachePriority maps it when the priority is
        /// needed.
        /// </summary>
        private string _cachePriority;
        private CacheDependency _cacheDependency;
        private CacheItemRemovedCallback _itemRemovedCallBack;
        private bool _distributed;
        private string _cacheMethod;

        #endregion

        #region public properties

        /// <summary>
        /// IsRequired is false on every member, so a payload may omit any of them and the missing
        /// ones keep their type defaults.
        /// </summary>
        [DataMember(IsRequired = false, Name = "Action", Order = 1)]
        public int Action
        {
            get { return _action; }
            set { _action = value; }
        }

        [DataMember(IsRequired = false, Name = "CacheItemKey", Order = 2)]
        public string CacheItemKey
        {
            get { return _cacheItemKey; }
            set { _cacheItemKey = value; }
        }

        [DataMember(IsRequired = false, Name = "CacheAbsoluteExpire", Order = 3)]
        public DateTime CacheAbsoluteExpire
        {
            get { return _absoluteExpire; }
            set { _absoluteExpire = value; }
        }

        [DataMember(IsRequired = false, Name = "CacheSlidingExpire", Order = 4)]
        public TimeSpan CacheSlidingExpire
        {
            get { return _slidingExpire; }
            set { _slidingExpire = value; }
        }

        [DataMember(IsRequired = false, Name = "CachePriority", Order = 5)]
        public string CachePriority
        {
            get { return _cachePriority; }
            set { _cachePriority = value; }
        }

        [DataMember(IsRequired = false, Name = "Distributed", Order = 6)]
        public bool Distributed
        {
            get { return _distributed; }
            set { _distributed = value; }
        }


        [DataMember(IsRequired = false, Name = "CacheMethod", Order = 7)]
        public string CacheMethod
        {
            get { return _cacheMethod; }
            set { _cacheMethod = value; }
        }

        /// <summary>
        /// Not a data member, so after data contract deserialization this is null even if the
        /// sender set it.
        /// </summary>
        public CacheItemRemovedCallback CacheItemRemovedCallback
        {
            get { return _itemRemovedCallBack; }
            set { _itemRemovedCallBack = value; }
        }

        public CacheDependency CacheDependency
        {
            get { return _cacheDependency; }
            set { _cacheDependency = value; }
        }
        #endregion


        /// <summary>
        /// Matching is exact and case-sensitive: "AboveNormal" gives AboveNormal, but "high", null
        /// or any unlisted name falls to the default branch and gives Normal. "Default" also maps
        /// to Normal.
        /// </summary>
        public CacheItemPriority getCachePriority()
        {
            switch (_cachePriority)
            {
                case "High":
                    return CacheItemPriority.High;
                case "Default":
                    return CacheItemPriority.Normal;
                case "Low":
                    return CacheItemPriority.Low;
                case "Normal":
                    return CacheItemPriority.Normal;
                case "AboveNormal":
                    return CacheItemPriority.AboveNormal;
                case "BelowNormal":
                    return CacheItemPriority.BelowNormal;
                case "NotRemovable":
                    return CacheItemPriority.NotRemovable;
                default:
                    return CacheItemPriority.Normal;
            }
        }
    }
}
