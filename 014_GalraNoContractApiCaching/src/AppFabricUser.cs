/*
 * Plain property bag describing a user and the site, enterprise, practice, location, provider and
 * relay settings tied to them; every property carries DataMember, so its value travels with the
 * serialized object.
 */
using System;
using System.Runtime.Serialization;

namespace GalraNo.Contract.Api.Caching
{
    public class AppFabricUser
    {
        [DataMember]
        public int? UserId { get; set; }

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public string UserName { get; set; }

        [DataMember]
        public string Email { get; set; }

        [DataMember]
        public string Password { get; set; }

        [DataMember]
        public Guid SiteId { get; set; }

        [DataMember]
        public string EnterpriseId { get; set; }

        [DataMember]
        public string PracticeId { get; set; }

        /// <summary>
        /// Nullable, so an unset location or provider serializes as null, unlike SiteId, which
        /// falls back to Guid.Empty.
        /// </summary>
        [DataMember]
        public Guid? LocationId { get; set; }

        [DataMember]
        public Guid? ProviderId { get; set; }

        [DataMember]
        public string RelayHost { get; set; }

        [DataMember]
        public string RelayPort { get; set; }

        [DataMember]
        public string WcfAppName { get; set; }
    }
}
