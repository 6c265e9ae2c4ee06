namespace GalraNo.iFX.Server.SessionManagement
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Holds the open sessions and tells the host when one opens or closes.
    /// </summary>
    public static class SessionManager
    {
        private static readonly Dictionary<string, Session> _sessions = new Dictionary<string, Session>();

        public static event EventHandler<SessionEventArgs> SessionAddedEvent;

        public static event EventHandler<SessionEventArgs> SessionRemovedEvent;

        /// <summary>
        /// The open session with this id, opened (and announced) on first use.
        /// </summary>
        public static Session GetSession(string sessionId)
        {
            bool added;
            return GetSession(sessionId, out added);
        }

        /// <summary>
        /// The open session with this id; added tells whether this call opened it.
        /// </summary>
        internal static Session GetSession(string sessionId, out bool added)
        {
            Session session;
            lock (_sessions)
            {
                added = !_sessions.TryGetValue(sessionId, out session);
                if (!added)
                {
                    return session;
                }
                session = new Session(sessionId);
                _sessions.Add(sessionId, session);
            }

            var handler = SessionAddedEvent;
            if (handler != null)
            {
                handler(null, new SessionEventArgs(sessionId));
            }
            return session;
        }

        public static void RemoveSession(string sessionId)
        {
            lock (_sessions)
            {
                if (!_sessions.Remove(sessionId))
                {
                    return;
                }
            }

            var handler = SessionRemovedEvent;
            if (handler != null)
            {
                handler(null, new SessionEventArgs(sessionId));
            }
        }
    }
}
