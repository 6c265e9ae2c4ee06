/*
 * Data contract holding a user's chosen enterprise, practice, location and provider (identifiers
 * plus display names), their time zone details and medication settings. It is the object that
 * IUserSettingsManager.Get sends over the wire.
 */
using System;
using System.Runtime.Serialization;

namespace GalraNo.Contract.Api.UserSettings
{
    using GalraNo.Contract.Api.ClinicalChart;
    using GalraNo.Contract.TimeZones;

    [DataContract(Namespace="GalraNo.Contract.Api.UserSettings")]
    public class UserSettings : IExtensibleDataObject
    {
        [DataMember]
        public string EnterpriseId { get; set; }

        [DataMember]
        public string EnterpriseName { get; set; }

        [DataMember]
        public string PracticeId { get; set; }

        [DataMember]
        public string PracticeName { get; set; }

        [DataMember]
        public Guid LocationId { get; set; }

        [DataMember]
        public string LocationName { get; set; }

        [DataMember]
        public Guid ProviderId { get; set; }

        [DataMember]
        public string ProviderName { get; set; }

        [DataMember]
        public string TimeZoneName { get; set; }

        [DataMember]
        public string WindowsTimeZone { get; set; }

        [DataMember]
        public TimeSpan ServerUTCOffset { get; set; }

        [DataMember]
        public bool TimeZonesEnabled { get; set; }

        [DataMember]
        public TimeSpan LocalTimeZoneOffset { get; set; }

        [DataMember]
        public string TimeZoneAbbreviation { get; set; }

        [DataMember]
        public int TimeZoneReferenceId { get; set; }

        [DataMember]
        public PatientMedicationSettings MedicationSettings { get; set; }

        /// <summary>
        /// Stores incoming members this class does not declare, so they survive a read-then-send
        /// round trip. It is not itself a DataMember.
        /// </summary>
        public ExtensionDataObject ExtensionData
        {
            get;
            set;
        }

        /// <summary>
        /// DataContractSerializer does not call this constructor when deserializing, so setup added
        /// here will not run on received instances.
        /// </summary>
        public UserSettings()
        {
        }
    }
}
