/*
 * Treats two Enterprise objects as equal when their EnterpriseId values match, ignoring every
 * other field, for hash-based collections and LINQ set operations.
 */
using System.Collections.Generic;

namespace GalraNo.Manager.Api.Organization
{
    public class EnterpriseComparer : IEqualityComparer<GalraNo.Contract.OrganizationalUnits.Enterprise>
    {

        #region IEqualityComparer<Enterprise Members>

        public bool Equals(GalraNo.Contract.OrganizationalUnits.Enterprise x, GalraNo.Contract.OrganizationalUnits.Enterprise y)
        {
            return x.EnterpriseId == y.EnterpriseId;
        }

        public int GetHashCode(GalraNo.Contract.OrganizationalUnits.Enterprise obj)
        {
            // The hash is taken from the same id that Equals compares, so enterprises that are
            // equal always produce matching hash codes.
            return obj.EnterpriseId.GetHashCode();
        }

        #endregion
    }
}
