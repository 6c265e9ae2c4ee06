/*
 * Describes one refill request as listed by GetPendingRefills and getUnMatchedRefills, with its
 * ids, medication, requested quantity, sig, patient, date and matched person.
 */
using System;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using GalraNo.iFX.Data.Entity;

namespace GalraNo.Contract.ErxRefills
{
    [DataContract(Name = "RefillRequest", Namespace = "GalraNo.Contract.ErxRefills")]
    public class RefillRequest : IExtensibleDataObject
    {
        public ExtensionDataObject ExtensionData { get; set; }

        /// <summary>
        /// PatientName and ExclusionList are left null and RefillDate at DateTime.MinValue, unlike
        /// the fields set here.
        /// </summary>
        public RefillRequest()
        {
            RequestId = Guid.Empty;
            WorkflowTaskId = Guid.Empty;
            MedicationName = string.Empty;
            RequestedRefillQuantity = 0;
            Sig = string.Empty; 
        }

        /// <summary>
        /// Only the first four properties carry a ColumnAttribute with a lower-case string; the
        /// rest have none.
        /// </summary>
        [ColumnAttribute("request_id")]
        [DataMember]
        public Guid RequestId { get; set; }

        [ColumnAttribute("workflow_task_id")]
        [DataMember]
        public Guid WorkflowTaskId { get; set; }

        [ColumnAttribute("request_med")]
        [DataMember]
        public string MedicationName { get; set; }

        [ColumnAttribute("req_refill_qty")]
        [DataMember]
        public int RequestedRefillQuantity { get; set; }

        [DataMember]
        public string Sig { get; set; }

        [DataMember]
        public string PatientName { get; set; }

        [DataMember]
        public DateTime RefillDate { get; set; }

        [DataMember]
        public Guid MatchedPersonId { get; set; }

        /// <summary>
        /// Held as one string rather than a collection.
        /// </summary>
        [DataMember]
        public string ExclusionList { get; set; }

    }
}
