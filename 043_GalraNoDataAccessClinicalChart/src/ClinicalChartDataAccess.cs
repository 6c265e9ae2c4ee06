/*
 * Assembles one person's clinical chart and a count summary. It hands each chart section to its
 * own data-access class, and queries the main database directly for the summary and the person's
 * name. Load checks the person id, decides whether the chart spans the whole enterprise, stores
 * the caller's user id in m_userId and then calls GetClinicalChart. GetClinicalChart walks the
 * ChartSection flags and fills only the requested sections of the chart object. Most Load helpers
 * key their results by an id in a dictionary, and GetClinicalChart flattens them back into arrays
 * or lists. m_userId is state shared by the medication, ICS document and problem loaders, so Load
 * should run first on the same instance.
 */
using GalraNo.Contract.ElectronicContentLib;
using GalraNo.Core;
using GalraNo.Core.Logging;
using GalraNo.Data;
using GalraNo.iFX.Core;
using GalraNo.iFX.Cache;
using GalraNo.iFX.Server.Core;
using GalraNo.DataAccess.ECLPatient;
using GalraNo.DataAccess.PatientVitalSigns;
using GalraNo.Contract.ClinicalChart;
using GalraNo.DataAccess.ApplicationInfo;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading;
using GalraNo.Contract.Persons;
using GalraNo.iFX.Formatter;
using GalraNo.Contract.PatientVitalSigns;
using GalraNo.DataAccess.Persons;
using GalraNo.DataAccess.PersonAccessibility;
using System.ServiceModel;
using GalraNo.Contract.PatientProblems;
using GalraNo.DataAccess.PatientProblems;

namespace GalraNo.DataAccess.ClinicalChart
{
    /// <summary>
    /// In-process service implementing IClinicalChartDataAccess. Each call builds fresh data-access
    /// objects and database clients, and the only state kept between calls is m_userId.
    /// </summary>
    [InProcServiceBehavior]
    public class ClinicalChartDataAccess : iFX.Server.Core.InProcServiceBase, IClinicalChartDataAccess
    {
        /// <summary>
        /// Returns ten counts for the chart summary in one database round trip. For an enterprise
        /// chart the practice filter is dropped from every count, so records from all practices of
        /// the enterprise are counted. Runs without requiring a transaction scope.
        /// </summary>
        [OperationBehavior(TransactionScopeRequired = false)]
        public ClinicalChartSummary GetSummary(Guid personId, string enterpriseId, string practiceId, Guid providerId)
        {
            // One SELECT with ten scalar subqueries, each giving one named count column, so the
            // result is a single row. Allergies with allergy_type_id 6 are excluded. Allergies and
            // diagnoses count as unresolved when date_resolved is empty, '00000000' or NULL.
            // Diagnoses count distinct icd9cm_code_id, so a code recorded twice counts once. A
            // medication counts as active when its string start_date is on or before today in
            // style 112 (yyyymmdd) and date_stopped is NULL, empty or after today.
            var query = @"SELECT
		                    (SELECT count(*) 
							 FROM patient_allergy 
							 WHERE	person_id = @personId 
	                                AND enterprise_id = @enterpriseId 
	                                AND practice_id = @practiceId 
	                                AND allergy_type_id <> 6 
	                                AND (date_resolved = '' OR date_resolved = '00000000' OR date_resolved IS NULL)
                            ) AS UnresolvedAllergiesCount,
							(
							SELECT count(DISTINCT icd9cm_code_id)
                            FROM patient_diagnosis
                            WHERE	person_id = @personId
	                                AND enterprise_id = @enterpriseId
	                                AND practice_id = @practiceId
                                    AND (date_resolved = '' OR date_resolved = '00000000' OR date_resolved IS NULL)                          
                            ) AS UnresolvedDiagnosisCount,
							(
							SELECT count(*)
							FROM patient_procedure
							WHERE	person_id = @personId
	                                AND enterprise_id = @enterpriseId
	                                AND practice_id = @practiceId
                                    AND (delete_ind <> 'Y' OR delete_ind <> 'y')                         
                            ) AS ProceduresCount,
							(
                            SELECT count(*)
                            FROM patient_medication
                            WHERE	person_id = @personId
	                                AND enterprise_id = @enterpriseId
	                                AND practice_id = @practiceId
                                    AND (start_date <= CONVERT(VARCHAR, GETDATE(), 112) AND (date_stopped IS NULL OR date_stopped ='' OR date_stopped > CONVERT(VARCHAR, GETDATE(), 112)) )
                            ) AS ActiveMedicationsCount,
							(
							SELECT count(*)
							FROM rx_refill_request r
							LEFT JOIN user_todo_list t ON t.task_id = r.workflow_task_id
                            WHERE	provider_id = @providerId 
                                    AND matched_person_id = @personId 
                                    AND refill_response is NULL
									AND t.task_completed = 0
									AND t.pat_item_type = 'R'
							        AND t.task_deleted IS NULL
                            ) AS PendingRefillsCount,
							(
                            SELECT count(*)
                            FROM lab_nor
                            WHERE	person_id = @personId
	                                AND enterprise_id = @enterpriseId
	                                AND practice_id = @practiceId
                                    AND (delete_ind <> 'Y' OR delete_ind <> 'y')                         
                            ) AS OrdersCount,
							(
							SELECT count(*)
							FROM patient_problems
							WHERE	person_id = @personId
	                                AND enterprise_id = @enterpriseId
	                                AND practice_id = @practiceId
                                    AND (delete_ind <> 'Y' OR delete_ind <> 'y')
                            ) AS ProblemsCount,
							(
							SELECT count(*)
							FROM patient_documents
							WHERE	person_id = @personId
	                                AND enterprise_id = @enterpriseId
                                    AND practice_id = @practiceId 
                            ) AS EhrDocumentsCount,
							(
							SELECT count(*)
							FROM patient_images
							WHERE	person_id = @personId
	                                AND enterprise_id = @enterpriseId
	                                AND practice_id = @practiceId
                            ) AS EhrImagesCount,
							(
							SELECT count(*)
							FROM patient_ics_images
							WHERE	person_id = @personId
	                                AND enterprise_id = @enterpriseId
	                                AND practice_id = @practiceId
                            ) AS IcsDocumentsCount
                        ";

            // Every count starts at its default, and the row loop below overwrites it. If the
            // query returned no row, the summary would come back with default counts.
            ClinicalChartSummary summary = new ClinicalChartSummary();

            PersonRules rules = new PersonRules();
            // An enterprise chart spans every practice of the enterprise. This flag decides
            // whether @practiceId is bound or its filter text is removed below.
            bool isEnterpriseChart = rules.IsEnterpriseChart(enterpriseId, personId);

            // @providerId is used only by the pending refills subquery, which filters on provider
            // and matched person rather than enterprise or practice. Its conditions on t keep only
            // refill requests joined to an open, undeleted to-do task of item type 'R'.
            List<SmartParam> parameters = new List<SmartParam>();
            parameters.Add(new SmartParam("@personId", personId, ParameterDirection.Input));
            parameters.Add(new SmartParam("@enterpriseId", enterpriseId, ParameterDirection.Input));
            parameters.Add(new SmartParam("@providerId", providerId, ParameterDirection.Input));
            
            // Practice-level chart: every subquery that filters on practice_id keeps that filter,
            // so @practiceId must be bound.
            if (!isEnterpriseChart)
            {
                parameters.Add(new SmartParam("@practiceId", practiceId, ParameterDirection.Input));
            }
            else
            {
                // Removes each occurrence of this exact text so no reference to @practiceId
                // remains, and the parameter stays unbound. Edits to the query must keep this text
                // character for character, single spaces included. Otherwise a leftover
                // @practiceId would be undeclared for enterprise charts.
                query = query.Replace("AND practice_id = @practiceId", "");
            }
           
            // A client is created per call on the main database connection. It is disposed when
            // the block exits, including when the query throws.
            using (DatabaseClient client = new DatabaseClient(InstanceMgr.ProcessInstance, Settings.MainDbDriver, Settings.MainDbConnectionString))
            {
                try
                {
                    // SmartDataTable runs the query with the collected parameters and is disposed
                    // once the counts have been read.
                    using (SmartDataTable result = new SmartDataTable(query, client, parameters.ToArray()))
                    {
                        // One row is expected. If more rows were returned, the values from the
                        // last one would win.
                        foreach (SmartRow row in result) {
                            summary.UnresolvedAllergiesCount = row["UnresolvedAllergiesCount"].GetInt32Safe();
                            summary.UnresolvedDiagnosisCount = row["UnresolvedDiagnosisCount"].GetInt32Safe();
                            summary.ProceduresCount          = row["ProceduresCount"].GetInt32Safe();
                            summary.ActiveMedicationsCount   = row["ActiveMedicationsCount"].GetInt32Safe();
                            summary.PendingRefillsCount      = row["PendingRefillsCount"].GetInt32Safe();
                            summary.OrdersCount              = row["OrdersCount"].GetInt32Safe();
                            summary.ProblemsCount            = row["ProblemsCount"].GetInt32Safe();
                            summary.EhrDocumentsCount        = row["EhrDocumentsCount"].GetInt32Safe();
                            summary.EhrImagesCount           = row["EhrImagesCount"].GetInt32Safe();
                            summary.IcsDocumentsCount        = row["IcsDocumentsCount"].GetInt32Safe();
                        }
                    }
                }
                catch(Exception e)
                {
                    // Wraps any failure, prefixing its message and keeping the original exception
                    // as InnerException.
                    throw new Exception("Failed to load patient problems: " + e.Message, e);
                }
            }

            return summary;
        }

