/*
 * Exercises the ConfigService distributed cache on one node and across two processes, plus its DAL
 * factories and data contracts. ClusterFixture configures this process as a node through
 * ServiceConfigHelper, opens a WCF endpoint for WatchingNode and starts CacheNode.exe under mono
 * as a second node, which ClusterTests drive one line at a time over its standard input and
 * output. The static WatchingNode.Calls is shared state read before and after a send to see
 * whether a node passed an item further. Contracts holds the serialization helpers used here and
 * its own round-trip checks.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Runtime.Serialization;
using System.ServiceModel;
using System.Threading;
using System.Web.Caching;
using System.Xml;
using ConfigService.Cache;
using ConfigService.CacheDataContract;
using ConfigService.RuntimeHostData;
using ConfigService.ServiceConfiguration.DALFactory;
using ConfigService.ServiceConfiguration.DataContract;
using ConfigService.ServiceConfiguration.IDAL;
using ConfigService.ServiceConfigurationHelper;
using ConfigService.ServiceNodeCommunication;
using ConfigService.ServiceNodeCommunication.DataContract;
using Xunit;

namespace Tests
{
    /// <summary>
    /// These tests pass false as the first argument of each cache call, where the cluster tests
    /// pass true, and check only what this process's cache then holds.
    /// </summary>
    public class DistributedCacheTests
    {
        [Fact]
        public void OnOneNodeAddKeepsInsertReplacesRemoveDeletes()
        {
            string key = Db.Unique("one-node-");
            DistributedCache.Add(false, null, key, "first", null, Cache.NoAbsoluteExpiration, Cache.NoSlidingExpiration, CacheItemPriority.Normal, null);
            // A second Add on a key that already holds a value leaves the first one: the next
            // assertion expects "first".
            DistributedCache.Add(false, null, key, "second", null, Cache.NoAbsoluteExpiration, Cache.NoSlidingExpiration, CacheItemPriority.Normal, null);
            Assert.Equal("first", DistributedCache.GetCacheItem(key));

            // Insert, unlike Add, replaces the value and returns true here, even with a different
            // priority.
            Assert.True(DistributedCache.Insert(false, null, key, "third", null, Cache.NoAbsoluteExpiration, Cache.NoSlidingExpiration, CacheItemPriority.High, null));
            Assert.Equal("third", DistributedCache.GetCacheItem(key));

            Assert.True(DistributedCache.Remove(false, null, key));
            Assert.Null(DistributedCache.GetCacheItem(key));
        }

        [Fact]
        public void PriorityTravelsByNameAndUnknownNamesGiveNormal()
        {
            foreach (CacheItemPriority priority in Enum.GetValues(typeof(CacheItemPriority)))
            {
                // Each enum value travels as its name through a data contract round trip and must
                // come back as the same CacheItemPriority.
                DistributedCacheItemInfo itemInfo = new DistributedCacheItemInfo(DistributedCache.CACHE_INSERT, "k", DateTime.MaxValue, TimeSpan.Zero, priority.ToString(), null, null, true, null);
                Assert.Equal(priority, Contracts.RoundTrip(itemInfo).getCachePriority());
            }
            // With the name "high" the result is Normal although High exists, so the test requires
            // the name to match in case.
            Assert.Equal(CacheItemPriority.Normal, new DistributedCacheItemInfo(0, "k", DateTime.MaxValue, TimeSpan.Zero, "high", null, null, true, null).getCachePriority());
            Assert.Equal(CacheItemPriority.Normal, new DistributedCacheItemInfo(0, "k", null, true).getCachePriority());
        }
    }

    /// <summary>
    /// The settings object of this process's node.
    /// </summary>
    public class NodeSettings
    {
        /// <summary>
        /// ClusterFixture hands these fields to ServiceConfigHelper; unlike the child's member
        /// list, this one leaves out the watcher.
        /// </summary>
        public string HOST_NAME_IDENTIFIER = "test-node";
        public string CONFIG_SERVICENAME_IDENTIFIER = "CacheNode";
        public string NODE_ADDRESS = ClusterFixture.ThisNode;
        public string CLUSTER_MEMBERS = ClusterFixture.OtherNode;
    }

    /// <summary>
    /// Counts what a node sends it, to see whether a node hands items on.
    /// </summary>
    public class WatchingNode : INodeCommunication
    {
        /// <summary>
        /// Static because the ServiceHost is given the type and makes its own instances;
        /// Interlocked because calls can arrive on several threads at once.
        /// </summary>
        public static int Calls;

        public bool ReceiveCacheItem(string hostNameIdentifier, string configServiceName, string value, string valueType, DistributedCacheItemInfo itemInfo, int action)
        {
            Interlocked.Increment(ref Calls);
            return true;
        }
    }

    /// <summary>
    /// This process is one node; examples/CacheNode in a second process is the other
    /// (HttpRuntime.Cache is per process), and it also sends to a watching node.
    /// </summary>
    public class ClusterFixture : IDisposable
    {
        /// <summary>
        /// Three loopback endpoints: this process, the child CacheNode process and the watcher,
        /// each on its own port.
        /// </summary>
        public const string ThisNode = "http://127.0.0.1:9301/node", OtherNode = "http://127.0.0.1:9302/node", Watcher = "http://127.0.0.1:9303/watcher";
        private readonly Process _otherNode;
        private readonly ServiceHost _watcher;

        public ClusterFixture()
        {
            new ServiceConfigHelper(new NodeSettings());
            _watcher = new ServiceHost(typeof(WatchingNode));
            _watcher.AddServiceEndpoint(typeof(INodeCommunication), new BasicHttpBinding(), Watcher);
            _watcher.Open();

            // The child is named other-node, listens on OtherNode and gets this node and the
            // watcher as one quoted, semicolon-separated argument; CacheNode.exe must sit in the
            // test's base directory.
            ProcessStartInfo start = new ProcessStartInfo("mono", "CacheNode.exe other-node " + OtherNode + " \"" + ThisNode + ";" + Watcher + "\"");
            start.WorkingDirectory = AppDomain.CurrentDomain.BaseDirectory;
            start.UseShellExecute = false;
            start.RedirectStandardInput = start.RedirectStandardOutput = true;
            _otherNode = Process.Start(start);
            // CacheNode prints its listening line only after ServiceConfigHelper has run, so
            // waiting for it keeps the tests from asking a node that is not yet configured.
            Assert.Contains("listening", _otherNode.StandardOutput.ReadLine());
        }

        /// <summary>
        /// Works because CacheNode answers each input line with exactly one output line; a missed
        /// or extra line would put every later answer out of step.
        /// </summary>
        public string Ask(string command)
        {
            _otherNode.StandardInput.WriteLine(command);
            return _otherNode.StandardOutput.ReadLine();
        }

        public void Dispose()
        {
            // Closing standard input makes the child's ReadLine return null, which ends its loop
            // so the process can exit within the five-second wait.
            _otherNode.StandardInput.Close();
            _otherNode.WaitForExit(5000);
            _watcher.Close();
        }
    }

    public class ClusterTests : IClassFixture<ClusterFixture>
    {
        private readonly ClusterFixture _cluster;

        public ClusterTests(ClusterFixture cluster)
        {
            _cluster = cluster;
        }

        [Fact]
        public void AnItemInsertedHereIsReadableThereAndNotHandedOn()
        {
            string key = Db.Unique("crossing-");
            ConfigurationKeyValues value = new ConfigurationKeyValues("Timeout", "TIMEOUT", "30", "int", "seconds", false, "1-60", new DateTime(2026, 1, 2), 1, "CacheNode", 3, "General", "test-node");
            // Snapshot of the watcher's count; since this node's members leave out the watcher, a
            // rise after this node's own send is what the test reads as the child handing the item
            // on.
            int watched = WatchingNode.Calls;

            Assert.True(DistributedCache.Insert(true, null, key, value, null, Cache.NoAbsoluteExpiration, Cache.NoSlidingExpiration, CacheItemPriority.Normal, null));
            // The child prints a non-string value as its type name and data contract XML, the same
            // form Contracts.Xml builds, so the strings match only if the whole object arrived.
            Assert.Equal("ConfigurationKeyValues " + Contracts.Xml(value), _cluster.Ask("get " + key));
            Assert.Equal(watched, WatchingNode.Calls);

            // A remove sent from here must delete the child's copy too; the child shows a missing
            // item as "(none)".
            Assert.True(DistributedCache.Remove(true, null, key));
            Assert.Equal("(none)", _cluster.Ask("get " + key));
            Assert.Equal(watched, WatchingNode.Calls);

            // The other node's own items do go out, to this node and the watcher alike.
            Assert.Equal("True", _cluster.Ask("insert " + key + " from there"));
            // CacheNode splits a line into at most three parts, so "insert <key> from there" keeps
            // "from there" as one value, and it prints True for the successful insert.
            Assert.Equal("from there", DistributedCache.GetCacheItem(key));
            Assert.Equal(watched + 1, WatchingNode.Calls);
        }

        [Fact]
        public void AMemberThatCannotBeReachedMakesTheSendFalseButOthersStillGetIt()
        {
            NodeSettings settings = new NodeSettings();
            // Fresh settings, not the fixture's: the first member is an address the test expects
            // to be unreachable, the second is the child.
            settings.CLUSTER_MEMBERS = "http://127.0.0.1:9/nobody;" + ClusterFixture.OtherNode;
            string key = Db.Unique("partial-");
            DistributedCacheItemInfo itemInfo = new DistributedCacheItemInfo(DistributedCache.CACHE_INSERT, key, Cache.NoAbsoluteExpiration, Cache.NoSlidingExpiration, "Normal", null, null, true, null);

            // The test expects false for the whole send because one member failed, while the
            // child, listed after it, still stores the item.
            Assert.False(new RemoteNotifications(settings).sendCacheItemToClusterMembers("test-node", "CacheNode", "value", itemInfo, DistributedCache.CACHE_INSERT));
            Assert.Equal("value", _cluster.Ask("get " + key));
        }
    }

    /// <summary>
    /// Found by ConfigurationDBFactory when given the assembly name "Tests"; it keeps the settings
    /// so the test can check they were passed through, as NodeCommunication below does for its
    /// factory.
    /// </summary>
    public class Configuration : IConfigurationDB
    {
        public object Settings;

        public Configuration(object settings)
        {
            Settings = settings;
        }
    }

    public class NodeCommunication : INodeCommunicationDB
    {
        public object Settings;

        public NodeCommunication(object settings)
        {
            Settings = settings;
        }
    }

    public class DalFactoryTests
    {
        [Fact]
        public void FactoriesLoadTheDalClassesOfTheNamedAssembly()
        {
            object settings = new NodeSettings();
            // Assert.Same requires the factory to hand the very settings object to the
            // constructor, not a copy.
            Assert.Same(settings, Assert.IsType<Configuration>(ConfigurationDBFactory.Create("Tests", settings)).Settings);
            Assert.Same(settings, Assert.IsType<NodeCommunication>(NodeCommunicationDBFactory.Create("Tests", settings)).Settings);
        }
    }

    public class Contracts
    {
        /// <summary>
        /// Omitting the XML declaration makes this match CacheNode's display of the same value
        /// after its type name.
        /// </summary>
        public static string Xml(object value)
        {
            StringWriter text = new StringWriter();
            XmlWriterSettings settings = new XmlWriterSettings();
            settings.OmitXmlDeclaration = true;
            using (XmlWriter writer = XmlWriter.Create(text, settings))
                new DataContractSerializer(value.GetType()).WriteObject(writer, value);
            return text.ToString();
        }

        /// <summary>
        /// Writes the value with Xml and reads it back with a serializer for T, so a test sees only
        /// what the data contract carries.
        /// </summary>
        public static T RoundTrip<T>(T value)
        {
            using (XmlReader reader = XmlReader.Create(new StringReader(Xml(value))))
                return (T)new DataContractSerializer(typeof(T)).ReadObject(reader);
        }

        [Fact]
        public void ServiceConfigurationContractsRoundTrip()
        {
            HostListenEndPointInstance host = new HostListenEndPointInstance();
            host.RemoteAddress = "http://node-a/";
            host.InstanceID = 4;
            ConnectionPoints points = new ConnectionPoints("host-a", "ConfigImpl");
            points.MyConnectionPoints = new List<HostListenEndPointInstance> { host };
            ServiceConfigurationData data = new ServiceConfigurationData();
            data.ServiceHost = "Host";
            data.ConfigurationData = new List<ConfigurationKeyValues> { new ConfigurationKeyValues("Display", "FIELD", "v", "string", "d", true, "", new DateTime(2026, 5, 6), 2, "svc", 7, "group", "host-a") };
            data.BindingInformation = new List<BindingInformation> { new BindingInformation("basic", "BasicHttpBinding") };
            data.ClientInformation = new List<ClientInformation> { new ClientInformation("element", "binding", "endpoint", "IContract") };
            data.ConnectedServices = new List<ConnectedServices> { new ConnectedServices() };
            data.ConnectedServiceConfigurationData = new List<ServiceConfigurationData> { new ServiceConfigurationData() };
            LoginInfo login = new LoginInfo();
            login.CsUser = new ServiceUsers();
            login.ConfigServiceName = "svc";

            ServiceConfigurationData dataCopy = RoundTrip(data);
            Assert.Equal("Host", dataCopy.ServiceHost);
            Assert.Equal(7, dataCopy.ConfigurationData[0].DisplayOrder);
            Assert.Equal("host-a", dataCopy.ConfigurationData[0].OriginatingHostNameIdentifier);
            Assert.Equal("BasicHttpBinding", dataCopy.BindingInformation[0].BindingType);
            Assert.Equal("IContract", dataCopy.ClientInformation[0].Contract);
            Assert.Single(dataCopy.ConnectedServices);
            Assert.Single(dataCopy.ConnectedServiceConfigurationData);

            AuditCluster audit = RoundTrip(new AuditCluster(host, new DateTime(2026, 1, 1), 5, "joined"));
            Assert.Equal("http://node-a/", audit.HostAddress);
            Assert.Equal(4, audit.Host.InstanceID);
            Assert.Equal("joined", audit.EventMessage);
            AuditConfigSetting setting = RoundTrip(new AuditConfigSetting("KEY", new DateTime(2026, 1, 1), "1", "2", 0, "admin", "changed", 9));
            Assert.Equal(9, setting.EntryId);
            Assert.Equal("2", setting.NewValue);
            Assert.NotNull(RoundTrip(login).CsUser);
            Assert.Equal("http://node-a/", RoundTrip(points).MyConnectionPoints[0].RemoteAddress);
            Assert.Equal(new List<string> { "a", "b" }, RoundTrip(new CustomAction("Restart", new List<string> { "a", "b" })).Arguments);
        }

        [Fact]
        public void EndpointBehaviorNamesListInstancesThenConfigNames()
        {
            EndPointBehaviors behaviors = new EndPointBehaviors();
            behaviors.EndPointBehaviorInstancesList = new List<object> { new WatchingNode() };
            behaviors.EndPointBehaviorConfigList = new List<string> { "fromConfig" };
            ServiceConfigurationData data = new ServiceConfigurationData();

            data.setEndpointBehaviorNames(behaviors);

            // Instances come first, named by their full type name, then the configured names in
            // their given order.
            Assert.Equal(new List<string> { typeof(WatchingNode).FullName, "fromConfig" }, data.EndpointBehaviorNames);
        }
    }
}
