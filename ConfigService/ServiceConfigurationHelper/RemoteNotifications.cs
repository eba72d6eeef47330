/*
 * Pushes one cache item to every node listed in the settings' CLUSTER_MEMBERS and converts values
 * to and from the text that travels between nodes. The value is serialized once with
 * DataContractSerializer and sent with its assembly-qualified type name, so Deserialize on the
 * receiving side can rebuild the same type. Each member gets its own ChannelFactory over
 * BasicHttpBinding, closed after a call that returns and aborted after one that throws.
 */
using System;
using System.IO;
using System.Runtime.Serialization;
using System.ServiceModel;
using System.Xml;

using ConfigService.CacheDataContract;
using ConfigService.ServiceConfigurationUtility;
using ConfigService.ServiceNodeCommunication;

namespace ConfigService.ServiceConfigurationHelper
{
    /// <summary>
    /// Sends cache items to the other nodes of the cluster, named in the settings' CLUSTER_MEMBERS
    /// (node addresses with ';' between them).
    /// </summary>
    public class RemoteNotifications
    {
        private object _settingsInstance;

        public RemoteNotifications(object settingsInstance)
        {
            _settingsInstance = settingsInstance;
        }

        /// <summary>
        /// True only when every member applied the item; a member that cannot be reached makes it
        /// false, and the others still get the item.
        /// </summary>
        public bool sendCacheItemToClusterMembers(string hostNameIdentifier, string configServiceName, object value, DistributedCacheItemInfo itemInfo, int action)
        {
            bool result = true;
            string members = (string)ConfigUtility.reflectGetField(_settingsInstance, "CLUSTER_MEMBERS");
            // A null value sends null for both the text and the type, and Deserialize turns that
            // back into null.
            string valueType = (value != null) ? value.GetType().AssemblyQualifiedName : null;
            string serializedValue = Serialize(value);

            // A null or empty member list sends nothing and returns true; empty entries, such as
            // one after a trailing ';', are skipped.
            foreach (string member in (members ?? string.Empty).Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
            {
                ChannelFactory<INodeCommunication> factory = new ChannelFactory<INodeCommunication>(new BasicHttpBinding(), member.Trim());
                try
                {
                    // The &= keeps any member's false: members that return true, false and true
                    // give false overall.
                    result &= factory.CreateChannel().ReceiveCacheItem(hostNameIdentifier, configServiceName, serializedValue, valueType, itemInfo, action);
                    factory.Close();
                }
                catch (Exception)
                {
                    // Abort rather than Close, since a factory whose call threw may be faulted.
                    factory.Abort();
                    result = false;
                }
            }

            return result;
        }

        internal static string Serialize(object value)
        {
            if (value == null)
                return null;

            StringWriter text = new StringWriter();
            using (XmlWriter writer = XmlWriter.Create(text))
                new DataContractSerializer(value.GetType()).WriteObject(writer, value);
            return text.ToString();
        }

        internal static object Deserialize(string value, string valueType)
        {
            if (value == null)
                return null;

            using (XmlReader reader = XmlReader.Create(new StringReader(value)))
                return new DataContractSerializer(Type.GetType(valueType, true)).ReadObject(reader);
        }
    }
}
