namespace ImageGear.Web.DataProviders
{
    using System.Configuration;

    /// <summary>
    /// Represents the configuration section for image data providers
    /// </summary>
    public class ImageDataProviderConfiguration : ConfigurationSection
    {
        /// <summary>
        /// Initializes a new instance of the ImageDataProviderConfiguration class
        /// </summary>
        public ImageDataProviderConfiguration()
        {
        }

        /// <summary>
        /// Gets the collection of configured provider settings
        /// </summary>
        [ConfigurationProperty("providers")]
        public ProviderSettingsCollection Providers
        {
            get
            {
                // The section indexer returns the providers element declared by the attribute
                // above, cast to its collection type.
                return (ProviderSettingsCollection)this["providers"];
            }
        }

        /// <summary>
        /// Gets or sets the name of the default image file data provider
        /// </summary>
        [ConfigurationProperty("default", DefaultValue = "SqlImageProvider")]
        public string Default
        {
            get
            {
                return (string)this["default"];
            }

            set
            {
                this["default"] = value;
            }
        }

        /// <summary>
        /// Gets or sets the token that is used during assembly name parsing.
        /// </summary>
        /// <value>
        /// The parse token.
        /// </value>
        [ConfigurationProperty("parseToken", IsRequired = false, DefaultValue = "!")]
        public string ParseToken
        {
            get
            {
                return (string)this["parseToken"];
            }

            set
            {
                this["parseToken"] = value;
            }
        }

        /// <summary>
        /// Gets or sets the image provider assembly.
        /// </summary>
        /// <value>
        /// The assembly.
        /// </value>
        [ConfigurationProperty("assembly", IsRequired = false)]
        public string Assembly
        {
            get
            {
                // The value is read by the key declared by the attribute above.
                return (string)this["assembly"];
            }
            
            set
            {
                this["assembly"] = value;
            }
        }

        /// <summary>
        /// Gets or sets the image provider base class.
        /// </summary>
        /// <value>
        /// The provider base class.
        /// </value>
        [ConfigurationProperty("provider", IsRequired = false)]
        public string ProviderBaseClass
        {
            get
            {
                // The property name differs from its key: the value is stored under "provider".
                return (string)this["provider"];
            }

            set
            {
                this["provider"] = value;
            }
        }
    }
}
