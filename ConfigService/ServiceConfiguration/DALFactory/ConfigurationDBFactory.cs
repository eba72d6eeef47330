/*
 * Picks the configuration data-access implementation at run time from an assembly that the caller
 * names.
 */
namespace ConfigService.ServiceConfiguration.DALFactory
{
    using System.Reflection;
    using ConfigService.ServiceConfiguration.IDAL;

    public sealed class ConfigurationDBFactory
    {
        public static IConfigurationDB Create(string path, object settingsInstance)
        {
            string name = path + ".Configuration";
            // The type name is matched case-sensitively; if no such type exists, CreateInstance
            // returns null and the caller gets null.
            return (IConfigurationDB)Assembly.Load(path).CreateInstance(name, false, BindingFlags.CreateInstance, null, new object[] { settingsInstance }, System.Globalization.CultureInfo.CurrentCulture, new object[0]);
        }
    }
}
