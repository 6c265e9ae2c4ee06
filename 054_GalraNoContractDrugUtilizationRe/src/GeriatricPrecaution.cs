/*
 * Carries one geriatric precaution row for a drug: a code and GcnSeqNo, a severity level, six
 * organ-system flags and a comment, mapped from columns and sent as a data contract. Unlike
 * Contraindication, it has no copy constructor, so copies must be made member by member.
 */
namespace GalraNo.Contract.DrugUtilizationReview
{
    using System.Runtime.Serialization;

    using GalraNo.iFX.Data.Entity;

    [DataContract(Name = "GeriatricPrecaution", Namespace = "GalraNo.Contract.DrugUtilizationReview")]
    public class GeriatricPrecaution : IExtensibleDataObject
    {
        public ExtensionDataObject ExtensionData { get; set; }

        [Column("geri_code")]
        [DataMember]
        public int Code { get; set; }

        [Column("gcn_seqno")]
        [DataMember]
        public int GcnSeqNo { get; set; }

        [Column("geri_desc")]
        [DataMember]
        public string Description { get; set; }

        [Column("geri_sl")]
        [DataMember]
        public int SeverityLevel { get; set; }

        /// <summary>
        /// The six bool indicators each map to a separate column; turning a column value into a
        /// bool is left to the mapping layer.
        /// </summary>
        [Column("geri_rnl")]
        [DataMember]
        public bool RenalIndicator { get; set; }

        [Column("geri_hep")]
        [DataMember]
        public bool HepaticIndicator { get; set; }

        [Column("geri_card")]
        [DataMember]
        public bool CardiovascularIndicator { get; set; }

        [Column("geri_pulm")]
        [DataMember]
        public bool PulmonaryIndicator { get; set; }

        [Column("geri_neur")]
        [DataMember]
        public bool NeurologicIndicator { get; set; }

        [Column("geri_end")]
        [DataMember]
        public bool EndocrineIndicator { get; set; }

        [Column("geri_cmnt")]
        [DataMember]
        public string Comment { get; set; }

#pragma warning disable
        public GeriatricPrecaution()
#pragma warning restore
        {
        }
    }
}
