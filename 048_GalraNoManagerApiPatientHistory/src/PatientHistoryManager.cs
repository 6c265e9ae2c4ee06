/*
 * Serves a patient's history records as service operations, each reading through the patient
 * histories data access service and scoping the query to the person id plus the session user's
 * enterprise and practice ids. Every operation creates its collaborator with CreateService and
 * wraps it in a using block, so it is disposed before the result is returned. GetHistory also asks
 * the demographics engine for the same person and copies the pediatric flag onto the history it
 * returns. Every operation is marked as not requiring a transaction scope.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using GalraNo.DataAccess.ClinicalChart;
using GalraNo.Engine.PatientDemographics;
using GalraNo.iFX.Server.Core;
using GalraNo.Contract.Api.ClinicalChart;
using GalraNo.Contract.ClinicalChart;

namespace GalraNo.Manager.Api.PatientHistory
{
    /// <summary>
    /// Holds no fields of its own, so each call builds and releases its own services and keeps no
    /// state between operations.
    /// </summary>
    public class PatientHistoryManager 
        : ServiceBase, IPatientHistoryManager
    {
        [OperationBehavior(TransactionScopeRequired = false)]
        public override void Dispose()
        {
            // Calls base disposal only while Disposed is false, so a second Dispose call does
            // nothing here.
            if (!Disposed)
            {
                base.Dispose();
            }
        }

        [OperationBehavior(TransactionScopeRequired = false)]
        public GalraNo.Contract.Api.ClinicalChart.PatientHistory GetHistory(Guid personId)
        {
            GalraNo.Contract.Api.ClinicalChart.PatientHistory patientHistory = null;

            // A new data access service is created for this call alone rather than shared across
            // operations.
            var patientHistoriesDataAccess = this.CreateService<IPatientHistoriesDataAccess>();

            // Casting with as yields null when the service does not implement IDisposable, and a
            // using block over null skips disposal instead of throwing.
            using (patientHistoriesDataAccess as IDisposable)
            {
                // Enterprise and practice come from the session user, so the same person id can
                // return different records for callers in different practices.
                patientHistory = patientHistoriesDataAccess.GetHistory(personId, this.Session.User.EnterpriseId, this.Session.User.PracticeId);
            }
           

             // The demographics engine is created only after the data access service has been
             // disposed, so the two services are never held open together.
             var patientDemographicsEngine = this.CreateService<IPatientDemographicsEngine>();
            GalraNo.Contract.ClinicalChart.PatientDemographics patientDemographics; 

            using (patientDemographicsEngine as IDisposable)
            {
                patientDemographics = patientDemographicsEngine.Get(personId);
                // The pediatric flag is taken from demographics and overwrites any value the data
                // access layer set on the history.
                patientHistory.IsPediatricPatient = patientDemographics.IsPediatricPatient;
            }
            
            return patientHistory;
        }

        [OperationBehavior(TransactionScopeRequired = false)]
        public IEnumerable<PatientFamilyHistory> GetFamilyHistory(Guid personId)
        {
            IEnumerable<PatientFamilyHistory> familyHistories;
            
            var patientHistoriesDataAccess = this.CreateService<IPatientHistoriesDataAccess>();

            using (patientHistoriesDataAccess as IDisposable)
            {
                // Beyond the person id, the enterprise and practice ids and the literal true are
                // passed unchanged, the same pattern GetmedicalHistory, GetTobaccoUsgeHistory,
                // GetEmploymentHistory, GetSocialHistory and GetSocialPedsHistory follow.
                familyHistories = patientHistoriesDataAccess.GetFamilyHistory(personId, true,this.Session.User.EnterpriseId, this.Session.User.PracticeId);
            }
            return familyHistories;
        }

        [OperationBehavior(TransactionScopeRequired = false)]
        public IEnumerable<PatientMedicalHistory> GetmedicalHistory(Guid personId)
        {
            IEnumerable<PatientMedicalHistory> medicalHistories;
            
            var patientHistoriesDataAccess = this.CreateService<IPatientHistoriesDataAccess>();

            using (patientHistoriesDataAccess as IDisposable)
            {
                medicalHistories = patientHistoriesDataAccess.GetMedicalHistory(personId, true,this.Session.User.EnterpriseId, this.Session.User.PracticeId);
            }
            return medicalHistories;
        }

        [OperationBehavior(TransactionScopeRequired = false)]
        public IEnumerable<TobaccoUsageType> GetTobaccoUsgeHistory(Guid personId)
        {
            IEnumerable<TobaccoUsageType> tobaccoUsageTypes;
            
            var patientHistoriesDataAccess = this.CreateService<IPatientHistoriesDataAccess>();

            using (patientHistoriesDataAccess as IDisposable)
            {
                tobaccoUsageTypes = patientHistoriesDataAccess.GetTobaccoUsgeHistory(personId, true, this.Session.User.EnterpriseId, this.Session.User.PracticeId);
            }
            return tobaccoUsageTypes;
        } 

        [OperationBehavior(TransactionScopeRequired = false)]
        public IEnumerable<PatientEmploymentHistory> GetEmploymentHistory(Guid personId)
        {
            IEnumerable<PatientEmploymentHistory> employmentHistories;
            
            var patientHistoriesDataAccess = this.CreateService<IPatientHistoriesDataAccess>();

            using (patientHistoriesDataAccess as IDisposable)
            {
                employmentHistories = patientHistoriesDataAccess.GetEmploymentHistory(personId, true, this.Session.User.EnterpriseId, this.Session.User.PracticeId);
            }
            return employmentHistories;
        } 

        [OperationBehavior(TransactionScopeRequired = false)]
        public IEnumerable<PatientSocialHistory> GetSocialHistory(Guid personId)
        {
            IEnumerable<PatientSocialHistory> socialHistories;
            
            var patientHistoriesDataAccess = this.CreateService<IPatientHistoriesDataAccess>();

            using (patientHistoriesDataAccess as IDisposable)
            {
                socialHistories = patientHistoriesDataAccess.GetSocialHistory(personId, true, this.Session.User.EnterpriseId, this.Session.User.PracticeId);
            }
            return socialHistories;
        }

        [OperationBehavior(TransactionScopeRequired = false)]
        public IEnumerable<PatientSocialPedsHistory> GetSocialPedsHistory(Guid personId)
        {
            IEnumerable<PatientSocialPedsHistory> socialHistories;
            
            var patientHistoriesDataAccess = this.CreateService<IPatientHistoriesDataAccess>();

            using (patientHistoriesDataAccess as IDisposable)
            {
                // Returns the pediatric social history records, using the same call pattern as
                // GetSocialHistory.
                socialHistories = patientHistoriesDataAccess.GetSocialPedsHistory(personId, true, this.Session.User.EnterpriseId, this.Session.User.PracticeId);
            }
            return socialHistories;
        } 
    }
}