        /// <summary>
        /// Entry point that loads every chart section for one person. Throws
        /// InvalidOperationException for Guid.Empty before any database work. It sets m_userId from
        /// userId, computes EnterpriseChart and calls GetClinicalChart with ChartSection.All. The
        /// trace then reports LoadingTime, which GetClinicalChart sets.
        /// </summary>
        public GalraNo.Contract.ClinicalChart.ClinicalChart Load(Guid personId, string enterpriseId, string practiceId, string userId)
        {
            if (personId == Guid.Empty)
            {
                throw new InvalidOperationException(Resources.InvalidPersonIdError);
            }

            // ReadOnlyMode starts false. PersonId, EnterpriseId and PracticeId are copied in so
            // each section loader can scope its query from the chart alone.
            GalraNo.Contract.ClinicalChart.ClinicalChart chart = new GalraNo.Contract.ClinicalChart.ClinicalChart
                {
                    PersonId = personId,
                    ReadOnlyMode = false,
                    EnterpriseId = enterpriseId,
                    PracticeId = practiceId
                };

            // Must be set before GetClinicalChart runs. LoadMedications and the ICS loaders pass
            // m_userId to their data access, and LoadPatientProblems parses it as an integer when
            // there is no Session.
            m_userId = userId;

            PersonRules rules = new PersonRules();
            // Stored on the chart so every section loader gets the same enterprise-or-practice
            // decision.
            chart.EnterpriseChart = rules.IsEnterpriseChart(enterpriseId, chart.PersonId);

            var ret = GetClinicalChart(chart,ChartSection.All);
            Logger.Trace(string.Format("Thread {0} Chart for Patient ({1}) loaded in {2}ms", Thread.CurrentThread.ManagedThreadId, chart.PersonId ,chart.LoadingTime));
            return ret;
        }

