/*
 * Serializable provider record that both the provider and resource lookups return in lists, and
 * that a summary uses as its current provider. It has no Column attributes, and its contract
 * namespace is separate from the other appointment types.
 */
using System;
using System.Runtime.Serialization;
using GalraNo.iFX.Data;
using GalraNo.iFX.Data.Entity;

namespace GalraNo.Contract.Api.Appointments
{
    [DataContract(Namespace = "GalraNo.Contract.Api.PracticeProvider", Name = "PracticeProvider")]
    public class PracticeProvider : IExtensibleDataObject
    {
        public ExtensionDataObject ExtensionData { get; set; }

        [DataMember]
        public Guid ProviderId { get; set; }

        [DataMember]
        public string LastName { get; set; }

        [DataMember]
        public string FirstName { get; set; }

        [DataMember]
        public string MiddleName { get; set; }

        [DataMember]
        public string Degree { get; set; }

        [DataMember]
        public Guid ResourceId { get; set; }

        [DataMember]
        public string Description { get; set; }

    }
}
