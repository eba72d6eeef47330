/*
 * Bundles a service user record with a host name identifier and a config service name as an
 * optional-member data contract. It has only the implicit parameterless constructor, so all three
 * members start null until they are set.
 */
using System;

using System.Runtime.Serialization;

using ConfigService.ServiceNodeCommunication.DataContract;

namespace ConfigService.ServiceConfiguration.DataContract
{
    [DataContract(Namespace = "ServiceConfiguration.DataContract")]
    [Serializable]
    public class LoginInfo
    {
        private ServiceUsers _csUser;
        [DataMember(Name = "CsUser", IsRequired = false, Order = 1)]
        public ServiceUsers CsUser
        {
            get { return this._csUser; }
            set { this._csUser = value; }
        }

		private string _hostNameIdentifier;
	    [DataMember(Name = "HostNameIdentifier", IsRequired = false, Order = 2)]
		public string HostNameIdentifier
		{
			get 
			{ 
				return _hostNameIdentifier;
			}
			set
			{
				_hostNameIdentifier = value;
			}
		}	    

		private string _configServiceName;
	    [DataMember(Name = "ConfigServiceName", IsRequired = false, Order = 3)]
		public string ConfigServiceName
		{
			get 
			{ 
				return _configServiceName;
			}
			set
			{
				_configServiceName = value;
			}
		}
    }
}