        /// <summary>
        /// Refreshes only the medications of an already loaded chart, using its EnterpriseId,
        /// PracticeId and PersonId. The user id text is m_userId when a Load on this instance set
        /// it, otherwise userId as a string; for example, with m_userId empty and userId 42 the
        /// data access gets "42". The medications go straight into an array without being keyed by
        /// UniqueId. Returns the same chart object it was given.
        /// </summary>
        [OperationBehavior(TransactionScopeRequired = false)]
        public GalraNo.Contract.ClinicalChart.ClinicalChart GetMedicationChart(GalraNo.Contract.ClinicalChart.ClinicalChart chart,int userId)
        {
            var StartTime = DateTime.Now;

            StartTime = DateTime.Now;

            var enterpriseId = string.Empty;

            Logger.Trace(string.Format("Thread {0} loading medications", Thread.CurrentThread.ManagedThreadId));

            IEnumerable<PatientMedication> meds = null;
            // The value held in enterpriseId is passed as the third constructor argument, the same
            // position LoadMedications fills with m_userId.
            enterpriseId = m_userId == string.Empty ? userId.ToString() : m_userId;

            var patientMedicationDa = new PatientMedicationDataAccess(chart.EnterpriseId, chart.PracticeId,enterpriseId);
            meds = patientMedicationDa.Get(chart.PersonId);
            chart.Medications = meds.ToArray();
            Logger.Trace(string.Format("Thread {0} medications loaded", Thread.CurrentThread.ManagedThreadId));
            // Elapsed time from StartTime to now, in milliseconds.
            Logger.Trace(string.Format("Thread {0} Chart for Patient ({1}) medications refreshed in {2} ms", Thread.CurrentThread.ManagedThreadId, chart.PersonId, DateTime.Now.Subtract(StartTime).TotalMilliseconds));
            return chart;
        }

