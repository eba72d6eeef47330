using System.Reflection;

namespace ConfigService.ServiceConfigurationUtility
{
    public static class ConfigUtility
    {
        /// <summary>
        /// The value of the named field of the instance's type: static or instance, public or not.
        /// </summary>
        public static object reflectGetField(object instance, string name)
        {
            FieldInfo field = instance.GetType().GetField(name, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.Instance | BindingFlags.FlattenHierarchy);
            return field.GetValue(instance);
        }
    }
}
