using System;
using System.IO;
using System.ServiceModel;
using GalraNo.Contract.ElectronicContentLib;
using GalraNo.Core;
using GalraNo.Data;
using GalraNo.iFX.Core;
using GalraNo.iFX.Server.Core;

namespace GalraNo.DataAccess.ECLPatient
{
    /// <summary>
    /// EHR documents: the file, named by the document id in the EHR document folder, and its row in
    /// patient_documents, with one view_history row for each of its categories.
    /// </summary>
    [InProcServiceBehaviorAttribute]
    public class EHRDocumentDataAccess : InProcServiceBase, IEHRDocumentDataAccess
    {
        // Word documents are stored under this format code.
        private const string WordFormat = "WRD";

        public void SaveEHRDocument(PatientDocument document, MemoryStream documentStream)
        {
            File.WriteAllBytes(Path.Combine(Settings.EhrDocumentFolder, document.DocumentId.ToString()), documentStream.ToArray());

            int userId = Session != null ? Session.UserId : 0;
            using (var db = new DatabaseClient(InstanceMgr.ProcessInstance, Settings.MainDbDriver, Settings.MainDbConnectionString))
            {
                DateTime now = db.TimeZoneDbHelper.ServerNow;
                db.ExecuteNonQuery("INSERT INTO patient_documents (document_id, enterprise_id, practice_id, person_id, enc_id, document_desc, app_created_by, file_format, create_timestamp, created_by, modify_timestamp, modified_by) VALUES (@documentId, @enterpriseId, @practiceId, @personId, @encId, @description, @appCreatedBy, @fileFormat, @now, @userId, @now, @userId)",
                    new[]
                    {
                        new SmartParam("@documentId", document.DocumentId), new SmartParam("@enterpriseId", document.EnterpriseId),
                        new SmartParam("@practiceId", document.PracticeId), new SmartParam("@personId", document.PersonId),
                        new SmartParam("@encId", document.EncounterId), new SmartParam("@description", document.Description),
                        new SmartParam("@appCreatedBy", document.AppCreatedBy), new SmartParam("@fileFormat", WordFormat),
                        new SmartParam("@now", now), new SmartParam("@userId", userId)
                    });

                if (document.Categories == null)
                {
                    return;
                }
                foreach (string category in document.Categories)
                {
                    db.ExecuteNonQuery("INSERT INTO view_history (view_history_id, cat_id, enc_id, enc_timestamp, enc_timestamp_tz, enterprise_id, practice_id, person_id, object_id, object_type) SELECT @id, cat_id, @encId, @encTime, @encTimeTz, @enterpriseId, @practiceId, @personId, @documentId, 'D' FROM view_categories_mstr WHERE cat_desc = @category AND delete_ind = 'N'",
                        new[]
                        {
                            new SmartParam("@id", Guid.NewGuid()), new SmartParam("@encId", document.EncounterId),
                            new SmartParam("@encTime", document.EncounterTime), new SmartParam("@encTimeTz", (int)document.EncounterTimeTz),
                            new SmartParam("@enterpriseId", document.EnterpriseId), new SmartParam("@practiceId", document.PracticeId),
                            new SmartParam("@personId", document.PersonId), new SmartParam("@documentId", document.DocumentId),
                            new SmartParam("@category", category)
                        });
                }
            }
        }

        /// <summary>
        /// The file of the document, or null for an unknown id.
        /// </summary>
        public FileProperty GetEHRDocument(Guid documentId)
        {
            using (var db = new DatabaseClient(InstanceMgr.ProcessInstance, Settings.MainDbDriver, Settings.MainDbConnectionString))
            {
                using (var table = new SmartDataTable("SELECT file_format FROM patient_documents WHERE document_id = @documentId", db, new SmartParam("@documentId", documentId)))
                {
                    foreach (SmartRow row in table)
                    {
                        return new FileProperty { StorageType = StorageType.FILE, Location = Settings.EhrDocumentFolder, SubLocation = string.Empty, FileName = documentId.ToString(), FileFormat = row["file_format"].GetString() };
                    }
                }
            }
            return null;
        }
    }
}
