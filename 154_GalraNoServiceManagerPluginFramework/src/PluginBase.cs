using System;
using System.Collections.Generic;

namespace GalraNo.ServiceManager.Plugin.Framework
{
    /// <summary>
    /// A Server Manager plugin: a GalraNo product whose services the console installs and
    /// upgrades. Plugins are found by PluginDiscovery in the console's folder.
    /// </summary>
    public abstract class PluginBase
    {
        public abstract string Name { get; }

        public abstract string Description { get; }

        /// <summary>The installable components (services) of the plugin.</summary>
        public abstract IEnumerable<IPluginComponent> PluginComponents { get; }
    }

    /// <summary>
    /// One installable component of a plugin, known to the upgrade repository by ComponentName.
    /// </summary>
    public interface IPluginComponent
    {
        string ComponentName { get; }
    }
}
