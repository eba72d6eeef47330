/*
 * Defines the data contracts that describe a running service host: its editable configuration
 * keys, identifying strings, status, rights, bindings, behaviour names, client endpoints, and the
 * services it hosts or connects to, including nested ServiceConfigurationData for connected
 * services. Companion types carry client endpoint settings, binding names, a host's connection
 * points, and a named custom action with string arguments. Every member is optional on the wire
 * and every list field starts null, so a receiver can get null for any list that was never
 * assigned. The only behaviour is setEndpointBehaviorNames, which builds EndpointBehaviorNames
 * from an EndPointBehaviors object.
 */
using System;
using System.Collections.Generic;

using System.Runtime.Serialization;

using ConfigService.ServiceNodeCommunication.DataContract;
using ConfigService.RuntimeHostData;

namespace ConfigService.ServiceConfiguration.DataContract
{
    [DataContract(Namespace = "ServiceConfiguration.DataContract")]
    [Serializable]
    public class ServiceConfigurationData
    {
        /// <summary>
        /// List of Config Keys to display and edit in a tree-view
        /// </summary>
        private List<ConfigurationKeyValues> _configurationData;
        /// <summary>
        /// Each entry is one ConfigurationKeyValues. The list starts null and must be assigned
        /// before items can be added through this property.
        /// </summary>
        [DataMember(Name = "ConfigurationData", IsRequired = false, Order = 1)]
        public List<ConfigurationKeyValues> ConfigurationData
        {
            get { return this._configurationData; }
            set { this._configurationData = value; }
        }

        /// <summary>
        /// The full name of the service host implementation object
        /// </summary>
        private string _serviceHost;
        [DataMember(Name = "ServiceHost", IsRequired = false, Order = 2)]
        public string ServiceHost
        {
            get { return this._serviceHost; }
            set { this._serviceHost = value; }
        }

        /// <summary>
        /// The full name of the Config service implementation
        /// </summary>
        private string _configServiceImplementationClassName;
        /// <summary>
        /// ConnectionPoints carries the same value under the same wire name.
        /// </summary>
        [DataMember(Name = "ConfigServiceImplementationClassName", IsRequired = false, Order = 3)]
        public string ConfigServiceImplementationClassName
        {
            get { return this._configServiceImplementationClassName; }
            set { this._configServiceImplementationClassName = value; }
        }

        /// <summary>
        /// The name of the Service Contract from the service host.
        /// </summary>
        private string _serviceContract;
        [DataMember(Name = "ServiceContract", IsRequired = false, Order = 4)]
        public string ServiceContract
        {
            get { return this._serviceContract; }
            set { this._serviceContract = value; }
        }

        /// <summary>
        /// The name of the dll or host that contains the Service Host
        /// </summary>
        private string _serviceHoster;
        [DataMember(Name = "ServiceHoster", IsRequired = false, Order = 5)]
        public string ServiceHoster
        {
            get { return this._serviceHoster; }
            set { this._serviceHoster = value; }
        }

        /// <summary>
        /// The version information for the service/application
        /// </summary>
        private string _serviceVersion;
        [DataMember(Name = "ServiceVersion", IsRequired = false, Order = 6)]
        public string ServiceVersion
        {
            get { return this._serviceVersion; }
            set { this._serviceVersion = value; }
        }

        /// <summary>
        /// The platform or operating system the service is running on.
        /// </summary>
        private string _servicePlatform;
        [DataMember(Name = "ServicePlatform", IsRequired = false, Order = 7)]
        public string ServicePlatform
        {
            get { return this._servicePlatform; }
            set { this._servicePlatform = value; }
        }

        /// <summary>
        /// The user email/id or name of the person/persons responsible for Service Administration.
        /// </summary>
        private string _serviceAdministratorContact;
        [DataMember(Name = "ServiceAdministratorContact", IsRequired = false, Order = 8)]
        public string ServiceAdministratorContact
        {
            get { return this._serviceAdministratorContact; }
            set { this._serviceAdministratorContact = value; }
        }

        /// <summary>
        /// Contains the status or state the service host is in.
        /// </summary>
        private string _status;
        [DataMember(Name = "Status", IsRequired = false, Order = 9)]
        public string Status
        {
            get { return this._status; }
            set { this._status = value; }
        }

