using System;

namespace GalraNo.DataAccess.Appointments
{
    /// <summary>
    /// Converts values to the forms the appointment tables store.
    /// </summary>
    public static class ApptsDAConverter
    {
        /// <summary>
        /// The appt_date form, year, month and day with no separators: 5 March 2024 gives "20240305".
        /// </summary>
        public static string ToShortDateString(DateTime date)
        {
            return date.ToString("yyyyMMdd");
        }
    }
}
