using System;
using System.Diagnostics;

namespace ImageGear.Core
{
    /// <summary>
    /// Reports a problem that does not stop the work, such as a colour profile that could not be
    /// applied; warnings go to the trace listeners.
    /// </summary>
    public sealed class ImGearWarning
    {
        private ImGearWarning()
        {
        }

        /// <summary>Where a warning goes: D.</summary>
        public static readonly Action<ImGearErrorCodes, string> AddWarning = Warn;

        public static void Warn(ImGearErrorCodes code, string message)
        {
            D(code, message);
        }

        public static void D(ImGearErrorCodes code, string message, params object[] args)
        {
            if (args != null && args.Length != 0)
            {
                message = string.Format(message, args);
            }
            Trace.TraceWarning("{0}: {1}", code, message);
        }
    }
}