        /// <summary>
        /// Fills the sections of chart selected by chartSection and returns the same object. A
        /// section loads only when all bits of its flag are set in chartSection. Unselected
        /// sections keep whatever the chart already held, so this can refresh part of a chart. Each
        /// section is timed with mark, while StartTime covers the whole call. Loaders that build
        /// dictionaries throw ArgumentException when two records share a key, and that exception
        /// leaves this method.
        /// </summary>
        [OperationBehavior(TransactionScopeRequired = false)]
        public GalraNo.Contract.ClinicalChart.ClinicalChart GetClinicalChart(GalraNo.Contract.ClinicalChart.ClinicalChart chart, ChartSection chartSection)
        {
            var StartTime = DateTime.Now;
            var mark = DateTime.Now;

            Logger.Trace(string.Format("Thread {0} Chart for Patient ({1}) Cleanup Timer Reset", Thread.CurrentThread.ManagedThreadId, chart.PersonId));

            // The person is loaded with no enterprise or practice scoping.
            if ((chartSection & ChartSection.Person) == ChartSection.Person)
            {
                mark = DateTime.Now;
                chart.Person = LoadPerson(chart.PersonId);
                Logger.Trace(string.Format("Thread {0} Chart for Patient ({1}) person refreshed in {2} ms", Thread.CurrentThread.ManagedThreadId, chart.PersonId, DateTime.Now.Subtract(mark).TotalMilliseconds));
            }

            if ((chartSection & ChartSection.Encounters) == ChartSection.Encounters)
            {
                mark = DateTime.Now;
                // Dictionary values are flattened back into an array, holding one encounter per
                // EncounterId.
                chart.Encounters = LoadEncounters(chart.PersonId, chart.EnterpriseChart, chart.EnterpriseId, chart.PracticeId).Select(encounters => encounters.Value).ToArray();
                Logger.Trace(string.Format("Thread {0} Chart for Patient ({1}) encounters refreshed in {2} ms", Thread.CurrentThread.ManagedThreadId, chart.PersonId, DateTime.Now.Subtract(mark).TotalMilliseconds));
            }

            if ((chartSection & ChartSection.Patient) == ChartSection.Patient)
            {
                mark = DateTime.Now;
                // The Patient flag fills nine properties: patient, extended patient, histories,
                // vital signs and five kinds of history lists. Social and pediatric social
                // histories come back empty rather than failing when their data access returns
                // null.
                chart.Patients = LoadPatients(chart.PersonId, chart.EnterpriseChart, chart.EnterpriseId, chart.PracticeId).Select(patients=>patients.Value).ToArray();
                chart.PatientsExtended = LoadPatientsExtended(chart.PersonId, chart.EnterpriseChart, chart.EnterpriseId, chart.PracticeId).Select(patients => patients.Value).ToArray();
                chart.Histories = LoadPatientHistories(chart.PersonId, chart.EnterpriseChart, chart.EnterpriseId, chart.PracticeId).Select(histories => histories.Value).ToArray();
                // Vital signs are assigned as returned, without being copied into an array or
                // list.
                chart.VitalSigns = LoadVitalSigns(chart.PersonId, chart.EnterpriseChart, chart.EnterpriseId, chart.PracticeId);
                chart.PatientFamilyHistories = LoadPatientFamilyHistories(chart.PersonId, chart.EnterpriseChart, chart.EnterpriseId, chart.PracticeId).Select(x=>x.Value).ToList();
                chart.PatientMedicalHistories = LoadPatientMedicalHistories(chart.PersonId, chart.EnterpriseChart, chart.EnterpriseId, chart.PracticeId).Select(x=>x.Value).ToList();
                chart.PatientSocialHistories = LoadPatientSocialHistories(chart.PersonId, chart.EnterpriseChart, chart.EnterpriseId, chart.PracticeId).Select(x=>x.Value).ToList();
                chart.PatientEmploymentHistories = LoadPatientEmploymentHistories(chart.PersonId, chart.EnterpriseChart, chart.EnterpriseId, chart.PracticeId).Select(x=>x.Value).ToList();
                chart.PatientSocialPedsHistories = LoadPatientSocialPedsHistories(chart.PersonId, chart.EnterpriseChart, chart.EnterpriseId, chart.PracticeId).Select(x => x.Value).ToList();
                Logger.Trace(string.Format("Thread {0} Chart for Patient ({1}) patient refreshed in {2} ms", Thread.CurrentThread.ManagedThreadId, chart.PersonId,DateTime.Now.Subtract(mark).TotalMilliseconds));
            }

            if ((chartSection & ChartSection.Diagnosis) == ChartSection.Diagnosis)
            {
                mark = DateTime.Now;
                // Diagnoses and chronic problems are loaded together under the Diagnosis flag.
                chart.Diagnosis = LoadDiagnosis(chart.PersonId, chart.EnterpriseChart, chart.EnterpriseId, chart.PracticeId).Select(diagnoses=>diagnoses.Value).ToArray();
                chart.ChronicProblems = LoadChronicProblems(chart.PersonId, chart.EnterpriseChart, chart.EnterpriseId, chart.PracticeId).Select(chronicProblem=>chronicProblem.Value).ToArray();
                Logger.Trace(string.Format("Thread {0} Chart for Patient ({1}) diagnosis & chronic problems refreshed in {2} ms", Thread.CurrentThread.ManagedThreadId, chart.PersonId,DateTime.Now.Subtract(mark).TotalMilliseconds));
            }
            
            if ((chartSection & ChartSection.Procedures) == ChartSection.Procedures) 
            {
                mark = DateTime.Now;
                chart.Procedures = LoadProcedures(chart.PersonId, chart.EnterpriseChart, chart.EnterpriseId, chart.PracticeId).Select(procedures=>procedures.Value).ToArray();
                Logger.Trace(string.Format("Thread {0} Chart for Patient ({1}) procedures refreshed in {2} ms", Thread.CurrentThread.ManagedThreadId, chart.PersonId, DateTime.Now.Subtract(mark).TotalMilliseconds));
            }

            if ((chartSection & ChartSection.Medications) == ChartSection.Medications) 
            {
                mark = DateTime.Now;
                // Goes through LoadMedications, which passes m_userId. That value is still empty
                // here unless Load or another assignment set it on this instance.
                chart.Medications = LoadMedications(chart.PersonId, chart.EnterpriseChart, chart.EnterpriseId, chart.PracticeId).Select(medications=>medications.Value).ToArray();
                Logger.Trace(string.Format("Thread {0} Chart for Patient ({1}) medications refreshed in {2} ms", Thread.CurrentThread.ManagedThreadId, chart.PersonId, DateTime.Now.Subtract(mark).TotalMilliseconds));
            }
            
            if ((chartSection & ChartSection.Orders) == ChartSection.Orders)
            {
                mark = DateTime.Now;
                chart.Orders = LoadOrders(chart.PersonId, chart.EnterpriseChart, chart.EnterpriseId, chart.PracticeId).Select(orders => orders.Value).ToArray();
                // Orders are keyed by OrderNumber and results by PanelID before being flattened.
                chart.OrderResults = LoadOrderResults(chart.PersonId, chart.EnterpriseChart, chart.EnterpriseId, chart.PracticeId).Select(orderResults => orderResults.Value).ToArray();
                Logger.Trace(string.Format("Thread {0} Chart for Patient ({1}) orders and results refreshed in {2} ms", Thread.CurrentThread.ManagedThreadId, chart.PersonId, DateTime.Now.Subtract(mark).TotalMilliseconds));
            }
            
            if ((chartSection & ChartSection.EhrDocuments) == ChartSection.EhrDocuments)
            {
                mark = DateTime.Now; 
                // Documents, images and ICS documents already arrive as arrays from their loaders,
                // so there is no dictionary step.
                chart.PatientDocuments = LoadPatientDocuments(chart.PersonId, chart.EnterpriseChart, chart.EnterpriseId, chart.PracticeId).ToArray();
                Logger.Trace(string.Format("Thread {0} Chart for Patient ({1}) Ehr documents refreshed in {2} ms", Thread.CurrentThread.ManagedThreadId, chart.PersonId, DateTime.Now.Subtract(mark).TotalMilliseconds));
            }

            if ((chartSection & ChartSection.EhrImages) == ChartSection.EhrImages)
            {
                mark = DateTime.Now; 

                chart.EhrImages = LoadPatientImages(chart.PersonId, chart.EnterpriseChart, chart.EnterpriseId,
                    chart.PracticeId).ToArray();
                Logger.Trace(string.Format("Thread {0} Chart for Patient ({1}) Ehr images refreshed in {2} ms", Thread.CurrentThread.ManagedThreadId, chart.PersonId, DateTime.Now.Subtract(mark).TotalMilliseconds));
            }

            if ((chartSection & ChartSection.IcsDocuments) == ChartSection.IcsDocuments)
            {
                mark = DateTime.Now;
                chart.IcsDocuments = LoadPatientIcsImages(chart.PersonId, chart.EnterpriseChart, chart.EnterpriseId, chart.PracticeId).ToArray();
                Logger.Trace(string.Format("Thread {0} Chart for Patient ({1}) ICS documents refreshed in {2} ms", Thread.CurrentThread.ManagedThreadId, chart.PersonId, DateTime.Now.Subtract(mark).TotalMilliseconds));
            }
           
            if ((chartSection & ChartSection.Templates) == ChartSection.Templates) 
            {
                mark = DateTime.Now; 
                chart.TemplateAudits = LoadTemplateAudits(chart.PersonId, chart.EnterpriseChart, chart.EnterpriseId, chart.PracticeId).Select(templates => templates.Value).ToArray();
                Logger.Trace(string.Format("Thread {0} Chart for Patient ({1}) templates refreshed in {2} ms", Thread.CurrentThread.ManagedThreadId, chart.PersonId, DateTime.Now.Subtract(mark).TotalMilliseconds));
            }
            
            if ((chartSection & ChartSection.Reports) == ChartSection.Reports)
            {
                mark = DateTime.Now;
                // Reports, emails and equipment reports are filtered only by person and the
                // enterprise-chart flag. The chart's enterprise and practice ids are not passed.
                chart.Reports = LoadReports(chart.PersonId, chart.EnterpriseChart).Select(reports => reports.Value).ToArray();
                Logger.Trace(string.Format("Thread {0} Chart for Patient ({1}) reports in {2} ms", Thread.CurrentThread.ManagedThreadId, chart.PersonId, DateTime.Now.Subtract(mark).TotalMilliseconds));
            }

            if ((chartSection & ChartSection.Emails) == ChartSection.Emails)
            {
                mark = DateTime.Now;
                chart.Emails = LoadEmails(chart.PersonId, chart.EnterpriseChart).Select(emails => emails.Value).ToArray();
                Logger.Trace(string.Format("Thread {0} Chart for Patient ({1}) emails in {2} ms", Thread.CurrentThread.ManagedThreadId, chart.PersonId, DateTime.Now.Subtract(mark).TotalMilliseconds));
            }

            if ((chartSection & ChartSection.EquipmentReports) == ChartSection.EquipmentReports)
            {
                mark = DateTime.Now;
                chart.EquipmentReports = LoadEquipmentReports(chart.PersonId, chart.EnterpriseChart).Select(emails => emails.Value).ToArray();
                Logger.Trace(string.Format("Thread {0} Chart for Patient ({1}) equipment reports in {2} ms", Thread.CurrentThread.ManagedThreadId, chart.PersonId, DateTime.Now.Subtract(mark).TotalMilliseconds));
            }

            if ((chartSection & ChartSection.Problems) == ChartSection.Problems)
            {
                mark = DateTime.Now;
                // LoadPatientProblems needs either a Session or a numeric m_userId.
                chart.PatientProblems = LoadPatientProblems(chart.PersonId, chart.EnterpriseChart, chart.EnterpriseId, chart.PracticeId).ToArray();
                Logger.Trace(string.Format("Thread {0} Chart for Patient ({1}) problem records refreshed in {2} ms", Thread.CurrentThread.ManagedThreadId, chart.PersonId, DateTime.Now.Subtract(mark).TotalMilliseconds));
            }

            // Elapsed ticks since StartTime. For example, 1,250,000 ticks is 125 ms, since a tick
            // is 100 ns.
            chart.LoadingTime = new TimeSpan(DateTime.Now.Ticks - StartTime.Ticks);
            Logger.Trace(string.Format("Thread {0} Chart for Patient ({1}) with flags [{2}] returned in {3} ms", Thread.CurrentThread.ManagedThreadId, chart.PersonId,chartSection, DateTime.Now.Subtract(StartTime).TotalMilliseconds));

            return (chart);
        }

