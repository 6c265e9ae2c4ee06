/*
 * Handles patient requests for an API session: reports whether the user may add or update
 * patients, adds a patient after an optional duplicate check, and updates a stored person's
 * demographic fields. Add and Update both check the module permission first and return null when
 * it is missing. Each then writes inside a smart transaction, re-reads what it wrote through a
 * data-access service under the same transaction id, and passes the request copy and the re-read
 * copy to PatientSafetyCheck.Check before committing. After a successful write, each fills a
 * confirmation message on its result, resets the confirmation state in the session's ApiContext
 * and writes audit entries keyed by the session id. DuplicateCheck builds its lookup request from
 * the session user and the practice preferences, and AuditUpdateEvents compares a snapshot taken
 * before the edit with the re-read record field by field.
 */
using GalraNo.Contract.Api;
using GalraNo.Contract.Api.Patient;
using GalraNo.Contract.ClinicalChart;
using GalraNo.Contract.Persons;
using GalraNo.Contract.PersonLookup;
using GalraNo.DataAccess.ClinicalChart;
using GalraNo.iFX.Cache;
using GalraNo.iFX.Core;
using GalraNo.iFX.Data;
using GalraNo.iFX.Formatter;
using GalraNo.iFX.PermissionSets;
using GalraNo.iFX.Server.Core;
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using GalraNo.Audit.Client;
using GalraNo.Contract.Api.ClinicalChart;
using GalraNo.Core.Logging;
using GalraNo.DataAccess.PersonLookup;
using GalraNo.DataAccess.Persons;

