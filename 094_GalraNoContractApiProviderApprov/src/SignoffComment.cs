/*
 * Carries a new comment's text to AddSignOffComment. NoteTextLength is a separate field, not
 * computed from NoteText.
 */
using System.Runtime.Serialization;

namespace GalraNo.Contract.Api.ProviderApprovalQueue
{
    [DataContract(Name = "SignOffComment", Namespace = "GalraNo.Contract.Api.ProviderApprovalQueue")]
    public class SignOffComment : IExtensibleDataObject
    {
        public ExtensionDataObject ExtensionData { get; set; }

        [DataMember]
        public string NoteText { get; set; }

        /// <summary>
        /// The caller must keep this value in step with NoteText.
        /// </summary>
        [DataMember]
        public int NoteTextLength { get; set; }
    }
}
