namespace GalraNo.SigEvents
{
    using System.Collections.Generic;

    /// <summary>
    /// The significant-event context of each open session, keyed by session id.
    /// </summary>
    public static class SigEventClient
    {
        private static readonly Dictionary<string, SigEventContext> _contexts = new Dictionary<string, SigEventContext>();

        public static IDictionary<string, SigEventContext> Context
        {
            get { return _contexts; }
        }

        public static void AddContext(string sessionId)
        {
            lock (_contexts)
            {
                _contexts[sessionId] = new SigEventContext(sessionId);
            }
        }

        public static void RemoveContext(string sessionId)
        {
            lock (_contexts)
            {
                _contexts.Remove(sessionId);
            }
        }
    }
}
