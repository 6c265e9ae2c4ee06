using GalraNo.Contract.Api.ClinicalChart;
using GalraNo.Core;
using GalraNo.Data;
using GalraNo.iFX.Server.Core;
using System;
using System.Collections.Generic;
using GalraNo.iFX.Core;
using GalraNo.iFX.Data.Entity;
using System.Data;

namespace GalraNo.DataAccess.ClinicalChart
{
    [InProcServiceBehavior]
    public class HistoryOfPresentIllnessDataAccess : InProcServiceBase, IHistoryOfPresentIllnessDataAccess
    {
        /// <summary>
        /// Reads one row per complaint from HOPI_ex_. The encounter join is outer, so an entry with
        /// no matching encounter still appears, with null encounter columns. Within an encounter,
        /// rows are ordered by cc_number.
        /// </summary>
        private const string SqlHPIs = "SELECT pi.seq_no, pe.enc_id, pe.enc_timestamp, pe.enc_timestamp_tz, " +
                                       " pi.txt_chief_complaint, pi.txt_note, pi.txt_reason, pi.txt_specialty " +
                                       " FROM HOPI_ex_ pi " +
                                       " LEFT OUTER JOIN patient_encounter pe" +
                                       " ON pi.enc_id = pe.enc_id " +
                                       " WHERE pi.person_id = @personId" +
                                       " ORDER BY pe.enc_timestamp DESC, pi.cc_number ";

        /// <summary>
        /// Reads the older layout, where one HOPI_ row per encounter holds detail1 to detail6. The
        /// matching complaint texts come from master_im_ through the same enc_id. Both joins are
        /// outer, so a missing master_im_ row leaves its complaint columns null.
        /// </summary>
        private const string SqlHPIsKbm7 = "SELECT pe.enc_id, pe.enc_timestamp, pe.enc_timestamp_tz, " +
                                 " im.chiefcomplaint1, pi.detail1, im.chiefcomplaint2, pi.detail2, " +
                                 " im.chiefcomplaint3, pi.detail3, im.chiefcomplaint4, pi.detail4, " +
                                 " im.chiefcomplaint5, pi.detail5, im.chiefcomplaint6, pi.detail6 " +
                                 " FROM HOPI_ pi " +
                                 " LEFT OUTER JOIN master_im_ im" +
                                 " ON im.enc_id = pi.enc_id" +
                                 " LEFT OUTER JOIN patient_encounter pe" +
                                 " ON pi.enc_id = pe.enc_id " +
                                 " WHERE pi.person_id = @personId" +
                                 " ORDER BY pe.enc_timestamp DESC ";
        #region IHistoryOfPresentIllnessDataAccess Members

