using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace GalraNo.ServiceManager.Plugin.Framework
{
    /// <summary>
    /// Finds the plugins: every public, non-abstract PluginBase with a parameterless constructor
    /// in the assemblies of the application folder.
    /// </summary>
    public static class PluginDiscovery
    {
        public static PluginBase[] Discover()
        {
            List<PluginBase> plugins = new List<PluginBase>();
            foreach (string file in Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory, "*.dll"))
            {
                Type[] types;
                try
                {
                    types = Assembly.LoadFrom(file).GetTypes();
                }
                catch (BadImageFormatException) { continue; }
                catch (ReflectionTypeLoadException ex) { types = ex.Types.Where(t => t != null).ToArray(); }
                catch (FileLoadException) { continue; }

                foreach (Type type in types)
                {
                    if (type.IsPublic && !type.IsAbstract && typeof(PluginBase).IsAssignableFrom(type) && type.GetConstructor(Type.EmptyTypes) != null)
                        plugins.Add((PluginBase)Activator.CreateInstance(type));
                }
            }
            return plugins.ToArray();
        }
    }
}
