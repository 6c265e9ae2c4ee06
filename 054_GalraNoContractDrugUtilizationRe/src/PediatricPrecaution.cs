/*
 * Carries one pediatric precaution row for a drug: code, GcnSeqNo, severity, an age range and
 * precaution text, mapped from columns and sent as a data contract.
 */
namespace GalraNo.Contract.DrugUtilizationReview
{
    using System.Runtime.Serialization;

    using GalraNo.iFX.Data.Entity;

    [DataContract(Name = "PediatricPrecaution", Namespace = "GalraNo.Contract.DrugUtilizationReview")]
    public class PediatricPrecaution : IExtensibleDataObject
    {
        public ExtensionDataObject ExtensionData { get; set; }

        [Column("pedi_code")]
		[DataMember]
        public int Code { get; set; }

        [Column("gcn_seqno")]
		[DataMember]
		public int GcnSeqNo { get; set; }

        [Column("pedi_desc")]
		[DataMember]
		public string Description { get; set; }

        [Column("pedi_sl")]
		[DataMember]
		public int SeverityLevel { get; set; }

        /// <summary>
        /// MinAge and MaxAge are plain ints with no unit or ordering check here, so a MinAge
        /// greater than MaxAge is accepted.
        /// </summary>
        [Column("pedi_minag")]
		[DataMember]
        public int MinAge { get; set; }

        [Column("pedi_maxag")]
		[DataMember]
        public int MaxAge { get; set; }

        [Column("pedi_prctn")]
		[DataMember]
        public string Precaution { get; set; }
        
#pragma warning disable
        public PediatricPrecaution()
#pragma warning restore
        {
        }
    }
}
