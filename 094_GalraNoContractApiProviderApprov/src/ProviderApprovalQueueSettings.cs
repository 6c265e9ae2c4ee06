/*
 * Bundles what a client needs before working the queue: the access check, display flags, quick
 * comments, custom rules and per-ItemType permission maps. GetSettings returns it.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using GalraNo.Contract.ProviderApprovalQueue;

namespace GalraNo.Contract.Api.ProviderApprovalQueue
{
    [DataContract(Name = "ProviderApprovalQueueSettings", Namespace = "GalraNo.Contract.Api.ProviderApprovalQueue")]
    public class ProviderApprovalQueueSettings : IExtensibleDataObject
    {
        public ExtensionDataObject ExtensionData { get; set; }

        [DataMember]
        public bool ShowTestDescription { get; set; }

        [DataMember]
        public AccessInformation AccessInformation { get; set; }

        [DataMember]
        public IEnumerable<QuickComment> QuickComments { get; set; }

        [DataMember]
        public IEnumerable<CustomRule> CustomRules { get; set; }

        /// <summary>
        /// The indexer throws KeyNotFoundException for an ItemType that has no entry. Use
        /// TryGetValue and choose how to treat a missing key. The same applies to RejectAllowed and
        /// ReassignAllowed.
        /// </summary>
        [DataMember]
        public Dictionary<ItemType, bool> AcceptAllowed { get; set; }

        [DataMember]
        public Dictionary<ItemType, bool> RejectAllowed { get; set; }

        [DataMember]
        public Dictionary<ItemType, bool> ReassignAllowed { get; set; }
    }
}
