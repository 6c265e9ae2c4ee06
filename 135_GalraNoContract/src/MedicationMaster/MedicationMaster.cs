namespace GalraNo.Contract.MedicationMaster
{
    using System;
    using System.Runtime.Serialization;

    [DataContract(Name = "MedicationMaster", Namespace = "GalraNo.Contract.MedicationMaster")]
    public class MedicationMaster : IExtensibleDataObject
    {
        public ExtensionDataObject ExtensionData { get; set; }

        [DataMember]
        public CustomDosageOrder CustomSig { get; set; }

        [DataMember]
        public string BrandName { get; set; }

        [DataMember]
        public DateTime DateStopped { get; set; }

        [DataMember]
        public string DeaId { get; set; }

        [DataMember]
        public string Dose { get; set; }

        [DataMember]
        public string Form { get; set; }

        [DataMember]
        public int GcnSeqno { get; set; }

        [DataMember]
        public string GenericIndicator { get; set; }

        [DataMember]
        public string GenericName { get; set; }

        [DataMember]
        public bool GenericOkInd { get; set; }

        [DataMember]
        public int HICLSeqno { get; set; }

        [DataMember]
        public bool IsGenericOk { get; set; }

        [DataMember]
        public int LimitRefillsCount { get; set; }

        [DataMember]
        public DateTime LimitRefillsDate { get; set; }

        [DataMember]
        public bool LimitRefillsInd { get; set; }

        [DataMember]
        public int MedId { get; set; }

        [DataMember]
        public string NdcId { get; set; }

        [DataMember]
        public string Quantity { get; set; }

        [DataMember]
        public string Refills { get; set; }

        [DataMember]
        public string RxUnitCode { get; set; }

        [DataMember]
        public string SigDesc { get; set; }

        [DataMember]
        public DateTime StartDate { get; set; }

        [DataMember]
        public string Units { get; set; }

        /// <summary>
        /// Whether medication names show in tall-man lettering for this practice: the practice
        /// preference "TallManEnabled" (Y or 1) in preference_groups.
        /// </summary>
        public bool IsTallManEnabled(string userId, string practiceId, string enterpriseId)
        {
            using (var client = new GalraNo.Data.DatabaseClient(GalraNo.Core.InstanceMgr.ProcessInstance, GalraNo.iFX.Core.Settings.MainDbDriver, GalraNo.iFX.Core.Settings.MainDbConnectionString))
            {
                string value = client.ExecuteSmartValue("SELECT pref_value FROM preference_groups WHERE pref_key = 'TallManEnabled' AND enterprise_id = @enterpriseId AND practice_id = @practiceId",
                    new GalraNo.Data.SmartParam("@enterpriseId", enterpriseId),
                    new GalraNo.Data.SmartParam("@practiceId", practiceId)).GetString();
                return value == "Y" || value == "1";
            }
        }
    }
}
