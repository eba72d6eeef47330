/*
 * Describes one configuration key as it is shown and edited: display and field names, current
 * value and data type as text, description, read-only flag, allowed values, last update time,
 * level, originating service and host, display order and group. Instances travel in
 * ServiceConfigurationData.ConfigurationData. The class only holds these values and enforces none
 * of the flags or value lists it carries.
 */
using System;

using System.Runtime.Serialization;

namespace ConfigService.ServiceConfiguration.DataContract
{
    /// <summary>
    /// This contract namespace differs from the one used by the other contracts in this assembly.
    /// Any peer that exchanges this type must use exactly this namespace string, or its members
    /// will not match on deserialization.
    /// </summary>
    [DataContract(Namespace = "ConfigService.ServiceConfiguration.DataContract")]
    [Serializable]
    public class ConfigurationKeyValues
    {
        /// <summary>
        /// Default constructor for serialization.
        /// </summary>
        public ConfigurationKeyValues()
        {
        }

        /// <summary>
        /// All purpose constructor for ConfigurationKeyValues.
        /// </summary>
		public ConfigurationKeyValues(string DisplayName,
									string FieldName,
									string Value,
									string DataType,
									string Description,
									bool ReadOnly,
									string ValidValues,
									DateTime LastUpdate,
									int Level,
        							string ConfigServiceName,
                                    int displayOrder,
									string GroupName,
									string HostNameIdentifier)
        {
			// Parameter order does not follow the wire order. displayOrder (the eleventh argument)
			// serializes at Order 12, GroupName (the twelfth) at Order 13, and HostNameIdentifier
			// (the last) at Order 11. Positional callers must follow the parameter list, not the
			// member order.
			_configurationKeyDisplayName = DisplayName;
			_groupingName = GroupName;
			this._configurationKeySettingsClassFieldName = FieldName;
			this._configurationKeyValue = Value;
			this._configurationKeyDataType = DataType;
			this._configurationKeyDescription = Description;
			this._configurationKeyReadOnly = ReadOnly;
			this._configurationKeyValidValues = ValidValues;
			this._configurationKeyLastUpdate = LastUpdate;
			this._configurationKeyLevel = Level;
            this._originatingConfigServiceName = ConfigServiceName;
            this._originatingHostNameIdentifier = HostNameIdentifier;
            this._displayOrder = displayOrder;
        }

        private string _configurationKeyDisplayName;
        [DataMember(Name = "ConfigurationKeyDisplayName", IsRequired = false, Order = 1)]
        public string ConfigurationKeyDisplayName
        {
            get { return this._configurationKeyDisplayName; }
            set { this._configurationKeyDisplayName = value; }
        }

        private string _configurationKeySettingsClassFieldName;
        /// <summary>
        /// The wire name is ConfigurationKeyFieldName, not the longer backing field name. Clients
        /// only ever see the wire name.
        /// </summary>
        [DataMember(Name = "ConfigurationKeyFieldName", IsRequired = false, Order = 2)]
        public string ConfigurationKeyFieldName
        {
            get { return this._configurationKeySettingsClassFieldName; }
            set { this._configurationKeySettingsClassFieldName = value; }
        }

        private string _configurationKeyValue;
        /// <summary>
        /// The value travels as text regardless of the key's type. ConfigurationKeyDataType is
        /// carried alongside it, and this class performs no conversion or type check.
        /// </summary>
        [DataMember(Name = "ConfigurationKeyValue", IsRequired = false, Order = 3)]
        public string ConfigurationKeyValue
        {
            get { return this._configurationKeyValue; }
            set { this._configurationKeyValue = value; }
        }

        private string _configurationKeyDataType;
        [DataMember(Name = "ConfigurationKeyDataType", IsRequired = false, Order = 4)]
        public string ConfigurationKeyDataType
        {
            get { return this._configurationKeyDataType; }
            set { this._configurationKeyDataType = value; }
        }

        private string _configurationKeyDescription;
        [DataMember(Name = "ConfigurationKeyDescription", IsRequired = false, Order = 5)]
        public string ConfigurationKeyDescription
        {
            get { return this._configurationKeyDescription; }
            set { this._configurationKeyDescription = value; }
        }

        private bool _configurationKeyReadOnly;
        /// <summary>
        /// This is only a flag carried with the key. The ConfigurationKeyValue setter still accepts
        /// changes when it is true.
        /// </summary>
        [DataMember(Name = "ConfigurationKeyReadOnly", IsRequired = false, Order = 6)]
        public bool ConfigurationKeyReadOnly
        {
            get { return this._configurationKeyReadOnly; }
            set { this._configurationKeyReadOnly = value; }
        }

        private string _configurationKeyValidValues;
        /// <summary>
        /// Allowed values are held as one string, and nothing here checks ConfigurationKeyValue
        /// against them.
        /// </summary>
        [DataMember(Name = "ConfigurationKeyValidValues", IsRequired = false, Order = 7)]
        public string ConfigurationKeyValidValues
        {
            get { return this._configurationKeyValidValues; }
            set { this._configurationKeyValidValues = value; }
        }

        private DateTime _configurationKeyLastUpdate;
        /// <summary>
        /// Stays at DateTime.MinValue when the object is built with the parameterless constructor
        /// and this property is never assigned.
        /// </summary>
        [DataMember(Name = "ConfigurationKeyLastUpdate", IsRequired = false, Order = 8)]
        public DateTime ConfigurationKeyLastUpdate
        {
            get { return this._configurationKeyLastUpdate; }
            set { this._configurationKeyLastUpdate = value; }
        }

        private int _configurationKeyLevel;
        [DataMember(Name = "ConfigurationKeyLevel", IsRequired = false, Order = 9)]
        public int ConfigurationKeyLevel
        {
            get { return this._configurationKeyLevel; }
            set { this._configurationKeyLevel = value; }
        }

        private string _originatingConfigServiceName;
        /// <summary>
        /// Set from the constructor's ConfigServiceName argument or from this setter. It is paired
        /// with OriginatingHostNameIdentifier, which comes from the last constructor argument.
        /// </summary>
        [DataMember(Name = "OriginatingConfigServiceName", IsRequired = false, Order = 10)]
        public string OriginatingConfigServiceName
        {
            get { return this._originatingConfigServiceName; }
            set { this._originatingConfigServiceName = value; }
        }

        private string _originatingHostNameIdentifier;
        [DataMember(Name = "OriginatingHostNameIdentifier", IsRequired = false, Order = 11)]
        public string OriginatingHostNameIdentifier
        {
            get { return this._originatingHostNameIdentifier; }
            set { this._originatingHostNameIdentifier = value; }
        }

        private int _displayOrder;
        [DataMember(Name = "DisplayOrder", IsRequired = false, Order = 12)]
        public int DisplayOrder
        {
            get { return this._displayOrder; }
            set { this._displayOrder = value; }
        }

        private string _groupingName;
        [DataMember(Name = "GroupName", IsRequired = false, Order = 13)]
        public string GroupName
        {
            get { return this._groupingName; }
            set { this._groupingName = value; }
        }
    }
}
