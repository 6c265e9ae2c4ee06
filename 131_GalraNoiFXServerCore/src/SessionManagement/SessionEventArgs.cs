namespace GalraNo.iFX.Server.SessionManagement
{
    using System;

    public class SessionEventArgs : EventArgs
    {
        public SessionEventArgs(string sessionId)
        {
            SessionId = sessionId;
        }

        public string SessionId { get; private set; }
    }
}
