using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;

namespace GalraNo.iFX.Core
{
    /// <summary>
    /// Compares the record as the user saved it with the record read back from the database: the
    /// required data members must be the same, or the save is refused.
    /// </summary>
    public static class PatientSafetyCheck
    {
        public static void Check<T>(T cached, T stored)
        {
            if (stored == null)
                throw new PatientSafetyException(typeof(T).Name + " was not found after it was saved.");

            foreach (CompareResult difference in cached.CompareTo(stored))
            {
                var member = typeof(T).GetProperty(difference.PropertyName).GetCustomAttributes(typeof(DataMemberAttribute), true).Cast<DataMemberAttribute>().FirstOrDefault();
                if (member != null && member.IsRequired)
                    throw new PatientSafetyException(typeof(T).Name + "." + difference.PropertyName + " differs from the saved value.");
            }
        }
    }
}
