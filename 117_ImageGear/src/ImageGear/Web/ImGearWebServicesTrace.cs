using System.Diagnostics;
using ImageGear.Web.Services;

namespace ImageGear.Web
{
    /// <summary>The web service's log: writes to the services' trace source at the level given.</summary>
    internal class ImGearWebServicesTrace
    {
        private static readonly ImGearWebServicesTrace instance = new ImGearWebServicesTrace();

        internal static ImGearWebServicesTrace Instance
        {
            get { return instance; }
        }

        internal void Write(TraceLevel level, string message)
        {
            TraceEx trace = TraceEx.CreateInstance();
            switch (level)
            {
                case TraceLevel.Error:
                    trace.Error(0, message);
                    break;
                case TraceLevel.Warning:
                    trace.Warning(0, message);
                    break;
                case TraceLevel.Info:
                    trace.Info(message);
                    break;
                case TraceLevel.Verbose:
                    trace.Verbose(message);
                    break;
            }
        }
    }
}
