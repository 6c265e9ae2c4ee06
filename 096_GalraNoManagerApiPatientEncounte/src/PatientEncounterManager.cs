/*
 * Assembles patient encounter data for callers and forwards medication and allergy review requests
 * to the encounter history data access layer. Each operation creates its own data access or engine
 * service with CreateService and disposes it in a using block, so no service is shared between
 * calls. Encounter timestamps are optionally converted through the time zone settings data access,
 * which returns an adjusted DateTime together with a time zone abbreviation. GetSettings also
 * reads the current session's user and ApiContext for the practice, location and local time zone
 * values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using GalraNo.iFX.Server.Core;
using GalraNo.Contract.Api;
using GalraNo.Contract.Api.ClinicalChart;
using GalraNo.Contract.Api.UserTimeZone;
using GalraNo.Contract.ClinicalChart;
using GalraNo.Contract.OrganizationalUnits;
using GalraNo.Engine.OrganizationalUnits;
using GalraNo.DataAccess.Api.UserTimeZone;
using GalraNo.DataAccess.ClinicalChart;

namespace GalraNo.Manager.Api.PatientEncounter
{
    using PatientEncounter = GalraNo.Contract.ClinicalChart.PatientEncounter;

    /// <summary>
    /// Implement the IPatientEncounterManager interface using iFX.
    /// </summary>
    [IntranetServiceBehaviorAttribute]
    public class PatientEncounterManager : ServiceBase, IPatientEncounterManager
    {
        /// <summary>
        /// Disposes the service.
        /// </summary>
        [OperationBehavior(TransactionScopeRequired = false)]
        public override void Dispose()
        {
            // Base disposal runs only on the first call; later calls to Dispose do nothing once
            // Disposed is set.
            if (!Disposed)
            {
                base.Dispose();
            }
        }

        /// <summary>
        /// Gets patient's settings (locations for the practice, active encounters assigned to patient, visit time zone data)
        /// </summary>
        [OperationBehavior(TransactionScopeRequired = false)]
        public PatientEncounterSettings GetSettings(Guid personId)
        {
            PatientEncounterSettings settings = new PatientEncounterSettings();

            // Get locations
            using (IOrganizationalUnitsEngine engine = CreateService<IOrganizationalUnitsEngine>())
            {
                // Locations come from the practice of the session user, not from the personId
                // argument, so every patient in the same session gets the same location list.
                settings.Locations = engine.GetUserLocations(Session.User.PracticeId);
            }

            // Get active/unlocked encounters and group them by location
            IEnumerable<PatientEncounter> encounters;
            using (IEncounterHistoryDataAccess da = CreateService<IEncounterHistoryDataAccess>())
            {
                encounters = da.GetHistory(personId);
            }
            // Only unlocked encounters are kept, then they are grouped into a dictionary keyed by
            // LocationId. For example, A (location 1, unlocked), B (location 1, locked) and C
            // (location 2, unlocked) give {1: [A], 2: [C]}. A location whose encounters are all
            // locked gets no key, and LockedIndicator is false in every resulting listing.
            settings.ActiveEncounters = encounters.Where(e => !e.LockedIndicator).GroupBy(e => e.LocationId).ToDictionary(e => e.Key, e => e.Select(i =>
            {
                TimeZoneAdjustedDateTime encounterTimeZoneDate;
                // A new time zone data access service is created and disposed for each encounter
                // here, whereas GetEncounters uses one service for the whole list.
                using (ITimeZoneSettingsDataAccess tzDa = CreateService<ITimeZoneSettingsDataAccess>())
                {
                    encounterTimeZoneDate = tzDa.GetTimeZoneAdjustedDateTime(i.EncounterTimestamp, i.EncounterTimestampTimeZone);
                }
                return new PatientEncounterListing
                {
                    EncounterId = i.EncounterId,
                    LocationId = i.LocationId,
                    LockedIndicator = i.LockedIndicator,
                    EncounterTimestamp = encounterTimeZoneDate.DateTime,
                    TimeZoneAbbreviation = encounterTimeZoneDate.TimeZoneAbbreviation
                };
            }).ToList());

            // Get visit time/timezone data
            var sessionApiContext = Session.GetContext<ApiContext>();
            // The visit location and time zone describe the current session's context, independent
            // of the patient's encounter history.
            settings.LocationId = sessionApiContext.LocationId;
            settings.LocalTimeZoneOffset = sessionApiContext.TimeZoneSettings.LocalTimeZoneOffset;
            settings.TimeZoneAbbreviation = sessionApiContext.TimeZoneSettings.TimeZoneAbbreviation;

            return settings;
        }

        /// <summary>
        /// Implementation for a method defined in interface.
        /// </summary>
        /// <param name="personId">The person id.</param>
        /// <param name="unlockedOnly">if set to <c>true</c> [unlocked only].</param>
        /// <param name="convertToLocalTime">if set to <c>true</c> [convert to local time].</param>
        /// <returns>The list of patient encounters.</returns>
        [OperationBehavior(TransactionScopeRequired = false)]
        public IEnumerable<PatientEncounterListing> GetEncounters(Guid personId, bool unlockedOnly, bool convertToLocalTime = true)
        {
            List<PatientEncounterListing> patientEncounterList;

            IEnumerable<PatientEncounter> encounters;
            using (IEncounterHistoryDataAccess da = CreateService<IEncounterHistoryDataAccess>())
            {
                encounters = da.GetHistory(personId);
            }
            using (ITimeZoneSettingsDataAccess tzDa = CreateService<ITimeZoneSettingsDataAccess>())
            {
                // The projection captures tzDa, so it must be enumerated before the using block
                // ends. The ToList calls below run inside the block for this reason. When
                // convertToLocalTime is true the adjustment is requested twice per encounter, once
                // for the date and once for the abbreviation. When it is false the stored
                // timestamp is kept and the abbreviation is the string form of the stored time
                // zone value.
                Func<PatientEncounter, PatientEncounterListing> func = e =>
                {
                    return new PatientEncounterListing
                    {
                        EncounterId = e.EncounterId,
                        LocationId = e.LocationId,
                        EncounterTimestamp = convertToLocalTime ? tzDa.GetTimeZoneAdjustedDateTime(e.EncounterTimestamp, e.EncounterTimestampTimeZone).DateTime : e.EncounterTimestamp,
                        TimeZoneAbbreviation = convertToLocalTime ? tzDa.GetTimeZoneAdjustedDateTime(e.EncounterTimestamp, e.EncounterTimestampTimeZone).TimeZoneAbbreviation : e.EncounterTimestampTimeZone.ToString(),
                        LockedIndicator = e.LockedIndicator
                    };
                };

                // With unlockedOnly the locked encounters are removed before projection. Otherwise
                // every encounter from the history is returned, locked or not.
                if (unlockedOnly)
                {
                    var activeEncounters = encounters.Where(e => !e.LockedIndicator);
                    patientEncounterList = activeEncounters.Select(func).ToList();
                }
                else
                {
                    patientEncounterList = encounters.Select(func).ToList();
                }
            }

            return patientEncounterList;
        }

        /// <summary>
        /// Gets the current location date/time encounter is associated with.
        /// </summary>
        /// <param name="encounterId">The encounter id.</param>
        /// <param name="convertToLocalTime">if set to <c>true</c> [convert to local time].</param>
        /// <returns>Patient Encounter</returns>
        [OperationBehavior(TransactionScopeRequired = false)]
        public PatientEncounter GetEncounter(Guid encounterId, bool convertToLocalTime = true)
        {
            PatientEncounter patientEncounter;
            using (IEncounterHistoryDataAccess da = CreateService<IEncounterHistoryDataAccess>())
            {
                // The encounter object returned by the data access is the one handed back to the
                // caller, and it may be changed in place below.
                patientEncounter = da.GetEncounter(encounterId);
            }
            using (ITimeZoneSettingsDataAccess da = CreateService<ITimeZoneSettingsDataAccess>())
            {
                // When convertToLocalTime is false the time zone service is still created but not
                // called. EncounterTimestamp and TimeZoneAbbreviation then keep whatever values
                // the data access returned.
                if (convertToLocalTime)
                {
                    TimeZoneAdjustedDateTime dateTime = da.GetTimeZoneAdjustedDateTime(patientEncounter.EncounterTimestamp, patientEncounter.EncounterTimestampTimeZone);
                    // The stored timestamp is overwritten with the adjusted local value, so the
                    // returned object no longer holds the original stored time.
                    patientEncounter.EncounterTimestamp = dateTime.DateTime;
                    patientEncounter.TimeZoneAbbreviation = dateTime.TimeZoneAbbreviation;
                }
            }
            return patientEncounter;
        }
        
        /// <summary>
        /// Reviews the medication.
        /// </summary>
        /// <param name="personId">The person id.</param>
        /// <param name="encounterId">The encounter id.</param>
        /// <param name="medReviewType">Type of the med review.</param>
        [OperationBehavior(TransactionScopeRequired = false)]
        public void ReviewMedication(Guid personId, Guid encounterId, MedicationReviewType medReviewType)
        {
            using (IEncounterHistoryDataAccess da = CreateService<IEncounterHistoryDataAccess>())
            {
                // The call is passed straight through with no checks on the ids or review type in
                // this layer.
                da.ReviewMedication(personId, encounterId, medReviewType);
            }
        }

        /// <summary>
        /// Reviews the allergy.
        /// </summary>
        /// <param name="personId">The person id.</param>
        /// <param name="encounterId">The encounter id.</param>
        /// <param name="noAllergies">if set to <c>true</c> [no allergies].</param>
        [OperationBehavior(TransactionScopeRequired = false)]
        public void ReviewAllergy(Guid personId, Guid encounterId, bool noAllergies)
        {
            using (IEncounterHistoryDataAccess da = CreateService<IEncounterHistoryDataAccess>())
            {
                // noAllergies is forwarded unchanged, and like the medication review this runs
                // without a required transaction scope.
                da.ReviewAllergy(personId, encounterId, noAllergies);
            }
        }
    }
}
