using System;

namespace GalraNo.Engine.Erx.SureScripts._10_6
{
    /// <summary>
    /// Conversions for the 10.6 messages that GalraNo.Erx reads and writes.
    /// </summary>
    public static class Utility
    {
        /// <summary>The date that stands for "not given" in a message, as GalraNo.Erx reads it.</summary>
        public static DateTime DefaultDate()
        {
            return GalraNo.Erx.Data.Utility.DefaultDate;
        }

        /// <summary>The dose form as sent; the message carries it as text.</summary>
        public static string GetDoseFormDescription(string dosageForm)
        {
            return dosageForm ?? string.Empty;
        }

        /// <summary>The strength unit as sent; the message carries it as text.</summary>
        public static string GetUnitDescription(string strengthUnits)
        {
            return strengthUnits ?? string.Empty;
        }
    }
}
