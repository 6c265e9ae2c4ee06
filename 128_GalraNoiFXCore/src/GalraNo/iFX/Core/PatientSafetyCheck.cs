using System;
using System.Linq;
using System.Runtime.Serialization;
using GalraNo.iFX.Data.Entity;

namespace GalraNo.iFX.Core
{
    /// <summary>
    /// Compares the record as the user saved it with the record read back from the database: every
    /// stored member (a column, where the type maps its columns; else every data member) that the saved
    /// record gives a value must have come back the same, or the save is refused. Members the user left
    /// empty (the database fills them) and values worked out on reading (no column) are not compared.
    /// </summary>
    public static class PatientSafetyCheck
    {
        public static void Check<T>(T cached, T stored)
        {
            if (stored == null)
                throw new PatientSafetyException(typeof(T).Name + " was not found after it was saved.");

            Type storedMember = typeof(T).GetProperties().Any(p => p.IsDefined(typeof(ColumnAttribute), true))
                ? typeof(ColumnAttribute) : typeof(DataMemberAttribute);
            foreach (CompareResult difference in cached.CompareTo(stored))
            {
                var property = typeof(T).GetProperty(difference.PropertyName);
                object value = difference.OriginalValue;
                bool empty = value == null || value as string == string.Empty
                    || (property.PropertyType.IsValueType && value.Equals(Activator.CreateInstance(property.PropertyType)));
                if (!empty && property.IsDefined(storedMember, true))
                    throw new PatientSafetyException(typeof(T).Name + "." + difference.PropertyName + " differs from the saved value.");
            }
        }
    }
}
