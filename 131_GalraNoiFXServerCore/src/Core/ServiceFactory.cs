namespace GalraNo.iFX.Server.Core
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using GalraNo.iFX.Server.SessionManagement;

    /// <summary>
    /// Finds the service classes among the program's assemblies (GalraNo.*.dll beside the host)
    /// and creates them in-process for a session.
    /// </summary>
    internal static class ServiceFactory
    {
        private static readonly Dictionary<Type, Type> _implementations = new Dictionary<Type, Type>();
        private static Type[] _types;

        /// <summary>
        /// The program's class of this full name, or null.
        /// </summary>
        internal static Type FindType(string fullName)
        {
            return Types().FirstOrDefault(t => t.FullName == fullName);
        }

        /// <summary>
        /// Creates the class that implements T and hands it the session.
        /// </summary>
        internal static T Create<T>(Session session)
        {
            Type type;
            lock (_implementations)
            {
                if (!_implementations.TryGetValue(typeof(T), out type))
                {
                    type = Types().FirstOrDefault(t => t.IsClass && !t.IsAbstract && typeof(T).IsAssignableFrom(t));
                    if (type == null)
                    {
                        throw new InvalidOperationException("No service implements " + typeof(T).FullName + ".");
                    }
                    _implementations.Add(typeof(T), type);
                }
            }

            var ctor = type.GetConstructor(new[] { typeof(Session) });
            if (ctor != null)
            {
                return (T)ctor.Invoke(new object[] { session });
            }

            var service = Activator.CreateInstance(type);
            var inProc = service as InProcServiceBase;
            if (inProc != null)
            {
                inProc.Session = session;
            }
            var manager = service as ServiceBase;
            if (manager != null)
            {
                manager.UseSession(session);
            }
            return (T)service;
        }

        private static Type[] Types()
        {
            lock (_implementations)
            {
                if (_types == null)
                {
                    foreach (var file in Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory, "GalraNo.*.dll"))
                    {
                        try
                        {
                            Assembly.LoadFrom(file);
                        }
                        catch (BadImageFormatException)
                        {
                        }
                    }

                    _types = AppDomain.CurrentDomain.GetAssemblies()
                        .Where(a => a.GetName().Name.StartsWith("GalraNo.", StringComparison.Ordinal))
                        .OrderBy(a => a.GetName().Name, StringComparer.Ordinal)
                        .SelectMany(LoadableTypes)
                        .ToArray();
                }
                return _types;
            }
        }

        private static IEnumerable<Type> LoadableTypes(Assembly assembly)
        {
            try
            {
                return assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException ex)
            {
                return ex.Types.Where(t => t != null);
            }
        }
    }
}
