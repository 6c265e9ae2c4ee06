/*
 * Holds one provider's favorite group as a data contract for serialization, and tags each property
 * with a column name so the same type describes both the serialized message and the stored row.
 */
using System;
using System.Runtime.Serialization;
using GalraNo.iFX.Data.Entity;

namespace GalraNo.Contract.Api.FavoriteMedicationSearch
{
    #region FavoriteGroup Object

    /// <summary>
    /// The explicit namespace fixes the serialized contract namespace instead of the default one
    /// derived from the CLR namespace.
    /// </summary>
    [DataContract(Namespace = "GalraNo.Contract.Api.FavoriteMedicationSearch")]
    public class FavoriteGroup
    {
        /// <summary>
        /// The property name differs from its column name, order_group_id.
        /// </summary>
        [DataMember]
        [Column("order_group_id")]
        public Guid FavoriteGroupId { get; set; }

        [DataMember]
        [Column("provider_id")]
        public Guid ProviderId { get; set; }

        [DataMember]
        [Column("private_group_ind")]
        public Boolean IsPrivateGroup { get; set; }

        [DataMember]
        [Column("group_name")]
        public String FavoriteGroupName { get; set; }

        [DataMember]
        [Column("seq_num")]
        public Int32 SequenceNumber { get; set; } 

        [DataMember]
        [Column("default_ind")]
        public Boolean IsDefault { get; set; }
    }

    #endregion
} // namespace GalraNo.Contract.Api.FavoriteMedicationSearch
