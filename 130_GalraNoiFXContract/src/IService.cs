namespace GalraNo.iFX.Contract
{
    using System;

    /// <summary>
    /// Base of every service contract (managers, engines, data access). A service is
    /// created per use through CreateService and released with Dispose.
    /// </summary>
    public interface IService : IDisposable
    {
    }
}
