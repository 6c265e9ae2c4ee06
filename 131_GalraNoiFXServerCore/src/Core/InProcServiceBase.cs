namespace GalraNo.iFX.Server.Core
{
    using GalraNo.iFX.Server.SessionManagement;

    /// <summary>
    /// Base of the engines and data access classes that services create in-process. Session is
    /// null where a class is created with new.
    /// </summary>
    public abstract class InProcServiceBase
    {
        public Session Session { get; set; }

        public T CreateService<T>()
        {
            return ServiceFactory.Create<T>(Session);
        }

        public void Dispose()
        {
        }
    }
}
