/*
 * Serves the service operations for a patient's clinical chart, each marked so that it runs
 * without a transaction scope except GetDemographics, which carries no such attribute. GetSummary
 * builds a chart summary from data access and marks it with the caller's feature permissions and
 * telephone-call access. It then attaches demographics and records the chart access in the
 * significant-event and audit logs. EditMode and ReadOnlyMode pass straight to the active-modules
 * service. GetDemographics loads demographics and, when they are found, overlays blood type and
 * emergency-contact fields from the extended patient record. Every service obtained through
 * CreateService is disposed by a using block before its result is returned.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ServiceModel;
using GalraNo.Contract.Api.ClinicalChart;
using GalraNo.Contract.ClinicalChart;
using GalraNo.Contract.Api.Demographics;
using GalraNo.DataAccess.ClinicalChart;
using GalraNo.Engine.PatientDemographics;
using GalraNo.iFX.PermissionSets;
using GalraNo.iFX.Server.Core;
using GalraNo.SigEvents;
using GalraNo.Audit.Client;
using DA = GalraNo.DataAccess.ClinicalChart;
using GalraNo.Contract.Api;

namespace GalraNo.Manager.Api.ClinicalChart
{
    /// <summary>
    /// This class implements the IClinicalChartManager contract interface.
    /// We are going to create a custom binding without any transaction, so
    /// every method has a [OperationBehavior(TransactionScopeRequired = false)]
    /// annotation at the operation level.
    /// </summary>
    [IntranetServiceBehavior]
    public class ClinicalChartManager : ServiceBase, IClinicalChartManager
    {



        /// <summary>
        /// Clean-up the service instance
        /// </summary>
        [OperationBehavior(TransactionScopeRequired = false)]
        public override void Dispose()
        {
            // Only calls base.Dispose while the instance is not yet marked disposed, so a repeated
            // Dispose call does nothing.
            if (!Disposed)
            {
                base.Dispose();
            }
        }

        /// <summary>
        /// This method returns a summary of the Clinical Chart information
        /// associated with a person
        /// </summary>

        [OperationBehavior(TransactionScopeRequired = false)]
        public ClinicalChartSummary GetSummary(Guid personId)
        {
            // Built directly rather than through CreateService, and reused below for the
            // person-name lookup; the summary query is scoped by the user's enterprise and
            // practice and by ProviderId from the session's ApiContext.
            ClinicalChartDataAccess dataAccess = new ClinicalChartDataAccess();

            //fetch Clinical Chart Summary
            var chartSummary = dataAccess.GetSummary(personId, Session.User.EnterpriseId, Session.User.PracticeId, ((GalraNo.Contract.Api.ApiContext)Session.GetContext<ApiContext>()).ProviderId);
            // Set from the argument after the fetch, so the returned summary carries the requested
            // id whatever the query filled in.
            chartSummary.PersonId = personId;
            // Each View*Allowed flag is a context-scoped feature permission check on the session
            // user; the flags are reported to the caller and do not filter the data already
            // fetched.
            chartSummary.ViewAllergiesAllowed = Session.User.HasPermission(PermissionType.Feature, PermissionTokenType.Context, PermPos.ViewAllergies);
            chartSummary.ViewDiagnosisAllowed = Session.User.HasPermission(PermissionType.Feature, PermissionTokenType.Context, PermPos.ActiveDiagnosis);
            chartSummary.ViewMedicationsAllowed = Session.User.HasPermission(PermissionType.Feature, PermissionTokenType.Context, PermPos.Medication);
            chartSummary.ViewOrdersLabsAllowed = Session.User.HasPermission(PermissionType.Feature, PermissionTokenType.Context, PermPos.ViewOrdersAndLab);
            chartSummary.ViewProceduresAllowed = Session.User.HasPermission(PermissionType.Feature, PermissionTokenType.Context, PermPos.Procedures);
            chartSummary.ViewImagesAllowed = Session.User.HasPermission(PermissionType.Feature, PermissionTokenType.Context, PermPos.ImageBrowser);
            // Telephone-call access is decided by the telephone-call data access service instead
            // of a permission token.
            using (var telephoneCallDataAccess = CreateService<ITelephoneCallDataAccess>())
            {
                chartSummary.ViewTelephoneCallsAllowed = telephoneCallDataAccess.ViewTelephoneCallsAllowed();
            }

            //fetch Demographic information
            using (var demographics = CreateService<IPatientDemographicsEngine>())
            {
                chartSummary.Demographics = demographics.Get(personId);
            }

            //update Sig Events
            string ptName = dataAccess.GetPersonName(personId);
            // The chart patient is loaded only to obtain the medical record number for the
            // significant event; Guid.Empty is passed as the second argument.
            DA.PatientDataAccess patientDA = new DA.PatientDataAccess(Session.User.EnterpriseId, Session.User.PracticeId);
            GalraNo.Contract.ClinicalChart.Patient chtPatient = patientDA.Get(personId, Guid.Empty);
            // The significant event needs MedRecNumber, so it is raised only when a patient record
            // exists, while the audit entry below is written in every case.
            if (chtPatient != null)
            {
                SigEventClient.Context[Session.SessionId].Chart.ChartAccessed(personId, ptName, chtPatient.MedRecNumber);
            }
            // Both the significant-event and audit entries are keyed by the current session id.
            AuditLog.Context[Session.SessionId].Chart.ChartAccessed(personId, ptName);

            return chartSummary;
        }

        #region IClinicalChartManager Members
        /// <summary>
        ///Edit Mode call
        /// </summary>
        [OperationBehavior(TransactionScopeRequired = false)]
        public bool EditMode(Guid personId)
        {
            bool success = false;
            using (IActiveModules dataAccess = CreateService<IActiveModules>())
            {
                // Unlike ReadOnlyMode, edit mode also passes the session id and the product id as
                // a string; the service's result is returned as is.
                success = dataAccess.EditMode(personId, Session.SessionId, Session.ProductId.ToString());
            }
            return success;
        }
        /// <summary>
        ///Read Only Mode call
        /// </summary>
        [OperationBehavior(TransactionScopeRequired = false)]
        public bool ReadOnlyMode(Guid personId)
        {
            bool success = false;
            using (IActiveModules dataAccess = CreateService<IActiveModules>())
            {
                success = dataAccess.ReadOnlyMode(personId);
            }
            return success;
        }
        /// <summary>
        /// History Of Present Illness List
        /// </summary>
        [OperationBehavior(TransactionScopeRequired = false)]
        public IEnumerable<HPIListing> GetHistoryOfPresentIllness(Guid personId)
        {
            IEnumerable<HPIListing> users;
            using (IHistoryOfPresentIllnessDataAccess hpiDAL = CreateService<IHistoryOfPresentIllnessDataAccess>())
            {
                // The HPI data access summary for the person is returned unchanged.
                users = hpiDAL.GetSummary(personId);
            }
            return users;
        }
        #endregion
        #region IClinicalChartManager Members
        /// <summary>
        /// GetDemographic
        /// </summary>
        public Demographics GetDemographics(Guid PersonId)
        {
            Demographics demographics = null;
            using (var DemographicsEngine = CreateService<IPatientDemographicsEngine>())
            {
                demographics = DemographicsEngine.GetDemographics(PersonId);
            }
            // Emergency details are merged only when demographics were found; a null result is
            // returned as null.
            if (demographics != null)
                demographics = GetEmergencyDetails(demographics, PersonId);
            return demographics;
        }

        /// <summary>
        /// Mutates and returns the same Demographics instance; when no extended record exists the
        /// object comes back unchanged.
        /// </summary>
        private Demographics GetEmergencyDetails(Demographics demographics, Guid personId)
        {
            PatientExtended extended = null;
            using (var dal = CreateService<IPatientExtendedDataAccess>())
            {
                extended = dal.Get(personId);
            }
            if (extended != null)
            {
                // Each field is copied as is, including nulls, overwriting any value the
                // demographics engine supplied.
                demographics.BloodType = extended.BloodType;
                demographics.EmergencyAddress1 = extended.EmergencyAddress1;
                demographics.EmergencyAddress2 = extended.EmergencyAddress2;
                demographics.EmergencyAlternatePhone = extended.EmergencyAlternatePhone;
                demographics.EmergencyCity = extended.EmergencyCity;
                demographics.EmergencyFirstName = extended.EmergencyFirstName;
                demographics.EmergencyLastName = extended.EmergencyLastName;
                demographics.EmergencyPhone = extended.EmergencyPhone;
                demographics.EmergencyRelation = extended.EmergencyRelation;
                demographics.EmergencyState = extended.EmergencyState;
                demographics.EmergencyZip = extended.EmergencyZip;
            }
            return demographics;
        }
        #endregion
    }
}
