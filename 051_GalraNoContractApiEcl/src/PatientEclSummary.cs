using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

using GalraNo.Contract.ECL;

namespace GalraNo.Contract.Api.Ecl
{
    /// <summary>
    /// Data contract for a patient's content library summary. The Name and Namespace set the wire
    /// identity, so renaming either breaks existing clients. Items carries the item listings and
    /// may arrive null when a peer omits it.
    /// </summary>
    [DataContract(Name = "PatientEclSummary", Namespace = "GalraNo.Contract.Api.ElectronicContentLib")]
    public class PatientEclSummary
    {
        /// <summary>
        /// Gets or sets the view allowed.
        /// </summary>
        /// <value>
        /// The view allowed.
        /// </value>
        [DataMember]
        public bool ViewAllowed { get; set; }

        /// <summary>
        /// Gets or sets the person id.
        /// </summary>
        /// <value>
        /// The person id.
        /// </value>
        [DataMember]
        public Guid PersonId { get; set; }

        /// <summary>
        /// Gets or sets the items.
        /// </summary>
        /// <value>
        /// The items.
        /// </value>
        [DataMember]
        public IEnumerable<PatientEclItemListing> Items { get; set; }
    }
}
