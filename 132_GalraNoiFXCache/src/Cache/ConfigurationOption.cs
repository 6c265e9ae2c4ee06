namespace GalraNo.iFX.Cache
{
    using System;
    using GalraNo.iFX.Data.Entity;

    /// <summary>
    /// A configuration option of an application. (configuration_options)
    /// </summary>
    public class ConfigurationOption
    {
        [Column("app_name")]
        public string AppName { get; set; }

        [Column("instance_name")]
        public string InstanceName { get; set; }

        [Column("key_name")]
        public string KeyName { get; set; }

        [Column("option_value")]
        public string OptionValue { get; set; }
    }
}
