namespace GalraNo.iFX.Server.SessionManagement
{
    using System;
    using System.Collections.Generic;
    using System.Reflection;
    using GalraNo.iFX.Contract;
    using GalraNo.iFX.Server.Security;

    /// <summary>
    /// The state of one client session: the signed-in user, the product and time zone it works
    /// in, and one context object per context type.
    /// </summary>
    public class Session
    {
        private readonly Dictionary<Type, object> _contexts = new Dictionary<Type, object>();

        public Session(string sessionId)
        {
            SessionId = sessionId;
        }

        public string SessionId { get; private set; }

        public User User { get; set; }

        public SourceApplication ProductId { get; set; }

        public string TimeZone { get; set; }

        public int TimeZoneReferenceId { get; set; }

        public bool TimeZonesEnabled { get; set; }

        /// <summary>
        /// The user's id; -1 while no user is signed in.
        /// </summary>
        public int UserId
        {
            get { return User == null ? -1 : User.UserId; }
        }

        public string EnterpriseId
        {
            get { return User == null ? null : User.EnterpriseId; }
        }

        public string PracticeId
        {
            get { return User == null ? null : User.PracticeId; }
        }

        /// <summary>
        /// The session's context of type T, created on first use with its (Session) constructor,
        /// or else its default one.
        /// </summary>
        public T GetContext<T>() where T : class
        {
            lock (_contexts)
            {
                object context;
                if (!_contexts.TryGetValue(typeof(T), out context))
                {
                    var ctor = typeof(T).GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new[] { typeof(Session) }, null);
                    context = ctor != null ? ctor.Invoke(new object[] { this }) : Activator.CreateInstance(typeof(T), true);
                    _contexts.Add(typeof(T), context);
                }
                return (T)context;
            }
        }
    }
}
