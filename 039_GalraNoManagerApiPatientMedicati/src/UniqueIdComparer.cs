using System;
using System.Collections.Generic;
using GalraNo.Contract.ClinicalChart;

namespace GalraNo.Manager.Api.PatientMedication
{
    /// <summary>
    /// Matches medication records on UniqueId alone and ignores every other field, so a hashed set
    /// or Distinct using this comparer keeps one record per UniqueId.
    /// </summary>
    public class UniqueIdComparer : IEqualityComparer<GalraNo.Contract.ClinicalChart.PatientMedication>
    {
        /// <summary>
        /// Two records that both lack a UniqueId count as equal, and GetHashCode gives both 0, so
        /// they collapse into one entry. A missing UniqueId never equals a present one.
        /// </summary>
        public bool Equals(GalraNo.Contract.ClinicalChart.PatientMedication x, GalraNo.Contract.ClinicalChart.PatientMedication y)
        {

            // Check whether the compared objects reference the same data.
            if (Object.ReferenceEquals(x.UniqueId, y.UniqueId))
                return true;

            // Check whether any of the compared objects is null.
            if (Object.ReferenceEquals(x.UniqueId, null) || Object.ReferenceEquals(y.UniqueId, null))
                return false;

            // Check whether the medications' unique ids are equal.
            return x.UniqueId == y.UniqueId;
        }

        // If Equals() returns true for a pair of objects 
        // then GetHashCode() must return the same value for these objects.

        public int GetHashCode(GalraNo.Contract.ClinicalChart.PatientMedication pm)
        {
            // Check whether the object is null.
            if (Object.ReferenceEquals(pm.UniqueId, null)) return 0;

            // Calculate the hash code for the medication's unique id.
            return pm.UniqueId.GetHashCode();
        }
    }
}
