/*
 * Carries the result of an access check for the approval queue. It returns a flag saying whether
 * access is allowed and an enum member for the reason when it is not. Unknown members are kept in
 * ExtensionData.
 */
using System.Runtime.Serialization;

namespace GalraNo.Contract.Api.ProviderApprovalQueue
{
    [DataContract(Name = "AccessInformation", Namespace = "GalraNo.Contract.Api.ProviderApprovalQueue")]
    public class AccessInformation : IExtensibleDataObject
    {
        public ExtensionDataObject ExtensionData { get; set; }

        [DataMember]
        public bool AccessAllowed { get; set; }

        /// <summary>
        /// If this is never set, it holds value 0, which is PaqUseNotAllowed. Nothing here ties it
        /// to AccessAllowed.
        /// </summary>
        [DataMember]
        public ReasonDeniedType ReasonDenied { get; set; }

        public enum ReasonDeniedType
        {
            PaqUseNotAllowed,
            UserNotLinkedToProvider,
            ProviderLinkExpired,
            ProviderLinkNotYetActive,
            ProviderLinkedDisabled,
            PaqDisabledForLinkedProvider,

            // The names the engine gives the reasons above.
            VendorIsNotPaq = PaqUseNotAllowed,
            /// <summary>
            /// Each alias shares the integer value of the member it names, so comparing with either
            /// name gives the same result. ToString on such a value may return either name.
            /// </summary>
            ProviderRemovedFromList = UserNotLinkedToProvider,
            RelationshipNotActive = ProviderLinkExpired,
            RelationshipNotEffective = ProviderLinkNotYetActive,
            ProviderDeleted = ProviderLinkedDisabled,
            NotEnabledForPaq = PaqDisabledForLinkedProvider
        }
    }
}
