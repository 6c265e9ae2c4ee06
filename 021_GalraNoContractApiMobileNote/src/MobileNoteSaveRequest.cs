/*
 * Carries a note's text content with the person and encounter identifiers, encounter time and
 * location, serialized as a WCF data contract for SaveMobileNote.
 */
using System;
using System.Runtime.Serialization;

namespace GalraNo.Contract.Api.MobileNote
{
    [DataContract(Name = "MobileNoteSaveRequest", Namespace = "GalraNo.Contract.Api.MobileNote")]
    public class MobileNoteSaveRequest : IExtensibleDataObject
    {
        /// <summary>
        /// Through IExtensibleDataObject, the serializer stores unrecognized incoming members here
        /// so they survive a round trip.
        /// </summary>
        public ExtensionDataObject ExtensionData { get; set; }

        [DataMember]
        public String Content { get; set; }
        [DataMember]
        public Guid PersonId { get; set; }
        [DataMember]
        public Guid EncounterId { get; set; }
        [DataMember]
        public DateTime EncounterTimestamp { get; set; }
        [DataMember]
        public Guid EncounterLocationId { get; set; }
    }
}