        /// <summary>
        /// Returns the formatted full name for personId, or an empty string when no person row
        /// matches. If several rows matched, the last one read would be used. Failures are rethrown
        /// wrapped, with the original as InnerException.
        /// </summary>
        [OperationBehavior(TransactionScopeRequired = false)]
        public string GetPersonName(Guid personId)
        {
            var personName = string.Empty;
            var query = "SELECT last_name, first_name, middle_name FROM person WHERE person_id = @personId";
            var parameters = new List<SmartParam> { new SmartParam("@personId", personId, ParameterDirection.Input) };

            using(var client = new DatabaseClient(InstanceMgr.ProcessInstance, Settings.MainDbDriver, Settings.MainDbConnectionString))
            {
                try
                {
                    using (var result = new SmartDataTable(query, client, parameters.ToArray()))
                    {
                        foreach(var row in result)
                        {
                            // The three name columns are read with GetString and combined by
                            // Formatter.ToFullName.
                            personName = Formatter.ToFullName(row["last_name"].GetString(), row["first_name"].GetString(), row["middle_name"].GetString());
                        }
                    }
                }
                catch(Exception e)
                {
                    throw new Exception("Failed to get patient name : " + e.Message, e);
                }
            }

            return personName;
        }

        /// <summary>
        /// The caller's user id as text, shared by this instance's loaders and empty until Load
        /// runs. GetMedicationChart, LoadMedications, both ICS loaders and LoadPatientProblems read
        /// it.
        /// </summary>
        string m_userId = string.Empty;

        #region Load Methods

        /// <summary>
        /// Fetches the person record, passing Guid.Empty as the second argument to
        /// PersonDataAccess.Get.
        /// </summary>
        internal Person LoadPerson(Guid personId)
        {
            Logger.Trace(string.Format("Thread {0} loading person", Thread.CurrentThread.ManagedThreadId));
            Person person = null;

            var personDataAccess = new PersonDataAccess();
            person = personDataAccess.Get(personId, Guid.Empty);

            Logger.Trace(string.Format("Thread {0} person loaded", Thread.CurrentThread.ManagedThreadId));

            return person;
        }

        /// <summary>
        /// Encounters from EncounterHistoryDataAccess are keyed by EncounterId. Two entries with
        /// the same EncounterId make ToDictionary throw ArgumentException.
        /// </summary>
        internal Dictionary<Guid,PatientEncounter> LoadEncounters(Guid personId, bool enterpriseChart, string enterpriseId, string practiceId)
        {
            Logger.Trace(string.Format("Thread {0} loading encounters", Thread.CurrentThread.ManagedThreadId));
            Dictionary<Guid, PatientEncounter> encounters = null;

            var encounterDataAccess = new EncounterHistoryDataAccess(enterpriseId, practiceId);
            encounters = encounterDataAccess.GetHistory(personId).ToDictionary(enc=>enc.EncounterId);

            Logger.Trace(string.Format("Thread {0} encounters loaded", Thread.CurrentThread.ManagedThreadId));
            
            return encounters;
        }

        /// <summary>
        /// Always a one-entry dictionary keyed by the person id's string form. It holds whatever
        /// PatientDataAccess.Get returns for this person, with Guid.Empty as the second argument.
        /// </summary>
        internal Dictionary<string, Patient> LoadPatients(Guid personId, bool enterpriseChart, string enterpriseId, string practiceId)
        {
            Logger.Trace(string.Format("Thread {0} loading patient", Thread.CurrentThread.ManagedThreadId));

            var patients = new Dictionary<string, Patient>();
            var patientDataAccess = new PatientDataAccess(enterpriseId, practiceId);
            Patient patient = patientDataAccess.Get(personId, Guid.Empty);
            patients.Add(personId.ToString(), patient);

            Logger.Trace(string.Format("Thread {0} patients loaded", Thread.CurrentThread.ManagedThreadId));             

            return patients;
        }

        /// <summary>
        /// Same single-entry shape as LoadPatients, using PatientExtendedDataAccess.
        /// </summary>
        internal Dictionary<string, PatientExtended> LoadPatientsExtended(Guid personId, bool enterpriseChart, string enterpriseId, string practiceId)
        {
            Logger.Trace(string.Format("Thread {0} loading patient extended", Thread.CurrentThread.ManagedThreadId));

            var patients = new Dictionary<string, PatientExtended>();
            var patientDataAccess = new PatientExtendedDataAccess(enterpriseId, practiceId);
            PatientExtended patient = patientDataAccess.Get(personId);
            patients.Add(personId.ToString(), patient);

            Logger.Trace(string.Format("Thread {0} patient extended loaded", Thread.CurrentThread.ManagedThreadId));             

            return patients;
        }

