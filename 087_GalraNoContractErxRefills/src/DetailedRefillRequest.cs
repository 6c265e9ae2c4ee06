/*
 * Holds the full detail of one refill request as flat serializable properties covering the
 * medication, patient, provider, prescriber agent, pharmacy and supervisor, plus Guids for an
 * order and a message. Unlike the other request contracts here, it neither implements
 * IExtensibleDataObject nor has a constructor, so unset strings stay null and unset dates stay
 * DateTime.MinValue.
 */
using System;
using System.Runtime.Serialization;

namespace GalraNo.Contract.ErxRefills
{
    [DataContract(Name = "DetailedRefillRequest", Namespace = "GalraNo.Contract.ErxRefills")]
    public class DetailedRefillRequest
    {
        [DataMember]
        public string MedicationName { get; set; }

        [DataMember]
        public string Sig { get; set; }

        [DataMember]
        public string Strength { get; set; }

        [DataMember]
        public string Units { get; set; }

        [DataMember]
        public string DosageForm { get; set; }

        /// <summary>
        /// Quantity, DaysSupply and Refills are strings here, while ApprovedRefillRequest.Refills
        /// is an int, so code moving values between them must parse.
        /// </summary>
        [DataMember]
        public string Quantity { get; set; }

        [DataMember]
        public string DaysSupply { get; set; }

        [DataMember]
        public string Refills { get; set; }

        [DataMember]
        public string NdcId { get; set; }

        /// <summary>
        /// Non-nullable, so a missing date reads as DateTime.MinValue rather than null.
        /// </summary>
        [DataMember]
        public DateTime LastFillDate { get; set; }

        [DataMember]
        public DateTime WrittenDate { get; set; }

        [DataMember]
        public bool Substitution { get; set; }

        [DataMember]
        public string Note { get; set; }

        [DataMember]
        public string PatientName { get; set; }

        [DataMember]
        public string Address { get; set; }

        [DataMember]
        public string PhoneNumber { get; set; }

        /// <summary>
        /// Kept as a string, not a DateTime, so the contract enforces no date format.
        /// </summary>
        [DataMember]
        public string DateofBirth { get; set; }

        [DataMember]
        public string ProviderName { get; set; }

        [DataMember]
        public string ProviderContactNumber { get; set; }

        [DataMember]
        public string ProviderClinicName { get; set; }

        [DataMember]
        public string ProviderSpecialty { get; set; }

        [DataMember]
        public string PrescriberAgentName { get; set; }

        [DataMember]
        public string PharmacyName { get; set; }

        [DataMember]
        public string PharmacyAddress { get; set; }

        [DataMember]
        public string PharmacyContactNumber { get; set; }


        [DataMember]
        public string SupervisorName { get; set; }

        [DataMember]
        public string SupervisorContactNumber { get; set; }

        [DataMember]
        public string SupervisorClinicName { get; set; }

        [DataMember]
        public string SupervisorSpecialty { get; set; }

        [DataMember]
        public Guid OrderId { get; set; }

        [DataMember]
        public string RxReferenceNumber { get; set; }

        [DataMember]
        public Guid MessageId { get; set; }
    }
}
