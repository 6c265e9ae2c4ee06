using System;
using System.Configuration;

namespace GalraNo.ServiceManager.Plugin.Framework
{
    /// <summary>
    /// The "pluginSettings" config section: which plugins are enabled, by the plugin type's full
    /// name. A plugin with no entry is enabled.
    /// &lt;pluginSettings&gt;&lt;plugins&gt;&lt;add type="..." enabled="false" /&gt;&lt;/plugins&gt;&lt;/pluginSettings&gt;
    /// </summary>
    public class PluginSettings : ConfigurationSection
    {
        [ConfigurationProperty("plugins", IsDefaultCollection = false)]
        [ConfigurationCollection(typeof(PluginConfigurationCollection))]
        public PluginConfigurationCollection PluginConfigurations
        {
            get { return (PluginConfigurationCollection)base["plugins"]; }
        }
    }

    public class PluginConfiguration : ConfigurationElement
    {
        public PluginConfiguration() { }

        public PluginConfiguration(string type, bool enabled)
        {
            Type = type;
            Enabled = enabled;
        }

        [ConfigurationProperty("type", IsRequired = true, IsKey = true)]
        public string Type
        {
            get { return (string)base["type"]; }
            set { base["type"] = value; }
        }

        [ConfigurationProperty("enabled", DefaultValue = true)]
        public bool Enabled
        {
            get { return (bool)base["enabled"]; }
            set { base["enabled"] = value; }
        }
    }

    public class PluginConfigurationCollection : ConfigurationElementCollection
    {
        protected override ConfigurationElement CreateNewElement()
        {
            return new PluginConfiguration();
        }

        protected override object GetElementKey(ConfigurationElement element)
        {
            return ((PluginConfiguration)element).Type;
        }

        /// <summary>Null when the type has no entry.</summary>
        public new PluginConfiguration this[string type]
        {
            get { return (PluginConfiguration)BaseGet(type); }
        }

        /// <summary>Adds the entry, or replaces the one the type has.</summary>
        public void Set(PluginConfiguration configuration)
        {
            if (BaseGet(configuration.Type) != null) BaseRemove(configuration.Type);
            BaseAdd(configuration);
        }
    }
}
