/*
 * Reports whether an approve or deny call succeeded and lists its error messages.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace GalraNo.Contract.ErxRefills
{
    [DataContract(Name = "RefillResult", Namespace = "GalraNo.Contract.ErxRefills")]
    public class RefillResult : IExtensibleDataObject
    {
        public ExtensionDataObject ExtensionData { get; set; }

        [DataMember]
        public bool Succeeded { get; set; }

        /// <summary>
        /// No constructor sets this, so it is null unless assigned.
        /// </summary>
        [DataMember]
        public IEnumerable<string> Errors { get; set; }
    }
}
