using ImageGear.Web.Services;

namespace A
{
    /// <summary>
    /// The component loader's event log: errors and messages go to the web services' trace source.
    /// </summary>
    internal class ImagingLog
    {
        private static readonly ImagingLog instance = new ImagingLog();

        private ImagingLog()
        {
        }

        internal static ImagingLog GetInstance()
        {
            return instance;
        }

        internal void LogError(int code, string message)
        {
            TraceEx.CreateInstance().Error(code, message);
        }

        internal void LogMessage(string message)
        {
            TraceEx.CreateInstance().Info(message);
        }
    }
}
