using System.Runtime.Serialization;

namespace GalraNo.DataAccess.Erx
{
    /// <summary>
    /// The clinic's network account (surescripts_settings): the writers add the account and portal
    /// ids to the prescriber's ids when they are set.
    /// </summary>
    [DataContract]
    public class SureScriptsSettings
    {
        [DataMember] public string AccountId { get; set; }
        [DataMember] public string PortalId { get; set; }
    }
}
