namespace GalraNo.iFX.Server.Core
{
    using System;
    using System.ServiceModel;
    using GalraNo.iFX.Contract;
    using GalraNo.iFX.Server.SessionManagement;

    /// <summary>
    /// Base of the Manager services hosted over WCF. The session is the one a client carries in
    /// its messages with ClientSessionBehavior, or else the client's WCF session (one per call
    /// where the binding has none); it closes when the instance that opened it is disposed.
    /// </summary>
    public abstract class ServiceBase : IDisposable
    {
        private Session _session;
        private bool _ownsSession;

        public Session Session
        {
            get
            {
                if (_session == null)
                {
                    var context = OperationContext.Current;
                    var sessionId = context != null ? context.SessionId : null;
                    int header = context != null ? context.IncomingMessageHeaders.FindHeader(ClientSessionBehavior.HeaderName, ClientSessionBehavior.HeaderNamespace) : -1;
                    if (header >= 0)
                    {
                        sessionId = context.IncomingMessageHeaders.GetHeader<string>(header);
                    }
                    _session = SessionManager.GetSession(sessionId ?? Guid.NewGuid().ToString(), out _ownsSession);
                }
                return _session;
            }
        }

        public bool Disposed { get; private set; }

        public T CreateService<T>()
        {
            return ServiceFactory.Create<T>(Session);
        }

        public virtual void Dispose()
        {
            Disposed = true;
            if (_ownsSession)
            {
                SessionManager.RemoveSession(_session.SessionId);
            }
        }

        /// <summary>
        /// Works in the session of the service that created this one.
        /// </summary>
        internal void UseSession(Session session)
        {
            _session = session;
        }
    }
}
