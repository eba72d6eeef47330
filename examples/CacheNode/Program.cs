using System;
using System.IO;
using System.Runtime.Serialization;
using System.Web.Caching;
using System.Xml;
using ConfigService.Cache;
using ConfigService.ServiceConfigurationHelper;

namespace CacheNode
{
    /// <summary>
    /// One node of a distributed cache:
    ///   CacheNode &lt;host name&gt; &lt;node address&gt; [&lt;cluster members, ';' between them&gt;]
    /// then reads "add K V", "insert K V", "remove K" and "get K" from standard input and prints
    /// each result. Items added, inserted or removed here go to the other nodes too.
    /// </summary>
    public class Program
    {
        /// <summary>
        /// The settings object whose fields ConfigService reads.
        /// </summary>
        public class NodeSettings
        {
            public string HOST_NAME_IDENTIFIER;
            public string CONFIG_SERVICENAME_IDENTIFIER = "CacheNode";
            public string NODE_ADDRESS;
            public string CLUSTER_MEMBERS;
        }

        public static void Main(string[] args)
        {
            NodeSettings settings = new NodeSettings();
            settings.HOST_NAME_IDENTIFIER = args[0];
            settings.NODE_ADDRESS = args[1];
            settings.CLUSTER_MEMBERS = (args.Length > 2) ? args[2] : string.Empty;
            new ServiceConfigHelper(settings);
            Console.WriteLine(settings.HOST_NAME_IDENTIFIER + " listening on " + settings.NODE_ADDRESS);

            string line;
            while ((line = Console.ReadLine()) != null)
            {
                string[] parts = line.Split(new char[] { ' ' }, 3);
                if (parts[0] == "add" && parts.Length == 3)
                    Console.WriteLine(DistributedCache.Add(true, null, parts[1], parts[2], null, Cache.NoAbsoluteExpiration, Cache.NoSlidingExpiration, CacheItemPriority.Normal, null));
                else if (parts[0] == "insert" && parts.Length == 3)
                    Console.WriteLine(DistributedCache.Insert(true, null, parts[1], parts[2], null, Cache.NoAbsoluteExpiration, Cache.NoSlidingExpiration, CacheItemPriority.Normal, null));
                else if (parts[0] == "remove" && parts.Length == 2)
                    Console.WriteLine(DistributedCache.Remove(true, null, parts[1]));
                else if (parts[0] == "get" && parts.Length == 2)
                    Console.WriteLine(Show(DistributedCache.GetCacheItem(parts[1])));
                else
                    Console.WriteLine("commands: add K V, insert K V, remove K, get K");
            }
        }

        /// <summary>
        /// Text as it is; any other value as its type name and its data contract XML.
        /// </summary>
        private static string Show(object value)
        {
            if (value == null || value is string)
                return (string)value ?? "(none)";

            StringWriter text = new StringWriter();
            XmlWriterSettings xmlSettings = new XmlWriterSettings();
            xmlSettings.OmitXmlDeclaration = true;
            using (XmlWriter writer = XmlWriter.Create(text, xmlSettings))
                new DataContractSerializer(value.GetType()).WriteObject(writer, value);
            return value.GetType().Name + " " + text;
        }
    }
}
