namespace GalraNo.ServiceManager.Contract.Service
{
    /// <summary>
    /// State of a GalraNo service or site on a managed server, as its Remote Manager reports it.
    /// </summary>
    public enum Status
    {
        Unknown,
        Running,
        Stopped
    }
}
