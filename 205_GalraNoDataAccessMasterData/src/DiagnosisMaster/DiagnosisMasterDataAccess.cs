using System;
using System.Collections.Generic;
using GalraNo.Contract.DiagnosisMaster;
using GalraNo.Core;
using GalraNo.Data;
using GalraNo.iFX.Core;
using GalraNo.iFX.Server.Core;

namespace GalraNo.DataAccess.DiagnosisMaster
{
    using DiagnosisMaster = GalraNo.Contract.DiagnosisMaster.DiagnosisMaster;

    [InProcServiceBehavior]
    public class DiagnosisMasterDataAccess : InProcServiceBase, IDiagnosisMasterDataAccess
    {
        private const string CodeColumns = "SELECT dcm.diagnosis_code_id, dcm.icd9cm_code_id, dcm.description FROM diagnosis_code_mstr dcm ";

        private const string CategoryDiagnoses = CodeColumns +
            "JOIN diagnosis_category_members dcx ON dcx.diagnosis_code_id = dcm.diagnosis_code_id " +
            "JOIN diagnosis_category_mstr dc ON dc.category_id = dcx.category_id " +
            "WHERE dc.category_id = @categoryId ";

        private const string PatientDiagnoses = "SELECT DISTINCT pd.diagnosis_code_id, pd.icd9cm_code_id, pd.description FROM patient_diagnosis pd WHERE pd.person_id = @personId ";

        public IEnumerable<DiagnosisMaster> SearchDiagnoses(string searchPhrase, bool startWith)
        {
            return ReadCodes(CodeColumns + "WHERE (dcm.delete_ind IS NULL OR dcm.delete_ind = 'N') " +
                             "AND (dcm.diagnosis_code_id LIKE @searchPhrase OR dcm.icd9cm_code_id LIKE @searchPhrase OR dcm.description LIKE @searchPhrase) " +
                             "ORDER BY dcm.diagnosis_code_id",
                             new SmartParam("@searchPhrase", (startWith ? string.Empty : "%") + searchPhrase + "%"));
        }

        public IEnumerable<DiagnosisCategory> GetDiagnosisFavorites()
        {
            return ReadCategories("SELECT category_id, description FROM diagnosis_category_mstr WHERE provider_id IS NULL ORDER BY description");
        }

        public IEnumerable<DiagnosisCategory> GetDiagnosisCategories(Guid providerId)
        {
            return ReadCategories("SELECT category_id, description FROM diagnosis_category_mstr WHERE provider_id = @providerId ORDER BY description",
                                  new SmartParam("@providerId", providerId));
        }

        public IEnumerable<DiagnosisMaster> GetFavoriteDiagnoses(Guid favoriteId)
        {
            return ReadCodes(CategoryDiagnoses + "AND dc.provider_id IS NULL ORDER BY dcm.description", new SmartParam("@categoryId", favoriteId));
        }

        public IEnumerable<DiagnosisMaster> GetCategoryDiagnoses(Guid categoryId, Guid providerId)
        {
            return ReadCodes(CategoryDiagnoses + "AND dc.provider_id = @providerId ORDER BY dcm.description",
                             new SmartParam("@categoryId", categoryId), new SmartParam("@providerId", providerId));
        }

        public IEnumerable<DiagnosisMaster> GetChronicDiagnoses(string personId)
        {
            return ReadCodes(PatientDiagnoses + "AND pd.chronic_ind = 'Y'", new SmartParam("@personId", new Guid(personId)));
        }

        public IEnumerable<DiagnosisMaster> GetPatientDiagnoses(string personId)
        {
            return ReadCodes(PatientDiagnoses, new SmartParam("@personId", new Guid(personId)));
        }

        private static IEnumerable<DiagnosisMaster> ReadCodes(string query, params SmartParam[] parameters)
        {
            var codes = new List<DiagnosisMaster>();
            using (var dbClient = new DatabaseClient(InstanceMgr.ProcessInstance, Settings.MainDbDriver, Settings.MainDbConnectionString))
            using (var dt = new SmartDataTable(query, dbClient, parameters))
            {
                foreach (SmartRow row in dt)
                {
                    codes.Add(new DiagnosisMaster
                    {
                        DiagnosisCodeId = row["diagnosis_code_id"].GetString(),
                        IcdCodeId = row["icd9cm_code_id"].GetString(),
                        Description = row["description"].GetString()
                    });
                }
            }
            return codes;
        }

        private static IEnumerable<DiagnosisCategory> ReadCategories(string query, params SmartParam[] parameters)
        {
            var categories = new List<DiagnosisCategory>();
            using (var dbClient = new DatabaseClient(InstanceMgr.ProcessInstance, Settings.MainDbDriver, Settings.MainDbConnectionString))
            using (var dt = new SmartDataTable(query, dbClient, parameters))
            {
                foreach (SmartRow row in dt)
                {
                    categories.Add(new DiagnosisCategory { Id = row["category_id"].GetSysGuid(), Description = row["description"].GetString() });
                }
            }
            return categories;
        }
    }
}