        /// <summary>
        /// Keyed by EncounterId, so only one history record per encounter is accepted.
        /// </summary>
        internal Dictionary<Guid, PatientHistories> LoadPatientHistories(Guid personId, bool enterpriseChart, string enterpriseId, string practiceId)
        {
            Logger.Trace(string.Format("Thread {0} loading patient history", Thread.CurrentThread.ManagedThreadId));
            Dictionary<Guid, PatientHistories> patientHistories = null;

            var patientHistoriesDataAccess = new PatientHistoriesDataAccess(enterpriseId, practiceId);
            patientHistories = patientHistoriesDataAccess.Get(personId).ToDictionary(ph=>ph.EncounterId);

            Logger.Trace(string.Format("Thread {0} patient histories loaded", Thread.CurrentThread.ManagedThreadId));

            return patientHistories;
        }

        /// <summary>
        /// Family history is keyed by UniqueId. A null result from the data access makes
        /// ToDictionary throw ArgumentNullException.
        /// </summary>
        internal Dictionary<Guid, PatientFamilyHistory> LoadPatientFamilyHistories(Guid personId, bool enterpriseChart, string enterpriseId, string practiceId)
        {
            Logger.Trace(string.Format("Thread {0} loading patient family history", Thread.CurrentThread.ManagedThreadId));

            PatientHistoriesDataAccess da = new PatientHistoriesDataAccess(enterpriseId, practiceId);
            var ret= da.GetFamilyHistory(personId,enterpriseChart,enterpriseId,practiceId);

            Logger.Trace(string.Format("Thread {0} patient family histories loaded", Thread.CurrentThread.ManagedThreadId));

            return ret.ToDictionary(hs=>hs.UniqueId);
        }

        /// <summary>
        /// Medical history is keyed by UniqueId. The enterpriseChart flag and both ids go to the
        /// data access as well as its constructor.
        /// </summary>
        internal Dictionary<Guid, PatientMedicalHistory> LoadPatientMedicalHistories(Guid personId, bool enterpriseChart, string enterpriseId, string practiceId)
        {
            Logger.Trace(string.Format("Thread {0} loading patient medical history", Thread.CurrentThread.ManagedThreadId));

            PatientHistoriesDataAccess da = new PatientHistoriesDataAccess(enterpriseId, practiceId);
            var ret = da.GetMedicalHistory(personId, enterpriseChart, enterpriseId, practiceId);

            Logger.Trace(string.Format("Thread {0} patient medical histories loaded", Thread.CurrentThread.ManagedThreadId));

            return ret.ToDictionary(hs=>hs.UniqueId);
        }

        /// <summary>
        /// Returns an empty dictionary when the data access yields null. Otherwise results are
        /// keyed by EncounterId, so two social history rows for one encounter throw
        /// ArgumentException.
        /// </summary>
        internal Dictionary<Guid, PatientSocialHistory> LoadPatientSocialHistories(Guid personId, bool enterpriseChart, string enterpriseId, string practiceId)
        {
            Logger.Trace(string.Format("Thread {0} loading patient social history", Thread.CurrentThread.ManagedThreadId));

            PatientHistoriesDataAccess da = new PatientHistoriesDataAccess(enterpriseId, practiceId);
            var ret = da.GetSocialHistory(personId, enterpriseChart, enterpriseId, practiceId);

            Logger.Trace(string.Format("Thread {0} patient social histories loaded", Thread.CurrentThread.ManagedThreadId));

            return ret == null ? new Dictionary<Guid, PatientSocialHistory>() : ret.ToDictionary(hs=>hs.EncounterId);
        }

        /// <summary>
        /// Employment history is keyed by UniqueId, with the same null behaviour as family history.
        /// </summary>
        internal Dictionary<Guid, PatientEmploymentHistory> LoadPatientEmploymentHistories(Guid personId, bool enterpriseChart, string enterpriseId, string practiceId)
        {
            Logger.Trace(string.Format("Thread {0} loading patient employment history", Thread.CurrentThread.ManagedThreadId));

            PatientHistoriesDataAccess da = new PatientHistoriesDataAccess(enterpriseId, practiceId);
            var ret = da.GetEmploymentHistory(personId, enterpriseChart, enterpriseId, practiceId);

            Logger.Trace(string.Format("Thread {0} patient employment histories loaded", Thread.CurrentThread.ManagedThreadId));

            return ret.ToDictionary(hs => hs.UniqueId);
        }

        /// <summary>
        /// Same null handling and EncounterId keying as the social histories.
        /// </summary>
        internal Dictionary<Guid, PatientSocialPedsHistory> LoadPatientSocialPedsHistories(Guid personId, bool enterpriseChart, string enterpriseId, string practiceId)
        {
            Logger.Trace(string.Format("Thread {0} loading patient social peds history", Thread.CurrentThread.ManagedThreadId));

            PatientHistoriesDataAccess da = new PatientHistoriesDataAccess(enterpriseId, practiceId);
            var ret = da.GetSocialPedsHistory(personId, enterpriseChart, enterpriseId, practiceId);

            Logger.Trace(string.Format("Thread {0} patient social peds histories loaded", Thread.CurrentThread.ManagedThreadId));

            return ret == null ? new Dictionary<Guid, PatientSocialPedsHistory>() : ret.ToDictionary(hs=>hs.EncounterId);
        }

        /// <summary>
        /// Diagnoses are keyed by UniqueId.
        /// </summary>
        internal Dictionary<Guid, PatientDiagnosis> LoadDiagnosis(Guid personId, bool enterpriseChart, string enterpriseId, string practiceId)
        {
            Logger.Trace(string.Format("Thread {0} loading diagnosis", Thread.CurrentThread.ManagedThreadId));
            Dictionary<Guid, PatientDiagnosis> diagnosis = null;

            var patientDiagnosisDataAccess = new PatientDiagnosisDataAccess(enterpriseId, practiceId);
            diagnosis = patientDiagnosisDataAccess.Get(personId).ToDictionary(pd=>pd.UniqueId);

            Logger.Trace(string.Format("Thread {0} diagnosis loaded", Thread.CurrentThread.ManagedThreadId));

            return diagnosis;
        }