        /// <summary>
        /// returns configuration data for connected services.
        /// </summary>
        private List<ConnectedServices> _connectedServices;
        [DataMember(Name = "ConnectedServices", IsRequired = false, Order = 10)]
        public List<ConnectedServices> ConnectedServices
        {
            get { return this._connectedServices; }
            set { this._connectedServices = value; }
        }

        /// <summary>
        /// returns configuration data for hosted services.
        /// </summary>
        private List<HostedServices> _hostedServices;
        /// <summary>
        /// Hosted and connected services are separate lists of separate types, and either one may
        /// be null independently of the other.
        /// </summary>
        [DataMember(Name = "HostedServices", IsRequired = false, Order = 11)]
        public List<HostedServices> HostedServices
        {
            get { return this._hostedServices; }
            set { this._hostedServices = value; }
        }

        /// <summary>
        /// Contains the in-process host of the Service Host.
        /// </summary>
        private string _inProcessHost;
        [DataMember(Name = "InProcessHost", IsRequired = false, Order = 12)]
        public string InProcessHost
        {
            get { return this._inProcessHost; }
            set { this._inProcessHost = value; }
        }

        /// <summary>
        /// Contains the Rights
        /// </summary>
        private int _rights;
        /// <summary>
        /// Stored and passed as is; nothing in this class interprets the number.
        /// </summary>
        [DataMember(Name = "Rights", IsRequired = false, Order = 13)]
        public int Rights
        {
            get { return this._rights; }
            set { this._rights = value; }
        }

        /// <summary>
        /// This actually contains the node type, not the service type.
        /// </summary>
        private int _serviceType;
        [DataMember(Name = "ServiceType", IsRequired = false, Order = 14)]
        public int ServiceType
        {
            get { return this._serviceType; }
            set { this._serviceType = value; }
        }

        private List<BindingInformation> _bindingInformation;
        /// <summary>
        /// Each entry pairs a binding configuration name with a binding type name, both as strings.
        /// </summary>
        [DataMember(Name = "BindingInformation", IsRequired = false, Order = 15)]
        public List<BindingInformation> BindingInformation
        {
            get { return this._bindingInformation; }
            set { this._bindingInformation = value; }
        }

        private List<ServiceConfigurationData> _connectedServiceConfigurationData;
        /// <summary>
        /// Holds complete ServiceConfigurationData objects for connected services, so the contract
        /// is recursive. Each nested entry is serialized with all of its own lists, including any
        /// deeper ConnectedServiceConfigurationData.
        /// </summary>
        [DataMember(Name = "ConnectedServiceConfigurationData", IsRequired = false, Order = 16)]
        public List<ServiceConfigurationData> ConnectedServiceConfigurationData
        {
            get { return this._connectedServiceConfigurationData; }
            set { this._connectedServiceConfigurationData = value; }
        }

        /// <summary>
        /// returns configuration data for connected config services.
        /// </summary>
        private List<ConnectedConfigServices> _connectedConfigServices;
        [DataMember(Name = "ConnectedConfigServices", IsRequired = false, Order = 17)]
        public List<ConnectedConfigServices> ConnectedConfigServices
        {
            get { return this._connectedConfigServices; }
            set { this._connectedConfigServices = value; }
        }

        /// <summary>
        /// Contains the names of all the objects assigned to the Endpoint Behaviors property
        /// </summary>
        private List<string> _endpointBehaviorNames;
        /// <summary>
        /// Filled either by setEndpointBehaviorNames, which replaces the whole list, or by direct
        /// assignment through this setter.
        /// </summary>
        [DataMember(Name = "EndpointBehaviorNames", IsRequired = false, Order = 18)]
        public List<string> EndpointBehaviorNames
        {
            get { return this._endpointBehaviorNames; }
            set { this._endpointBehaviorNames = value; }
        }

        private List<string> _endpointIdentityNames;
        /// <summary>
        /// No method in this class builds this list; it is assigned only through the setter.
        /// </summary>
        [DataMember(Name = "EndpointIdentityNames", IsRequired = false, Order = 19)]
        public List<string> EndpointIdentityNames
        {
            get { return this._endpointIdentityNames; }
            set { this._endpointIdentityNames = value; }
        }


        private List<ServiceHostInfo> _serviceHostInfo;
        [DataMember(Name = "ServiceHostInfoList", IsRequired = false, Order = 20)]
        public List<ServiceHostInfo> ServiceHostInfoList
        {
            get { return this._serviceHostInfo; }
            set { this._serviceHostInfo = value; }
        }