        public IEnumerable<HPIListing> GetSummary(Guid personId)
        {
            using (var client = new DatabaseClient(InstanceMgr.ProcessInstance, Settings.MainDbDriver, Settings.MainDbConnectionString))
            {
                var btuVersion = "0.0.0.0";
                using (var sqltable = new SmartDataTable("select top 1 substring(btu_version,1,3) as version from [btu_version] order by create_timestamp desc", client, new SmartParam[0]))
                {
                    if (sqltable.Count > 0)
                    {
                        btuVersion = ((NGValue)sqltable[0][0]).GetString();
                        btuVersion = btuVersion + ".0.0";
                    }
                }
                var parameters = new List<SmartParam>();
                parameters.Add(new SmartParam("@personId", personId, ParameterDirection.Input));


                if (Version.TryParse(btuVersion, out Version currentVersion) && currentVersion.CompareTo(new Version("8.1.0.0")) < 0)
                {
                    List<HPIListing> results = new List<HPIListing>();
                    // This single variable is reused for every slot. Each slot builds a fresh
                    // HPIListing before adding it, so the entries in the list stay distinct.
                    HPIListing row = null;
                    using (var sqlTable = new SmartDataTable(SqlHPIsKbm7, client, parameters.ToArray()))
                    {
                        // Each source row produces between zero and six listings, added in slot
                        // order. A slot whose complaint is blank or whitespace is skipped together
                        // with its detail, even if the detail has text.
                        foreach (SmartRow item in sqlTable)
                        {
                            if (!string.IsNullOrWhiteSpace(((NGValue)item["chiefcomplaint1"]).GetString()))
                            {
                                row = new HPIListing();
                                // A new Guid is generated on every call, so ids from this branch
                                // differ between calls for the same data and cannot be used to
                                // match entries across requests.
                                row.UniqueId = Guid.NewGuid();
                                row.ChiefComplaint = ((NGValue)item["chiefcomplaint1"]).GetString();
                                row.Note = ((NGValue)item["detail1"]).GetString();                                
                                row.EncounterId = ((NGValue)item["enc_id"]).GetSysGuid();
                                row.EncTimestamp = ((NGValue)item["enc_timestamp"]).GetDateTime();
                                row.EncTimestampTz = ((NGValue)item["enc_timestamp_tz"]).GetString();
                                results.Add(row);
                            }
                            // Slots 2 to 6 repeat the slot 1 mapping, each with its own numbered
                            // complaint and detail columns. All six copy the same encounter id,
                            // timestamp and time zone from the row.
                            if (!string.IsNullOrWhiteSpace(((NGValue)item["chiefcomplaint2"]).GetString()))
                            {
                                row = new HPIListing();
                                row.UniqueId = Guid.NewGuid();
                                row.ChiefComplaint = ((NGValue)item["chiefcomplaint2"]).GetString();
                                row.Note = ((NGValue)item["detail2"]).GetString();
                                row.EncounterId = ((NGValue)item["enc_id"]).GetSysGuid();
                                row.EncTimestamp = ((NGValue)item["enc_timestamp"]).GetDateTime();
                                row.EncTimestampTz = ((NGValue)item["enc_timestamp_tz"]).GetString();
                                results.Add(row);
                            }
                            if (!string.IsNullOrWhiteSpace(((NGValue)item["chiefcomplaint3"]).GetString()))
                            {
                                row = new HPIListing();
                                row.UniqueId = Guid.NewGuid();
                                row.ChiefComplaint = ((NGValue)item["chiefcomplaint3"]).GetString();
                                row.Note = ((NGValue)item["detail3"]).GetString();
                                row.EncounterId = ((NGValue)item["enc_id"]).GetSysGuid();
                                row.EncTimestamp = ((NGValue)item["enc_timestamp"]).GetDateTime();
                                row.EncTimestampTz = ((NGValue)item["enc_timestamp_tz"]).GetString();
                                results.Add(row);
                            }
                            if (!string.IsNullOrWhiteSpace(((NGValue)item["chiefcomplaint4"]).GetString()))
                            {
                                row = new HPIListing();
                                row.UniqueId = Guid.NewGuid();
                                row.ChiefComplaint = ((NGValue)item["chiefcomplaint4"]).GetString();
                                row.Note = ((NGValue)item["detail4"]).GetString();
                                row.EncounterId = ((NGValue)item["enc_id"]).GetSysGuid();
                                row.EncTimestamp = ((NGValue)item["enc_timestamp"]).GetDateTime();
                                row.EncTimestampTz = ((NGValue)item["enc_timestamp_tz"]).GetString();
                                results.Add(row);
                            }
                            if (!string.IsNullOrWhiteSpace(((NGValue)item["chiefcomplaint5"]).GetString()))
                            {
                                row = new HPIListing();
                                row.UniqueId = Guid.NewGuid();
                                row.ChiefComplaint = ((NGValue)item["chiefcomplaint5"]).GetString();
                                row.Note = ((NGValue)item["detail5"]).GetString();
                                row.EncounterId = ((NGValue)item["enc_id"]).GetSysGuid();
                                row.EncTimestamp = ((NGValue)item["enc_timestamp"]).GetDateTime();
                                row.EncTimestampTz = ((NGValue)item["enc_timestamp_tz"]).GetString();
                                results.Add(row);
                            }
                            if (!string.IsNullOrWhiteSpace(((NGValue)item["chiefcomplaint6"]).GetString()))
                            {
                                row = new HPIListing();
                                row.UniqueId = Guid.NewGuid();
                                row.ChiefComplaint = ((NGValue)item["chiefcomplaint6"]).GetString();
                                row.Note = ((NGValue)item["detail6"]).GetString();
                                row.EncounterId = ((NGValue)item["enc_id"]).GetSysGuid();
                                row.EncTimestamp = ((NGValue)item["enc_timestamp"]).GetDateTime();
                                row.EncTimestampTz = ((NGValue)item["enc_timestamp_tz"]).GetString();
                                results.Add(row);
                            }
                        }
                    }
                    // The list is fully built before the SmartDataTable is disposed.
                    return results;
                }
                else
                {
                    using (var sqlTable = new SmartDataTable(SqlHPIs, client, parameters.ToArray()))
                    {
                        // EntityHelper is returned as the sequence itself, mapping HOPI_ex_
                        // columns by name onto HPIListing.
                        return new EntityHelper<HPIListing>(sqlTable);
                    }
                }
            }
        }

        #endregion
    }
}
