namespace ConfigService.ServiceConfiguration.IDAL
{
    /// <summary>
    /// The configuration DAL that ConfigurationDBFactory loads from the caller's assembly.
    /// </summary>
    public interface IConfigurationDB
    {
    }
}
