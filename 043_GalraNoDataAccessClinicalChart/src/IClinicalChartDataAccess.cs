/*
 * Defines the WCF service contracts for reading and changing a patient's chart data, plus the
 * ChartSection flags a caller uses to name parts of a chart. Operations take a person's Guid or an
 * entity, and many writes also take a transaction Guid that the caller passes through. The
 * interfaces hold no state, so any order of calls is left to the implementations. The per-section
 * reads (chronic problems, emails, equipment reports, reports, template audits) share one shape: a
 * person id plus an enterpriseChart switch, answered with a Dictionary<Guid, T>.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using GalraNo.Contract.ClinicalChart;
using GalraNo.iFX.Server.Core;

namespace GalraNo.DataAccess.ClinicalChart
{
    /// <summary>
    /// Bit flags, so sections can be OR-ed into one request: Allergies | Medications is 16 + 128 =
    /// 144, and a reader tests each bit with a mask. Named sections start at bit 1 (Person = 2), so
    /// bit 0 belongs to no section.
    /// </summary>
    [Flags]
    public enum ChartSection
    {
        /// <summary>
        /// None is zero, so HasFlag(None) is true for every value; test for a section with its own
        /// nonzero flag instead.
        /// </summary>
        None = 0,
        Person = 1 << 1,
        Patient = 1 << 2,
        Encounters = 1 << 3,
        Allergies = 1 << 4,
        Diagnosis = 1 << 5,
        Procedures = 1 << 6,
        Medications = 1 << 7,
        Orders = 1 << 8,
        EhrImages = 1 << 9,
        EhrDocuments = 1 << 10,
        IcsDocuments = 1 << 11,
        Templates = 1 << 12,
        Reports = 1 << 13,
        Emails = 1 << 14,
        EquipmentReports = 1 << 15,
        /// <summary>
        /// Problems uses bit 16 alone, so asking for it sets no other section.
        /// </summary>
        Problems = 1 << 16,
        /// <summary>
        /// All is 2^20 − 1 = 1048575, setting bits 0 through 19. That covers every named section
        /// (bits 1 to 16) plus bits no name uses, so a mask built by OR-ing every named section
        /// (131070) does not equal All.
        /// </summary>
        All = (1 << 20) - 1
    }

    /// <summary>
    /// Two per-person mode checks that answer with a bool: EditMode also takes a session id and the
    /// calling application's name, while ReadOnlyMode needs only the person id.
    /// </summary>
    [ServiceContract(Namespace = "http://www.clinicalservices.example")]
    public interface IActiveModules : GalraNo.iFX.Contract.IService
    {
        [OperationContract]
        bool EditMode(Guid personId, string sessionId, string sourceApplication);

        [OperationContract]
        bool ReadOnlyMode(Guid personId);
    }

    /// <summary>
    /// Chart-level reads; unlike most contracts here, it does not derive from IService.
    /// </summary>
    [ServiceContract(Namespace = "http://www.clinicalservices.example")]
    public interface IClinicalChartDataAccess
    {
        [OperationContract]
        ClinicalChartSummary GetSummary(Guid personId, string enterpriseId, string practiceId, Guid providerId);

        /// <summary>
        /// The caller passes a chart object and a ChartSection mask and gets a chart back; the mask
        /// names the sections wanted, e.g. Encounters | Orders = 8 + 256 = 264.
        /// </summary>
        [OperationContract]
        GalraNo.Contract.ClinicalChart.ClinicalChart GetClinicalChart(GalraNo.Contract.ClinicalChart.ClinicalChart chart, ChartSection chartSection);

        /// <summary>
        /// Same chart-in, chart-out shape as GetClinicalChart, but it takes an int user id instead
        /// of a section mask.
        /// </summary>
        [OperationContract]
        GalraNo.Contract.ClinicalChart.ClinicalChart GetMedicationChart(GalraNo.Contract.ClinicalChart.ClinicalChart chart, int userId);

        [OperationContract]
        string GetPersonName(Guid personId);
    }

    /// <summary>
    /// Encounter writes return either the encounter (Add) or a ClinicalChartResult (Delete, Update,
    /// Lock, Unlock); the two review calls return nothing.
    /// </summary>
    [ServiceContract(Namespace = "http://www.clinicalservices.example")]
    public interface IEncounterHistoryDataAccess : GalraNo.iFX.Contract.IService
    {
        [OperationContract]
        PatientEncounter Add(PatientEncounter encounter, EncounterAddSettings addSettings, Guid smartTransactionId);

        [OperationContract]
        ClinicalChartResult Delete(Guid personId, Guid encounterId);

        [OperationContract]
        ClinicalChartResult Update(PatientEncounter encounter, Guid smartTransactionId);

        /// <summary>
        /// Lock and Unlock take the encounter id first and the person id second, the reverse of
        /// Delete's order, so positional callers must not swap them.
        /// </summary>
        [OperationContract]
        ClinicalChartResult Lock(Guid encounterId, Guid personId);

        [OperationContract]
        ClinicalChartResult Unlock(Guid encounterId, Guid personId);

        [OperationContract]
        List<Guid> GetGroupsPersonIds(Guid groupId);

        [OperationContract]
        PatientEncounter GetEncounter(Guid encounterId);

        [OperationContract]
        PatientEncounter GetUnlockedEncounterForToday(Guid personId);

        /// <summary>
        /// Only personId is required; the other three default to null, and the C# compiler fills
        /// those defaults in at each call site. _IsEnterpriseId is a nullable bool, so it has three
        /// states: true, false and unset.
        /// </summary>
        [OperationContract]
        IEnumerable<PatientEncounter> GetHistory(Guid personId, string _m_enterpriseId = null, string _m_practiceId = null, bool? _IsEnterpriseId = null);

        [OperationContract]
        void ReviewMedication(Guid personId, Guid encounterId, MedicationReviewType medReviewType);

        [OperationContract]
        void ReviewAllergy(Guid personId, Guid encounterId, bool noAllergies);
    }

    [ServiceContract(Namespace = "http://www.clinicalservices.example")]
    public interface IHistoryOfPresentIllnessDataAccess : GalraNo.iFX.Contract.IService
    {
        [OperationContract]
        IEnumerable<GalraNo.Contract.Api.ClinicalChart.HPIListing> GetSummary(Guid personId);
    }

    [ServiceContract(Namespace = "http://www.clinicalservices.example")]
    public interface IPatientAllergyDataAccess : GalraNo.iFX.Contract.IService
    {
        [OperationContract]
        IEnumerable<GalraNo.Contract.Api.ClinicalChart.PatientAllergyListing> Get(Guid personId);

        /// <summary>
        /// smartTransactionId has a default, so callers through this interface may leave it out.
        /// </summary>
        [OperationContract]
        GalraNo.Contract.Api.ClinicalChart.PatientAllergyMobile GetByUniqueId(Guid uniqueId, Guid smartTransactionId = default(Guid));

        [OperationContract]
        void Update(PatientAllergy allergy, Guid smartTransactionId);

        [OperationContract]
        void Add(PatientAllergy allergy, Guid smartTransactionId);

        [OperationContract]
        void AddAllergies(IEnumerable<PatientAllergy> allergies, Guid smartTransactionId);

        [OperationContract]
        void Delete(Guid personId, Guid allergyUniqId, Guid smartTransactionId);

        /// <summary>
        /// Takes a batch of unique ids and reports one bool for the whole set, not one per id.
        /// </summary>
        [OperationContract]
        bool ReviewAll(IEnumerable<Guid> uniqueIds);

        [OperationContract]
        IEnumerable<string> GetReasonsByProviderId(Guid providerId);

        [OperationContract]
        void AddAllergyDeletionReason(Guid providerId, string reason);

        [OperationContract]
        IEnumerable<GalraNo.Contract.Api.ClinicalChart.PatientAllergyMobile> GetAllAllergies(Guid personId);
    }

    [ServiceContract(Namespace = "http://www.clinicalservices.example")]
    public interface IPatientChronicProblemDataAccess
    {
        /// <summary>
        /// enterpriseChart is the same switch the other per-section Get contracts take; in
        /// TemplateAuditDataAccess, false narrows the query to the practice.
        /// </summary>
        [OperationContract]
        Dictionary<Guid, PatientChronicProblem> Get(Guid personId, bool enterpriseChart);
    }
    
    [ServiceContract(Namespace = "http://www.clinicalservices.example")]
    public interface IPatientDataAccess : GalraNo.iFX.Contract.IService
    {
        [OperationContract]
        Patient Get(Guid personId, Guid transactionId);

        [OperationContract]
        Guid Add(PatientAddRequest patientAddRequest, Guid transactionId);
    }

    [ServiceContract(Namespace = "http://www.clinicalservices.example")]
    public interface IPatientDiagnosisDataAccess : GalraNo.iFX.Contract.IService
    {
        [OperationContract]
        IEnumerable<PatientDiagnosis> Get(Guid personId);

        [OperationContract]
        PatientDiagnosis GetByUniqueId(Guid patientDiagnosisIds, Guid smartTransactionId);

        [OperationContract]
        void Update(PatientDiagnosis diagnosis, Guid smartTransactionId);

        [OperationContract]
        void Add(PatientDiagnosis diagnosis, Guid smartTransactionId);

        [OperationContract]
        void Delete(Guid personId, Guid patientDiagnosisId, Guid smartTransactionId);
    }

    [ServiceContract(Namespace = "http://www.clinicalservices.example")]
    public interface IPatientEmailGet
    {
        [OperationContract]
        Dictionary<Guid, PatientEmail> Get(Guid personId, bool enterpriseChart);
    }

    [ServiceContract(Namespace = "http://www.clinicalservices.example")]
    public interface IPatientEquipmentReportGet
    {
        [OperationContract]
        Dictionary<Guid, PatientEquipmentReport> Get(Guid personId, bool enterpriseChart);
    }

    [ServiceContract(Namespace = "http://www.clinicalservices.example")]
    public interface IPatientExtendedDataAccess : GalraNo.iFX.Contract.IService
    {
        [OperationContract]
        PatientExtended Get(Guid personId);
    }

    /// <summary>
    /// Name publishes this contract under the given name instead of the interface's. AsyncPattern
    /// makes BeginGet and EndGet one operation, Get, whose reply is a Dictionary keyed by string
    /// rather than by Guid.
    /// </summary>
    [ServiceContract(Namespace = "http://www.clinicalservices.example", Name = "IPatientGet")]
    internal interface IPatientExtendedGetAsync // Made this internal as we don't want client code getting confused between this and the sync version
    {
        /// <summary>
        /// callBack runs when the reply arrives, and state comes back through the IAsyncResult; the
        /// caller then calls EndGet with that result.
        /// </summary>
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginGet(Guid personId, bool enterpriseChart, AsyncCallback callBack, Object state);
        /// <summary>
        /// EndGet carries no OperationContract because WCF's async pattern pairs it with BeginGet
        /// by name; it must receive the IAsyncResult that BeginGet returned.
        /// </summary>
        Dictionary<string, PatientExtended> EndGet(IAsyncResult result);
    }


    /// <summary>
    /// GetHistory returns one combined PatientHistory, while each Get*History call returns one kind
    /// of history and adds the enterpriseChart switch next to explicit enterprise and practice ids.
    /// </summary>
    [ServiceContract(Namespace = "http://www.clinicalservices.example")]
    public interface IPatientHistoriesDataAccess
    {
        [OperationContract]
        GalraNo.Contract.Api.ClinicalChart.PatientHistory GetHistory(Guid personId, string enterpriseId, string practiceId);

        [OperationContract]
        IEnumerable<PatientHistories> Get(Guid personId);

        [OperationContract]
        IEnumerable<PatientFamilyHistory> GetFamilyHistory(Guid personId, bool enterpriseChart, string enterpriseId, string practiceId);

        [OperationContract]
        IEnumerable<PatientMedicalHistory> GetMedicalHistory(Guid personId, bool enterpriseChart, string enterpriseId, string practiceId);

        [OperationContract]
        IEnumerable<TobaccoUsageType> GetTobaccoUsgeHistory(Guid personId, bool enterpriseChart, string enterpriseId, string practiceId);

        [OperationContract]
        IEnumerable<PatientSocialHistory> GetSocialHistory(Guid personId, bool enterpriseChart, string enterpriseId, string practiceId);

        [OperationContract]
        IEnumerable<PatientEmploymentHistory> GetEmploymentHistory(Guid personId, bool enterpriseChart, string enterpriseId, string practiceId);

        [OperationContract]
        IEnumerable<PatientSocialPedsHistory> GetSocialPedsHistory(Guid personId, bool enterpriseChart, string enterpriseId, string practiceId);
    }

    /// <summary>
    /// Reads by unique id take smartTransactionId and the other transactional calls take
    /// transactionId; Add and Renew also take canCreateEncounter and the acting user's id as a
    /// string.
    /// </summary>
    [ServiceContract(Namespace = "http://www.clinicalservices.example")]
    public interface IPatientMedicationDataAccess : GalraNo.iFX.Contract.IService
    {
        [OperationContract]
        IEnumerable<PatientMedication> Get(Guid personId);

        [OperationContract]
        int GetActiveMedicationCount(Guid personId);

        [OperationContract]
        PatientMedication GetByUniqueId(Guid medicationUniqueId, Guid smartTransactionId);

        [OperationContract]
        RxNote GetNoteByUniqueId(Guid noteId, Guid smartTransactionId);

        [OperationContract]
        bool Update(PatientMedication medication, Guid transactionId);

        [OperationContract]
        bool Add(NewPatientMedication medication, bool canCreateEncounter, string userId, Guid transactionId);

        /// <summary>
        /// Add answers with a bool, but Renew answers with a Guid.
        /// </summary>
        [OperationContract]
        Guid Renew(PatientMedication medication, bool canCreateEncounter, string userId, Guid transactionId);

        [OperationContract]
        RxNoteType GetLastNote(Guid uniqueId, Guid personId);

        [OperationContract]
        void AddNote(RxNote note, Guid transactionId);

        /// <summary>
        /// The indicator is passed as a string flag together with the practice id, not as a bool.
        /// </summary>
        [OperationContract]
        void SetNoActiveMedsInd(Guid personId, string practiceId, string flag, Guid transactionid);

        [OperationContract]
        void MarkAsIneffective(Guid medicationUniqueId, Guid transactionId);
    }

    [ServiceContract(Namespace = "http://www.clinicalservices.example")]
    public interface IPatientOrderDataAccess : GalraNo.iFX.Contract.IService
    {
        /// <summary>
        /// convertDateTime defaults to true in both reads, so callers that omit it pass true.
        /// </summary>
        [OperationContract]
        IEnumerable<PatientOrder> Get(Guid personId, bool convertDateTime = true);

        [OperationContract]
        PatientOrder GetOrder(Guid personId, Guid orderNumber, bool convertDateTime = true);

        [OperationContract]
        void AddOrder(PatientOrder order);
    }

    [ServiceContract(Namespace = "http://www.clinicalservices.example")]
    public interface IPatientProcedureDataAccess : GalraNo.iFX.Contract.IService
    {
        /// <summary>
        /// converLocalTime defaults to true in both reads, filled in at the call site.
        /// </summary>
        [OperationContract]
        IEnumerable<PatientProcedure> Get(Guid personId, Guid smartTransactionId, bool converLocalTime = true);

        [OperationContract]
        PatientProcedure GetByUniqueId(Guid patientProcedureId, Guid smartTransactionId, bool converLocalTime = true);

        [OperationContract]
        void Add(PatientProcedure procedure, Guid smartTransactionId);

        [OperationContract]
        void Update(PatientProcedure procedure, Guid smartTransactionId);

        [OperationContract]
        void Delete(Guid personId, Guid procedureUniqId, Guid smartTransactionId);
    }

    [ServiceContract(Namespace = "http://www.clinicalservices.example")]
    public interface IPatientReportGet
    {
        [OperationContract]
        Dictionary<Guid, PatientReport> Get(Guid personId, bool enterpriseChart);

    }

    [ServiceContract(Namespace = "http://www.clinicalservices.example")]
    public interface IPatientResultDataAccess : GalraNo.iFX.Contract.IService
    {
        [OperationContract]
        IEnumerable<ReportedPanel> Get(Guid personId);

        [OperationContract]
        void AddPanel(ReportedPanel panel);

        /// <summary>
        /// Keyed by an order id rather than a person, with showConfidential chosen by the caller.
        /// </summary>
        [OperationContract]
        IEnumerable<ReportedPanel> GetOrderResults(Guid orderId, bool showConfidential);
    }

    /// <summary>
    /// Each call kind (medical question, medication management, outgoing, other) has a detail read
    /// keyed by encounter id and then person id, plus an update that returns a TelephoneCallResult;
    /// Add takes a transaction id.
    /// </summary>
    [ServiceContract(Namespace = "http://www.clinicalservices.example")]
    public interface ITelephoneCallDataAccess : GalraNo.iFX.Contract.IService
    {
        [OperationContract]
        IEnumerable<TelephoneCallListing> GetSummary(Guid personId);

        [OperationContract]
        bool ViewTelephoneCallsAllowed();

        [OperationContract]
        TelephoneCallSettings GetTelephoneCallSettings();


        [OperationContract]
        MedicalQuestion GetMedicalQuestionDetail(Guid encounterId, Guid personId);

        [OperationContract]
        TelephoneCallResult UpdateMedicalQuestion(MedicalQuestion medicalQuestion);
        

        [OperationContract]
        MedicationManagementSettings GetMedicationManagementSettings();

        [OperationContract]
        MedicationManagement GetMedicationManagementDetail(Guid encounterId, Guid personId);

        [OperationContract]
        TelephoneCallResult UpdateMedicationManagement(MedicationManagement medicationManagement);


        [OperationContract]
        OutgoingCall GetOutgoingCallDetail(Guid encounterId, Guid personId);

        [OperationContract]
        TelephoneCallResult UpdateOutgoingCall(OutgoingCall outgoingCall);


        [OperationContract]
        OtherCall GetOtherCallDetail(Guid encounterId, Guid personId);

        [OperationContract]
        TelephoneCallResult UpdateOtherCall(OtherCall otherCall);


        [OperationContract]
        TelephoneCallResult Add(TelephoneCall telephoneCall, Guid smartTransactionId);

        [OperationContract]
        IEnumerable<ContactDetail> GetContactDetails(Guid encounterId, string reason, Guid personId);
    }

    /// <summary>
    /// TemplateAuditDataAccess implements this. It keys each entry with a fresh Guid.NewGuid(), so
    /// the keys differ on every call and match no stored id.
    /// </summary>
    [ServiceContract(Namespace = "http://www.clinicalservices.example")]
    public interface ITemplateAuditGet
    {
        [OperationContract]
        Dictionary<Guid, TemplateAudit> Get(Guid personId, bool enterpriseChart);
    }
}
