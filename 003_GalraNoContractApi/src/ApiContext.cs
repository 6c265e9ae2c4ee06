/*
 * Holds the per-call context that the API serializes: location and provider ids, time zone
 * settings and confirmation details. The Location and Provider objects are not data members. Each
 * getter resolves its id against ListCache when read and keeps the result in a private field until
 * the id changes.
 */
using System;
using System.Runtime.Serialization;
using System.Collections.Generic;
using GalraNo.iFX.Cache;
using GalraNo.iFX.Server.SessionManagement;
using GalraNo.Contract.Api.UserTimeZone;
using System.Linq;
namespace GalraNo.Contract.Api
{
    [DataContract]
    public class ApiContext
    {
        private Location m_location = null;
        private Provider m_provider = null;
        
        [DataMember]
        public Guid LocationId { get; set; }
        
        [DataMember]
        public Guid ProviderId { get; set; }
        
        [DataMember]
        public TimeZoneSettings TimeZoneSettings { get; set; }

        public Location Location
        {
            get
            {
                // A new lookup runs only when nothing is cached for a non-empty id, or when the
                // cached object's id no longer matches. For example, setting LocationId to a
                // different Guid after a read forces a fresh search.
                if ((m_location == null && LocationId != Guid.Empty) || (m_location != null && LocationId != m_location.LocationId))
                {
                    if (LocationId == Guid.Empty)
                    {
                        m_location = null;
                    }
                    else
                    {
                        // SingleOrDefault gives null when no cached location matches and throws if
                        // more than one does.
                        m_location = ListCache.Lists.Locations.Where(ll => ll.LocationId == LocationId).SingleOrDefault();
                    }
                }
                return m_location;
            }
        }

        public Provider Provider
        {
            get
            {
                // Uses the same refresh rule as Location, keyed on ProviderId.
                if ((m_provider == null && ProviderId != Guid.Empty) || (m_provider != null && ProviderId != m_provider.ProviderId))
                {
                    if (ProviderId == Guid.Empty)
                    {
                        m_provider = null;
                    }
                    else 
                    {
                        m_provider = ListCache.Lists.Providers.Where(pl => pl.ProviderId == ProviderId).SingleOrDefault();
                    }
                }
                return m_provider;
            }
        }

        [DataMember]
        public ConfirmationItemType ConfirmationItemType { get; set; }

        [DataMember]
        public IEnumerable<ConfirmationMessage> ConfirmationMessages { get; set; }

        /// <summary>
        /// ConfirmationMessages stays null here, and ConfirmationItemType keeps its default, None,
        /// the first enum member.
        /// </summary>
        public ApiContext()
        {
            TimeZoneSettings = null;
        }

        /// <summary>
        /// Unlike the public constructor, this one starts with an empty, non-null message list.
        /// </summary>
        private ApiContext(Session session)
        {
            TimeZoneSettings = null;
            ConfirmationItemType = ConfirmationItemType.None;
            ConfirmationMessages = new List<ConfirmationMessage>();
        }
    }
}
