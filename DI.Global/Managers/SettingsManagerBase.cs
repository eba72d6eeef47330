using System.Configuration;

namespace DI.Global.Managers
{
	public class SettingsManagerBase
	{
		protected static ILogManager _logManager;

		/// <summary>
		/// The named entry of the config file's connectionStrings, or null when it is absent.
		/// </summary>
		protected static string GetConnectionString(string name)
		{
			ConnectionStringSettings settings = ConfigurationManager.ConnectionStrings[name];
			return (settings != null) ? settings.ConnectionString : null;
		}
	}
}
