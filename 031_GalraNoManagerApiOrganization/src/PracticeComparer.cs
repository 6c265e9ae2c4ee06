/*
 * Treats two Practice objects as equal when their PracticeId values match, ignoring every other
 * field, so duplicates by id collapse in sets and LINQ operations.
 */
using System.Collections.Generic;

namespace GalraNo.Manager.Api.Organization
{
    public class PracticeComparer : IEqualityComparer<GalraNo.Contract.OrganizationalUnits.Practice>
    {

        #region IEqualityComparer<Practice Members>

        public bool Equals(GalraNo.Contract.OrganizationalUnits.Practice x, GalraNo.Contract.OrganizationalUnits.Practice y)
        {
            return x.PracticeId == y.PracticeId;
        }

        public int GetHashCode(GalraNo.Contract.OrganizationalUnits.Practice obj)
        {
            // The hash is derived from the id Equals compares, keeping hash codes consistent with
            // equality.
            return obj.PracticeId.GetHashCode();
        }

        #endregion
    }
}
