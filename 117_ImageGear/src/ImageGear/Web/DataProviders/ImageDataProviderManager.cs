/*
 * Loads the image data providers named in the imageGear configuration section into static fields
 * shared by the application domain, and exposes the collection, the default provider and a URL
 * parsing token. The static constructor runs Initialize before any member is used; getters call it
 * again when the field they test is null. If Initialize throws there, the type initializer fails
 * and later uses throw TypeInitializationException.
 */
using System;
using System.Configuration;
using System.ComponentModel;
using System.Globalization;
using System.Web.Configuration;

using A;

namespace ImageGear.Web.DataProviders
{
    /// <summary>
    /// Manages how and where the Art data will be stored.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public sealed class ImageDataProviderManager
    {
        #region Fields

        private static ImageDataProvider _defaultProvider;
        private static ImageDataProvider _guardDefaultProviderInstantiated;
        private static ImageDataProviderCollection _providers;
        private static bool _providersInitialized;
        private static string _parseToken;

        #endregion

        #region Construction & Destruction

        /// <summary>
        /// Sets the token before Initialize, which overwrites it with the configured ParseToken
        /// once providers have loaded.
        /// </summary>
        static ImageDataProviderManager()
        {
            _providersInitialized = false;
            _parseToken = "%imagegear%";

            Initialize();

            _providersInitialized = true;
        }   // End of ImageDataProviderManager()
        /// <summary>
        /// Private, so the class cannot be created from outside; it repeats Initialize only while
        /// the flag is false.
        /// </summary>
        private ImageDataProviderManager()
        {
            if (_providersInitialized == false)
            {
                Initialize();

                _providersInitialized = true;
            }
        }   // End of ImageDataProviderManager()

        #endregion


        #region Properties

        /// <summary>
        /// Gets the image data providers.
        /// </summary>
        public static ImageDataProviderCollection Providers
        {
            get
            {
                if (_providers == null)
                    Initialize();

                return _providers;
            }
        }

        /// <summary>
        /// Gets the image data provider.
        /// </summary>
        public static ImageDataProvider Provider
        {
            get
            {
                if (_defaultProvider == null)
                    Initialize();

                return _defaultProvider;
            }
        }


        /// <summary>
        /// Gets the url parsing token.
        /// </summary>
        public static string ParseToken
        {
            // Tests _defaultProvider, not _parseToken, so a null configured token is returned as
            // is while a default provider exists.
            get
            {
                if (_defaultProvider == null)
                    Initialize();
                return _parseToken;
            }
        }

        #endregion

        #region Methods

        private static void Initialize()
        {
            try
            {
                // GetSection returns null when the section is absent; that case becomes a
                // ConfigurationErrorsException, which the catch below logs and rethrows.
                ImageDataProviderConfiguration providerConfiguration = (ImageDataProviderConfiguration)ConfigurationManager.GetSection("imageGear");
                if (providerConfiguration == null)
                    throw new ConfigurationErrorsException("The imageGear configuration section is not configured.");

                // The collection is replaced before the loop, so a provider that fails to
                // instantiate leaves _providers holding only those added before it.
                _providers = new ImageDataProviderCollection();
                foreach (ProviderSettings providerSetting in providerConfiguration.Providers)
                {
                    // InstantiateProvider builds each provider from its settings and requires its
                    // type to be an ImageDataProvider.
                    System.Configuration.Provider.ProviderBase provider = ProvidersHelper.InstantiateProvider(providerSetting, typeof(ImageDataProvider));
                    _providers.Add(providerSetting.Name, provider);
                }
                _guardDefaultProviderInstantiated = _providers[providerConfiguration.Default];
                _defaultProvider = _providers[providerConfiguration.Default];
                _parseToken = providerConfiguration.ParseToken;

                // Only the guard copy is tested; a Default name that yields no provider is logged
                // and becomes an ArgumentException.
                if (_guardDefaultProviderInstantiated == null)
                {
                    int errorCode = -1;
                    string message = string.Format(CultureInfo.InvariantCulture, ErrorCodes.InvalidPegasusConfigurationMsg);
                    ImagingLog.GetInstance().LogError(errorCode, message);
                    throw new ArgumentException("System Configuration Error");
                }
            }
            catch (Exception e)
            {
                int errorCode = -1;
                string message = string.Format(
                    CultureInfo.InvariantCulture,
                    "Error reading Pegasus configuration manager settings : {0}",
                    e.Message);
                ImagingLog.GetInstance().LogError(errorCode, message);
                // throw; keeps the original exception and stack trace, so callers see the real
                // cause after it is logged.
                throw;
            }
        }

        #endregion
    }   // End of ImageDataProviderManager  class

}   // End of ImageGear.Web.DataProviders  namespace
