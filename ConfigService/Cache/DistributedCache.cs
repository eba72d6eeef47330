/*
 * Wraps the ASP.NET runtime cache so that an add, insert or remove is applied locally and, when
 * the item is marked distributed, is also sent to cluster members. The public Add, Insert and
 * Remove methods build a DistributedCacheItemInfo holding the action code and cache options. They
 * then call the private ReceiveCacheItem with sendRemote set to their distributed flag. The public
 * two-argument ReceiveCacheItem applies an item locally with sending turned off. The private
 * ReceiveCacheItem runs the HttpRuntime.Cache call that matches the action code, then returns
 * either the result of the cluster send or true.
 */
using System;

using System.Collections.Generic;

using System.Web.Caching;

using ConfigService.ServiceConfigurationUtility;
using ConfigService.ServiceConfigurationHelper;
using ConfigService.CacheDataContract;

namespace ConfigService.Cache
{
    public static class DistributedCache
    {
        /// <summary>
        /// Action codes stored in DistributedCacheItemInfo.Action and switched on in
        /// ReceiveCacheItem; any other value matches no case, so the local cache is left unchanged.
        /// </summary>
        public const int CACHE_ADD = 0;
        public const int CACHE_INSERT = 1;
        public const int CACHE_REMOVE = 2;

        /// <summary>
        /// Reads only the local runtime cache and yields null when the key is absent.
        /// </summary>
        public static object GetCacheItem(string key)
        {
            return System.Web.HttpRuntime.Cache[key];
        }


        /// <summary>
        /// Always passes sendRemote as false, so an item handled here is applied locally and never
        /// sent on, even when its Distributed flag is set.
        /// </summary>
        public static bool ReceiveCacheItem(object objectToCache, DistributedCacheItemInfo itemInfo)
        {
            return ReceiveCacheItem(objectToCache, itemInfo, false);
        }

        private static bool ReceiveCacheItem(object objectToCache, DistributedCacheItemInfo itemInfo, bool sendRemote)
        {

            switch (itemInfo.Action)
            {
                // Cache.Add keeps any entry already stored under the key, while the Insert case
                // below replaces it.
                case CACHE_ADD:
                    try
                    {
                        System.Web.HttpRuntime.Cache.Add(itemInfo.CacheItemKey,
                            objectToCache,
                            itemInfo.CacheDependency,
                            itemInfo.CacheAbsoluteExpire,
                            itemInfo.CacheSlidingExpire,
                            itemInfo.getCachePriority(),
                            itemInfo.CacheItemRemovedCallback);
                    }
                    catch
                    {
                        throw;
                    }
                    break;
                case CACHE_INSERT:
                    System.Web.HttpRuntime.Cache.Insert(itemInfo.CacheItemKey,
                        objectToCache,
                        itemInfo.CacheDependency,
                        itemInfo.CacheAbsoluteExpire,
                        itemInfo.CacheSlidingExpire,
                        itemInfo.getCachePriority(),
                        itemInfo.CacheItemRemovedCallback);
                    break;
                case CACHE_REMOVE:
                    System.Web.HttpRuntime.Cache.Remove(itemInfo.CacheItemKey);

                    break;
            }

            // Sending needs both Distributed and sendRemote; if either is false, the method falls
            // through and returns true.
            if (itemInfo.Distributed)
            {
                if (sendRemote)
                {
                    RemoteNotifications remoteNotifications = new RemoteNotifications(ServiceConfigHelper.MasterServiceSelfHost._settingsInstance);
                    // Host name and service name are read by reflection using these field names,
                    // so the names must match fields on the settings object.
                    string id = (string)ConfigUtility.reflectGetField(ServiceConfigHelper.MasterServiceSelfHost._settingsInstance, "HOST_NAME_IDENTIFIER");
                    string configName = (string)ConfigUtility.reflectGetField(ServiceConfigHelper.MasterServiceSelfHost._settingsInstance, "CONFIG_SERVICENAME_IDENTIFIER");
                    // The returned value is the outcome of the cluster send, not of the local
                    // cache call made above.
                    return remoteNotifications.sendCacheItemToClusterMembers(id, configName, objectToCache, itemInfo, itemInfo.Action);
                }
            }

            return true;
        }

        public static bool Add(bool distributed, string receiveMethod, string key, object value, CacheDependency dependencies, DateTime absoluteExpiration, TimeSpan slidingExpiration, CacheItemPriority priority, CacheItemRemovedCallback onRemoveCallback)
        {

            DistributedCacheItemInfo itemInfo = new DistributedCacheItemInfo(CACHE_ADD, key, absoluteExpiration, slidingExpiration,
                    priority.ToString(), dependencies, onRemoveCallback, distributed, receiveMethod);

            return ReceiveCacheItem(value, itemInfo, distributed);
        }

        public static bool Insert(bool distributed, string receiveMethod, string key, object value, CacheDependency dependencies, DateTime absoluteExpiration, TimeSpan slidingExpiration, CacheItemPriority priority, CacheItemRemovedCallback onRemoveCallback)
        {

            DistributedCacheItemInfo itemInfo = new DistributedCacheItemInfo(CACHE_INSERT, key, absoluteExpiration, slidingExpiration, priority.ToString(), dependencies, onRemoveCallback, distributed, receiveMethod);
            return ReceiveCacheItem(value, itemInfo, distributed);
        }

        public static bool Remove(bool distributed, string receiveMethod, string key)
        {
            // Removal uses only the key, so the expiration is filled with the current time, the
            // sliding span with zero, and priority, dependency and callback with null.
            DistributedCacheItemInfo itemInfo = new DistributedCacheItemInfo(CACHE_REMOVE, key, DateTime.Now, new TimeSpan(), 
                      null, null, null, distributed, receiveMethod);

            return ReceiveCacheItem(null, itemInfo, distributed);
        }
    }
}
