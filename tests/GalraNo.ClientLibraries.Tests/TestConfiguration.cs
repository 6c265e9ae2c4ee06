using System.Configuration;
using System.Runtime.CompilerServices;

namespace System.Runtime.CompilerServices
{
    internal sealed class ModuleInitializerAttribute : Attribute
    {
    }
}

namespace GalraNo.ClientLibraries.Tests
{
    internal static class TestConfiguration
    {
        // With no entry assembly (a test domain), Mono takes the configuration of the assembly that
        // first reads it, so this one reads it before RestSharp or WinForms can.
        [ModuleInitializer]
        internal static void Load()
        {
            ConfigurationManager.GetSection("connectionStrings");
        }
    }
}
