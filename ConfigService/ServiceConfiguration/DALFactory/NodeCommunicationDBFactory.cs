/*
 * Builds the node-communication data-access object from an assembly named at run time, handing the
 * settings object to that type's constructor.
 */
namespace ConfigService.ServiceConfiguration.DALFactory
{
    using System.Reflection;
    using ConfigService.ServiceConfiguration.IDAL;

    public sealed class NodeCommunicationDBFactory
    {
        public static INodeCommunicationDB Create(string path, object settingsInstance)
        {
            // For a path of "SqlDal" the type looked up is "SqlDal.NodeCommunication", so the
            // type's namespace must equal the assembly name.
            string name = path + ".NodeCommunication";
            return (INodeCommunicationDB)Assembly.Load(path).CreateInstance(name, false, BindingFlags.CreateInstance, null, new object[] { settingsInstance }, System.Globalization.CultureInfo.CurrentCulture, new object[0]);
        }
    }
}
