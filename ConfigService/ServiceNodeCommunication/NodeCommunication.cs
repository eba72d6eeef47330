using System.ServiceModel;

using ConfigService.Cache;
using ConfigService.CacheDataContract;
using ConfigService.ServiceConfigurationHelper;
using ConfigService.ServiceConfigurationUtility;

namespace ConfigService.ServiceNodeCommunication
{
    /// <summary>
    /// What one node of a cluster calls on another to hand on a cache item.
    /// </summary>
    [ServiceContract(Namespace = "ConfigService.ServiceNodeCommunication")]
    public interface INodeCommunication
    {
        /// <summary>
        /// The value travels as DataContractSerializer text with its type's assembly-qualified name.
        /// </summary>
        [OperationContract]
        bool ReceiveCacheItem(string hostNameIdentifier, string configServiceName, string value, string valueType, DistributedCacheItemInfo itemInfo, int action);
    }

    public class NodeCommunication : INodeCommunication
    {
        /// <summary>
        /// Applies the item to this node's cache only, when it is for this node's config service
        /// and was not sent by this node; true when it was applied.
        /// </summary>
        public bool ReceiveCacheItem(string hostNameIdentifier, string configServiceName, string value, string valueType, DistributedCacheItemInfo itemInfo, int action)
        {
            object settingsInstance = ServiceConfigHelper.MasterServiceSelfHost._settingsInstance;

            if (configServiceName != (string)ConfigUtility.reflectGetField(settingsInstance, "CONFIG_SERVICENAME_IDENTIFIER") ||
                hostNameIdentifier == (string)ConfigUtility.reflectGetField(settingsInstance, "HOST_NAME_IDENTIFIER"))
                return false;

            itemInfo.Action = action;
            return DistributedCache.ReceiveCacheItem(RemoteNotifications.Deserialize(value, valueType), itemInfo);
        }
    }
}
