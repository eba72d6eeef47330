/*
 * Data contracts for node communication: an address paired with an instance number, and a
 * ServiceUsers contract with no members. Order puts RemoteAddress before InstanceID in the
 * serialized form, and IsRequired = false lets either be absent when the message is read.
 */
using System;

using System.Runtime.Serialization;

namespace ConfigService.ServiceNodeCommunication.DataContract
{
    /// <summary>
    /// An address a host listens on, and which instance of the host it is.
    /// </summary>
    [DataContract(Namespace = "ServiceNodeCommunication.DataContract")]
    [Serializable]
    public class HostListenEndPointInstance
    {
        private string _remoteAddress;
        [DataMember(Name = "RemoteAddress", IsRequired = false, Order = 1)]
        public string RemoteAddress
        {
            get { return this._remoteAddress; }
            set { this._remoteAddress = value; }
        }

        /// <summary>
        /// An InstanceID that is absent from the message reads back as 0.
        /// </summary>
        private int _instanceID;
        [DataMember(Name = "InstanceID", IsRequired = false, Order = 2)]
        public int InstanceID
        {
            get { return this._instanceID; }
            set { this._instanceID = value; }
        }
    }

    [DataContract(Namespace = "ServiceNodeCommunication.DataContract")]
    [Serializable]
    public class ServiceUsers
    {
    }
}
