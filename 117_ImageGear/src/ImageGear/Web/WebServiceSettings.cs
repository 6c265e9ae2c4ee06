using System.Configuration;

namespace ImageGear.Web
{
    /// <summary>The web service's settings, read from appSettings.</summary>
    internal static class WebServiceSettings
    {
        internal static string GetValue(string name)
        {
            return ConfigurationManager.AppSettings[name];
        }
    }
}
