/*
 * Implements the transcription operations by querying the main database and writing audio as .aac
 * files into a per-provider folder under the configured audio-in location. PostAudioBytes and
 * PostGenericAudio both build a file name from a timestamp, a person number, a date, the job type
 * and the stat flag. Both check that name with EnsureFileInFolder before writing, and that check
 * throws unless the file's parent directory is the provider folder. GetAppointmentStatusInfo only
 * reads. Each call opens and disposes its own DatabaseClient, so calls share no state.
 */
using System;
using System.Linq;
using System.ServiceModel;
using GalraNo.Contract.Api.Transcriptions;
using GalraNo.Core;
using GalraNo.Core.Logging;
using GalraNo.Data;
using GalraNo.iFX.Core;
using GalraNo.iFX.Data.Entity;
using GalraNo.iFX.Server.Core;

namespace GalraNo.DataAccess.Api.Transcriptions
{
    [InProcServiceBehavior]
    public class TranscriptionsDataAccess : InProcServiceBase, ITranscriptionsDataAccess
    {
        [OperationBehavior(TransactionScopeRequired = false)]
        public TranscriptionFile PostAudioBytes(Guid encounterId, byte[] audioBytes, bool stat, string jobType, Guid providerId)
        {
            using (var dc = new DatabaseClient(InstanceMgr.ProcessInstance, Settings.MainDbDriver, Settings.MainDbConnectionString))
            {
                // The LEFT JOINs keep the encounter row even when no appointment or person row
                // matches, and those columns are then null.
                var queryString = @"SELECT pe.enc_id, pe.person_id, pe.rendering_provider_id, a.appt_id, a.appt_date, p.person_nbr " +
                                  @"FROM patient_encounter pe LEFT JOIN appointments a ON pe.enc_id = a.enc_id " +
                                  @"LEFT JOIN person p ON pe.person_id = p.person_id WHERE pe.enc_id = '" + encounterId + @"'";
                TranscriptionFile file;

                using (var sdt = new SmartDataTable(queryString, dc))
                {
                    var helper = new EntityHelper<TranscriptionFile>(sdt);
                    // Only the first matching row is used, and file is null when the encounter id
                    // is unknown.
                    file = helper.FirstOrDefault();
                }

                // The encounter's rendering provider names the folder unless the caller passes a
                // non-empty providerId, which takes precedence.
                var actualId = file != null ? file.ProviderId : Guid.Empty;
                if (providerId != Guid.Empty)
                    actualId = providerId;

                // A missing encounter and null audio both end in the same "No encounter found"
                // exception.
                if (file != null && audioBytes != null)
                {
                    var folder = (Settings.AudioInFolder ?? @"\\fileserver.example\AudioShare\Entrada\AudioIn\") + actualId.ToString().ToUpper();
                    try
                    {
                        System.IO.Directory.CreateDirectory(folder);
                        var tnow = DateTime.Now;
                        Logger.Trace("#TRANSCRIPTIONS Debug - Writing file...");
                        // The name pattern is timestamp_personNumber_apptDate_jobType_stat.aac.
                        // For example, jobType "Office Visit" with stat true ends in
                        // "_Office-Visit_1.aac". Spaces are the only characters replaced.
                        var newFile = folder + @"\" + tnow.ToString("yyyyMMdd'-'HHmmss") + "_" + file.PersonNumber + "_" + file.ApptDate + "_" + jobType.Replace(' ', '-') + "_" + Convert.ToInt32(stat) + ".aac";
                        EnsureFileInFolder(folder, newFile);

                        System.IO.File.WriteAllBytes(newFile, audioBytes);
                        Logger.Trace("#TRANSCRIPTIONS Debug - Writing file complete.");
                    }
                    catch (Exception ex)
                    {
                        file = null;
                        // Any I/O or folder-check failure is rethrown as a plain Exception whose
                        // message carries the original exception's full text.
                        throw new Exception(ex.ToString());
                    }


                }
                else
                    throw new Exception("No encounter found with the provided information.");

                return file;
            }
        }

        [OperationBehavior(TransactionScopeRequired = false)]
        public void PostGenericAudio(Guid providerId, Guid personId, byte[] audioBytes, bool stat, string jobType)
        {
            // This value is kept as the person number when personId is empty or no person row is
            // found.
            var personNbr = 999999999;
            if (personId != Guid.Empty)
            {
                using (var dc = new DatabaseClient(InstanceMgr.ProcessInstance, Settings.MainDbDriver, Settings.MainDbConnectionString))
                {
                    var queryString = @"SELECT person_nbr FROM person WHERE person_id = '" + personId +
                                      @"'";

                    using (var sdr = new SmartDataReader(queryString, dc))
                    {
                        if (sdr.Read())
                        {
                            personNbr = ((NGValue)sdr["person_nbr"]).GetInt32();
                        }
                    }
                }
            }

            // Unlike PostAudioBytes, providerId is used as given with no encounter lookup, and the
            // date part of the name is today's date instead of an appointment date.
            var folder = (Settings.AudioInFolder ?? @"\\fileserver.example\AudioShare\Entrada\AudioIn\") + providerId.ToString().ToUpper();
            try
            {
                System.IO.Directory.CreateDirectory(folder);
                var tnow = DateTime.Now;
                var newFile = folder + @"\" + tnow.ToString("yyyyMMdd'-'HHmmss") + "_" + personNbr + "_" + tnow.ToString("yyyyMMdd") + "_" + jobType.Replace(' ', '-') + "_" + Convert.ToInt32(stat) + ".aac";
                EnsureFileInFolder(folder, newFile);

                System.IO.File.WriteAllBytes(newFile, audioBytes);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Resolves both paths to absolute form and compares the file's parent with the folder,
        /// ignoring case. A job type containing a directory separator changes the parent and causes
        /// an ArgumentException.
        /// </summary>
        private static void EnsureFileInFolder(string folder, string filePath)
        {
            // The trailing separator is trimmed because GetDirectoryName returns the parent
            // without one, so a folder ending in a backslash still matches.
            var fullFolder = System.IO.Path.GetFullPath(folder).TrimEnd(System.IO.Path.DirectorySeparatorChar);
            var parent = System.IO.Path.GetDirectoryName(System.IO.Path.GetFullPath(filePath));
            if (!string.Equals(parent, fullFolder, StringComparison.OrdinalIgnoreCase))
                throw new ArgumentException("The job type contains characters that are not allowed in a file name.");
        }

        [OperationBehavior(TransactionScopeRequired = false)]
        public TranscriptionFile GetAppointmentStatusInfo(Guid id)
        {
            using (var dc = new DatabaseClient(InstanceMgr.ProcessInstance, Settings.MainDbDriver, Settings.MainDbConnectionString))
            {
                TranscriptionFile retval;
                // The id may be either an encounter id or an appointment id, since both columns
                // are matched against it.
                var querystring = @"SELECT pe.enc_id, pe.person_id, pe.rendering_provider_id, a.appt_id FROM " +
                                  @"patient_encounter pe LEFT JOIN appointments a ON pe.enc_id = a.enc_id " +
                                  "WHERE pe.enc_id = '" + id + "' OR a.appt_id = '" + id + "'";

                using (var sdt = new SmartDataTable(querystring, dc))
                {
                    var helper = new EntityHelper<TranscriptionFile>(sdt);
                    retval = helper.FirstOrDefault();
                }

                // When nothing matches, callers get an empty TranscriptionFile rather than null.
                if (retval != null) return retval;
                return new TranscriptionFile();
            }
        }
    }
}
