/*
 * Records one change to a configuration key for auditing: the key name, when it changed, its old
 * and new values as strings, a result code, the user, a message and an entry id. It is a plain
 * data contract with no behaviour, and every member is optional on the wire.
 */
using System;

using System.Runtime.Serialization;

namespace ConfigService.ServiceConfiguration.DataContract
{
    [DataContract(Namespace = "ServiceConfiguration.DataContract")]
    [Serializable]
    public class AuditConfigSetting
    {
        /// <summary>
        /// Arguments are stored in the order given, which differs from the wire order: entryID
        /// comes last here, but EntryId is serialized first (Order 1). There is no parameterless
        /// constructor; data-contract deserialization does not run constructors, so it does not
        /// need one.
        /// </summary>
        public AuditConfigSetting(string name, DateTime time, string old, string newv, int code, string user, string msg, int entryID)
        {            
            _keyname = name;
            _updatetime = time;
            _oldvalue = old;
            _newvalue = newv;
            _successcode = code;
            _userid = user;
            _message = msg;
            _entryId = entryID;
        }

        private int _entryId;
        [DataMember(Name = "EntryId", IsRequired = false, Order = 1)]
        public int EntryId
        {
            get { return this._entryId; }
            set { this._entryId = value; }
        }

        private string _keyname;	    
        [DataMember(Name = "KeyName", IsRequired = false, Order = 2)]
	    public string KeyName
	    {
		    get { return _keyname;}
		    set { _keyname = value; }
	    }

        private DateTime _updatetime;	    
        [DataMember(Name = "UpdateTime", IsRequired = false, Order = 3)]
	    public DateTime UpdateTime
	    {
		    get { return _updatetime;}
		    set { _updatetime = value; }
	    }

        /// <summary>
        /// Old and new values are kept as text whatever type the key has, so whoever compares or
        /// applies them must parse them consistently.
        /// </summary>
        private string _oldvalue;	    
        [DataMember(Name = "OldValue", IsRequired = false, Order = 4)]
	    public string OldValue
	    {
		    get { return _oldvalue;}
		    set { _oldvalue = value; }
	    }

        private string _newvalue;	    
        [DataMember(Name = "NewValue", IsRequired = false, Order = 5)]
	    public string NewValue
	    {
		    get { return _newvalue;}
		    set { _newvalue = value; }
	    }

        private int _successcode;	    
        [DataMember(Name = "SuccessCode", IsRequired = false, Order = 6)]
	    public int SuccessCode
	    {
		    get { return _successcode;}
		    set { _successcode = value; }
	    }

        private string _userid;	    
        [DataMember(Name = "UserId", IsRequired = false, Order = 7)]
	    public string UserId
	    {
		    get { return _userid;}
		    set { _userid = value; }
	    }

        private string _message;	    
        [DataMember(Name = "Message", IsRequired = false, Order = 8)]
	    public string Message
	    {
		    get { return _message;}
		    set { _message = value; }
	    }	    
    }
}