namespace GalraNo.Manager.Api.Patient
{
    /// <summary>
    /// Every operation reads the user, enterprise, practice and ApiContext from Session rather than
    /// from its arguments. None of them requires an ambient transaction scope
    /// (TransactionScopeRequired = false); writes are grouped through SmartTransactionManager
    /// instead.
    /// </summary>
    [IntranetServiceBehavior]
    public class PatientManager :
        ServiceBase,
        IPatientManager
    {
        #region Service Operations

        // ------------------------------------------------------------------------

        [OperationBehavior(TransactionScopeRequired = false)]
        public override void Dispose()
        {
            // The Disposed flag lets Dispose be called more than once; only a call made while
            // Disposed is false reaches the base.
            if (this.Disposed == false)
                base.Dispose();
        }

        [OperationBehavior(TransactionScopeRequired = false)]
        public PatientSettings GetSettings()
        {
            // The two flags use the same permission checks as Add and Update, so a client that
            // honours them will not hit the null returns those methods give on a missing
            // permission.
            var settings = new PatientSettings {
                                                   AddAllowed = Session.User.HasPermission(PermissionType.Add,
                                                                                           PermissionTokenType.
                                                                                               Module,
                                                                                           AreaEntityList
                                                                                               .Patients),
                                                   UpdateAllowed = Session.User.HasPermission(PermissionType.Update,
                                                                                              PermissionTokenType.
                                                                                                  Module,
                                                                                              AreaEntityList
                                                                                                  .Patients),
                                               };

            return settings;
        }


        /// <summary>
        /// Outcomes of Add: null when the user lacks the Add permission, an ArgumentException when
        /// Person is missing, a result carrying only DuplicateCheckResults when duplicates are
        /// found, a failed AddResult with one error message when the data layer returns Guid.Empty,
        /// and otherwise a succeeded AddResult with one confirmation message.
        /// </summary>
        [OperationBehavior(TransactionScopeRequired = false)]
        public PatientAddResult Add(GalraNo.Contract.Api.Patient.PatientAddRequest patientAddRequest)
        {
            // check user permission to add 
            if (Session.User.HasPermission(PermissionType.Add,
                                           PermissionTokenType.Module,
                                           AreaEntityList.Patients) == false)
            {
                // A missing permission is only traced, not thrown, so callers must be ready for a
                // null result.
                Logger.Trace(
                    String.Format("user ({0}) does not have permission to add a patient", Session.User.UserId));
                return null;
            }

            // check required input
            if (patientAddRequest.Person == null)
                throw new ArgumentException("PatientAddRequest.Person is required");

            // AddResult is created up front so every non-null return, including the duplicate
            // early return, carries one; on the duplicate path its Succeeded is left at its
            // default.
            var patientAddResult = new PatientAddResult {
                                                            AddResult = new ClinicalChartResultMobile()
                                                        };

            // optionally check for duplicates
            if (!patientAddRequest.IgnoreDups)
            {
                // When the check returns results, they go back to the client and nothing is
                // written; sending the request again with IgnoreDups set skips this check and
                // proceeds with the add.
                patientAddResult.DuplicateCheckResults = DuplicateCheck(patientAddRequest);
                if  ( !patientAddResult.DuplicateCheckResults.IsNullOrEmpty() )
                    return patientAddResult;
            }

            // get patient id
            Guid patientId;

            // create the add request entity 
            var addRequest = new GalraNo.Contract.ClinicalChart.PatientAddRequest
            {
                Person = patientAddRequest.Person,
                Patient = new GalraNo.Contract.ClinicalChart.Patient()
            };

            // The add and both safety re-reads pass smartTransaction.Id, and Commit comes only
            // after the comparisons, so they all run in one transaction.
            using (var smartTransaction = SmartTransactionManager.Begin()) 
            {
                // create service instance here so that audit doesn't get written if we fail to add
                var pda = CreateService<IPatientDataAccess>();

                // The service is disposed only if it implements IDisposable; otherwise "as" yields
                // null, and a using over null does nothing.
                using (pda as IDisposable)
                {
                    // force enterprise for now.
                    addRequest.Person.EnterpriseId = Session.User.EnterpriseId;

                    // anything created a mobile must work off of the user practiceId, not the patient practiceId
                    addRequest.Person.PracticeId = Session.User.PracticeId;

                    // force primary care provider to selected provider for now.
                    addRequest.Person.PrimaryCareProviderId = Session.GetContext<ApiContext>().ProviderId;
                    // ProviderId is always copied from the context, but ProviderName is set to
                    // null when the context has no Provider object.
                    addRequest.Person.PrimaryCareProviderName = Session.GetContext<ApiContext>().Provider != null ? Session.GetContext<ApiContext>().Provider.Description : null;

                    // Every patient created here gets PrintStmtIndicator set to true.
                    addRequest.Patient.PrintStmtIndicator = true;

                    addRequest.UserId = Session.User.UserId;
                    // A non-empty PersonId makes AddPatientOnlyInd true, which picks the
                    // UNABLE_TO_CONVERT_PERSON_PATIENT error on failure and skips the person
                    // comparison below; with Guid.Empty it is false and the
                    // UNABLE_TO_ADD_NEW_PATIENT error is used.
                    addRequest.AddPatientOnlyInd = !(patientAddRequest.Person.PersonId == Guid.Empty);

                    // The returned id is the only success signal; Guid.Empty means the add failed.
                    patientId = pda.Add(addRequest, smartTransaction.Id);
                }

                if (patientId == Guid.Empty)
                {
                    // On failure the transaction is rolled back and the method returns before any
                    // confirmation message or audit entry is written.
                    patientAddResult.AddResult.Succeeded = false;
                    patientAddResult.AddResult.Errors = new List<string>
                                                            {
                                                                addRequest.AddPatientOnlyInd
                                                                    ? Resources.
                                                                          UNABLE_TO_CONVERT_PERSON_PATIENT
                                                                    : Resources.
                                                                          UNABLE_TO_ADD_NEW_PATIENT
                                                            };
                    smartTransaction.Rollback();
                    return patientAddResult;
                }

                // The new id goes onto both Person and Patient because the safety comparisons look
                // up their server copies by PersonId.
                addRequest.Person.PersonId = addRequest.Patient.PersonId = patientId;

                // cache comparison
                PerformPatientSafetyComparison(addRequest.Patient, addRequest.Person.PracticeId, smartTransaction.Id);
                // The person row is compared only when AddPatientOnlyInd is false; the patient row
                // is compared in both cases.
                if ( !addRequest.AddPatientOnlyInd )
                    PerformPatientSafetyComparison(addRequest.Person, smartTransaction.Id);

                // Commit happens only after both comparisons have returned.
                smartTransaction.Commit();
            }

            patientAddResult.AddResult.ConfirmationMessages = new List<ConfirmationMessage> {
                                                                                                new ConfirmationMessage
                                                                                                    {
                                                                                                        // ItemDescription is "Last,First Middle" trimmed;
                                                                                                        // with LastName "X", FirstName "Y" and a null
                                                                                                        // MiddleName, String.Format gives "X,Y " and Trim
                                                                                                        // makes it "X,Y". ItemSelectable is false here,
                                                                                                        // unlike the message Update builds.
                                                                                                        ConfirmationAction
                                                                                                            =
                                                                                                            ConfirmationAction
                                                                                                            .
                                                                                                            Add,
                                                                                                        ItemDescription
                                                                                                            =
                                                                                                            String.
                                                                                                            Format(
                                                                                                                "{0},{1} {2}",
                                                                                                                addRequest
                                                                                                                    .
                                                                                                                    Person
                                                                                                                    .
                                                                                                                    LastName,
                                                                                                                addRequest
                                                                                                                    .
                                                                                                                    Person
                                                                                                                    .
                                                                                                                    FirstName,
                                                                                                                addRequest
                                                                                                                    .
                                                                                                                    Person
                                                                                                                    .
                                                                                                                    MiddleName)
                                                                                                                .Trim(),
                                                                                                        ItemId =
                                                                                                            patientId,
                                                                                                        ItemSelectable
                                                                                                            = false
                                                                                                    }
                                                                                            };
            // The session context gets the item type and an empty message list, which clears any
            // earlier messages; this call's message reaches the client through the returned
            // result.
            Session.GetContext<ApiContext>().ConfirmationItemType = ConfirmationItemType.PatientDetails;
            Session.GetContext<ApiContext>().ConfirmationMessages = new List<ConfirmationMessage>();

            // The audit entries are written after the commit, so a rolled-back add leaves none.
            string patientFullName = Formatter.ToFullName( addRequest.Person.LastName, addRequest.Person.FirstName, addRequest.Person.MiddleName );
            // The ignored-duplicate audit entry is written only when the client skipped the
            // duplicate check and a new person was created; ChartCreated is written for every
            // successful add.
            if ( patientAddRequest.IgnoreDups && !addRequest.AddPatientOnlyInd )
                AuditLog.Context[ Session.SessionId ].Person.DupePersonIgnoreClicked( patientId, patientFullName );
            AuditLog.Context[ Session.SessionId ].Chart.ChartCreated( patientId, patientFullName );

            patientAddResult.AddResult.Succeeded = true;
            return patientAddResult;
        }

        // ------------------------------------------------------------------------

        [OperationBehavior(TransactionScopeRequired = false)]
        public ClinicalChartResultMobile Update(Person personNew)
        {
            // check user permission to update 
            if ( Session.User.HasPermission( PermissionType.Update, PermissionTokenType.Module, AreaEntityList.Patients ) == false )
            {
                // As in Add, a missing permission is only traced, and the caller receives null.
                Logger.Trace(String.Format("user ({0}) does not have permission to update a patient", Session.User.UserId));
                return null;
            }

            // check required input
            if (personNew == null)
                throw new ArgumentException("Person is required");
            // The id is needed because the stored person is loaded by it; Guid.Empty is rejected
            // before any data access.
            if (personNew.PersonId == Guid.Empty)
                throw new ArgumentException("Person Id cannot be null or empty");

            var retVal = new ClinicalChartResultMobile();
            Person personOrginal;
            Person personOld;
            var personDA = CreateService<IPersonDataAccess>();
            using (personDA as IDisposable)
            {
                // This read happens before the smart transaction begins and passes Guid.Empty
                // where the later calls pass a transaction id.
                personOrginal = personDA.Get(personNew.PersonId, Guid.Empty);

                // personOld is built from the stored record before the assignments below, and
                // AuditUpdateEvents later compares it with the re-read record.
                personOld = new Person(personOrginal);

                // Only these twelve fields are taken from the client's Person; every other
                // property keeps its stored value.
                personOrginal.FirstName = personNew.FirstName;
                personOrginal.LastName = personNew.LastName;
                personOrginal.MiddleName = personNew.MiddleName;
                personOrginal.AddressLine1 = personNew.AddressLine1;
                personOrginal.AddressLine2 = personNew.AddressLine2;
                personOrginal.City = personNew.City;
                personOrginal.State = personNew.State;
                personOrginal.Zip = personNew.Zip;
                personOrginal.HomePhone = personNew.HomePhone;
                personOrginal.DateOfBirth = personNew.DateOfBirth;
                personOrginal.Sex = personNew.Sex;
                personOrginal.Ssn = personNew.Ssn;

                using (var smartTransaction = SmartTransactionManager.Begin())
                {
                    // The re-read and the commit run whichever way Update returns; Succeeded only
                    // decides, below, whether a confirmation message and audit entries follow.
                    retVal.Succeeded = personDA.Update(personOrginal, Session.User.UserId, smartTransaction.Id);

                    // cache comparison
                    personOrginal = PerformPatientSafetyComparison(personOrginal, smartTransaction.Id);

                    smartTransaction.Commit();
                }
            }

            // if the person update not succeeded, return
            if (!retVal.Succeeded)
                return retVal;

            //persent information for client to display in the confirmation panel message.
            retVal.ConfirmationMessages = new List<ConfirmationMessage> {
                                                                            new ConfirmationMessage
                                                                                {
                                                                                    // The description has the same "Last,First Middle"
                                                                                    // trimmed form as in Add, but here the item is
                                                                                    // selectable.
                                                                                    ConfirmationAction = 
                                                                                        ConfirmationAction.Update,
                                                                                    ItemDescription = string.Format("{0},{1} {2}", personOrginal.LastName, personOrginal.FirstName, personOrginal.MiddleName).Trim(),
                                                                                    ItemId = personOrginal.PersonId,
                                                                                    ItemSelectable = true
                                                                                }
                                                                        };
            // As in Add, the context's message list is reset to empty and the message travels in
            // the returned result.
            Session.GetContext<ApiContext>().ConfirmationItemType = ConfirmationItemType.PatientDetails;
            Session.GetContext<ApiContext>().ConfirmationMessages = new List<ConfirmationMessage>();

            // This is reached only when the update succeeded, so a failed update writes no
            // field-change audit entries.
            AuditUpdateEvents( personOld, personOrginal );
            return retVal;
        }

        /// <summary>
        /// Writes one PHIFieldAccessed entry for each of the twelve editable fields whose value
        /// differs, giving a field label, the old value and the new value. For example, if only
        /// City changed, exactly one entry labelled "City" is written. If nothing changed, nothing
        /// is written.
        /// </summary>
        private void AuditUpdateEvents( Person originalPerson, Person person )
        {
            // The full name is built from the new values and is shared by every entry written
            // below.
            string personFullName = Formatter.ToFullName( person.LastName, person.FirstName, person.MiddleName );

            // String fields are compared with !=, which for C# strings compares contents, not
            // references.
            if ( originalPerson.FirstName != person.FirstName )
                AuditLog.Context[ Session.SessionId ].Person.PHIFieldAccessed( person.PersonId, personFullName, "First Name", originalPerson.FirstName, person.FirstName );
            if ( originalPerson.LastName != person.LastName )
                AuditLog.Context[ Session.SessionId ].Person.PHIFieldAccessed( person.PersonId, personFullName, "Last Name", originalPerson.LastName, person.LastName );
            if ( originalPerson.MiddleName != person.MiddleName )
                AuditLog.Context[ Session.SessionId ].Person.PHIFieldAccessed( person.PersonId, personFullName, "Middle Name", originalPerson.MiddleName, person.MiddleName );
            if ( originalPerson.AddressLine1 != person.AddressLine1 )
                AuditLog.Context[ Session.SessionId ].Person.PHIFieldAccessed( person.PersonId, personFullName, "Address Line 1", originalPerson.AddressLine1, person.AddressLine1 );
            if ( originalPerson.AddressLine2 != person.AddressLine2 )
                AuditLog.Context[ Session.SessionId ].Person.PHIFieldAccessed( person.PersonId, personFullName, "Address Line 2", originalPerson.AddressLine2, person.AddressLine2 );
            if ( originalPerson.City != person.City )
                AuditLog.Context[ Session.SessionId ].Person.PHIFieldAccessed( person.PersonId, personFullName, "City", originalPerson.City, person.City );
            if ( originalPerson.State != person.State )
                AuditLog.Context[ Session.SessionId ].Person.PHIFieldAccessed( person.PersonId, personFullName, "State", originalPerson.State, person.State );
            if ( originalPerson.Zip != person.Zip )
                AuditLog.Context[ Session.SessionId ].Person.PHIFieldAccessed( person.PersonId, personFullName, "Zip", originalPerson.Zip, person.Zip );
            if ( originalPerson.HomePhone != person.HomePhone )
                AuditLog.Context[ Session.SessionId ].Person.PHIFieldAccessed( person.PersonId, personFullName, "Home Phone", originalPerson.HomePhone, person.HomePhone );
            // The dates are logged with ToShortDateString, so their text follows the server's
            // current culture.
            if ( originalPerson.DateOfBirth != person.DateOfBirth )
                AuditLog.Context[ Session.SessionId ].Person.PHIFieldAccessed( person.PersonId, personFullName, "Date of Birth", originalPerson.DateOfBirth.ToShortDateString(), person.DateOfBirth.ToShortDateString() );
            if ( originalPerson.Sex != person.Sex )
                AuditLog.Context[ Session.SessionId ].Person.PHIFieldAccessed( person.PersonId, personFullName, "Sex", originalPerson.Sex, person.Sex );
            if ( originalPerson.Ssn != person.Ssn )
                AuditLog.Context[ Session.SessionId ].Person.PHIFieldAccessed( person.PersonId, personFullName, "SSN", originalPerson.Ssn, person.Ssn );
        }

        // ------------------------------------------------------------------------

        #endregion


        #region patient safety

        // ------------------------------------------------------------------------

        private Person PerformPatientSafetyComparison(Person cachedPerson, Guid transactionId)
        {
            // Loads the person by the cached copy's PersonId under the given transaction, hands
            // both copies to PatientSafetyCheck.Check, and returns the server copy to the caller.
            Person serverPerson;

            IPersonDataAccess pda = CreateService<IPersonDataAccess>();
            using (pda as IDisposable)
            {
                serverPerson = pda.Get(cachedPerson.PersonId, transactionId);
            }

            GalraNo.iFX.Core.PatientSafetyCheck.Check(cachedPerson, serverPerson);

            return serverPerson;
        }

        // ------------------------------------------------------------------------

        private void PerformPatientSafetyComparison(GalraNo.Contract.ClinicalChart.Patient cachedPatient, string practiceId, Guid transactionId)
        {
            // Same re-read-and-check as the Person overload, but for the Patient row keyed by
            // PersonId; nothing is returned, so Add keeps using its own objects afterwards.
            GalraNo.Contract.ClinicalChart.Patient serverPatient;

            IPatientDataAccess pda = CreateService<IPatientDataAccess>();
            using (pda as IDisposable)
            {
                serverPatient = pda.Get( cachedPatient.PersonId, transactionId );
            }

            GalraNo.iFX.Core.PatientSafetyCheck.Check(cachedPatient, serverPatient);
        }

        // ------------------------------------------------------------------------

        /// <summary>
        /// This function runs the duplicate check for the new patient person.
        /// exact duplicate results are handled one way by the system.
        /// possible duplicate results are handled another way.
        /// client determines how to process based on the QueryConfiguration.
        /// </summary>
        /// <param name="patientAddRequest"></param>
        /// <returns></returns>
        private IEnumerable<DuplicateCheckResult> DuplicateCheck(GalraNo.Contract.Api.Patient.PatientAddRequest patientAddRequest)
        {
            // Enterprise and practice come from the session user, matching the values Add later
            // forces onto the new person.
            IEnumerable<DuplicateCheckResult> duplicateCheckResults;

            IPersonLookup pa = CreateService<IPersonLookup>();
            using (pa as IDisposable)
            {
                var request = new DuplicateCheckRequest
                                  {
                                      EnterpriseId = Session.User.EnterpriseId,
                                      PracticeId = Session.User.PracticeId
                                  };

                // SingleOrDefault throws if more than one practice preference group has this id;
                // when none has it, the ApplicationException below stops the add before any write.
                var prefs = PreferenceCache.Groups.Practice.SingleOrDefault(p => p.PracticeId == request.PracticeId);
                if (prefs == null)
                    throw new ApplicationException(
                        string.Format("PracticePreference record not found for practice id {0}", request.PracticeId));

                // Last name, sex and date of birth are sent only when the practice enables the
                // demographic check.
                request.CheckDupeDemo = prefs.Preference<Boolean>(PracticePreferenceKey.DuplicateCheckDemographics);
                if (request.CheckDupeDemo)
                {
                    request.LastName = patientAddRequest.Person.LastName;
                    request.Sex = patientAddRequest.Person.Sex; // do not use the first four characters. that is done in the query itself.
                    request.DateOfBirth = patientAddRequest.Person.DateOfBirth;
                }

                // The SSN check needs both the practice preference and a non-empty SSN; with the
                // preference on and Ssn "" it is turned off, and no SSN is sent.
                request.CheckDupeSsn = prefs.Preference<Boolean>(PracticePreferenceKey.DuplicateCheckSsn);
                if (request.CheckDupeSsn)
                    request.CheckDupeSsn = !string.IsNullOrEmpty(patientAddRequest.Person.Ssn); // no point in checking ssn if no ssn provided.
                if (request.CheckDupeSsn)
                {
                    request.Ssn = patientAddRequest.Person.Ssn;
                    // ExcludeSsn is read only when ExcludeAllSsn is false; otherwise it is left
                    // unset.
                    request.ExcludeAllSsn = prefs.Preference<Boolean>(PracticePreferenceKey.ExcludeAllSsn);
                    if (!request.ExcludeAllSsn)
                        request.ExcludeSsn = prefs.Preference<string>(PracticePreferenceKey.ExcludeSsn);
                }

                // The lookup service is called even when both the demographic and the SSN flags
                // are false.
                duplicateCheckResults = pa.PerformDuplicateCheck(request);
            }

            return duplicateCheckResults;
        }

        // ------------------------------------------------------------------------

        #endregion


    }
}
