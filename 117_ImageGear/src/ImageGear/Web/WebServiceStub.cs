using System.Web.Hosting;

namespace ImageGear.Web
{
    /// <summary>Tells whether the service runs hosted in ASP.NET.</summary>
    internal static class WebServiceStub
    {
        internal static bool IsHosted()
        {
            return HostingEnvironment.IsHosted;
        }
    }
}