        /// <summary>
        /// The data access already returns a dictionary and receives the enterpriseChart flag
        /// directly.
        /// </summary>
        internal Dictionary<Guid, PatientChronicProblem> LoadChronicProblems(Guid personId, bool enterpriseChart, string enterpriseId, string practiceId)
        {
            Logger.Trace(string.Format("Thread {0} loading chronic problems", Thread.CurrentThread.ManagedThreadId));

            PatientChronicProblemDataAccess da = new PatientChronicProblemDataAccess(enterpriseId, practiceId);
            var ret = da.Get(personId, enterpriseChart);

            Logger.Trace(string.Format("Thread {0} chronic problems loaded", Thread.CurrentThread.ManagedThreadId));

            return ret;
        }

        /// <summary>
        /// Passes Guid.Empty and true to PatientProcedureDataAccess.Get and keys the results by
        /// UniqId.
        /// </summary>
        internal Dictionary<Guid, PatientProcedure> LoadProcedures(Guid personId, bool enterpriseChart, string enterpriseId, string practiceId)
        {
            Logger.Trace(string.Format("Thread {0} loading procedures", Thread.CurrentThread.ManagedThreadId));
            Dictionary<Guid, PatientProcedure> procedures = null;

            var patientProcedureDataAccess = new PatientProcedureDataAccess(enterpriseId, practiceId);
            procedures = patientProcedureDataAccess.Get(personId, Guid.Empty,true).ToDictionary(pr=>pr.UniqId);

            Logger.Trace(string.Format("Thread {0} procedures loaded", Thread.CurrentThread.ManagedThreadId));

            return procedures;
        }

        /// <summary>
        /// The data access is disposed after the call when it implements IDisposable. Otherwise the
        /// as cast yields null and using skips disposal. The fifth argument is true.
        /// </summary>
        internal IEnumerable<GalraNo.Contract.PatientVitalSigns.PatientVitalSigns> LoadVitalSigns(Guid personId, bool enterpriseChart, string enterpriseId, string practiceId)
        {
            Logger.Trace(string.Format("Thread {0} loading vitals", Thread.CurrentThread.ManagedThreadId));
            IEnumerable<GalraNo.Contract.PatientVitalSigns.PatientVitalSigns> vitals = null;
            
            PatientVitalSignsDataAccess da = new PatientVitalSignsDataAccess();
            using (da as IDisposable)
            {
                vitals = da.GetVitalSigns(personId, enterpriseChart, enterpriseId, practiceId, true);
            }

            Logger.Trace(string.Format("Thread {0} vitals loaded", Thread.CurrentThread.ManagedThreadId));

            return vitals;
        }

        /// <summary>
        /// Builds PatientMedicationDataAccess with m_userId and keys the medications by UniqueId.
        /// Duplicate UniqueIds throw ArgumentException.
        /// </summary>
        internal Dictionary<Guid, PatientMedication> LoadMedications(Guid personId, bool enterpriseChart, string enterpriseId, string practiceId)
        {
            Logger.Trace(string.Format("Thread {0} loading medications", Thread.CurrentThread.ManagedThreadId));
            IEnumerable<PatientMedication> meds = null;

            var patientMedicationDa = new PatientMedicationDataAccess(enterpriseId, practiceId, m_userId);
            meds = patientMedicationDa.Get(personId);

            Logger.Trace(string.Format("Thread {0} medications loaded", Thread.CurrentThread.ManagedThreadId));

            return meds.ToDictionary(pm => pm.UniqueId);
        }

        /// <summary>
        /// Passes true to Get and keys the orders by OrderNumber.
        /// </summary>
        internal Dictionary<Guid, PatientOrder> LoadOrders(Guid personId, bool enterpriseChart, string enterpriseId, string practiceId)
        {
            Logger.Trace(string.Format("Thread {0} loading orders", Thread.CurrentThread.ManagedThreadId));
            Dictionary<Guid, PatientOrder> orders = null;

            var patientOrderDataAccess = new PatientOrderDataAccess(enterpriseId, practiceId);
            orders = patientOrderDataAccess.Get(personId, true).ToDictionary(or => or.OrderNumber);

            Logger.Trace(string.Format("Thread {0} orders loaded", Thread.CurrentThread.ManagedThreadId));

            return orders;
        }

        /// <summary>
        /// Results are keyed by PanelID.
        /// </summary>
        internal Dictionary<Guid, ReportedPanel> LoadOrderResults(Guid personId, bool enterpriseChart, string enterpriseId, string practiceId)
        {
            Logger.Trace(string.Format("Thread {0} loading order results", Thread.CurrentThread.ManagedThreadId));
            Dictionary<Guid, ReportedPanel> orderResults = null;

            var patientResultDataAccess = new PatientResultDataAccess(enterpriseId, practiceId);
            orderResults = patientResultDataAccess.Get(personId).ToDictionary(rp => rp.PanelID);

            Logger.Trace(string.Format("Thread {0} orders results loaded", Thread.CurrentThread.ManagedThreadId));

            return orderResults;
        }

        /// <summary>
        /// Enterprise charts use the person-only overload; practice charts also pass the enterprise
        /// and practice ids. The result is materialized into an array.
        /// </summary>
        internal IEnumerable<PatientDocument> LoadPatientDocuments(Guid personId, bool enterpriseChart, string enterpriseId, string practiceId)
        {
            Logger.Trace(string.Format("Thread {0} loading EHR Documents", Thread.CurrentThread.ManagedThreadId));
            var ctx = new ECLPatientDataAccess();
            var data = enterpriseChart ? ctx.GetPatientDocuments(personId) : ctx.GetPatientDocuments(personId, enterpriseId, practiceId);
            Logger.Trace(string.Format("Thread {0} EHR Documents loaded", Thread.CurrentThread.ManagedThreadId));

            return data.ToArray();
        }

        /// <summary>
        /// Makes the same overload choice as LoadPatientDocuments for images.
        /// </summary>
        internal IEnumerable<PatientImage> LoadPatientImages(Guid personId, bool enterpriseChart, string enterpriseId, string practiceId)
        {
            Logger.Trace(string.Format("Thread {0} loading EHR Images", Thread.CurrentThread.ManagedThreadId));
            var ctx = new ECLPatientDataAccess();
            var data = enterpriseChart ? ctx.GetPatientImages(personId) : ctx.GetPatientImages(personId, enterpriseId, practiceId);
            Logger.Trace(string.Format("Thread {0} EHR Images loaded", Thread.CurrentThread.ManagedThreadId));

            return data.ToArray();
        }

