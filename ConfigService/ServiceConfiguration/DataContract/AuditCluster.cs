/*
 * Carries one audit event for a cluster host across service boundaries: the host endpoint
 * instance, when the event happened, a numeric code and a message, plus an entry id. HostAddress
 * and HostInstanceId hold no state of their own. They read and write through the Host object, so
 * they always agree with it and need Host to be set before they are used.
 */
using System;

using System.Runtime.Serialization;

using ConfigService.ServiceNodeCommunication.DataContract;

namespace ConfigService.ServiceConfiguration.DataContract
{
    [DataContract(Namespace = "ServiceConfiguration.DataContract")]
    [Serializable]
    public class AuditCluster
    {
        /// <summary>
        /// The host object is stored by reference, not copied. EntryId is not set here and stays 0
        /// until it is assigned.
        /// </summary>
        public AuditCluster(HostListenEndPointInstance hostinstance, DateTime time, int code, string message)
        {
            _host = hostinstance;
            _eventTime = time;
            _eventCode = code;
            _eventMessage = message;
        }

		private HostListenEndPointInstance _host;
	    /// <summary>
	    /// Order 1 places Host ahead of HostAddress and HostInstanceId. When members are read in
	    /// order during deserialization, _host is therefore assigned before their setters write
	    /// through it.
	    /// </summary>
	    [DataMember(Name = "Host", IsRequired = false, Order = 1)]
		public HostListenEndPointInstance Host
		{
			get 
			{ 
				return _host;
			}
			set
			{
				_host = value;
			}
		}
	    
	    /// <summary>
	    /// Exposes Host.RemoteAddress as a separate wire member, so the address is serialized both
	    /// here and inside Host. Setting it changes the Host object itself, and any other holder of
	    /// that object sees the change.
	    /// </summary>
	    [DataMember(Name = "HostAddress", IsRequired = false, Order = 2)]
		public string HostAddress
		{
			get 
			{ 
				return _host.RemoteAddress;
			}
			set
			{
				_host.RemoteAddress = value;
			}
		}
        
        [DataMember(Name = "HostInstanceId", IsRequired = false, Order = 5)]
		public int HostInstanceId
		{
			get 
			{ 
				return _host.InstanceID;
			}
			set
			{
				_host.InstanceID = value;
			}
		}

        private DateTime _eventTime;	    
        [DataMember(Name = "EventTime", IsRequired = false, Order = 6)]
	    public DateTime EventTime
	    {
		    get { return _eventTime;}
		    set { _eventTime = value; }
	    }

        private int _eventCode;	    
        [DataMember(Name = "EventCode", IsRequired = false, Order = 7)]
	    public int EventCode
	    {
		    get { return _eventCode;}
		    set { _eventCode = value; }
	    }

        private string _eventMessage;	    
        [DataMember(Name = "EventMessage", IsRequired = false, Order = 8)]
	    public string EventMessage
	    {
		    get { return _eventMessage;}
		    set { _eventMessage = value; }
	    }

        private int _entryId;
        [DataMember(Name = "EntryId", IsRequired = false, Order = 9)]
        public int EntryId
        {
            get { return this._entryId; }
            set { this._entryId = value; }
        }
    }
}
