using System;
using System.Collections.Generic;

using System.Runtime.Serialization;

namespace ConfigService.RuntimeHostData
{
    [DataContract(Namespace = "RuntimeHostData")]
    [Serializable]
    public class ConnectedServices
    {
    }

    [DataContract(Namespace = "RuntimeHostData")]
    [Serializable]
    public class HostedServices
    {
    }

    [DataContract(Namespace = "RuntimeHostData")]
    [Serializable]
    public class ConnectedConfigServices
    {
    }

    [DataContract(Namespace = "RuntimeHostData")]
    [Serializable]
    public class ServiceHostInfo
    {
    }

    /// <summary>
    /// The endpoint behaviours of a host: behaviour objects, and behaviour names from the config file.
    /// </summary>
    [DataContract(Namespace = "RuntimeHostData")]
    [Serializable]
    public class EndPointBehaviors
    {
        /// <summary>
        /// Not a data member: behaviour objects are local to the host that made them.
        /// </summary>
        private List<object> _endPointBehaviorInstancesList;
        public List<object> EndPointBehaviorInstancesList
        {
            get { return this._endPointBehaviorInstancesList; }
            set { this._endPointBehaviorInstancesList = value; }
        }

        private List<string> _endPointBehaviorConfigList;
        [DataMember(Name = "EndPointBehaviorConfigList", IsRequired = false, Order = 1)]
        public List<string> EndPointBehaviorConfigList
        {
            get { return this._endPointBehaviorConfigList; }
            set { this._endPointBehaviorConfigList = value; }
        }
    }
}
