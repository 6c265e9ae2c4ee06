namespace GalraNo.Manager.Api.PatientAllergy.Formatter
{
    /// <summary>
    /// The name formats of GalraNo.iFX.Formatter.Formatter, called on the last name.
    /// </summary>
    internal static class NameFormatter
    {
        internal static string ToFullName(this string lastName, string firstName, string middleName)
        {
            return GalraNo.iFX.Formatter.Formatter.ToFullName(lastName, firstName, middleName);
        }
    }
}
