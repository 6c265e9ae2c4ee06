/*
 * Reads a provider's patient encounters from the main database and attaches the appointments
 * booked against them. A single connection runs two queries in order. The first joins encounters
 * to patient person rows, filtered by rendering provider or an explicit encounter id list, and by
 * a start date. The second fetches appointments for exactly the encounter ids the first query
 * returned. Appointments are then grouped onto their encounters in memory, and encounters without
 * appointments can optionally be dropped.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using GalraNo.Contract.Api.Encounters;
using GalraNo.Core;
using GalraNo.Data;
using GalraNo.iFX.Core;
using GalraNo.iFX.Server.Core;

namespace GalraNo.DataAccess.Api.Encounters
{
    /// <summary>
    /// Service contract exposing the encounter lookup as a single operation.
    /// </summary>
    [ServiceContract(Namespace = "http://www.galrano.com")]
    public interface IEncountersDataAccess
    {
        /// <summary>
        /// Gets the encounters of a provider since a start date, plus the listed encounters.
        /// </summary>
        /// <returns>list of encounters</returns>
        [OperationContract]
        IEnumerable<TranscriptionEncounter> GetProviderEncounters(Guid providerId, bool fromAppt, DateTime startDate, bool expandAppt, IEnumerable<Guid> encounterIdList);
    }

    /// <summary>
    /// In-process implementation of the contract; it keeps no state between calls, and each call
    /// opens its own connection.
    /// </summary>
    [InProcServiceBehavior]
    public class EncountersDataAccess : InProcServiceBase, IEncountersDataAccess
    {
        /// <summary>
        /// Gets the encounters of a provider since a start date, plus the listed encounters.
        /// </summary>
        /// <returns>list of encounters</returns>
        [OperationBehavior(TransactionScopeRequired = false)]
        public IEnumerable<TranscriptionEncounter> GetProviderEncounters(Guid providerId, bool fromAppt, DateTime startDate, bool expandAppt, IEnumerable<Guid> encounterIdList)
        {
            // Encounters keep the order the reader returns them in, and this list is what the
            // method returns; appointments collects every row of the second query before they are
            // shared out.
            List<TranscriptionEncounter> encounters = new List<TranscriptionEncounter>();
            List<TranscriptionAppointment> appointments = new List<TranscriptionAppointment>();
            
            // The connection stays open across both readers and is disposed only after all queries
            // finish.
            using (var db = new DatabaseClient(InstanceMgr.ProcessInstance, Settings.MainDbDriver, Settings.MainDbConnectionString))
            {
                string orCondition = "";
                // Listed ids widen the provider filter with OR, so a null or empty list leaves
                // orCondition empty and only providerId selects rows; ids a and b give " OR
                // pe.enc_id IN ('a', 'b')".
                if (encounterIdList != null && encounterIdList.Count() > 0)
                {
                    IEnumerable<string> strIds = encounterIdList.Select(e => e.ToString());
                    orCondition = " OR pe.enc_id IN ('";
                    orCondition += string.Join("', '", strIds);
                    orCondition += "')";
                }

                // The OR condition sits inside the parentheses, so the start date limit also
                // applies to explicitly listed encounters.
                string sql = "SELECT pe.enc_id, pe.enc_timestamp, p.person_id, p.last_name, p.first_name, p.middle_name, p.date_of_birth, p.sex, p.image_id " +
                             "FROM patient_encounter pe INNER JOIN person p ON pe.person_id = p.person_id " +
                             "WHERE (pe.rendering_provider_id = @providerId" + orCondition + ") " +
                             "AND enc_timestamp >= @startDate";

                List<SmartParam> parameters = new List<SmartParam>();
                parameters.Add(new SmartParam("@providerId", providerId));
                // Only the date part of startDate is passed, so every encounter from midnight of
                // that day onward matches.
                parameters.Add(new SmartParam("@startDate", startDate.Date));

                using (var sdc = new SmartDataReader(sql, db, parameters.ToArray()))
                {
                    while (sdc.Read())
                    {
                        // Null columns map to Guid.Empty or an empty string, and timestamps and
                        // dates are kept as strings. Appointments starts as an empty list, so it
                        // is never null even when the appointment query is skipped.
                        TranscriptionEncounter t = new TranscriptionEncounter
                            {
                                EncounterId = !sdc["enc_id"].IsDBNull ? sdc["enc_id"].GetSysGuidSafe() : Guid.Empty,
                                PatientId = !sdc["person_id"].IsDBNull ? sdc["person_id"].GetSysGuidSafe() : Guid.Empty,
                                LastName = !sdc["last_name"].IsDBNull ? sdc["last_name"].GetString() : String.Empty,
                                FirstName = !sdc["first_name"].IsDBNull ? sdc["first_name"].GetString() : String.Empty,
                                MiddleName = !sdc["middle_name"].IsDBNull ? sdc["middle_name"].GetString() : String.Empty,
                                DataOfBirth = !sdc["date_of_birth"].IsDBNull ? sdc["date_of_birth"].GetString() : String.Empty,
                                Sex = !sdc["sex"].IsDBNull ? sdc["sex"].GetString() : String.Empty,
                                EncCreatedTimestamp = !sdc["enc_timestamp"].IsDBNull ? sdc["enc_timestamp"].GetString() : String.Empty,
                                ImageId = !sdc["image_id"].IsDBNull ? sdc["image_id"].GetSysGuidSafe() : Guid.Empty,
                                Appointments = new List<TranscriptionAppointment>()
                            };
                        encounters.Add(t);
                    }
                }

                IEnumerable<string> sIds = encounters.Select(e => e.EncounterId.ToString());
                // The appointment query runs only when encounters were found, because an empty IN
                // list would not be valid SQL; with no encounters the empty list is returned as
                // is.
                if (sIds.Count() > 0)
                {
                    string encIds = string.Join("', '", sIds.ToArray());
                    // Encounter ids come from the first query's results, so appointments are
                    // fetched only for encounters already selected.
                    string encQuery = "SELECT a.appt_id, a.rendering_provider_id, a.details, e.event, a.appt_date, a.begintime, a.enc_id FROM appointments a INNER JOIN events e ON a.event_id = e.event_id WHERE a.enc_id IN ('" + encIds + "')";

                    using (var sdc = new SmartDataReader(encQuery, db, new SmartParam[0]))
                    {
                        while (sdc.Read())
                        {
                            TranscriptionAppointment a = new TranscriptionAppointment
                                {
                                    AppointmentId = !sdc["appt_id"].IsDBNull ? sdc["appt_id"].GetSysGuidSafe() : Guid.Empty,
                                    ProviderId = !sdc["rendering_provider_id"].IsDBNull ? sdc["rendering_provider_id"].GetSysGuidSafe() : Guid.Empty,
                                    Reason = !sdc["details"].IsDBNull ? sdc["details"].GetString() : String.Empty,
                                    Subject = !sdc["event"].IsDBNull ? sdc["event"].GetString() : String.Empty,
                                    ApptDate = !sdc["appt_date"].IsDBNull ? sdc["appt_date"].GetString() : String.Empty,
                                    ApptTime = !sdc["begintime"].IsDBNull ? sdc["begintime"].GetString() : String.Empty,
                                    EncounterId = !sdc["enc_id"].IsDBNull ? sdc["enc_id"].GetSysGuidSafe() : Guid.Empty,
                                };
                            appointments.Add(a);
                        }
                    }

                    foreach(TranscriptionEncounter encounter in encounters)
                    {
                      // Each encounter takes only appointments carrying its own id; ApptDate is a
                      // string, so the descending order follows its text.
                      encounter.Appointments = appointments.Where(a => a.EncounterId == encounter.EncounterId).OrderByDescending(a => a.ApptDate).ToList();
                      // Assessment is set to null on every returned encounter.
                      encounter.Assessment = null;
                    }

                    // With fromAppt set, encounters that matched no appointment are removed from
                    // the result.
                    if (fromAppt)
                    {
                        encounters = encounters.Where(e => e.Appointments.Count() > 0).ToList();
                    }
                }
            }

            return encounters;
        }
    }
}