        /// <summary>
        /// Contains the names of all the objects assigned to the Service Behaviors Property.
        /// </summary>
        private List<string> _serviceBehaviorNames;
        [DataMember(Name = "ServiceBehaviorNames", IsRequired = false, Order = 21)]
        public List<string> ServiceBehaviorNames
        {
            get { return this._serviceBehaviorNames; }
            set { this._serviceBehaviorNames = value; }
        }

        private List<ClientInformation> _clientInformation;
        /// <summary>
        /// Each entry describes one client endpoint. ClientContracts holds contract names
        /// separately, and nothing here keeps the two lists in step.
        /// </summary>
        [DataMember(Name = "ClientInformation", IsRequired = false, Order = 22)]
        public List<ClientInformation> ClientInformation
        {
            get { return this._clientInformation; }
            set { this._clientInformation = value; }
        }

        private List<string> _clientContracts;
        [DataMember(Name = "ClientContracts", IsRequired = false, Order = 23)]
        public List<string> ClientContracts
        {
            get { return this._clientContracts; }
            set { this._clientContracts = value; }
        }

        /// <summary>
        /// Sets the endpoint behavior names.
        /// </summary>
        /// <param name="endpointbehaviors">The endpoint behaviors.</param>
        public void setEndpointBehaviorNames(EndPointBehaviors endpointbehaviors)
        {
            // A new list is built on every call, so earlier contents of EndpointBehaviorNames are
            // discarded rather than appended to. A null argument yields an empty list, not null.
            List<string> endpointbehaviorlist = new List<string>();

            if (endpointbehaviors != null)
            {
                // Each behaviour instance contributes the full name of its runtime type, so a
                // subclass reports its own name rather than the element type of the list. Every
                // element must be non-null, because GetType is called on it.
                if (endpointbehaviors.EndPointBehaviorInstancesList != null)
                {
                    for (int i = 0; i < endpointbehaviors.EndPointBehaviorInstancesList.Count; i++)
                    {
                        // Example: two instances of types Ns.LogBehavior and Ns.AuthBehavior,
                        // followed by a config list of ["secureEndpoint"], give ["Ns.LogBehavior",
                        // "Ns.AuthBehavior", "secureEndpoint"]. Instance names always come before
                        // config names.
                        string Name = endpointbehaviors.EndPointBehaviorInstancesList[i].GetType().FullName;
                        endpointbehaviorlist.Add(Name);
                    }
                }

                // Config entries are copied as given, so null or duplicate strings are kept.
                // Nothing removes names that also came from the instance list.
                if (endpointbehaviors.EndPointBehaviorConfigList != null)
                {
                    for (int i = 0; i < endpointbehaviors.EndPointBehaviorConfigList.Count; i++)
                    {
                        string Name = endpointbehaviors.EndPointBehaviorConfigList[i];
                        endpointbehaviorlist.Add(Name);
                    }
                }
            }

            // The list is assigned only after both loops finish. If reading an element throws, the
            // previous list is left in place rather than a partly built one.
            _endpointBehaviorNames = endpointbehaviorlist;
        }
    }

    [DataContract(Namespace = "ServiceConfiguration.DataContract")]
    [Serializable]
    public class ClientInformation
    {
        /// <summary>
        /// Leaves all four strings null.
        /// </summary>
        public ClientInformation()
        {
        }
        
        /// <summary>
        /// Stores the element name, binding configuration name, endpoint configuration name and
        /// contract name as given. Nothing here checks that they refer to existing configuration.
        /// </summary>
        public ClientInformation(string elementName,
                                string bindingConfig,
                                string endpointConfig,
                                string contract)
        {
            _elementName = elementName;
            _bindingConfiguration = bindingConfig;
            _endpointConfiguration = endpointConfig;
            _contract = contract;
        }

        private string _elementName;
        [DataMember(Name = "ElementName", IsRequired = false, Order = 1)]
        public string ElementName
        {
            get { return this._elementName; }
            set { this._elementName = value; }
        }

        private string _bindingConfiguration;
        [DataMember(Name = "BindingConfiguration", IsRequired = false, Order = 2)]
        public string BindingConfiguration
        {
            get { return this._bindingConfiguration; }
            set { this._bindingConfiguration = value; }
        }

        private string _endpointConfiguration;
        [DataMember(Name = "EndpointConfiguration", IsRequired = false, Order = 3)]
        public string EndpointConfiguration
        {
            get { return this._endpointConfiguration; }
            set { this._endpointConfiguration = value; }
        }

