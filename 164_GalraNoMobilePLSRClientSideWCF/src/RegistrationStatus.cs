using System.Runtime.Serialization;

namespace GalraNo.Mobile.PLSR.ClientSideWCF
{
    /// <summary>
    /// The hosted PLSR service's answer to a registration: the user is registered, or the email is
    /// already registered and active on another site.
    /// </summary>
    [DataContract]
    public enum RegistrationStatus
    {
        [EnumMember]
        RegistrationSucceeded,

        [EnumMember]
        EmailAlreadyUsed,
    }
}