        /// <summary>
        /// Loads one image by imageId, choosing between the enterprise and practice overloads the
        /// same way.
        /// </summary>
        internal PatientImage LoadPatientImage(Guid personId, bool enterpriseChart, string enterpriseId, string practiceId, Guid imageId)
        {
            Logger.Trace(string.Format("Thread {0} loading EHR Image", Thread.CurrentThread.ManagedThreadId));
            var ctx = new ECLPatientDataAccess();
            var data = enterpriseChart ? ctx.GetPatientImage(personId, imageId) : ctx.GetPatientImage(personId, enterpriseId, practiceId, imageId);
            Logger.Trace(string.Format("Thread {0} EHR Image loaded", Thread.CurrentThread.ManagedThreadId));

            return data;
        }

        /// <summary>
        /// The ICS loaders work differently from the document and image loaders. They pass
        /// enterprise, practice and m_userId to the constructor, and the enterpriseChart flag to
        /// the method.
        /// </summary>
        internal PatientIcsDocument LoadPatientIcsImage(Guid personId, bool enterpriseChart, string enterpriseId, string practiceId, Guid imageId)
        {
            Logger.Trace(string.Format("Thread {0} loading ICS Images", Thread.CurrentThread.ManagedThreadId));
            var da = new GalraNo.DataAccess.ECLPatient.ECLPatientDataAccess(enterpriseId, practiceId, m_userId);
            var data = da.GetPatientIcsDocument(personId, enterpriseChart, imageId);
            Logger.Trace(string.Format("Thread {0} ICS Image loaded", Thread.CurrentThread.ManagedThreadId));

            return data;
        }

        /// <summary>
        /// Returns all ICS documents for the person as an array.
        /// </summary>
        internal IEnumerable<PatientIcsDocument> LoadPatientIcsImages(Guid personId, bool enterpriseChart, string enterpriseId, string practiceId)
        {
            Logger.Trace(string.Format("Thread {0} loading ICS Images", Thread.CurrentThread.ManagedThreadId));
            var da = new GalraNo.DataAccess.ECLPatient.ECLPatientDataAccess(enterpriseId, practiceId, m_userId);
            var data = da.GetPatientIcsDocuments(personId, enterpriseChart);
            Logger.Trace(string.Format("Thread {0} ICS Images loaded", Thread.CurrentThread.ManagedThreadId));

            return data.ToArray();
        }


        /// <summary>
        /// The template audits come back from the data access already keyed by Guid, and that
        /// dictionary is returned.
        /// </summary>
        internal Dictionary<Guid,TemplateAudit> LoadTemplateAudits(Guid personId, bool enterpriseChart, string enterpriseId, string practiceId)
        {
            Logger.Trace(string.Format("Thread {0} loading Templates", Thread.CurrentThread.ManagedThreadId));
            var templates = new Dictionary<Guid,TemplateAudit>();
            var da = new TemplateAuditDataAccess(enterpriseId, practiceId);
            templates = da.Get(personId,enterpriseChart);
            Logger.Trace(string.Format("Thread {0} Templates loaded", Thread.CurrentThread.ManagedThreadId));

            return templates;
        }
        /// <summary>
        /// Scoped only by person and enterpriseChart.
        /// </summary>
        internal Dictionary<Guid,PatientReport> LoadReports(Guid personId, bool enterpriseChart)
        {
            Logger.Trace(string.Format("Thread {0} loading patient reports", Thread.CurrentThread.ManagedThreadId));
            var reports = new Dictionary<Guid,PatientReport>();
            var da = new PatientReportDataAccess();
            reports = da.Get(personId,enterpriseChart);
            Logger.Trace(string.Format("Thread {0} patient reports loaded", Thread.CurrentThread.ManagedThreadId));

            return reports;
        }

        /// <summary>
        /// Emails come back from the data access keyed by Guid, scoped only by person and
        /// enterpriseChart.
        /// </summary>
        internal Dictionary<Guid, PatientEmail> LoadEmails(Guid personId, bool enterpriseChart)
        {
            Logger.Trace(string.Format("Thread {0} loading patient emails", Thread.CurrentThread.ManagedThreadId));
            var emails = new Dictionary<Guid, PatientEmail>();
            var da = new PatientEmailDataAccess();
            emails = da.Get(personId, enterpriseChart);
            Logger.Trace(string.Format("Thread {0} patient emails loaded", Thread.CurrentThread.ManagedThreadId));

            return emails;
        }

        /// <summary>
        /// Equipment reports are scoped the same way as reports and emails.
        /// </summary>
        internal Dictionary<Guid, PatientEquipmentReport> LoadEquipmentReports(Guid personId, bool enterpriseChart)
        {
            Logger.Trace(string.Format("Thread {0} loading patient equipment reports", Thread.CurrentThread.ManagedThreadId));
            var reports = new Dictionary<Guid, PatientEquipmentReport>();
            var da = new PatientEquipmentReportDataAccess();
            reports = da.Get(personId, enterpriseChart);
            Logger.Trace(string.Format("Thread {0} patient equipment reports loaded", Thread.CurrentThread.ManagedThreadId));

            return reports;
        }

        /// <summary>
        /// The user id comes from Session.UserId when a Session exists. Otherwise m_userId is
        /// parsed, which throws FormatException if it is empty or not an integer, as before Load
        /// has run.
        /// </summary>
        internal IEnumerable<PatientProblemRecord> LoadPatientProblems(Guid personId, bool enterpriseChart, string enterpriseId, string practiceId)
        {
            Logger.Trace(string.Format("Thread {0} loading patient problem records", Thread.CurrentThread.ManagedThreadId));
            IEnumerable<PatientProblemRecord> records;

            int userId = Session == null ? int.Parse(m_userId) : Session.UserId;

            PatientProblemsDataAccess da = new PatientProblemsDataAccess(userId, enterpriseId, practiceId);
            records = da.GetPatientProblemList(personId);

            Logger.Trace(string.Format("Thread {0} patient problem records loaded", Thread.CurrentThread.ManagedThreadId));

            return records;
        }


        #endregion
    }
}
