using System.ServiceModel;

using ConfigService.ServiceConfigurationUtility;
using ConfigService.ServiceNodeCommunication;

namespace ConfigService.ServiceConfigurationHelper
{
    /// <summary>
    /// The node of a service: holds the service's settings object and opens the node
    /// communication endpoint at its NODE_ADDRESS, where other nodes send cache items.
    /// </summary>
    public class ServiceConfigHelper
    {
        public static ServiceConfigHelper MasterServiceSelfHost;

        /// <summary>
        /// The calling service's own settings object; its HOST_NAME_IDENTIFIER,
        /// CONFIG_SERVICENAME_IDENTIFIER, NODE_ADDRESS and CLUSTER_MEMBERS fields are read.
        /// </summary>
        public object _settingsInstance;

        private ServiceHost _nodeHost;

        public ServiceConfigHelper(object settingsInstance)
        {
            _settingsInstance = settingsInstance;

            _nodeHost = new ServiceHost(typeof(NodeCommunication));
            _nodeHost.AddServiceEndpoint(typeof(INodeCommunication), new BasicHttpBinding(), (string)ConfigUtility.reflectGetField(settingsInstance, "NODE_ADDRESS"));
            _nodeHost.Open();

            MasterServiceSelfHost = this;
        }
    }
}
