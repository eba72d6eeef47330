/*
 * Provides the connection strings for the test service database and the log database. Each getter
 * uses its public static field when code has set it, and otherwise reads the named connection
 * string through the base class. Both constructors store the LogManager singleton in the inherited
 * _logManager.
 */
using System;

namespace VELMEDOR.TestService.Global.Managers
{
    /// <summary>
    /// Bu sınıfa uygulamaya özel anahtar ve değerler buraya yazılacak. Bu anahtarlar ve değerler web.config, exe.config, appsettings.config, servicereference gibi alanlarda kullanılabilir.
    /// </summary>
    public class SettingsManager : DI.Global.Managers.SettingsManagerBase
    {
        static SettingsManager()
        {
            _logManager = LogManager.Instance;
        }

        public SettingsManager()
        {
            _logManager = LogManager.Instance;
        }

        //Connection String'ler
        public static string TESTSERVICEDB_CONNECTIONSTRING;
        public static string TestServiceDBConnectionString
        {
            get
            {
                string connectionString = TESTSERVICEDB_CONNECTIONSTRING;
                // A null or empty field falls back to the "TestServiceDB" entry, so setting the
                // field overrides the configuration.
                if (string.IsNullOrEmpty(connectionString)) connectionString = GetConnectionString("TestServiceDB");
                return connectionString;
            }
        }

        public static string LOGDB_CONNECTIONSTRING;
        public static string LogDBConnectionString
        {
            get
            {
                string connectionString = LOGDB_CONNECTIONSTRING;
                if (string.IsNullOrEmpty(connectionString)) connectionString = GetConnectionString("LogDB");
                return connectionString;
            }
        }

    }
}
