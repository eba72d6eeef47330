namespace ConfigService.ServiceConfiguration.IDAL
{
    /// <summary>
    /// The node communication DAL that NodeCommunicationDBFactory loads from the caller's assembly.
    /// </summary>
    public interface INodeCommunicationDB
    {
    }
}
