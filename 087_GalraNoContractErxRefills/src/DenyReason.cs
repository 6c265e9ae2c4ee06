/*
 * Lists the reasons a refill can be denied, serialized by member name since no EnumMember supplies
 * a Value.
 */
using System.Runtime.Serialization;

namespace GalraNo.Contract.ErxRefills
{
    [DataContract(Name = "DenyReason", Namespace = "GalraNo.Contract.ErxRefills")]
    public enum DenyReason
    {
        [EnumMember]
        ePERSON_UNKNOWN,
        [EnumMember]
        ePERSON_NOT_PATIENT,
        [EnumMember]
        ePERSON_NO_LONGER_PATIENT,
        [EnumMember]
        eREFILL_TOO_SOON,
        [EnumMember]
        eMED_NOT_PRESCRIBED,
        [EnumMember]
        ePATIENT_CONTACT_PRESCRIBER,
        [EnumMember]
        eREFILL_NOT_APPROPRIATE,
        [EnumMember]
        eDENY_NEWRX_TO_FOLLOW,
        /// <summary>
        /// eNONE has underlying value 8, so adding members before it renumbers it.
        /// </summary>
        [EnumMember]
        eNONE
    }
}
