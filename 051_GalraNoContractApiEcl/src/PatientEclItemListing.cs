using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using GalraNo.Contract.ECL;

namespace GalraNo.Contract.Api.Ecl
{
    /// <summary>
    /// Patient Electronic Content Library(Ecl) Item Data Contract
    /// </summary>
    [DataContract(Name = "PatientEclItemListing", Namespace = "GalraNo.Contract.Api.ElectronicContentLib")]
    public class PatientEclItemListing
    {
        /// <summary>
        /// Gets or sets the identifier.
        /// </summary>
        /// <value>
        /// The identifier.
        /// </value>
        [DataMember]
        public Guid Id { get; set; }

        /// <summary>
        /// Gets or sets the description.
        /// </summary>
        /// <value>
        /// The description.
        /// </value>
        [DataMember]
        public string Description { get; set; }

        /// <summary>
        /// Gets or sets the type of the item.
        /// </summary>
        /// <value>
        /// The type of the item.
        /// </value>
        [DataMember]
        public DocumentRepository ItemType { get; set; }

        /// <summary>
        /// Gets or sets the type of the item.
        /// </summary>
        /// <value>
        /// The type of the item.
        /// </value>
        [DataMember]
        public string ItemTypeDescription { get; set; }

        /// <summary>
        /// Gets or sets the categories.
        /// </summary>
        /// <value>
        /// The categories.
        /// </value>
        [DataMember]
        public List<string> Categories { get; set; }

        /// <summary>
        /// Gets or sets the total pages.
        /// </summary>
        /// <value>
        /// The total pages.
        /// </value>
        [DataMember]
        public int TotalPages { get; set; }

        /// <summary>
        /// Gets or sets the date of service.
        /// </summary>
        /// <value>
        /// The date of service.
        /// </value>
        [DataMember]
        public DateTime? IcsDateOfService { get; set; }

        /// <summary>
        /// Gets or sets the create time stamp.
        /// </summary>
        /// <value>
        /// The create time stamp.
        /// </value>
        [DataMember]
        public DateTime CreateTimestamp { get; set; }

        /// <summary>
        /// Gets or sets the create time zone abbreviation.
        /// </summary>
        /// <value>
        /// The create time zone abbreviation.
        /// </value>
        [DataMember]
        public string CreateTimeZoneAbbreviation { get; set; }

        /// <summary>
        /// Gets or sets the modify time stamp.
        /// </summary>
        /// <value>
        /// The modify time stamp.
        /// </value>
        [DataMember]
        public DateTime ModifyTimestamp { get; set; }

        /// <summary>
        /// Gets or sets the modify time zone abbreviation.
        /// </summary>
        /// <value>
        /// The modify time zone abbreviation.
        /// </value>
        [DataMember]
        public string ModifyTimeZoneAbbreviation { get; set; }

        
        /// <summary>
        /// Gets or sets the encounter id.
        /// </summary>
        /// <value>
        /// The encounter id.
        /// </value>
        [DataMember]
        public Guid EncounterId { get; set; }

        /// <summary>
        /// Gets or sets the encounter date time.
        /// </summary>
        /// <value>
        /// The encounter date time.
        /// </value>
        [DataMember]
        public DateTime? EncounterDateTime { get; set; }

        /// <summary>
        /// Gets or sets the encounter time zone abbreviation.
        /// </summary>
        /// <value>
        /// The encounter time zone abbreviation.
        /// </value>
        [DataMember]
        public string EncounterTimeZoneAbbreviation { get; set; }


        /// <summary>
        /// Gets or sets the view allowed.
        /// </summary>
        /// <value>
        /// The view allowed.
        /// </value>
        [DataMember]
        public bool ViewAllowed { get; set; }

        /// <summary>
        /// Gets or sets the rendering provider id.
        /// </summary>
        [DataMember]
        public Guid RenderingProviderId { get; set; }

        /// <summary>
        /// Gets or sets the rendering provider first name.
        /// </summary>
        [DataMember]
        public string RenderingProviderFirstName { get; set; }

        /// <summary>
        /// Gets or sets the rendering provider last name.
        /// </summary>
        [DataMember]
        public string RenderingProviderLastName { get; set; }

        /// <summary>
        /// Gets or sets the rendering provider middle name.
        /// </summary>
        [DataMember]
        public string RenderingProviderMiddleName { get; set; }

        /// <summary>
        /// Gets or sets the rendering provider full name.
        /// </summary>
        [DataMember]
        public string RenderingProviderFullName { get; set; }

        /// <summary>
        /// Gets or sets the rendering provider description.
        /// </summary>
        [DataMember]
        public string RenderingProviderDescription { get; set; }

        /// <summary>
        /// Degree and SaluatoryName are serialized under their property names, so the spelling of
        /// SaluatoryName is part of the wire contract and must stay as it is.
        /// </summary>
        [DataMember]
        public string Degree { get; set; }

        /// <summary>
        /// Renaming this property changes the element name on the wire. Existing callers would then
        /// silently receive a null value rather than an error.
        /// </summary>
        [DataMember]
        public string SaluatoryName { get; set; }
    }
}