        private string _contract;
        [DataMember(Name = "Contract", IsRequired = false, Order = 4)]
        public string Contract
        {
            get { return this._contract; }
            set { this._contract = value; }
        }       
    }

    [DataContract(Namespace = "ServiceConfiguration.DataContract")]
    [Serializable]
    public class BindingInformation
    {
        /// <summary>
        /// There is no parameterless constructor. Deserialization does not need one, but code that
        /// creates instances must supply both names.
        /// </summary>
        public BindingInformation(string bindingConfigName,
                                    string bindingType)
        {
            _bindingConfigurationName = bindingConfigName;
            _bindingType = bindingType;
        }

        private string _bindingConfigurationName;
        [DataMember(Name = "BindingConfigurationName", IsRequired = false, Order = 1)]
        public string BindingConfigurationName
        {
            get { return this._bindingConfigurationName; }
            set { this._bindingConfigurationName = value; }
        }

        private string _bindingType;
        [DataMember(Name = "BindingType", IsRequired = false, Order = 2)]
        public string BindingType
        {
            get { return this._bindingType; }
            set { this._bindingType = value; }
        }
    }

    /// <summary>
    /// Describes how to reach one config service host: its host name identifier and implementation
    /// class name, the services it is connected to, and its own endpoint instances in
    /// MyConnectionPoints.
    /// </summary>
    [DataContract(Namespace = "ServiceConfiguration.DataContract")]
    [Serializable]
    public class ConnectionPoints
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ConnectionPoints"/> class.
        /// </summary>
        public ConnectionPoints()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ConnectionPoints"/> class.
        /// </summary>
        /// <param name="hostNameIdentifier">The host name identifier.</param>
        /// <param name="configServiceImplementationClassName">Name of the config service implementation class.</param>
        public ConnectionPoints(string hostNameIdentifier,
                                string configServiceImplementationClassName)
        {
            // Neither constructor creates ConnectedServices or MyConnectionPoints, so both stay
            // null until assigned.
            _hostNameIdentifier = hostNameIdentifier;
            _configServiceImplementationClassName = configServiceImplementationClassName;
        }

        private string _hostNameIdentifier;
        [DataMember(Name = "HostNameIdentifier", IsRequired = false, Order = 1)]
        public string HostNameIdentifier
        {
            get { return this._hostNameIdentifier; }
            set { this._hostNameIdentifier = value; }
        }

        private string _configServiceImplementationClassName;
        [DataMember(Name = "ConfigServiceImplementationClassName", IsRequired = false, Order = 2)]
        public string ConfigServiceImplementationClassName
        {
            get { return this._configServiceImplementationClassName; }
            set { this._configServiceImplementationClassName = value; }
        }

        private List<ConnectedServices> _connectedServices;
        [DataMember(Name = "ConnectedServices", IsRequired = false, Order = 3)]
        public List<ConnectedServices> ConnectedServices
        {
            get { return this._connectedServices; }
            set { this._connectedServices = value; }
        }

        private List<HostListenEndPointInstance> _myConnectionPoints;
        [DataMember(Name = "MyConnectionPoints", IsRequired = false, Order = 4)]
        public List<HostListenEndPointInstance> MyConnectionPoints
        {
            get { return this._myConnectionPoints; }
            set { this._myConnectionPoints = value; }
        }
    }

    /// <summary>
    /// Names an operation taken from the constructor's methodName argument, with its arguments as
    /// strings. This class gives no meaning to either.
    /// </summary>
    [DataContract(Namespace = "ServiceConfiguration.DataContract")]
    [Serializable]
    public class CustomAction
    {
        /// <summary>
        /// All purpose constructor for a custom action.
        /// </summary>
        public CustomAction(string methodName, List<string> arguments)
        {
            this._actionToPerform = methodName;
            // The caller's list is stored by reference. Later changes to it show up in Arguments
            // and in whatever is serialized afterwards.
            this._arguments = arguments;
        }

        private string _actionToPerform;
        [DataMember(Name = "ActionToPerform", IsRequired = false, Order = 1)]
        public string ActionToPerform
        {
            get { return _actionToPerform; }
            set { _actionToPerform = value; }
        }

        private List<string> _arguments;
        [DataMember(Name = "Arguments", IsRequired = false, Order = 2)]
        public List<string> Arguments
        {
            get { return _arguments; }
            set { _arguments = value; }
        }
    }
}
