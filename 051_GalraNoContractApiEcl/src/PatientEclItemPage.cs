using System;
using System.Runtime.Serialization;

using GalraNo.Contract.ECL;

namespace GalraNo.Contract.Api.Ecl
{
    /// <summary>
    /// Patient ECL item page data contract
    /// </summary>
    [DataContract(Name = "ECLItemPage", Namespace = "GalraNo.Contract.Api.ElectronicContentLib")]
    public class PatientEclItemPage
    {
        /// <summary>
        /// Gets or sets the image thumbnail.
        /// </summary>
        /// <value>
        /// The image thumbnail.
        /// </value>
        [DataMember]
        public string ImageThumbnail;

        /// <summary>
        /// Gets or sets the identifier.
        /// </summary>
        /// <value>
        /// The identifier.
        /// </value>
        [DataMember]
        public Guid Id { get; set; }

        /// <summary>
        /// Gets or sets the view allowed.
        /// </summary>
        /// <value>
        /// The view allowed.
        /// </value>
        [DataMember]
        public bool ViewAllowed { get; set; }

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
        /// Gets or sets the total pages.
        /// </summary>
        /// <value>
        /// The total pages.
        /// </value>
        [DataMember]
        public int TotalPages { get; set; }

        /// <summary>
        /// Gets or sets the current page.
        /// </summary>
        /// <value>
        /// The current page.
        /// </value>
        [DataMember]
        public int CurrentPage { get; set; }

        /// <summary>
        /// Gets or sets the file bytes.
        /// </summary>
        /// <value>
        /// The file bytes.
        /// </value>
        [DataMember]
        public byte[] FileBytes { get; set; }

        /// <summary>
        /// Gets or sets the fax allowed.
        /// </summary>
        /// <value>
        /// The fax allowed.
        /// </value>
        [DataMember]
        public bool FaxAllowed { get; set; }

        /// <summary>
        /// PersonId ties the page to the patient the pages were requested for.
        /// </summary>
        [DataMember]
        public Guid PersonId { get; set; }

        /// <summary>
        /// Description and SummaryDetail repeat listing data alongside the page. SummaryDetail may
        /// be null when the sender does not fill it.
        /// </summary>
        [DataMember]
        public string Description { get; set; }

        /// <summary>
        /// This reuses the PatientEclItemListing contract. Any change to that class also changes
        /// the shape of this page message.
        /// </summary>
        [DataMember]
        public PatientEclItemListing SummaryDetail { get; set; }

        /// <summary>
        /// Gets or sets the type of the binary.
        /// </summary>
        /// <value>
        /// The type of the binary.
        /// </value>
        [DataMember]
        public FileFormat BinaryType { get; set; }
    }
}
