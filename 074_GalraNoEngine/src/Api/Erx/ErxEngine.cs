/*
 * Checks and sends electronic prescriptions to pharmacies in one of three message formats. The
 * format is chosen from the database version, which GetSureScriptsFormatVersion reads on every
 * public call. ValidToSend runs the validator for that format and, on databases at or above a set
 * version, adds a per-medication permission check. Each SendToPharmacy branch runs its own
 * validator again before building anything. The senders then load the patient, prescriber,
 * supervisor, pharmacy and medication from the person and medication data services and from
 * ListCache, fill a new-prescription request, write it to XML and record it through
 * IErxDataAccess. All three validators share ValidateDEALimit, and only the sender reached by the
 * final else branch uses SetMedication.
 */
namespace GalraNo.Engine.Api.Erx
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.ServiceModel;
    using System.Text;
    using System.Xml.Serialization;
    using GalraNo.Contract.ClinicalChart;
    using GalraNo.Contract.Erx;
    using GalraNo.Contract.MedicationMaster;
    using GalraNo.Contract.Persons;
    using GalraNo.Contract.Pharmacies;
    using GalraNo.DataAccess.ApplicationInfo;
    using GalraNo.DataAccess.Erx;
    using GalraNo.DataAccess.MedicationMaster;
    using GalraNo.DataAccess.Persons;
    using GalraNo.Engine.Erx.SureScripts;
    using GalraNo.iFX.Cache;
    using GalraNo.iFX.Server.Core;
    using Pharmacy = GalraNo.Contract.Pharmacies.Pharmacy;
    using SureScripts = GalraNo.Engine.Erx.SureScripts;
    using SureScriptsNewRxLibrary = GalraNo.Erx;

    /// <summary>
    /// In-process service that implements IErxEngine. It declares no fields, so every call reads
    /// current state from the data services, the preference caches, ListCache and the caller's
    /// Session. Nothing carries over between calls.
    /// </summary>
    [InProcServiceBehavior]
    public class ErxEngine : InProcServiceBase, IErxEngine
    {
        #region IErxEngine Members

        /// <summary>
        /// Reports whether the cached pharmacy list holds this id as a valid destination. Because
        /// &amp;&amp; binds tighter than ||, the filter reads: id matches AND ((enrolled today AND
        /// not mail order AND not deleted) OR fax indicator is "y"). A pharmacy whose RxByFaxInd is
        /// "y" therefore passes whatever its enrollment dates, mail-order flag or delete flag. An
        /// id not in the cache returns false.
        /// </summary>
        [OperationBehavior(TransactionScopeRequired = false)]
        public bool IsValidDestination(Guid pharmacyId)
        {
            // Both enrollment bounds are compared with DateTime.Today, which is midnight. An
            // unenroll date of today at 17:00 is still >= Today and passes. An enroll date of
            // today at 09:00 is later than Today, so the enrolled branch fails until tomorrow.
            var dest = from pl in ListCache.Lists.Pharmacies
                       where pl.PharmacyId == pharmacyId
                       && (pl.SurescriptsEnrollDate <= DateTime.Today
                       && pl.SurescriptsUnenrollDate >= DateTime.Today
                       && pl.MailOrderInd.ToLower() == "n"
                       && pl.DeleteInd.ToLower() == "n"
                       || pl.RxByFaxInd.ToLower() == "y")
                       select pl;

            // Any only needs one matching row, so duplicate cache entries for the same id do not
            // change the answer.
            return dest.Any();
        }

        /// <summary>
        /// Applies the same filter as IsValidDestination, with two more terms inside the enrolled
        /// branch: PharmacyModel must be non-null and must contain the character 'M'. The
        /// fax-indicator alternative is unchanged, so a pharmacy with RxByFaxInd "y" returns true
        /// even with no model string at all.
        /// </summary>
        [OperationBehavior(TransactionScopeRequired = false)]
        public bool IsValidDestinationMailOrder(Guid pharmacyId)
        {
            // The null test comes before Contains on purpose. && short-circuits, so a pharmacy
            // with no model string is filtered out instead of throwing inside the query.
            var dest = from pl in ListCache.Lists.Pharmacies
                       where pl.PharmacyId == pharmacyId
                       && (pl.SurescriptsEnrollDate <= DateTime.Today
                       && pl.SurescriptsUnenrollDate >= DateTime.Today
                       && pl.MailOrderInd.ToLower() == "n"
                       && pl.PharmacyModel != null
                       && pl.PharmacyModel.Contains('M')
                       && pl.DeleteInd.ToLower() == "n"
                       || pl.RxByFaxInd.ToLower() == "y")
                       select pl;

            return dest.Any();
        }

        /// <summary>
        /// Runs the validator for the current format. Only if that finds nothing does it ask the
        /// medication master whether this medication may be sent electronically. Errors is never
        /// null on return, and Succeeded is true exactly when Errors is empty.
        /// </summary>
        [OperationBehavior(TransactionScopeRequired = false)]
        public GalraNo.Contract.Erx.Result ValidToSend(PatientMedication patientMedication, Pharmacy destination, Guid providerId)
        {
            // The format comes from the database version string. Any value that VersionHelper maps
            // to neither _4_2 nor _8_1E falls through to the 106 validator in the else branch.
            SureScripts.Version sureScriptsFormatVersion = this.GetSureScriptsFormatVersion();
            GalraNo.Contract.Erx.Result result = new GalraNo.Contract.Erx.Result();
           
            // Each branch assigns a brand-new list, so the Result's own initial Errors value is
            // never used.
            if (sureScriptsFormatVersion == SureScripts.Version._4_2)
            {
                result.Errors = this.ValidatePerSureScriptsVersion420Format(patientMedication, destination, providerId);
            }
            else if (sureScriptsFormatVersion == SureScripts.Version._8_1E)
            {
                result.Errors = this.ValidatePerSureScriptsVersion81EFormat(patientMedication, destination, providerId);
            }
            else
            {
                result.Errors = this.ValidatePerSureScriptsVersion106Format(patientMedication, destination, providerId);
            }
	   
		     // The permission check runs only on a clean list. A refused medication therefore
		     // yields exactly one message, and validation problems are never mixed with it.
		     if (!result.Errors.Any())
            {
                using (IApplicationInfoDataAccess dataAccess = this.CreateService<IApplicationInfoDataAccess>())
                {
                    // GetDbVersion is called again here rather than reusing the value behind
                    // sureScriptsFormatVersion. The text is parsed by System.Version as dotted
                    // numbers.
                    var sqlDbVersion = new System.Version(dataAccess.GetDbVersion());
                    if (sqlDbVersion.CompareTo(new System.Version("5.7.0.0")) >= 0)
                    {
                        using (IMedicationMasterDataAccess mmm = this.CreateService<IMedicationMasterDataAccess>())
                        {
                            // This check is keyed by MedIdFromPatientMedication. ValidateDEALimit
                            // and the senders find the medication by NDC_ID instead.
                            if (!mmm.IsErxAllowed(patientMedication.MedIdFromPatientMedication))
                            {
                                // Assigning a new list replaces the validator's list rather than
                                // appending to it. That is the same thing here only because this
                                // branch runs when that list is empty.
                                result.Errors = new List<string> { Resources.ERX_NOT_ALLOWED };
                            }
                        }                      
                    }
                }              
            }
            // Succeeded depends only on the error count, so a message from either stage makes the
            // result fail.
            result.Succeeded = !result.Errors.Any();
            return result;
        }

        /// <summary>
        /// Sends the prescription using the sender for the current format. Each sender validates
        /// first and returns an unsuccessful result without sending, so callers get the same
        /// messages as ValidToSend's first stage. ValidToSend's IsErxAllowed medication check is
        /// not part of this path. Lookups that fail after validation surface as thrown exceptions,
        /// not as result errors.
        /// </summary>
        [OperationBehavior(TransactionScopeRequired = false)]
        public GalraNo.Contract.Erx.Result SendToPharmacy(PatientMedication patientMedication, Pharmacy destination, Guid providerId)
        {
            // The version is read afresh. If it changes between a caller's ValidToSend and this
            // call, the send uses a different validator and message type than the one already
            // checked.
            SureScripts.Version sureScriptsFormatVersion = this.GetSureScriptsFormatVersion();
            GalraNo.Contract.Erx.Result result = null;

            if (sureScriptsFormatVersion == SureScripts.Version._4_2)
            {
                result = this.SendToPharmacyPerSureScriptsVersion420Format(patientMedication, destination, providerId);
            }
            else if (sureScriptsFormatVersion == SureScripts.Version._8_1E)
            {
                result = this.SendToPharmacyPerSureScriptsVersion81EFormat(patientMedication, destination, providerId);
            }
            else
            {
                result = this.SendToPharmacyPerSureScriptsVersion106Format(patientMedication, destination, providerId);
            }

            return result;
        }

        #endregion IErxEngine Members

        /// <summary>
        /// Collects every rule failure for the 4.2 format as formatted resource messages; it does
        /// not stop at the first. The checks cover the patient record, the prescriber's eRx entry
        /// for the medication's practice, the general provider record, the medication fields, the
        /// DEA limit and, when supplied, the destination pharmacy. The validators for the other two
        /// formats start from this same rule set.
        /// </summary>
        private List<string> ValidatePerSureScriptsVersion420Format(PatientMedication patientMedication, Pharmacy destination, Guid providerId)
        {
            List<string> validationErrors = new List<string>();

            Person person = null;
            ErxProvider erxProvider = null;
            Provider prescriber = null;

            // The data service is disposed as soon as the person is read; only the returned Person
            // object is used after this block.
            using (IPersonDataAccess personDataAccess = CreateService<IPersonDataAccess>())
            {
                person = personDataAccess.Get(patientMedication.PersonId, Guid.Empty);
            }

            // person validation
            if (person == null)
            {
                // With no person record, the name, sex, birth date and address checks are skipped.
                // The prescriber, medication and pharmacy checks still run, so the caller sees
                // every other problem in the same pass.
                StringBuilder sb = new StringBuilder();
                sb.AppendFormat(Resources.PERSON_NOT_FOUND, patientMedication.PersonId);
                validationErrors.Add(sb.ToString());
            }
            else
            {
                // Names must be non-empty and at most 35 characters. The length test sits in the
                // else branch, so an empty name gives only the "required" message. A 40-character
                // name reports its actual length, 40.
                if (string.IsNullOrEmpty(person.FirstName))
                {
                    StringBuilder sb = new StringBuilder();
                    sb.AppendFormat(Resources.PATIENT_FIRST_REQUIRED);
                    validationErrors.Add(sb.ToString());
                }
                else
                {
                    if(person.FirstName.Length > 35)
                    {
                        StringBuilder sb = new StringBuilder();
                        sb.AppendFormat(Resources.PATIENT_FIRST_TOO_LONG, person.FirstName.Length);
                        validationErrors.Add(sb.ToString());
                    }
                }

                if (string.IsNullOrEmpty(person.LastName))
                {
                    StringBuilder sb = new StringBuilder();
                    sb.AppendFormat(Resources.PATIENT_LAST_REQUIRED);
                    validationErrors.Add(sb.ToString());
                }
                else
                {
                    if (person.LastName.Length > 35)
                    {
                        StringBuilder sb = new StringBuilder();
                        sb.AppendFormat(Resources.PATIENT_LAST_TOO_LONG, person.LastName.Length);
                        validationErrors.Add(sb.ToString());
                    }
                }

                // Any non-empty sex value passes here. The 106 sender maps only M and F, upper or
                // lower case.
                if (string.IsNullOrEmpty(person.Sex))
                {
                    StringBuilder sb = new StringBuilder();
                    sb.AppendFormat(Resources.PATIENT_GENDER_REQUIRED);
                    validationErrors.Add(sb.ToString());
                }
                // A birth date equal to DateTime.MinValue counts as unset. Any other value,
                // including a future date, passes.
                if (DateTime.Equals(person.DateOfBirth, DateTime.MinValue))
                {
                    StringBuilder sb = new StringBuilder();
                    sb.AppendFormat(Resources.PATIENT_DOB_REQUIRED);
                    validationErrors.Add(sb.ToString());
                }
                // Unlike the name fields, this address has no "required" rule. An empty address
                // passes; only one longer than 35 characters is reported, with its length.
                if (person.AddressLine1.Length > 35)
                {
                    StringBuilder sb = new StringBuilder();
                    sb.AppendFormat(Resources.PATIENT_ADDRESS_TOO_LONG, person.AddressLine1.Length);
                    validationErrors.Add(sb.ToString());
                }
            }

            //erx provider validation
            IEnumerable<ErxProvider> erxProviders = null;
            // Lazily evaluated query over the cached eRx provider list. It matches both the
            // requested prescriber id and the medication's practice. Count and First below each
            // enumerate it again.
            erxProviders = from p in ListCache.Lists.ErxProviders
                            where p.ProviderId == providerId
                                && p.PracticeId == patientMedication.PracticeId
                            select p;

            // If the prescriber has no eRx entry in this practice, the SPI, phone, enrollment,
            // service-level and supervisor rules are all skipped. The general provider lookup
            // further down still runs on its own.
            if (erxProviders.Count() == 0)
            {
                StringBuilder sb = new StringBuilder();
                sb.AppendFormat(Resources.PRESCRIBER_NOT_FOUND, patientMedication.ProviderId);
                validationErrors.Add(sb.ToString());
            }
            else
            {
                // When several cached rows match provider and practice, only the first in list
                // order is checked.
                erxProvider = erxProviders.First();

                if (string.IsNullOrEmpty(erxProvider.SpiNbr))
                {
                    StringBuilder sb = new StringBuilder();
                    sb.AppendFormat(Resources.PRESCRIBER_SPI_REQUIRED);
                    validationErrors.Add(sb.ToString());
                }

                // Phone and fax together make one rule, so a fax number alone satisfies it.
                if (string.IsNullOrEmpty(erxProvider.Phone) && string.IsNullOrEmpty(erxProvider.Fax))
                {
                    StringBuilder sb = new StringBuilder();
                    sb.AppendFormat(Resources.PRESCRIBER_PHONE_REQUIRED);
                    validationErrors.Add(sb.ToString());
                }

                // Both stored dates are cut to midnight before comparing with Today. An entry that
                // enrolls today at 15:00 counts as enrolled, and an unenroll date of today still
                // passes. Only dates outside [enroll, unenroll] by at least one whole day fail.
                if ((new DateTime(erxProvider.EnrollDate.Year, erxProvider.EnrollDate.Month, erxProvider.EnrollDate.Day) > DateTime.Today)
                    || (new DateTime(erxProvider.UnenrollDate.Year, erxProvider.UnenrollDate.Month, erxProvider.UnenrollDate.Day) < DateTime.Today))
                {
                    StringBuilder sb = new StringBuilder();
                    sb.AppendFormat(Resources.PRESCRIBER_NOT_ENROLLED);
                    validationErrors.Add(sb.ToString());
                }

                // Only the lowest bit of the service level is tested. 1, 3 and 7 pass; 0, 2 and 6
                // fail, and the level value is put into the message.
                if ((erxProvider.SureScriptsServiceLevel & 1) == 0)
                {
                    StringBuilder sb = new StringBuilder();
                    sb.AppendFormat(Resources.PRESCRIBER_CANNOT_ERX, erxProvider.SureScriptsServiceLevel);
                    validationErrors.Add(sb.ToString());
                }
                
                // A prescriber flagged as needing supervision must name a supervising provider. An
                // empty Guid here means none was chosen.
                if (erxProvider.RequireSupervisorInd)
                {
                    if (erxProvider.SupervisingProviderId == Guid.Empty)
                    {
                        StringBuilder sb = new StringBuilder();
                        sb.AppendFormat(Resources.SUPERVISOR_REQUIRED);
                        validationErrors.Add(sb.ToString());
                    }
                    else
                    {
                        // Makes three independent lookups for the supervising provider: a provider
                        // row with an NPI, a practice row with a DEA number, and an eRx row with
                        // an SPI number. None is limited to the medication's practice.
                        // DefaultIfEmpty(null).First() returns the first match or null.
                        var supervisor = (from p1 in ListCache.Lists.Providers
                                            where p1.ProviderId == erxProvider.SupervisingProviderId
                                                && !string.IsNullOrEmpty(p1.NationalProviderId)
                                            select p1).DefaultIfEmpty(null).First();

                        var dea = (from p2 in ListCache.Lists.ProviderPractices
                                    where p2.ProviderId == erxProvider.SupervisingProviderId
                                        && !string.IsNullOrEmpty(p2.DeaNumber)
                                        select p2).DefaultIfEmpty(null).First();

                        var state = (from p3 in ListCache.Lists.ErxProviders
                                        where p3.ProviderId == erxProvider.SupervisingProviderId
                                        && !string.IsNullOrEmpty(p3.SpiNbr)
                                        select p3).DefaultIfEmpty(null).First();

                        // The supervisor fails only when all three lookups return null; one
                        // identifier in any practice is enough here. The senders apply a narrower
                        // test (same practice, not deleted, not itself supervised). A supervisor
                        // that passes here can still end a send with SUPERVISOR_NOT_VALID.
                        if (state == null && dea == null && supervisor == null)
                        {
                            StringBuilder sb = new StringBuilder();
                            sb.AppendFormat(Resources.SUPERVISOR_NOT_VALID);
                            validationErrors.Add(sb.ToString());
                        }
                    }
                }
            }

            IEnumerable<Provider> providers = null;
            // A second, separate lookup in the general provider list, used for the name and
            // address rules. It does not filter by practice.
            providers = from p in ListCache.Lists.Providers
                            where p.ProviderId == providerId
                            select p;

            // A LINQ query result is never null, so the count decides. If the provider is found
            // neither here nor in the eRx lookup above, the caller gets PRESCRIBER_NOT_FOUND
            // twice.
            if (providers == null || providers.Count() == 0)
            {
                StringBuilder sb = new StringBuilder();
                sb.AppendFormat(Resources.PRESCRIBER_NOT_FOUND, providerId);
                validationErrors.Add(sb.ToString());
            }
            else
            {
                // provider validation
                prescriber = providers.First();

                if (string.IsNullOrEmpty(prescriber.LastName))
                {
                    StringBuilder sb = new StringBuilder();
                    sb.AppendFormat(Resources.PRESCRIBER_LAST_REQUIRED);
                    validationErrors.Add(sb.ToString());
                }
                
                // As with the patient names, the length test runs only when an address exists. An
                // empty address gives one "required" message, not two.
                if (string.IsNullOrEmpty(prescriber.AddressLine1))
                {
                    StringBuilder sb = new StringBuilder();
                    sb.AppendFormat(Resources.PRESCRIBER_ADDRESS_REQUIRED);
                    validationErrors.Add(sb.ToString());
                }
                else
                {
                    if (prescriber.AddressLine1.Length > 35)
                    {
                        StringBuilder sb = new StringBuilder();
                        sb.AppendFormat(Resources.PRESCRIBER_ADDRESS_TOO_LONG, prescriber.AddressLine1.Length);
                        validationErrors.Add(sb.ToString());
                    }
                }
                
                if (string.IsNullOrEmpty(prescriber.City))
                {
                    StringBuilder sb = new StringBuilder();
                    sb.AppendFormat(Resources.PRESCRIBER_ADDRESS_CITY_REQUIRED);
                    validationErrors.Add(sb.ToString());
                }

                if (string.IsNullOrEmpty(prescriber.State))
                {
                    StringBuilder sb = new StringBuilder();
                    sb.AppendFormat(Resources.PRESCRIBER_ADDRESS_STATE_REQUIRED);
                    validationErrors.Add(sb.ToString());
                }

                if (string.IsNullOrEmpty(prescriber.ZipCode))
                {
                    StringBuilder sb = new StringBuilder();
                    sb.AppendFormat(Resources.PRESCRIBER_ADDRESS_ZIP_REQUIRED);
                    validationErrors.Add(sb.ToString());
                }
            }

            // patient medication validation
            if (string.IsNullOrEmpty(patientMedication.MedicationName))
            {
                // Most medication messages take BrandName as an argument, so a caller validating
                // several drugs can tell which one failed.
                StringBuilder sb = new StringBuilder();
                sb.AppendFormat(Resources.MEDICATION_NAME_REQUIRED);
                validationErrors.Add(sb.ToString());
            }

            // An empty refill count is reported here. The next rule limits it to three characters:
            // "999" passes and "1000" fails.
            if (string.IsNullOrEmpty(patientMedication.RXRefills))
            {
                StringBuilder sb = new StringBuilder();
                sb.AppendFormat(Resources.MEDICATION_REFILLS_REQUIRED, patientMedication.BrandName);
                validationErrors.Add(sb.ToString());
            }
            if (patientMedication.RXRefills.Length > 3)
            {
                StringBuilder sb = new StringBuilder();
                sb.AppendFormat(Resources.REFILLS_MAX_LENGTH, patientMedication.BrandName, 3);
                validationErrors.Add(sb.ToString());
            }

            // The sig must be 1 to 140 characters on a single line. A 150-character sig reports
            // 150. A short sig with "\n" still fails, while a lone "\r" passes because only "\n"
            // is searched for.
            if (patientMedication.SigDescription.Length > 140)
            {
                StringBuilder sb = new StringBuilder();
                sb.AppendFormat(Resources.SIG_TOO_LONG, patientMedication.SigDescription.Length, patientMedication.BrandName);
                validationErrors.Add(sb.ToString());
            }

            if (patientMedication.SigDescription.Length == 0)
            {
                StringBuilder sb = new StringBuilder();
                sb.AppendFormat(Resources.SIG_IS_BLANK, patientMedication.BrandName);
                validationErrors.Add(sb.ToString());
            }

            if (patientMedication.SigDescription.Contains("\n"))
            {
                StringBuilder sb = new StringBuilder();
                sb.AppendFormat(Resources.SIG_CONTAINS_NEWLINE, patientMedication.BrandName);
                validationErrors.Add(sb.ToString());
            }

            // Special instructions may be up to 210 characters. Only the upper bound is checked,
            // so an empty instruction passes.
            if (patientMedication.RxSpecialInstruction.Length > 210)
            {
                StringBuilder sb = new StringBuilder();
                sb.AppendFormat(Resources.INSTRUCTIONS_TOO_LONG, patientMedication.RxSpecialInstruction.Length, patientMedication.BrandName);
                validationErrors.Add(sb.ToString());
            }

            // Quantity must parse as a decimal. "30" and "2.5" pass; "QS" and "ten" fail. An empty
            // quantity fails both this rule and QUANTITY_NOT_SET below, so it produces two
            // messages.
            if (patientMedication.RXQuantity.Equals("QS") || !decimal.TryParse(patientMedication.RXQuantity, out decimal quantity))
            {
                StringBuilder sb = new StringBuilder();
                sb.AppendFormat(Resources.QUANTITY_NON_NUMERIC, patientMedication.BrandName);
                validationErrors.Add(sb.ToString());
            }

            if (string.IsNullOrEmpty(patientMedication.RXQuantity))
            {
                StringBuilder sb = new StringBuilder();
                sb.AppendFormat(Resources.QUANTITY_NOT_SET, patientMedication.BrandName);
                validationErrors.Add(sb.ToString());
            }

            // The 15-character limit applies to the raw text, not the value. "0000000000000030" is
            // 16 characters and fails even though it parses to 30.
            if (patientMedication.RXQuantity.Length > 15)
            {
                StringBuilder sb = new StringBuilder();
                sb.AppendFormat(Resources.QUANTITY_MAX_LENGTH, patientMedication.BrandName, 15);
                validationErrors.Add(sb.ToString());
            }

            // Days of therapy are counted inclusively from date parts only. A start of 1 March and
            // a stop of 30 March give 29 + 1 = 30. If either date is DateTime.MinValue, the count
            // stays 0 and passes.
            int durationOnTherapy = 0;

            if ((patientMedication.StopDate != DateTime.MinValue) && (patientMedication.StartDate != DateTime.MinValue))
            {
                DateTime stopDate = new DateTime(patientMedication.StopDate.Year, patientMedication.StopDate.Month, patientMedication.StopDate.Day);
                DateTime startDate = new DateTime(patientMedication.StartDate.Year, patientMedication.StartDate.Month, patientMedication.StartDate.Day);
                durationOnTherapy = (stopDate - startDate).Days + 1;
            }
            // The limit is on the number of characters in the count. 999 passes and 1000 fails. A
            // stop date 200 days before the start gives -199, whose text "-199" is four characters
            // and also fails.
            if (durationOnTherapy.ToString().Length > 3)
            {
                StringBuilder sb = new StringBuilder();
                sb.AppendFormat(Resources.DURATION_MAX_LENGTH, patientMedication.BrandName, 3);
                validationErrors.Add(sb.ToString());
            }

            // A medication flagged as prescribed elsewhere is always rejected for electronic
            // sending.
            if (patientMedication.IsPrescribedElse)
            {
                StringBuilder sb = new StringBuilder();
                sb.AppendFormat(Resources.PRESCRIBED_ELSEWHERE, patientMedication.BrandName);
                validationErrors.Add(sb.ToString());
            }

            // The DEA limit selected can be 2, 3, 4, 5, or None.
            this.ValidateDEALimit(patientMedication, validationErrors);

            // StopDate keeps its time part here. A stop date of today at any hour is not before
            // Today, so the medication still counts as active; any stop date yesterday or earlier
            // fails.
            if ((patientMedication.StopDate != DateTime.MinValue) && DateTime.Today > patientMedication.StopDate)
            {
                StringBuilder sb = new StringBuilder();
                sb.AppendFormat(Resources.MEDICATION_IS_NOT_ACTIVE, patientMedication.BrandName);
                validationErrors.Add(sb.ToString());
            }

            // CreatedWhen becomes the written date in the request, so the unset value
            // DateTime.MinValue is refused.
            if (patientMedication.CreatedWhen == DateTime.MinValue)
            {
                StringBuilder sb = new StringBuilder();
                sb.AppendFormat(Resources.MEDICATION_WRITTEN_DATE_REQUIRED, patientMedication.BrandName);
                validationErrors.Add(sb.ToString());
            }

            // pharmacy validation
            if (destination != null)
            {
                // IsValidDestination checks the id against ListCache, not the passed Pharmacy
                // object. A pharmacy absent from the cache fails even when the object itself is
                // complete.
                if (!IsValidDestination(destination.PharmacyId))
                {
                    StringBuilder sb = new StringBuilder();
                    sb.AppendFormat(Resources.PHARMACY_NOT_SUPPORTED, destination.Name);
                    validationErrors.Add(sb.ToString());
                }

                // The NCPDP id becomes the message's recipient identifier in every sender, so it
                // must be non-empty. The store name is required the same way.
                if (string.IsNullOrEmpty(destination.NcpdpId))
                {
                    StringBuilder sb = new StringBuilder();
                    sb.AppendFormat(Resources.PHARMACY_NCPDPID_REQUIRED);
                    validationErrors.Add(sb.ToString());
                }
                if (string.IsNullOrEmpty(destination.Name))
                {
                    StringBuilder sb = new StringBuilder();
                    sb.AppendFormat(Resources.PHARMACY_STORE_NAME_REQUIRED);
                    validationErrors.Add(sb.ToString());
                }
            }

            // An empty list means every 4.2 rule passed. The messages come out in the order of the
            // checks above.
            return validationErrors;
        }

        /// <summary>
        /// Applies, unchanged, the rule set the 4.2 validator uses, for the 8.1E format.
        /// ValidToSend and the 8.1E sender both call it, so one change here affects both the
        /// pre-check and the send.
        /// </summary>
        private List<string> ValidatePerSureScriptsVersion81EFormat(PatientMedication patientMedication, Pharmacy destination, Guid providerId)
        {
            List<string> validationErrors = new List<string>();

            Person person = null;
            ErxProvider erxProvider = null;
            Provider prescriber = null;

            using (IPersonDataAccess personDataAccess = CreateService<IPersonDataAccess>())
            {
                // The person is read through its own short-lived service instance. The sender
                // reads the person again later instead of reusing this object.
                person = personDataAccess.Get(patientMedication.PersonId, Guid.Empty);
            }

            // person validation
            if (person == null)
            {
                StringBuilder sb = new StringBuilder();
                sb.AppendFormat(Resources.PERSON_NOT_FOUND, patientMedication.PersonId);
                validationErrors.Add(sb.ToString());
            }
            else
            {
                // The 35-character limits on first and last name apply only after the non-empty
                // test, so a blank name produces only PATIENT_FIRST_REQUIRED or
                // PATIENT_LAST_REQUIRED.
                if (string.IsNullOrEmpty(person.FirstName))
                {
                    StringBuilder sb = new StringBuilder();
                    sb.AppendFormat(Resources.PATIENT_FIRST_REQUIRED);
                    validationErrors.Add(sb.ToString());
                }
                else
                {
                    if (person.FirstName.Length > 35)
                    {
                        StringBuilder sb = new StringBuilder();
                        sb.AppendFormat(Resources.PATIENT_FIRST_TOO_LONG, person.FirstName.Length);
                        validationErrors.Add(sb.ToString());
                    }
                }

                if (string.IsNullOrEmpty(person.LastName))
                {
                    StringBuilder sb = new StringBuilder();
                    sb.AppendFormat(Resources.PATIENT_LAST_REQUIRED);
                    validationErrors.Add(sb.ToString());
                }
                else
                {
                    if (person.LastName.Length > 35)
                    {
                        StringBuilder sb = new StringBuilder();
                        sb.AppendFormat(Resources.PATIENT_LAST_TOO_LONG, person.LastName.Length);
                        validationErrors.Add(sb.ToString());
                    }
                }

                if (string.IsNullOrEmpty(person.Sex))
                {
                    StringBuilder sb = new StringBuilder();
                    sb.AppendFormat(Resources.PATIENT_GENDER_REQUIRED);
                    validationErrors.Add(sb.ToString());
                }

                // DateTime.Equals compares ticks, so only an exact DateTime.MinValue counts as an
                // unset birth date.
                if (DateTime.Equals(person.DateOfBirth, DateTime.MinValue))
                {
                    StringBuilder sb = new StringBuilder();
                    sb.AppendFormat(Resources.PATIENT_DOB_REQUIRED);
                    validationErrors.Add(sb.ToString());
                }

                if (person.AddressLine1.Length > 35)
                {
                    StringBuilder sb = new StringBuilder();
                    sb.AppendFormat(Resources.PATIENT_ADDRESS_TOO_LONG, person.AddressLine1.Length);
                    validationErrors.Add(sb.ToString());
                }
            }

            //erx provider validation
            IEnumerable<ErxProvider> erxProviders = null;
            // Matches on both the providerId argument and the medication's PracticeId. An eRx row
            // for the same prescriber in another practice does not count.
            erxProviders = from p in ListCache.Lists.ErxProviders
                           where p.ProviderId == providerId
                               && p.PracticeId == patientMedication.PracticeId
                           select p;

            if (erxProviders.Count() == 0)
            {
                StringBuilder sb = new StringBuilder();
                sb.AppendFormat(Resources.PRESCRIBER_NOT_FOUND, patientMedication.ProviderId);
                validationErrors.Add(sb.ToString());
            }
            else
            {
                // If several rows match, the first one in cache order supplies every eRx rule
                // below.
                erxProvider = erxProviders.First();

                if (string.IsNullOrEmpty(erxProvider.SpiNbr))
                {
                    StringBuilder sb = new StringBuilder();
                    sb.AppendFormat(Resources.PRESCRIBER_SPI_REQUIRED);
                    validationErrors.Add(sb.ToString());
                }

                if (string.IsNullOrEmpty(erxProvider.Phone) && string.IsNullOrEmpty(erxProvider.Fax))
                {
                    StringBuilder sb = new StringBuilder();
                    sb.AppendFormat(Resources.PRESCRIBER_PHONE_REQUIRED);
                    validationErrors.Add(sb.ToString());
                }

                // Date parts only: an enroll date of 1 June at 23:59 becomes 1 June 00:00, so the
                // prescriber counts as enrolled for all of 1 June.
                if ((new DateTime(erxProvider.EnrollDate.Year, erxProvider.EnrollDate.Month, erxProvider.EnrollDate.Day) > DateTime.Today)
                    || (new DateTime(erxProvider.UnenrollDate.Year, erxProvider.UnenrollDate.Month, erxProvider.UnenrollDate.Day) < DateTime.Today))
                {
                    StringBuilder sb = new StringBuilder();
                    sb.AppendFormat(Resources.PRESCRIBER_NOT_ENROLLED);
                    validationErrors.Add(sb.ToString());
                }

                // Bit test on the service level: 5 (binary 101) passes and 4 (binary 100) fails.
                if ((erxProvider.SureScriptsServiceLevel & 1) == 0)
                {
                    StringBuilder sb = new StringBuilder();
                    sb.AppendFormat(Resources.PRESCRIBER_CANNOT_ERX, erxProvider.SureScriptsServiceLevel);
                    validationErrors.Add(sb.ToString());
                }

                // The supervisor rules apply only when RequireSupervisorInd is set. A prescriber
                // without the flag skips them, even if a supervising provider id is stored.
                if (erxProvider.RequireSupervisorInd)
                {
                    if (erxProvider.SupervisingProviderId == Guid.Empty)
                    {
                        StringBuilder sb = new StringBuilder();
                        sb.AppendFormat(Resources.SUPERVISOR_REQUIRED);
                        validationErrors.Add(sb.ToString());
                    }
                    else
                    {
                        // Each lookup may return null on its own. Together they decide
                        // SUPERVISOR_NOT_VALID below.
                        var supervisor = (from p1 in ListCache.Lists.Providers
                                          where p1.ProviderId == erxProvider.SupervisingProviderId
                                              && !string.IsNullOrEmpty(p1.NationalProviderId)
                                          select p1).DefaultIfEmpty(null).First();

                        var dea = (from p2 in ListCache.Lists.ProviderPractices
                                   where p2.ProviderId == erxProvider.SupervisingProviderId
                                       && !string.IsNullOrEmpty(p2.DeaNumber)
                                   select p2).DefaultIfEmpty(null).First();

                        var state = (from p3 in ListCache.Lists.ErxProviders
                                     where p3.ProviderId == erxProvider.SupervisingProviderId
                                     && !string.IsNullOrEmpty(p3.SpiNbr)
                                     select p3).DefaultIfEmpty(null).First();

                        // A supervisor with just a DEA number in any practice, and no NPI or SPI,
                        // satisfies this rule.
                        if (state == null && dea == null && supervisor == null)
                        {
                            StringBuilder sb = new StringBuilder();
                            sb.AppendFormat(Resources.SUPERVISOR_NOT_VALID);
                            validationErrors.Add(sb.ToString());
                        }
                    }
                }
            }

            IEnumerable<Provider> providers = null;
            // The name and address rules use the Providers list, which has no practice key, so one
            // record serves every practice.
            providers = from p in ListCache.Lists.Providers
                        where p.ProviderId == providerId
                        select p;

            if (providers == null || providers.Count() == 0)
            {
                StringBuilder sb = new StringBuilder();
                sb.AppendFormat(Resources.PRESCRIBER_NOT_FOUND, providerId);
                validationErrors.Add(sb.ToString());
            }
            else
            {
                // provider validation
                prescriber = providers.First();

                // Each prescriber field adds its own message, so a provider with no address, city,
                // state or zip gets four separate entries.
                if (string.IsNullOrEmpty(prescriber.LastName))
                {
                    StringBuilder sb = new StringBuilder();
                    sb.AppendFormat(Resources.PRESCRIBER_LAST_REQUIRED);
                    validationErrors.Add(sb.ToString());
                }

                if (string.IsNullOrEmpty(prescriber.AddressLine1))
                {
                    StringBuilder sb = new StringBuilder();
                    sb.AppendFormat(Resources.PRESCRIBER_ADDRESS_REQUIRED);
                    validationErrors.Add(sb.ToString());
                }
                else
                {
                    if (prescriber.AddressLine1.Length > 35)
                    {
                        StringBuilder sb = new StringBuilder();
                        sb.AppendFormat(Resources.PRESCRIBER_ADDRESS_TOO_LONG, prescriber.AddressLine1.Length);
                        validationErrors.Add(sb.ToString());
                    }
                }

                if (string.IsNullOrEmpty(prescriber.City))
                {
                    StringBuilder sb = new StringBuilder();
                    sb.AppendFormat(Resources.PRESCRIBER_ADDRESS_CITY_REQUIRED);
                    validationErrors.Add(sb.ToString());
                }

                if (string.IsNullOrEmpty(prescriber.State))
                {
                    StringBuilder sb = new StringBuilder();
                    sb.AppendFormat(Resources.PRESCRIBER_ADDRESS_STATE_REQUIRED);
                    validationErrors.Add(sb.ToString());
                }

                if (string.IsNullOrEmpty(prescriber.ZipCode))
                {
                    StringBuilder sb = new StringBuilder();
                    sb.AppendFormat(Resources.PRESCRIBER_ADDRESS_ZIP_REQUIRED);
                    validationErrors.Add(sb.ToString());
                }
            }

            // patient medication validation
            if (string.IsNullOrEmpty(patientMedication.MedicationName))
            {
                // The medication name is required as a whole field. Its length is not limited
                // here.
                StringBuilder sb = new StringBuilder();
                sb.AppendFormat(Resources.MEDICATION_NAME_REQUIRED);
                validationErrors.Add(sb.ToString());
            }

            // An empty refill count is reported here. The sender reached by the final else branch
            // writes back "0" in SetMedication instead.
            if (string.IsNullOrEmpty(patientMedication.RXRefills))
            {
                StringBuilder sb = new StringBuilder();
                sb.AppendFormat(Resources.MEDICATION_REFILLS_REQUIRED, patientMedication.BrandName);
                validationErrors.Add(sb.ToString());
            }
            if (patientMedication.RXRefills.Length > 3)
            {
                StringBuilder sb = new StringBuilder();
                sb.AppendFormat(Resources.REFILLS_MAX_LENGTH, patientMedication.BrandName, 3);
                validationErrors.Add(sb.ToString());
            }

            // Length 140 is allowed and 141 is reported with the actual length.
            if (patientMedication.SigDescription.Length > 140)
            {
                StringBuilder sb = new StringBuilder();
                sb.AppendFormat(Resources.SIG_TOO_LONG, patientMedication.SigDescription.Length, patientMedication.BrandName);
                validationErrors.Add(sb.ToString());
            }

            if (patientMedication.SigDescription.Length == 0)
            {
                StringBuilder sb = new StringBuilder();
                sb.AppendFormat(Resources.SIG_IS_BLANK, patientMedication.BrandName);
                validationErrors.Add(sb.ToString());
            }

            if (patientMedication.SigDescription.Contains("\n"))
            {
                StringBuilder sb = new StringBuilder();
                sb.AppendFormat(Resources.SIG_CONTAINS_NEWLINE, patientMedication.BrandName);
                validationErrors.Add(sb.ToString());
            }

            // A 211-character instruction fails with its length; exactly 210 passes.
            if (patientMedication.RxSpecialInstruction.Length > 210)
            {
                StringBuilder sb = new StringBuilder();
                sb.AppendFormat(Resources.INSTRUCTIONS_TOO_LONG, patientMedication.RxSpecialInstruction.Length, patientMedication.BrandName);
                validationErrors.Add(sb.ToString());
            }

            // TryParse uses the current culture, so whether a string such as "1,5" parses depends
            // on the server's culture settings.
            if (patientMedication.RXQuantity.Equals("QS") || !decimal.TryParse(patientMedication.RXQuantity, out decimal quantity))
            {
                StringBuilder sb = new StringBuilder();
                sb.AppendFormat(Resources.QUANTITY_NON_NUMERIC, patientMedication.BrandName);
                validationErrors.Add(sb.ToString());
            }

            if (string.IsNullOrEmpty(patientMedication.RXQuantity))
            {
                StringBuilder sb = new StringBuilder();
                sb.AppendFormat(Resources.QUANTITY_NOT_SET, patientMedication.BrandName);
                validationErrors.Add(sb.ToString());
            }

            if (patientMedication.RXQuantity.Length > 15)
            {
                StringBuilder sb = new StringBuilder();
                sb.AppendFormat(Resources.QUANTITY_MAX_LENGTH, patientMedication.BrandName, 15);
                validationErrors.Add(sb.ToString());
            }

            // The count starts at 0 so that an open-ended medication, with no stop date, passes
            // the length rule.
            int durationOnTherapy = 0;

            if ((patientMedication.StopDate != DateTime.MinValue) && (patientMedication.StartDate != DateTime.MinValue))
            {
                DateTime stopDate = new DateTime(patientMedication.StopDate.Year, patientMedication.StopDate.Month, patientMedication.StopDate.Day);
                DateTime startDate = new DateTime(patientMedication.StartDate.Year, patientMedication.StartDate.Month, patientMedication.StartDate.Day);
                durationOnTherapy = (stopDate - startDate).Days + 1;
            }
            // Counts from 1000 upward, or -100 and below, are four or more characters long and
            // fail.
            if (durationOnTherapy.ToString().Length > 3)
            {
                StringBuilder sb = new StringBuilder();
                sb.AppendFormat(Resources.DURATION_MAX_LENGTH, patientMedication.BrandName, 3);
                validationErrors.Add(sb.ToString());
            }

            // Prescribed-elsewhere medications are refused for the 8.1E format as well.
            if (patientMedication.IsPrescribedElse)
            {
                StringBuilder sb = new StringBuilder();
                sb.AppendFormat(Resources.PRESCRIBED_ELSEWHERE, patientMedication.BrandName);
                validationErrors.Add(sb.ToString());
            }

            // The DEA limit selected can be 2, 3, 4, 5, or None.
            this.ValidateDEALimit(patientMedication, validationErrors);

            // A medication with no stop date (DateTime.MinValue) never counts as inactive.
            if ((patientMedication.StopDate != DateTime.MinValue) && DateTime.Today > patientMedication.StopDate)
            {
                StringBuilder sb = new StringBuilder();
                sb.AppendFormat(Resources.MEDICATION_IS_NOT_ACTIVE, patientMedication.BrandName);
                validationErrors.Add(sb.ToString());
            }

            // A medication whose creation time was never set is rejected, because no written date
            // could be sent.
            if (patientMedication.CreatedWhen == DateTime.MinValue)
            {
                StringBuilder sb = new StringBuilder();
                sb.AppendFormat(Resources.MEDICATION_WRITTEN_DATE_REQUIRED, patientMedication.BrandName);
                validationErrors.Add(sb.ToString());
            }

            // pharmacy validation
            if (destination != null)
            {
                // Pharmacy rules run only when a destination is given. With null, no pharmacy
                // message is produced.
                if (!IsValidDestination(destination.PharmacyId))
                {
                    StringBuilder sb = new StringBuilder();
                    sb.AppendFormat(Resources.PHARMACY_NOT_SUPPORTED, destination.Name);
                    validationErrors.Add(sb.ToString());
                }

                if (string.IsNullOrEmpty(destination.NcpdpId))
                {
                    StringBuilder sb = new StringBuilder();
                    sb.AppendFormat(Resources.PHARMACY_NCPDPID_REQUIRED);
                    validationErrors.Add(sb.ToString());
                }
                if (string.IsNullOrEmpty(destination.Name))
                {
                    StringBuilder sb = new StringBuilder();
                    sb.AppendFormat(Resources.PHARMACY_STORE_NAME_REQUIRED);
                    validationErrors.Add(sb.ToString());
                }
            }

            // The same list shape and order as the 4.2 rules, so callers can treat every format
            // the same way.
            return validationErrors;
        }

        /// <summary>
        /// Validator for the format reached through the final else branch. It keeps every 4.2 and
        /// 8.1E rule and adds two: the patient address length check is guarded against null, and a
        /// quantity that parses to zero is refused.
        /// </summary>
        private List<string> ValidatePerSureScriptsVersion106Format(PatientMedication patientMedication, Pharmacy destination, Guid providerId)
        {
            List<string> validationErrors = new List<string>();

            Person person = null;
            ErxProvider erxProvider = null;
            Provider prescriber = null;

            using (IPersonDataAccess personDataAccess = CreateService<IPersonDataAccess>())
            {
                // The same person lookup as the other validators. A null result again skips only
                // the patient field rules.
                person = personDataAccess.Get(patientMedication.PersonId, Guid.Empty);
            }

            // person validation
            if (person == null)
            {
                StringBuilder sb = new StringBuilder();
                sb.AppendFormat(Resources.PERSON_NOT_FOUND, patientMedication.PersonId);
                validationErrors.Add(sb.ToString());
            }
            else
            {
                // A blank first name adds the "required" message; a non-empty one over 35
                // characters adds the "too long" message with its length.
                if (string.IsNullOrEmpty(person.FirstName))
                {
                    StringBuilder sb = new StringBuilder();
                    sb.AppendFormat(Resources.PATIENT_FIRST_REQUIRED);
                    validationErrors.Add(sb.ToString());
                }
                else
                {
                    if (person.FirstName.Length > 35)
                    {
                        StringBuilder sb = new StringBuilder();
                        sb.AppendFormat(Resources.PATIENT_FIRST_TOO_LONG, person.FirstName.Length);
                        validationErrors.Add(sb.ToString());
                    }
                }

                if (string.IsNullOrEmpty(person.LastName))
                {
                    StringBuilder sb = new StringBuilder();
                    sb.AppendFormat(Resources.PATIENT_LAST_REQUIRED);
                    validationErrors.Add(sb.ToString());
                }
                else
                {
                    if (person.LastName.Length > 35)
                    {
                        StringBuilder sb = new StringBuilder();
                        sb.AppendFormat(Resources.PATIENT_LAST_TOO_LONG, person.LastName.Length);
                        validationErrors.Add(sb.ToString());
                    }
                }

                if (string.IsNullOrEmpty(person.Sex))
                {
                    StringBuilder sb = new StringBuilder();
                    sb.AppendFormat(Resources.PATIENT_GENDER_REQUIRED);
                    validationErrors.Add(sb.ToString());
                }

                // Only the exact DateTime.MinValue is treated as unset.
                if (DateTime.Equals(person.DateOfBirth, DateTime.MinValue))
                {
                    StringBuilder sb = new StringBuilder();
                    sb.AppendFormat(Resources.PATIENT_DOB_REQUIRED);
                    validationErrors.Add(sb.ToString());
                }

                // A null AddressLine1 is skipped here. Only a non-null address over 35 characters
                // is reported.
                if (person.AddressLine1 != null && person.AddressLine1.Length > 35)
                {
                    StringBuilder sb = new StringBuilder();
                    sb.AppendFormat(Resources.PATIENT_ADDRESS_TOO_LONG, person.AddressLine1.Length);
                    validationErrors.Add(sb.ToString());
                }
            }

            //erx provider validation
            IEnumerable<ErxProvider> erxProviders = null;
            // eRx rows are matched by prescriber and the medication's practice. The medication's
            // own ProviderId is not used for the match.
            erxProviders = from p in ListCache.Lists.ErxProviders
                           where p.ProviderId == providerId
                               && p.PracticeId == patientMedication.PracticeId
                           select p;

            if (erxProviders.Count() == 0)
            {
                StringBuilder sb = new StringBuilder();
                sb.AppendFormat(Resources.PRESCRIBER_NOT_FOUND, patientMedication.ProviderId);
                validationErrors.Add(sb.ToString());
            }
            else
            {
                // The first matching eRx row supplies the SPI, phone, enrollment, service-level
                // and supervisor data.
                erxProvider = erxProviders.First();

                if (string.IsNullOrEmpty(erxProvider.SpiNbr))
                {
                    StringBuilder sb = new StringBuilder();
                    sb.AppendFormat(Resources.PRESCRIBER_SPI_REQUIRED);
                    validationErrors.Add(sb.ToString());
                }

                if (string.IsNullOrEmpty(erxProvider.Phone) && string.IsNullOrEmpty(erxProvider.Fax))
                {
                    StringBuilder sb = new StringBuilder();
                    sb.AppendFormat(Resources.PRESCRIBER_PHONE_REQUIRED);
                    validationErrors.Add(sb.ToString());
                }

                // A prescriber whose unenroll date was yesterday fails; one whose unenroll date is
                // today still passes.
                if ((new DateTime(erxProvider.EnrollDate.Year, erxProvider.EnrollDate.Month, erxProvider.EnrollDate.Day) > DateTime.Today)
                    || (new DateTime(erxProvider.UnenrollDate.Year, erxProvider.UnenrollDate.Month, erxProvider.UnenrollDate.Day) < DateTime.Today))
                {
                    StringBuilder sb = new StringBuilder();
                    sb.AppendFormat(Resources.PRESCRIBER_NOT_ENROLLED);
                    validationErrors.Add(sb.ToString());
                }

                // The service level is passed into the message, so a failing value such as 2
                // appears in the text.
                if ((erxProvider.SureScriptsServiceLevel & 1) == 0)
                {
                    StringBuilder sb = new StringBuilder();
                    sb.AppendFormat(Resources.PRESCRIBER_CANNOT_ERX, erxProvider.SureScriptsServiceLevel);
                    validationErrors.Add(sb.ToString());
                }

                // The supervisor checks need both RequireSupervisorInd and a non-empty
                // SupervisingProviderId to go past the first message.
                if (erxProvider.RequireSupervisorInd)
                {
                    if (erxProvider.SupervisingProviderId == Guid.Empty)
                    {
                        StringBuilder sb = new StringBuilder();
                        sb.AppendFormat(Resources.SUPERVISOR_REQUIRED);
                        validationErrors.Add(sb.ToString());
                    }
                    else
                    {
                        // A provider row without an NPI does not count here. The DEA and SPI
                        // lookups below may still find the supervisor.
                        var supervisor = (from p1 in ListCache.Lists.Providers
                                          where p1.ProviderId == erxProvider.SupervisingProviderId
                                              && !string.IsNullOrEmpty(p1.NationalProviderId)
                                          select p1).DefaultIfEmpty(null).First();


                        var dea = (from p2 in ListCache.Lists.ProviderPractices
                                   where p2.ProviderId == erxProvider.SupervisingProviderId
                                       && !string.IsNullOrEmpty(p2.DeaNumber)
                                   select p2).DefaultIfEmpty(null).First();

                        var state = (from p3 in ListCache.Lists.ErxProviders
                                     where p3.ProviderId == erxProvider.SupervisingProviderId
                                     && !string.IsNullOrEmpty(p3.SpiNbr)
                                     select p3).DefaultIfEmpty(null).First();

                        // The supervisor is rejected only if none of NPI, DEA or SPI is found in
                        // any cached row for the supervising id.
                        if (state == null && dea == null && supervisor == null)
                        {
                            StringBuilder sb = new StringBuilder();
                            sb.AppendFormat(Resources.SUPERVISOR_NOT_VALID);
                            validationErrors.Add(sb.ToString());
                        }
                    }
                }
            }

            IEnumerable<Provider> providers = null;
            // A general provider record is required for the prescriber regardless of the eRx rows
            // checked above.
            providers = from p in ListCache.Lists.Providers
                        where p.ProviderId == providerId
                        select p;

            if (providers == null || providers.Count() == 0)
            {
                StringBuilder sb = new StringBuilder();
                sb.AppendFormat(Resources.PRESCRIBER_NOT_FOUND, providerId);
                validationErrors.Add(sb.ToString());
            }
            else
            {
                // provider validation
                prescriber = providers.First();

                if (string.IsNullOrEmpty(prescriber.LastName))
                {
                    StringBuilder sb = new StringBuilder();
                    sb.AppendFormat(Resources.PRESCRIBER_LAST_REQUIRED);
                    validationErrors.Add(sb.ToString());
                }

                if (string.IsNullOrEmpty(prescriber.AddressLine1))
                {
                    StringBuilder sb = new StringBuilder();
                    sb.AppendFormat(Resources.PRESCRIBER_ADDRESS_REQUIRED);
                    validationErrors.Add(sb.ToString());
                }
                else
                {
                    if (prescriber.AddressLine1.Length > 35)
                    {
                        StringBuilder sb = new StringBuilder();
                        sb.AppendFormat(Resources.PRESCRIBER_ADDRESS_TOO_LONG, prescriber.AddressLine1.Length);
                        validationErrors.Add(sb.ToString());
                    }
                }

                if (string.IsNullOrEmpty(prescriber.City))
                {
                    StringBuilder sb = new StringBuilder();
                    sb.AppendFormat(Resources.PRESCRIBER_ADDRESS_CITY_REQUIRED);
                    validationErrors.Add(sb.ToString());
                }

                if (string.IsNullOrEmpty(prescriber.State))
                {
                    StringBuilder sb = new StringBuilder();
                    sb.AppendFormat(Resources.PRESCRIBER_ADDRESS_STATE_REQUIRED);
                    validationErrors.Add(sb.ToString());
                }

                if (string.IsNullOrEmpty(prescriber.ZipCode))
                {
                    StringBuilder sb = new StringBuilder();
                    sb.AppendFormat(Resources.PRESCRIBER_ADDRESS_ZIP_REQUIRED);
                    validationErrors.Add(sb.ToString());
                }
            }

            // patient medication validation
            if (string.IsNullOrEmpty(patientMedication.MedicationName))
            {
                StringBuilder sb = new StringBuilder();
                sb.AppendFormat(Resources.MEDICATION_NAME_REQUIRED);
                validationErrors.Add(sb.ToString());
            }

            // An empty refill count is reported here. SetMedication would write back "0", but a
            // blocked send never gets that far.
            if (string.IsNullOrEmpty(patientMedication.RXRefills))
            {
                StringBuilder sb = new StringBuilder();
                sb.AppendFormat(Resources.MEDICATION_REFILLS_REQUIRED, patientMedication.BrandName);
                validationErrors.Add(sb.ToString());
            }
            if (patientMedication.RXRefills.Length > 3)
            {
                StringBuilder sb = new StringBuilder();
                sb.AppendFormat(Resources.REFILLS_MAX_LENGTH, patientMedication.BrandName, 3);
                validationErrors.Add(sb.ToString());
            }

            // The sig rules for this format are the same: 1 to 140 characters, with no "\n".
            if (patientMedication.SigDescription.Length > 140)
            {
                StringBuilder sb = new StringBuilder();
                sb.AppendFormat(Resources.SIG_TOO_LONG, patientMedication.SigDescription.Length, patientMedication.BrandName);
                validationErrors.Add(sb.ToString());
            }

            if (patientMedication.SigDescription.Length == 0)
            {
                StringBuilder sb = new StringBuilder();
                sb.AppendFormat(Resources.SIG_IS_BLANK, patientMedication.BrandName);
                validationErrors.Add(sb.ToString());
            }

            // Only a line feed is searched for. "\r\n" fails because it contains "\n".
            if (patientMedication.SigDescription.Contains("\n"))
            {
                StringBuilder sb = new StringBuilder();
                sb.AppendFormat(Resources.SIG_CONTAINS_NEWLINE, patientMedication.BrandName);
                validationErrors.Add(sb.ToString());
            }

            // Special instructions become the request Note in SetMedication, and the 210-character
            // limit applies to that text.
            if (patientMedication.RxSpecialInstruction.Length > 210)
            {
                StringBuilder sb = new StringBuilder();
                sb.AppendFormat(Resources.INSTRUCTIONS_TOO_LONG, patientMedication.RxSpecialInstruction.Length, patientMedication.BrandName);
                validationErrors.Add(sb.ToString());
            }

            // "QS" is named explicitly and would also fail the parse. The other quantity rules
            // follow, each adding its own message.
            if (patientMedication.RXQuantity.Equals("QS") || !decimal.TryParse(patientMedication.RXQuantity, out decimal quantity))
            {
                StringBuilder sb = new StringBuilder();
                sb.AppendFormat(Resources.QUANTITY_NON_NUMERIC, patientMedication.BrandName);
                validationErrors.Add(sb.ToString());
            }

            // An empty quantity has already failed the parse rule above, so it always produces
            // both messages.
            if (string.IsNullOrEmpty(patientMedication.RXQuantity))
            {
                StringBuilder sb = new StringBuilder();
                sb.AppendFormat(Resources.QUANTITY_NOT_SET, patientMedication.BrandName);
                validationErrors.Add(sb.ToString());
            }

            // A quantity that parses to zero is rejected: "0", "0.00" and "000" all compare equal
            // to 0 and each add QUANTITY_MUST_NOT_BE_ZERO.
            if(decimal.TryParse(patientMedication.RXQuantity, out decimal qty) && qty == 0)
            {
                StringBuilder sb = new StringBuilder();
                sb.AppendFormat(Resources.QUANTITY_MUST_NOT_BE_ZERO, patientMedication.BrandName);
                validationErrors.Add(sb.ToString());
            }

            // The raw text is measured, so padding with zeros can break the 15-character limit
            // even for small values.
            if (patientMedication.RXQuantity.Length > 15)
            {
                StringBuilder sb = new StringBuilder();
                sb.AppendFormat(Resources.QUANTITY_MAX_LENGTH, patientMedication.BrandName, 15);
                validationErrors.Add(sb.ToString());
            }

            // A count of 0 (open-ended or undated medication) passes the three-character limit.
            int durationOnTherapy = 0;

            if ((patientMedication.StopDate != DateTime.MinValue) && (patientMedication.StartDate != DateTime.MinValue))
            {
                DateTime stopDate = new DateTime(patientMedication.StopDate.Year, patientMedication.StopDate.Month, patientMedication.StopDate.Day);
                DateTime startDate = new DateTime(patientMedication.StartDate.Year, patientMedication.StartDate.Month, patientMedication.StartDate.Day);
                durationOnTherapy = (stopDate - startDate).Days + 1;
            }
            // The same three-character rule: a 1000-day course is refused, and a 999-day course is
            // accepted.
            if (durationOnTherapy.ToString().Length > 3)
            {
                StringBuilder sb = new StringBuilder();
                sb.AppendFormat(Resources.DURATION_MAX_LENGTH, patientMedication.BrandName, 3);
                validationErrors.Add(sb.ToString());
            }

            // Refused the same way as in the other formats.
            if (patientMedication.IsPrescribedElse)
            {
                StringBuilder sb = new StringBuilder();
                sb.AppendFormat(Resources.PRESCRIBED_ELSEWHERE, patientMedication.BrandName);
                validationErrors.Add(sb.ToString());
            }

            // The DEA limit selected can be 2, 3, 4, 5, or None.
            this.ValidateDEALimit(patientMedication, validationErrors);

            // Today is compared with the full stop date, so a stop date later today still counts
            // as active.
            if ((patientMedication.StopDate != DateTime.MinValue) && DateTime.Today > patientMedication.StopDate)
            {
                StringBuilder sb = new StringBuilder();
                sb.AppendFormat(Resources.MEDICATION_IS_NOT_ACTIVE, patientMedication.BrandName);
                validationErrors.Add(sb.ToString());
            }

            // Refused the same way as in the other formats.
            if (patientMedication.CreatedWhen == DateTime.MinValue)
            {
                StringBuilder sb = new StringBuilder();
                sb.AppendFormat(Resources.MEDICATION_WRITTEN_DATE_REQUIRED, patientMedication.BrandName);
                validationErrors.Add(sb.ToString());
            }

            // pharmacy validation
            if (destination != null)
            {
                // Cache membership is tested first, then the NCPDP id, then the store name. Each
                // failure adds its own message.
                if (!IsValidDestination(destination.PharmacyId))
                {
                    StringBuilder sb = new StringBuilder();
                    sb.AppendFormat(Resources.PHARMACY_NOT_SUPPORTED, destination.Name);
                    validationErrors.Add(sb.ToString());
                }

                if (string.IsNullOrEmpty(destination.NcpdpId))
                {
                    StringBuilder sb = new StringBuilder();
                    sb.AppendFormat(Resources.PHARMACY_NCPDPID_REQUIRED);
                    validationErrors.Add(sb.ToString());
                }
                // The store name is also what the 106 sender writes as the pharmacy StoreName.
                if (string.IsNullOrEmpty(destination.Name))
                {
                    StringBuilder sb = new StringBuilder();
                    sb.AppendFormat(Resources.PHARMACY_STORE_NAME_REQUIRED);
                    validationErrors.Add(sb.ToString());
                }
            }

            // The sender reached by the final else branch uses this list as its Errors and stops
            // on any entry.
            return validationErrors;
        }

        /// <summary>
        /// Adds at most one message about the controlled-substance limit. The universal ErxMaxDea
        /// preference, default 0, is the configured limit; 0 means None and is mapped to 6. The
        /// drug's DeaId from the medication master is mapped the same way when empty. Both values
        /// can then be compared as plain integers.
        /// </summary>
        private void ValidateDEALimit(PatientMedication patientMedication, List<string> validationErrors)
        {
            // The preference is read on each call, so a change to ErxMaxDea takes effect on the
            // next validation.
            int deaLimit = PreferenceHelper.GetUniversalPreference<int>(0, UniversalPreferenceKey.ErxMaxDea);
            // Accepted configured values are 0, 2, 3, 4 and 5. A value of 1, any value above 5, or
            // a negative value gives ERX_DEA_LIMIT_OUT_OF_RANGE with that value and returns at
            // once, before the medication lookup.
            if (deaLimit == 1 || deaLimit > 5 || deaLimit < 0)
            {
                StringBuilder sb = new StringBuilder();
                sb.AppendFormat(Resources.ERX_DEA_LIMIT_OUT_OF_RANGE, deaLimit);
                validationErrors.Add(sb.ToString());
                return;
            }

            // After this mapping deaLimit is one of 2, 3, 4, 5 or 6.
            if (deaLimit == 0)
            {
                deaLimit = 6;
            }
            // A limit of 2 skips the check completely: every drug passes, whatever its DeaId, and
            // no medication lookup is made.
            if (deaLimit != 2)
            {
                using (IMedicationMasterDataAccess medicationMasterDataAccess = CreateService<IMedicationMasterDataAccess>())
                {
                    // The drug is found by NDC_ID. The senders repeat this lookup later to build
                    // the medication block.
                    var mm = medicationMasterDataAccess.GetMedicationByNdcId(patientMedication.NDC_ID);
                    if (mm != null)
                    {
                        // An empty DeaId counts as 0, which the next step maps to 6 like the
                        // configured None.
                        int masterDeaLimit = string.IsNullOrEmpty(mm.DeaId) ? 0 : Convert.ToInt32(mm.DeaId);
                        bool deaFailure = false;

                        if (masterDeaLimit == 0)
                        {
                            masterDeaLimit = 6;
                        }

                        // With the limit set to None (6), any drug that has a DEA id fails. For
                        // example, drug id 4 gives 6 != 4, so it fails. Drugs with no DEA id (6)
                        // pass.
                        if (deaLimit == 6 && masterDeaLimit != 6)
                        {
                            deaFailure = true;
                        }
                        else if (deaLimit > masterDeaLimit)
                        {
                            // For configured limits 3 to 5, a drug fails when the limit is larger
                            // than its id. Limit 3 with drug 2 fails (3 > 2); limit 3 with drug 4
                            // passes; limit 3 with no id (6) passes.
                            deaFailure = true;
                        }

                        if (deaFailure)
                        {
                            StringBuilder sb = new StringBuilder();
                            // The configured limit is shown as 0 when it is the internal 6.
                            // masterDeaLimit is never 6 at this point, because neither failure
                            // branch can fire for a drug without a DEA id.
                            sb.AppendFormat(Resources.ERX_DEA_LIMIT_EXCEEDED, patientMedication.BrandName, masterDeaLimit, deaLimit == 6 ? 0 : deaLimit);
                            validationErrors.Add(sb.ToString());
                        }
                    }
                    else
                    {
                        // With no medication master row the limit cannot be checked. This counts
                        // as a validation error, which blocks the send, and the NDC is also
                        // logged.
                        StringBuilder sb = new StringBuilder();
                        sb.AppendFormat(Resources.ERX_DEA_LIMIT_NOT_CHECKED, patientMedication.BrandName, patientMedication.NDC_ID);
                        validationErrors.Add(sb.ToString());
                        GalraNo.Core.Logging.Logger.Error(string.Format("unable to validate dea limit for ndc ({0})", patientMedication.NDC_ID));
                    }
                }
            }
        }

        /// <summary>
        /// Sender for the 4.2 format. It validates again, then fills a
        /// SureScripts._4_20.NewRxRequest through its Set methods in this order: patient,
        /// prescriber, optional agent and supervisor, pharmacy, medication, ids, transaction data.
        /// The request is written to XML using the stored SureScripts settings. Only if writing
        /// succeeds is it recorded in history, the message export and the medication audit. A
        /// failed lookup after validation throws; an unusable supervisor returns a failed result
        /// instead.
        /// </summary>
        private GalraNo.Contract.Erx.Result SendToPharmacyPerSureScriptsVersion420Format(PatientMedication patientMedication, Pharmacy destination, Guid providerId)
        {
            // Running the full validator again means any data changed since ValidToSend is checked
            // again. Any message stops the send before a request object exists.
            GalraNo.Contract.Erx.Result result = new GalraNo.Contract.Erx.Result { Errors = this.ValidatePerSureScriptsVersion420Format(patientMedication, destination, providerId) };
            result.Succeeded = !result.Errors.Any();
            if (!result.Succeeded)
            {
                return result;
            }

            // This list is only filled in the supervisor failure below, where it replaces the
            // validator's list in the returned result.
            List<string> validationErrors = new List<string>();

            SureScripts._4_20.NewRxRequest rxRequest = new SureScripts._4_20.NewRxRequest();
            // SubstituteGenericForBrand means Substitution Allowed per the RxNorm spec.  
            // It's confusing but the caller does not desire substitution, therefore if we specify SubstituteGenericForBrand we will get a list of choices to substitute back
            var prefGeneric = PreferenceCache.Groups.Practice.Where(p => p.PracticeId == this.Session.PracticeId).FirstOrDefault();

			// The substitution flag is set only when three things hold: the session practice has a
			// preference row, its ErxGenericMaps is true, and the medication is neither
			// generic-selected nor dispense-as-written. The preference is matched by
			// Session.PracticeId, not the medication's PracticeId. With no preference row, the
			// flag keeps the request's default.
			if (prefGeneric != null && prefGeneric.Preference<bool>(PracticePreferenceKey.ErxGenericMaps) && !patientMedication.IsGenericSelected && !patientMedication.DispenseAsWritten)
            {
                rxRequest.SubstituteGenericForBrand = true;
            }

            // The universal IsWareHousePharmacy preference, default false, is copied onto the
            // request.
            rxRequest.InternalPharmacy = PreferenceHelper.GetUniversalPreference<bool>(false, UniversalPreferenceKey.IsWareHousePharmacy);

            // Every request built here is marked non-stat.
            rxRequest.Stat = false;

            Person person = null;
            using (IPersonDataAccess personDataAccess = CreateService<IPersonDataAccess>())
            {
                // The person is read again rather than taken from validation. A record removed in
                // between therefore ends in an exception, not a result error.
                person = personDataAccess.Get(patientMedication.PersonId, Guid.Empty);
                if (person == null)
                {
                    throw new Exception($"unable to send medication ({patientMedication.UniqueId}) to pharmacy ({destination.PharmacyId}), person ({patientMedication.PersonId}) not found");
                }
                else
                {
                    rxRequest.SetPatient(person);
                }
            }
            // This is the provider-plus-practice match the validator used, so after successful
            // validation a row is expected. A null still throws with the provider id.
            ErxProvider erxProvider = ListCache.Lists.ErxProviders.Where(p => p.ProviderId == providerId && p.PracticeId == patientMedication.PracticeId).FirstOrDefault();
            if(erxProvider == null)
            {
                throw new Exception($"unable to send medication ({patientMedication.UniqueId}) to pharmacy ({destination.PharmacyId}), erx provider ({providerId}) not found");
            }

            // The prescriber's practice row in the same practice is never checked by the
            // validator. If it is absent, that is discovered only here, and it throws.
            ProviderPractice practiceProvider = ListCache.Lists.ProviderPractices.Where(p => p.ProviderId == erxProvider.ProviderId && p.PracticeId == erxProvider.PracticeId).FirstOrDefault();
            if (practiceProvider == null)
            {
                throw new Exception($"unable to send medication ({patientMedication.UniqueId}) to pharmacy ({destination.PharmacyId}), practice provider ({providerId}) not found");
            }

            // The general provider record completes the three records that SetPrescriber receives
            // together.
            Provider provider = ListCache.Lists.Providers.Where(p => p.ProviderId == erxProvider.ProviderId).FirstOrDefault();
            if(provider == null)
            {
                throw new Exception($"unable to send medication ({patientMedication.UniqueId}) to pharmacy ({destination.PharmacyId}), provider ({providerId}) not found");
            }
            // The prescriber must be set before the agent and supervisor, which are added on top
            // of it.
            rxRequest.SetPrescriber(erxProvider, practiceProvider, provider);

            // Agent - If the user is authorized for the practice, encounter & time of service
            // and the user is not the provider specified on the prescription, 
            // the user should be sent as a vehicle to Surescripts 
            // for transmission of the prescription
            using (IErxDataAccess dataAccess = CreateService<IErxDataAccess>())
            {
                // The relationship is asked about patientMedication.ProviderId. Any answer other
                // than "SELF", in any letter case, adds the session user as agent.
                if (!dataAccess.GetUserProviderRelationship(patientMedication.ProviderId).ToUpper().Equals("SELF"))
                {
                    // First requires the session user to be in the cached user list; if the user
                    // is absent, it throws InvalidOperationException.
                    User user = ListCache.Lists.Users.Where(p => p.UserId == this.Session.UserId).First();
                    rxRequest.SetPrescriberAgent(user);
                }

                // The sending-time supervisor test runs only for prescribers flagged as needing
                // supervision.
                if (erxProvider.RequireSupervisorInd)
                {
                    // A supervisor for sending must meet all of these: a practice row in the
                    // prescriber's practice, a provider row not marked deleted, an eRx row that
                    // does not itself require supervision, and at least one of DEA, NPI or SPI.
                    // The joins are on provider id only, so the eRx row may come from any
                    // practice.
                    var practiceProviders =
                        from pp in ListCache.Lists.ProviderPractices
                        where pp.ProviderId == erxProvider.SupervisingProviderId
                              && pp.PracticeId == erxProvider.PracticeId
                        join pm in ListCache.Lists.Providers on pp.ProviderId equals pm.ProviderId
                        join pe in ListCache.Lists.ErxProviders on pp.ProviderId equals pe.ProviderId
                        where (!string.IsNullOrEmpty(pp.DeaNumber) || !string.IsNullOrEmpty(pm.NationalProviderId) || !string.IsNullOrEmpty(pe.SpiNbr))
                            && !pe.RequireSupervisorInd
                            && !pm.DeleteInd
                        select new { pp };

                    // The projection keeps only the ProviderPractice row. The result is the first
                    // match, or null.
                    var supervisor = practiceProviders.Select(e => e.pp).DefaultIfEmpty(null).First();    
                    if (supervisor == null)
                    {
                        // An unusable supervisor is returned as an ordinary failed result with
                        // this single message. Nothing has been written at this point.
                        validationErrors.Add(Resources.SUPERVISOR_NOT_VALID);
                        result.Errors = validationErrors;
                        result.Succeeded = false;
                        return result;
                    }
                    
                    // The eRx row is searched in the supervisor's practice. It can be null when
                    // the only qualifying eRx row belongs to another practice, and SetSupervisor
                    // receives it as is.
                    var erxSupervisor = ListCache.Lists.ErxProviders.Where(p => p.ProviderId == supervisor.ProviderId && p.PracticeId == supervisor.PracticeId).FirstOrDefault();
                    var practiceSupervisor = ListCache.Lists.ProviderPractices.Where(p => p.ProviderId == supervisor.ProviderId && p.PracticeId == supervisor.PracticeId).FirstOrDefault();
                    var supervisorProvider = ListCache.Lists.Providers.Where(p => p.ProviderId == supervisor.ProviderId).FirstOrDefault();
                    rxRequest.SetSupervisor(erxSupervisor, practiceSupervisor, supervisorProvider);
                }

                // Pharmacy details come from the caller's destination object, not from the
                // pharmacy cache.
                rxRequest.SetPharmacy(destination);

                MedicationMaster mediaction = null;
                // Medication master row by NDC. ValidateDEALimit already made this lookup unless
                // the DEA limit was 2.
                using (IMedicationMasterDataAccess dataAccess1 = CreateService<IMedicationMasterDataAccess>())
                {
                    mediaction = dataAccess1.GetMedicationByNdcId(patientMedication.NDC_ID);
                }
                // A medication master row that cannot be found after validation throws, with the
                // NDC in the message.
                if(mediaction == null)
                {
                    throw new Exception($"unable to send medication ({patientMedication.UniqueId}) to pharmacy ({destination.PharmacyId}), medication ndc ({patientMedication.NDC_ID}) not found");
                }
                // SetMedication on the 4.20 request works from both the patient's medication and
                // the master row.
                rxRequest.SetMedication(patientMedication, mediaction);

                // These ids are stored on the request so that the history record below can read
                // them back.
                rxRequest.ProviderId = providerId;
                rxRequest.PersonId = patientMedication.PersonId;
                rxRequest.PharmacyId = destination.PharmacyId;

                // A fresh Guid is passed here. The history, export and audit below read the
                // message id back from rxRequest.Header.MessageId.
                rxRequest.SetTransactionData(destination.NcpdpId, erxProvider.SpiNbr, Guid.NewGuid(), string.Empty);
                // Enterprise, practice and session user ids tag the request. The user id is passed
                // as text.
                rxRequest.SetIds(patientMedication.EnterpriseId, patientMedication.PracticeId, this.Session.UserId.ToString());

                SureScriptsSettings settings;
                // SureScripts settings are read on every send; nothing here caches them.
                using (ISureScriptsSettingsDataAccess dataAccess1 = CreateService<ISureScriptsSettingsDataAccess>())
                {
                    settings = dataAccess1.GetSettings();
                }
                // The writer is built for the request's EnrollmentType and is given the settings
                // before WriteXML runs.
                SureScripts._4_20.NewRxRequestWriter writer = new SureScripts._4_20.NewRxRequestWriter(rxRequest.EnrollmentType) { Settings = settings };
                // When WriteXML returns false, nothing is recorded and the validation result is
                // returned unchanged, with Succeeded still true.
                if (writer.WriteXML(rxRequest))
                {

                    string type = rxRequest.EnrollmentType.ToString();
                    // The stored message type is read back from the written XML by
                    // MessageIdentifier; it is not a fixed string.
                    string messageType = new SureScripts._4_20.MessageIdentifier(writer.Xml).GetMessageType().ToString();

                    // Three records are written in order: history, then the message export, then
                    // the audit of the sent medication. All use the same message id, and they are
                    // separate data-access calls with no transaction opened by this method.
                    dataAccess.AddToErxHistory(type, messageType, writer.Xml, rxRequest.Header.MessageId, rxRequest.PharmacyId, rxRequest.ProviderId, rxRequest.PersonId, rxRequest.OrderId);
                    // The export row stores the same XML and message type as the history row, with
                    // status "P".
                    dataAccess.AddToSureScriptsMsgExport(writer.Xml, messageType, rxRequest.Header.MessageId, "P");
                    dataAccess.AuditSentMedication(patientMedication, destination.PharmacyId, destination.Name, rxRequest.Header.MessageId);
                }
            }
            // On success this is the result from validation: Succeeded true and an empty Errors
            // list.
            return result;
        }

        /// <summary>
        /// Sender for the 8.1E format, building the request in the same order as the 4.2 sender but
        /// with SureScripts._8_1E types. The difference is the message id: this method creates it
        /// itself and uses that one Guid for the transaction data, history, export and audit.
        /// </summary>
        private GalraNo.Contract.Erx.Result SendToPharmacyPerSureScriptsVersion81EFormat(PatientMedication patientMedication, Pharmacy destination, Guid providerId)
        {
            // Runs the 8.1E rules again; any message returns before a request is built.
            GalraNo.Contract.Erx.Result result = new GalraNo.Contract.Erx.Result { Errors = this.ValidatePerSureScriptsVersion81EFormat(patientMedication, destination, providerId) };
            result.Succeeded = !result.Errors.Any();
            if (!result.Succeeded)
            {
                return result;
            }

            // This list is only used when the supervisor test below fails.
            List<string> validationErrors = new List<string>();

            SureScripts._8_1E.NewRxRequest rxRequest = new SureScripts._8_1E.NewRxRequest();
            // SubstituteGenericForBrand means Substitution Allowed per the RxNorm spec.  
            // It's confusing but the caller does not desire substitution, therefore if we specify SubstituteGenericForBrand we will get a list of choices to substitute back
            var prefGeneric = PreferenceCache.Groups.Practice.Where(p => p.PracticeId == this.Session.PracticeId).FirstOrDefault();

            // The same substitution rule as the 4.2 sender, keyed by the session's practice.
            if (prefGeneric != null && prefGeneric.Preference<bool>(PracticePreferenceKey.ErxGenericMaps) && !patientMedication.IsGenericSelected && !patientMedication.DispenseAsWritten)
            {
                rxRequest.SubstituteGenericForBrand = true;
            }

            // The warehouse preference is copied onto the 8.1E request as InternalPharmacy.
            rxRequest.InternalPharmacy = PreferenceHelper.GetUniversalPreference<bool>(false, UniversalPreferenceKey.IsWareHousePharmacy);

            rxRequest.Stat = false;

            Person person = null;
            using (IPersonDataAccess personDataAccess = CreateService<IPersonDataAccess>())
            {
                // The person is read again; if the record cannot be found, this throws with the
                // medication, pharmacy and person ids.
                person = personDataAccess.Get(patientMedication.PersonId, Guid.Empty);
                if (person == null)
                {
                    throw new Exception($"unable to send medication ({patientMedication.UniqueId}) to pharmacy ({destination.PharmacyId}), person ({patientMedication.PersonId}) not found");
                }
                else
                {
                    rxRequest.SetPatient(person);
                }
            }
            ErxProvider erxProvider = ListCache.Lists.ErxProviders.Where(p => p.ProviderId == providerId && p.PracticeId == patientMedication.PracticeId).FirstOrDefault();
            if (erxProvider == null)
            {
                throw new Exception($"unable to send medication ({patientMedication.UniqueId}) to pharmacy ({destination.PharmacyId}), erx provider ({providerId}) not found");
            }

            // The prescriber's practice row must exist in the eRx row's practice; otherwise this
            // throws.
            ProviderPractice practiceProvider = ListCache.Lists.ProviderPractices.Where(p => p.ProviderId == erxProvider.ProviderId && p.PracticeId == erxProvider.PracticeId).FirstOrDefault();
            if (practiceProvider == null)
            {
                throw new Exception($"unable to send medication ({patientMedication.UniqueId}) to pharmacy ({destination.PharmacyId}), practice provider ({providerId}) not found");
            }

            Provider provider = ListCache.Lists.Providers.Where(p => p.ProviderId == erxProvider.ProviderId).FirstOrDefault();
            if (provider == null)
            {
                throw new Exception($"unable to send medication ({patientMedication.UniqueId}) to pharmacy ({destination.PharmacyId}), provider ({providerId}) not found");
            }
            // Prescriber data goes in before the agent and supervisor, as in the 4.2 sender.
            rxRequest.SetPrescriber(erxProvider, practiceProvider, provider);

            // Agent - If the user is authorized for the practice, encounter & time of service
            // and the user is not the provider specified on the prescription, 
            // the user should be sent as a vehicle to Surescripts 
            // for transmission of the prescription
            using (IErxDataAccess dataAccess = CreateService<IErxDataAccess>())
            {
                // The agent rule: any relationship other than "SELF" adds the session user through
                // SetPrescriberAgent.
                if (!dataAccess.GetUserProviderRelationship(patientMedication.ProviderId).ToUpper().Equals("SELF"))
                {
                    User user = ListCache.Lists.Users.Where(p => p.UserId == this.Session.UserId).First();
                    rxRequest.SetPrescriberAgent(user);
                }

                if (erxProvider.RequireSupervisorInd)
                {
                    // The same stricter supervisor query as the 4.2 sender: same practice, not
                    // deleted, not itself supervised, and at least one identifier.
                    var practiceProviders =
                        from pp in ListCache.Lists.ProviderPractices
                        where pp.ProviderId == erxProvider.SupervisingProviderId
                              && pp.PracticeId == erxProvider.PracticeId
                        join pm in ListCache.Lists.Providers on pp.ProviderId equals pm.ProviderId
                        join pe in ListCache.Lists.ErxProviders on pp.ProviderId equals pe.ProviderId
                        where (!string.IsNullOrEmpty(pp.DeaNumber) || !string.IsNullOrEmpty(pm.NationalProviderId) || !string.IsNullOrEmpty(pe.SpiNbr))
                            && !pe.RequireSupervisorInd
                            && !pm.DeleteInd
                        select new { pp };

                    // No qualifying supervisor gives null, which is handled next.
                    var supervisor = practiceProviders.Select(e => e.pp).DefaultIfEmpty(null).First();
                    if (supervisor == null)
                    {
                        // Returns a failed result with only SUPERVISOR_NOT_VALID; nothing has been
                        // written yet.
                        validationErrors.Add(Resources.SUPERVISOR_NOT_VALID);
                        result.Errors = validationErrors;
                        result.Succeeded = false;
                        return result;
                    }

                    // erxSupervisor can be null when the supervisor's qualifying eRx row is in
                    // another practice. It is passed on unchanged.
                    var erxSupervisor = ListCache.Lists.ErxProviders.Where(p => p.ProviderId == supervisor.ProviderId && p.PracticeId == supervisor.PracticeId).FirstOrDefault();
                    var practiceSupervisor = ListCache.Lists.ProviderPractices.Where(p => p.ProviderId == supervisor.ProviderId && p.PracticeId == supervisor.PracticeId).FirstOrDefault();
                    var supervisorProvider = ListCache.Lists.Providers.Where(p => p.ProviderId == supervisor.ProviderId).FirstOrDefault();
                    rxRequest.SetSupervisor(erxSupervisor, practiceSupervisor, supervisorProvider);
                }

                rxRequest.SetPharmacy(destination);

                MedicationMaster mediaction = null;
                using (IMedicationMasterDataAccess dataAccess1 = CreateService<IMedicationMasterDataAccess>())
                {
                    mediaction = dataAccess1.GetMedicationByNdcId(patientMedication.NDC_ID);
                }
                if (mediaction == null)
                {
                    throw new Exception($"unable to send medication ({patientMedication.UniqueId}) to pharmacy ({destination.PharmacyId}), medication ndc ({patientMedication.NDC_ID}) not found");
                }
                // The medication block is filled only after the master row lookup has succeeded.
                rxRequest.SetMedication(patientMedication, mediaction);

                rxRequest.ProviderId = providerId;
                rxRequest.PersonId = patientMedication.PersonId;
                rxRequest.PharmacyId = destination.PharmacyId;
                
                // Creating the id here ties every record to one known value. SetTransactionData
                // receives it as text, and the Guid itself is reused below.
                Guid sendMessageId = Guid.NewGuid();

                // The recipient is the pharmacy's NCPDP id and the sender is the eRx row's SPI
                // number, both already required by validation.
                rxRequest.SetTransactionData(destination.NcpdpId, erxProvider.SpiNbr, sendMessageId.ToString(), string.Empty);
                rxRequest.SetIds(patientMedication.EnterpriseId, patientMedication.PracticeId, this.Session.UserId.ToString());

              
                
				// Settings start as null and are read from the settings service just below.
				SureScriptsSettings settings = null;

				using (ISureScriptsSettingsDataAccess dataAccess1 = CreateService<ISureScriptsSettingsDataAccess>())
                {
                    settings = dataAccess1.GetSettings();
                }
				
                SureScripts._8_1E.NewRxRequestWriter writer = new SureScripts._8_1E.NewRxRequestWriter(rxRequest.EnrollmentType) { Settings = settings };
                // When WriteXML returns false, nothing is recorded and the method still returns
                // the successful validation result.
                if (writer.WriteXML(rxRequest))
                {

                    string type = rxRequest.EnrollmentType.ToString();
                    string messageType = new SureScripts._8_1E.MessageIdentifier(writer.Xml).GetMessageType().ToString();

                    // History, export and audit all use sendMessageId, not a value read back from
                    // the request header.
                    dataAccess.AddToErxHistory(type, messageType, writer.Xml, sendMessageId, rxRequest.PharmacyId, rxRequest.ProviderId, rxRequest.PersonId, rxRequest.OrderId);
                    dataAccess.AddToSureScriptsMsgExport(writer.Xml, messageType, sendMessageId, "P");
                    dataAccess.AuditSentMedication(patientMedication, destination.PharmacyId, destination.Name, sendMessageId);
                }
            }
            // On success, Errors is the empty validation list.
            return result;
        }
       
        /// <summary>
        /// Sender for the format reached by the final else branch. It fills a GalraNo.Erx
        /// NewRxRequest field by field: patient with phones and ids, prescriber, optional agent and
        /// supervisor, pharmacy, medication through SetMedication, then the header. It writes the
        /// XML with the topaz schema and records it. This writer returns the XML string instead of
        /// a flag, so the records are always written. Failed lookups throw, and an unusable
        /// supervisor returns a failed result.
        /// </summary>
        private GalraNo.Contract.Erx.Result SendToPharmacyPerSureScriptsVersion106Format(PatientMedication patientMedication, Pharmacy destination, Guid providerId)
        {
            // Uses the rules with the zero-quantity and null-address additions. Any message
            // returns before the request is built.
            GalraNo.Contract.Erx.Result result = new GalraNo.Contract.Erx.Result { Errors = this.ValidatePerSureScriptsVersion106Format(patientMedication, destination, providerId) };
            result.Succeeded = !result.Errors.Any();
            if (!result.Succeeded)
            {
                return result;
            }

            List<string> validationErrors = new List<string>();

            // Patient, Prescriber, Supervisor, Pharmacy, MedicationPrescribed and Header are
            // assigned into directly, so they must exist once the request is constructed.
            SureScriptsNewRxLibrary.NewRxRequest rxRequest = new SureScriptsNewRxLibrary.NewRxRequest();
			// SubstituteGenericForBrand means Substitution Allowed per the RxNorm spec.  
			// It's confusing but the caller does not desire substitution, therefore if we specify SubstituteGenericForBrand we will get a list of choices to substitute back
            var prefGeneric = PreferenceCache.Groups.Practice.Where(p => p.PracticeId == this.Session.PracticeId).FirstOrDefault();
            
            // Here the preference sets MedicationPrescribed.SubstitutionAllowed. SetMedication
            // reads this flag to choose the generic name and then overwrites it, so this
            // assignment has to come before SetMedication.
            if (prefGeneric != null && prefGeneric.Preference<bool>(PracticePreferenceKey.ErxGenericMaps) && !patientMedication.IsGenericSelected && !patientMedication.DispenseAsWritten)
            {
                rxRequest.MedicationPrescribed.SubstitutionAllowed = true;
            }
            // Read once here to decide whether the SSN is added. SetMedication reads the same
            // preference again to choose the sig text.
            var isWareHousePharmacy = PreferenceHelper.GetUniversalPreference<bool>(false, UniversalPreferenceKey.IsWareHousePharmacy);
            Person person = null;
            using (IPersonDataAccess personDataAccess = CreateService<IPersonDataAccess>())
            {
                person = personDataAccess.Get(patientMedication.PersonId, Guid.Empty);
                if (person == null)
                {
                    throw new Exception($"unable to send medication ({patientMedication.UniqueId}) to pharmacy ({destination.PharmacyId}), person ({patientMedication.PersonId}) not found");
                }
                else
                {
                    rxRequest.Patient.Address.AddressLine1 = person.AddressLine1;
                    rxRequest.Patient.Address.AddressLine2 = person.AddressLine2;
                    rxRequest.Patient.Address.City = person.City;
                    rxRequest.Patient.Address.State = person.State;
                    rxRequest.Patient.Address.Zip = person.Zip;
                    // contactNumberAdded marks whether the first phone slot has been used; the
                    // loop below uses it to type that first number differently.
                    bool contactNumberAdded = false;
					string patPhone = string.Empty;
					string contactNumberExt = string.Empty;
                    // Default order in which the patient's phone fields are tried. Each letter is
                    // handled by the switch below, and any letter the switch does not list falls
                    // to the default case and is skipped.
                    string prefer = "HDASEC";
                    char[] preferArr = prefer.ToArray();
                    SureScriptsNewRxLibrary.Data.enumSureScriptsCNType contactNumberType = SureScriptsNewRxLibrary.Data.enumSureScriptsCNType.Unassigned;

                    // A non-blank ContactSeq is placed first, and its letters are removed from the
                    // default order. ContactSeq "CA" splits "HDASEC" at C and A into "HD", "SE"
                    // and "", giving "CAHDSE". Letters are matched as given, so lowercase ones
                    // reach the default case.
                    if (!string.IsNullOrWhiteSpace(person.ContactSeq))
                    {
						preferArr = $"{person.ContactSeq}{string.Join(string.Empty, prefer.Split(person.ContactSeq.ToArray()))}".ToArray();
                    }

                    // Every letter is visited. The loop does not stop at the first phone; it can
                    // add one number per letter that has a number.
                    for (var index = 0; index != preferArr.Length; index++)
                    {
						var phoneCode = preferArr[index];

                        // H and S both map to Home, D to Work with DayPhoneExt, A to Office with
                        // AltPhoneExt, and C to Cell.
                        switch (phoneCode)
                        {
                            case 'H':
                                contactNumberType = SureScriptsNewRxLibrary.Data.enumSureScriptsCNType.Home;
                                patPhone = person.HomePhone;
                                break;
                            case 'D':
                                contactNumberType = SureScriptsNewRxLibrary.Data.enumSureScriptsCNType.Work;
                                patPhone = person.DayPhone;
								contactNumberExt = person.DayPhoneExt;
                                break;
                            case 'A':
                                contactNumberType = SureScriptsNewRxLibrary.Data.enumSureScriptsCNType.Office;
								patPhone = person.AltPhone;
								contactNumberExt = person.AltPhoneExt;
                                break;
                            case 'S':
                                contactNumberType = SureScriptsNewRxLibrary.Data.enumSureScriptsCNType.Home;
                                patPhone = person.SecondaryHomePhone;
                                break;
                            case 'C':
								contactNumberType = SureScriptsNewRxLibrary.Data.enumSureScriptsCNType.Cell;
                                patPhone = person.CellPhone;
                                break;
                            default:
                                contactNumberType = SureScriptsNewRxLibrary.Data.enumSureScriptsCNType.Unassigned;
								patPhone = string.Empty;
                                break;
                        }

                        // Letters that reach the default case are skipped here, and blank phones
                        // are skipped in both branches below. The first letter with a real number
                        // takes the first slot.
                        if (contactNumberType != SureScriptsNewRxLibrary.Data.enumSureScriptsCNType.Unassigned)
                        {
                            // The first number added is always typed Office, whichever field it
                            // came from; later numbers keep their type from the switch. With order
                            // "CAHDSE" and a cell number present, the cell number is sent as
                            // Office.
                            if (!contactNumberAdded && !string.IsNullOrWhiteSpace(patPhone))
                            {
								rxRequest.Patient.ContactNumbers.Add(new SureScriptsNewRxLibrary.Data.ContactNumber(patPhone, SureScriptsNewRxLibrary.Data.enumSureScriptsCNType.Office, contactNumberExt));
                                contactNumberAdded = true;
                            }
                            else if (!string.IsNullOrWhiteSpace(patPhone))
                            {
								// Numbers after the first keep their own type and extension.
								rxRequest.Patient.ContactNumbers.Add(new SureScriptsNewRxLibrary.Data.ContactNumber(patPhone, contactNumberType, contactNumberExt));
                            }
                        }
                    }

                    // PersonId, as text, is sent as the medical record number.
                    rxRequest.Patient.PatientIds.Add(new SureScriptsNewRxLibrary.Data.Identification(person.PersonId.ToString(), SureScriptsNewRxLibrary.Data.enumSureScriptsIDType.MedicalRecordNumber));
                    if (isWareHousePharmacy)
                    {
                        // The SSN is sent only when the warehouse preference is on.
                        rxRequest.Patient.PatientIds.Add(new SureScriptsNewRxLibrary.Data.Identification(person.Ssn, SureScriptsNewRxLibrary.Data.enumSureScriptsIDType.SSN));
                    }
                    rxRequest.Patient.Name.FirstName = person.FirstName;
                    rxRequest.Patient.Name.LastName = person.LastName;
                    rxRequest.Patient.Name.MiddleName = person.MiddleName;
                    rxRequest.Patient.Name.SuffixName = person.Suffix;
                    rxRequest.Patient.Name.PrefixName = person.Prefix;
                    rxRequest.Patient.DateOfBirth = person.DateOfBirth;
                    // "m" or "M" maps to Male and "f" or "F" to Female. Any other non-empty value
                    // leaves Gender at the request's default. Validation made sure the value is
                    // not empty.
                    if (person.Sex.ToUpper().Equals("M"))
                    {
                        rxRequest.Patient.Gender = SureScriptsNewRxLibrary.Data.enumSureScriptsGender.Male;
                    }
                    else if (person.Sex.ToUpper().Equals("F"))
                    {
                        rxRequest.Patient.Gender = SureScriptsNewRxLibrary.Data.enumSureScriptsGender.Female;
                    }
                }
            }
            // Here `prescriber` is the eRx row and supplies address, phone, fax and SPI.
            // `provider` supplies names, email and NPI, and `practiceProvider` supplies the DEA
            // number.
            ErxProvider prescriber = ListCache.Lists.ErxProviders.Where(p => p.ProviderId == providerId && p.PracticeId == patientMedication.PracticeId).FirstOrDefault();
            if (prescriber == null)
            {
                throw new Exception($"unable to send medication ({patientMedication.UniqueId}) to pharmacy ({destination.PharmacyId}), erx provider ({providerId}) not found");
            }

            ProviderPractice practiceProvider = ListCache.Lists.ProviderPractices.Where(p => p.ProviderId == prescriber.ProviderId && p.PracticeId == prescriber.PracticeId).FirstOrDefault();
            if (practiceProvider == null)
            {
                throw new Exception($"unable to send medication ({patientMedication.UniqueId}) to pharmacy ({destination.PharmacyId}), practice provider ({providerId}) not found");
            }

            Provider provider = ListCache.Lists.Providers.Where(p => p.ProviderId == prescriber.ProviderId).FirstOrDefault();
            if (provider == null)
            {
                throw new Exception($"unable to send medication ({patientMedication.UniqueId}) to pharmacy ({destination.PharmacyId}), provider ({providerId}) not found");
            }

            // The prescriber address comes from the eRx row, not from the general provider record
            // whose address validation checked.
            rxRequest.Prescriber.Address.AddressLine1 = prescriber.AddressLine1;
            rxRequest.Prescriber.Address.AddressLine2 = prescriber.AddressLine2;
            rxRequest.Prescriber.Address.City = prescriber.City;
            rxRequest.Prescriber.Address.State = prescriber.State;
            rxRequest.Prescriber.Address.Zip = prescriber.Zip;
            // Phone is sent as Business and fax as Fax, each only when not blank. Validation
            // required at least one of them.
            if (!string.IsNullOrWhiteSpace(prescriber.Phone))
            {
                rxRequest.Prescriber.ContactNumbers.Add(new SureScriptsNewRxLibrary.Data.ContactNumber(prescriber.Phone, SureScriptsNewRxLibrary.Data.enumSureScriptsCNType.Business));
            }
            if (!string.IsNullOrWhiteSpace(prescriber.Fax))
            {
                rxRequest.Prescriber.ContactNumbers.Add(new SureScriptsNewRxLibrary.Data.ContactNumber(prescriber.Fax, SureScriptsNewRxLibrary.Data.enumSureScriptsCNType.Fax));
            }
            // Email comes from the general provider record, not the eRx row.
            rxRequest.Prescriber.EmailAddress = provider.Email;
            // DEA and NPI identifiers are always added, even when the stored values are empty,
            // because neither is a prescriber rule in validation.
            rxRequest.Prescriber.PrescriberIDs.Add(new SureScriptsNewRxLibrary.Data.Identification(practiceProvider.DeaNumber, SureScriptsNewRxLibrary.Data.enumSureScriptsIDType.DEA));
            rxRequest.Prescriber.PrescriberIDs.Add(new SureScriptsNewRxLibrary.Data.Identification(provider.NationalProviderId, SureScriptsNewRxLibrary.Data.enumSureScriptsIDType.NPI));
            rxRequest.Prescriber.Name.FirstName = provider.FirstName;
            rxRequest.Prescriber.Name.LastName = provider.LastName;
            rxRequest.Prescriber.Name.MiddleName = provider.MiddleName;
            // The universal CTPLicenseAsLicenseNumber preference (default false) turns on
            // degree-as-suffix and the CTP license identifier below.
            var isCtpLic = PreferenceHelper.GetUniversalPreference<bool>(false, UniversalPreferenceKey.CTPLicenseAsLicenseNumber);
            // DegreeAsSuffix
            if (isCtpLic)
            {
                // With the preference on, the provider's Degree becomes the name suffix.
                rxRequest.Prescriber.Name.SuffixName = provider.Degree;
                // A license description of "CTP", in any letter case, adds OtherLicId as a state
                // license identifier.
                if (provider.OtherLicDescription.ToUpper().Equals("CTP"))
                {
                    rxRequest.Prescriber.PrescriberIDs.Add(new SureScriptsNewRxLibrary.Data.Identification(provider.OtherLicId, SureScriptsNewRxLibrary.Data.enumSureScriptsIDType.StateLicense));
                }
            }
            // Agent - If the user is authorized for the practice, encounter & time of service
            // and the user is not the provider specified on the prescription, 
            // the user should be sent as a vehicle to Surescripts 
            // for transmission of the prescription
            using (IErxDataAccess dataAccess = CreateService<IErxDataAccess>())
            {
                // The same agent rule as the other senders, checked against
                // patientMedication.ProviderId.
                if (!dataAccess.GetUserProviderRelationship(patientMedication.ProviderId).ToUpper().Equals("SELF"))
                {
                    // First throws when the session user is not in the user cache. Only the user's
                    // names are sent, with MiddleInitial as the middle name.
                    GalraNo.iFX.Cache.User user = GalraNo.iFX.Cache.ListCache.Lists.Users.Where(p => p.UserId == this.Session.UserId).First();

					rxRequest.Prescriber.AgentName.FirstName = user.FirstName;
					rxRequest.Prescriber.AgentName.LastName = user.LastName;
					rxRequest.Prescriber.AgentName.MiddleName = user.MiddleInitial;
                }

                // Supervisor data is added only for prescribers flagged as needing supervision.
                if (prescriber.RequireSupervisorInd)
                {
                    // The same stricter supervisor query as the other senders. Its joins guarantee
                    // that a Providers row exists for any match.
                    var practiceProviders =
                        from pp in ListCache.Lists.ProviderPractices
                        where pp.ProviderId == prescriber.SupervisingProviderId
                              && pp.PracticeId == prescriber.PracticeId
                        join pm in ListCache.Lists.Providers on pp.ProviderId equals pm.ProviderId
                        join pe in ListCache.Lists.ErxProviders on pp.ProviderId equals pe.ProviderId
                        where (!string.IsNullOrEmpty(pp.DeaNumber) || !string.IsNullOrEmpty(pm.NationalProviderId) || !string.IsNullOrEmpty(pe.SpiNbr))
                            && !pe.RequireSupervisorInd
                            && !pm.DeleteInd
                        select new { pp };

                    // The first qualifying practice row, or null when none qualifies.
                    var supervisor = practiceProviders.Select(e => e.pp).DefaultIfEmpty(null).First();
                    if (supervisor == null)
                    {
                        validationErrors.Add(Resources.SUPERVISOR_NOT_VALID);
                        result.Errors = validationErrors;
                        result.Succeeded = false;
                        return result;
                    }

                    var erxSupervisor = ListCache.Lists.ErxProviders.Where(p => p.ProviderId == supervisor.ProviderId && p.PracticeId == supervisor.PracticeId).FirstOrDefault();
                    var practiceSupervisor = ListCache.Lists.ProviderPractices.Where(p => p.ProviderId == supervisor.ProviderId && p.PracticeId == supervisor.PracticeId).FirstOrDefault();
                    // The join above already matched a Providers row for this id, so iProvider is
                    // found. erxSupervisor can still be null when the qualifying eRx row is in
                    // another practice.
                    var iProvider = ListCache.Lists.Providers.Where(p => p.ProviderId == supervisor.ProviderId).FirstOrDefault();

                    rxRequest.Supervisor.Address.AddressLine1 = iProvider.AddressLine1;
                    rxRequest.Supervisor.Address.AddressLine2 = iProvider.AddressLine2;
                    rxRequest.Supervisor.Address.City = iProvider.City;
                    rxRequest.Supervisor.Address.State = iProvider.State;
                    // Zip comes from the provider's ZipCode field. The phone below is sent as
                    // Office.
                    rxRequest.Supervisor.Address.Zip = iProvider.ZipCode;
                    if (!string.IsNullOrWhiteSpace(iProvider.PhoneNumber))
                    {
                        rxRequest.Supervisor.ContactNumbers.Add(new SureScriptsNewRxLibrary.Data.ContactNumber(iProvider.PhoneNumber, SureScriptsNewRxLibrary.Data.enumSureScriptsCNType.Office));
                    }
                    rxRequest.Supervisor.EmailAddress = iProvider.Email;
                    rxRequest.Supervisor.PrescriberIDs.Add(new SureScriptsNewRxLibrary.Data.Identification(iProvider.NationalProviderId, SureScriptsNewRxLibrary.Data.enumSureScriptsIDType.NPI));
                    rxRequest.Supervisor.Name.FirstName = iProvider.FirstName;
                    rxRequest.Supervisor.Name.MiddleName = iProvider.MiddleName;
                    rxRequest.Supervisor.Name.LastName = iProvider.LastName;
                    // The SPI and DEA identifiers are added only when the matching rows exist. The
                    // NPI is always added.
                    if (erxSupervisor != null)
                    {
                        rxRequest.Supervisor.PrescriberIDs.Add(new SureScriptsNewRxLibrary.Data.Identification(erxSupervisor.SpiNbr, SureScriptsNewRxLibrary.Data.enumSureScriptsIDType.SPI));
                    }
                    if (practiceSupervisor != null)
                    {
                        rxRequest.Supervisor.PrescriberIDs.Add(new SureScriptsNewRxLibrary.Data.Identification(practiceSupervisor.DeaNumber, SureScriptsNewRxLibrary.Data.enumSureScriptsIDType.DEA));
                    }
                }

                // The pharmacist's first, middle, prefix and suffix names are blanked, and the
                // whole ChiefPharmName goes into the last name.
                rxRequest.Pharmacy.Pharmacist.FirstName = string.Empty;
                rxRequest.Pharmacy.Pharmacist.LastName = destination.ChiefPharmName;
                rxRequest.Pharmacy.Pharmacist.MiddleName = string.Empty;
                rxRequest.Pharmacy.Pharmacist.SuffixName = string.Empty;
                rxRequest.Pharmacy.Pharmacist.PrefixName = string.Empty;
                rxRequest.Pharmacy.Address.AddressLine1 = destination.AddressLine1;
                rxRequest.Pharmacy.Address.AddressLine2 = destination.AddressLine2;
                rxRequest.Pharmacy.Address.City = destination.City;
                rxRequest.Pharmacy.Address.State = destination.State;
                rxRequest.Pharmacy.Address.Zip = destination.Zip;
                if (!string.IsNullOrWhiteSpace(destination.PhoneNumber))
                {
                    rxRequest.Pharmacy.ContactNumbers.Add(new SureScriptsNewRxLibrary.Data.ContactNumber(destination.PhoneNumber, SureScriptsNewRxLibrary.Data.enumSureScriptsCNType.Office));
                }
                if (!string.IsNullOrWhiteSpace(destination.Fax))
                {
                    rxRequest.Pharmacy.ContactNumbers.Add(new SureScriptsNewRxLibrary.Data.ContactNumber(destination.Fax, SureScriptsNewRxLibrary.Data.enumSureScriptsCNType.Fax));
                }
                rxRequest.Pharmacy.StoreName = destination.Name;
                // The pharmacy is identified by its NCPDP id and by the internal PharmacyId, which
                // is sent with the MedicalRecordNumber type.
                rxRequest.Pharmacy.PharmacyIDs.Add(new SureScriptsNewRxLibrary.Data.Identification(destination.NcpdpId, SureScriptsNewRxLibrary.Data.enumSureScriptsIDType.NCPDPID));
                rxRequest.Pharmacy.PharmacyIDs.Add(new SureScriptsNewRxLibrary.Data.Identification(destination.PharmacyId.ToString(), SureScriptsNewRxLibrary.Data.enumSureScriptsIDType.MedicalRecordNumber));

                // The medication master row must exist by NDC; otherwise the code below throws.
                MedicationMaster medication = null;
                using (IMedicationMasterDataAccess dataAccess1 = CreateService<IMedicationMasterDataAccess>())
                {
                    medication = dataAccess1.GetMedicationByNdcId(patientMedication.NDC_ID);
                }
                if (medication == null)
                {
                    throw new Exception($"unable to send medication ({patientMedication.UniqueId}) to pharmacy ({destination.PharmacyId}), medication ndc ({patientMedication.NDC_ID}) not found");
                }
                // SetMedication also sets Header.PrescriberOrderNumber, which the history write
                // below parses as a Guid, so it must run before that write.
                this.SetMedication(patientMedication, medication, rxRequest);

                // One Guid serves as MessageID. It is stored as text and parsed back for each
                // record below.
                Guid sendMessageId = Guid.NewGuid();

				// This message starts a new exchange, so the reference number and related message
				// id are empty.
				rxRequest.Header.RxReferenceNumber = string.Empty;
                // Routing: To is the pharmacy's NCPDP id with the retail pharmacy mail type, and
                // From is the prescriber's SPI with the practitioner mail type.
                rxRequest.Header.To = destination.NcpdpId;
                rxRequest.Header.ToMailType = SureScriptsNewRxLibrary.enumERxMailType.RetailPharmacy;
                rxRequest.Header.From = prescriber.SpiNbr;
                rxRequest.Header.FromMailType = SureScriptsNewRxLibrary.enumERxMailType.Practitioner;
                rxRequest.Header.MessageID = sendMessageId.ToString();
                rxRequest.Header.RelatesToMessageID = string.Empty;
                // Both header flags are always false on this path.
                rxRequest.Header.TestMessageInd = false;
                rxRequest.Header.AuthenticateInd = false;
                
                // The topaz schema writer returns the XML text directly. No success flag is
                // checked, so recording always follows.
                SureScriptsNewRxLibrary.NewRxRequestWriter writer = new SureScriptsNewRxLibrary.NewRxRequestWriter(SureScriptsNewRxLibrary.enumMessageSchema.topaz);
                string xml = writer.WriteXML(rxRequest);
                // The type and message type are fixed strings here. The other senders derive them
                // from the request and the XML.
                string type = "SURESCRIPTS";
                string messageType = "NewRx";

                // Guid.Parse of PrescriberOrderNumber succeeds because SetMedication set it from
                // UniqueId.ToString(). The pharmacy, provider and person ids come from the
                // arguments, not from the request.
                dataAccess.AddToErxHistory(type, messageType, xml, Guid.Parse(rxRequest.Header.MessageID), destination.PharmacyId, providerId, patientMedication.PersonId, Guid.Parse(rxRequest.Header.PrescriberOrderNumber));
                dataAccess.AddToSureScriptsMsgExport(xml, messageType, Guid.Parse(rxRequest.Header.MessageID), "P");
                dataAccess.AuditSentMedication(patientMedication, destination.PharmacyId, destination.Name, Guid.Parse(rxRequest.Header.MessageID));
            }
            // On success, this is the validation result with an empty Errors list.
            return result;
        }

        /// <summary>
        /// Maps the database version text to a SureScripts format through VersionHelper. It is read
        /// fresh on every call, and the data service is disposed right away.
        /// </summary>
        private SureScripts.Version GetSureScriptsFormatVersion()
        {
            SureScripts.Version sureScriptsFormatVersion;
            using (IApplicationInfoDataAccess dataAccess = this.CreateService<IApplicationInfoDataAccess>())
            {
                // Both public operations depend on this call, so each call to them makes at least
                // one database-version read.
                string dbVersion = dataAccess.GetDbVersion();
                sureScriptsFormatVersion = VersionHelper.ConvertToVersion(dbVersion);
            }
            return sureScriptsFormatVersion;
        }

        /// <summary>
        /// Fills MedicationPrescribed and the order number for the sender reached by the final else
        /// branch, using the patient's medication and its master row. It changes the caller's
        /// PatientMedication when refills are empty. It must run after the sender has set
        /// SubstitutionAllowed and before the header's order number is parsed.
        /// </summary>
        private void SetMedication(PatientMedication patientMedication, MedicationMaster medicationMaster, SureScriptsNewRxLibrary.NewRxRequest rxRequest)
        {
            // An empty refill count is written back as "0" on the caller's object, so the change
            // remains after return.
            if (string.IsNullOrEmpty(patientMedication.RXRefills))
            {
                patientMedication.RXRefills = "0";
            }

            string medName = patientMedication.MedicationName;
            bool productCodeSpecified = false;

            // SubstitutionAllowed here is the flag the sender set from the practice preference.
            // Together with the same two medication flags, it switches to the generic name, the
            // form text and the long description.
            if (rxRequest.MedicationPrescribed.SubstitutionAllowed && !patientMedication.IsGenericSelected && !patientMedication.DispenseAsWritten)
            {
                medName = patientMedication.GenericName;
                productCodeSpecified = true;
            }

            // FormText carries the master row's Form only when the generic name is used; otherwise
            // it is empty.
            string productCode = string.Empty;
            if (productCodeSpecified)
            {
                productCode = medicationMaster.Form;
            }

            string drugDescription = medName;
            if (productCodeSpecified)
            {
                // The description joins name, dose and form with spaces. For example, GenericName
                // "amoxicillin", Dose "500 mg" and Form "capsule" give "amoxicillin 500 mg
                // capsule". Without the switch, the plain medication name is used.
                drugDescription = string.Format("{0} {1} {2}", medName, medicationMaster.Dose, medicationMaster.Form);
            }

            // The NDC is always sent with qualifier "ND", even when the name is switched to the
            // generic.
            rxRequest.MedicationPrescribed.DrugCoded.ProductCode = patientMedication.NDC_ID;
            rxRequest.MedicationPrescribed.DrugCoded.ProductCodeQualifier = "ND";
            rxRequest.MedicationPrescribed.MedName = medName;
            rxRequest.MedicationPrescribed.FormText = productCode;
            rxRequest.MedicationPrescribed.Quantity.Value = patientMedication.RXQuantity;
            // RxUnitCode serves as both the quantity qualifier and the potency unit code.
            rxRequest.MedicationPrescribed.Quantity.Qualifier = patientMedication.RxUnitCode;

            rxRequest.MedicationPrescribed.DrugDescription = drugDescription;

            rxRequest.MedicationPrescribed.Quantity.PotencyUnitCode = patientMedication.RxUnitCode;
            
            string signature = string.Empty;

            // With the warehouse preference on, SigCodes is preferred and SigDescription is the
            // fallback. Otherwise SigDescription is preferred and SigCodes is the fallback.
            bool internalPharmacy = PreferenceHelper.GetUniversalPreference<bool>(false, UniversalPreferenceKey.IsWareHousePharmacy);
            if (internalPharmacy)
            {
                 if (!string.IsNullOrEmpty(patientMedication.SigCodes))
                {
                    signature = patientMedication.SigCodes;
                }
                else
                {
                    signature = patientMedication.SigDescription;
                }
            }
            else
            {
                if (!string.IsNullOrEmpty(patientMedication.SigDescription))
                {
                    signature = patientMedication.SigDescription;
                }
                else
                {
                    signature = patientMedication.SigCodes;
                }
            }
            // Days supplied uses the same inclusive count as the validators: 1 to 30 March gives
            // 30. It is 0 when either date is unset.
            int durationOnTherapy = 0;

            if ((patientMedication.StopDate != DateTime.MinValue) && (patientMedication.StartDate != DateTime.MinValue))
            {
                DateTime stopDate = new DateTime(patientMedication.StopDate.Year, patientMedication.StopDate.Month, patientMedication.StopDate.Day);
                DateTime startDate = new DateTime(patientMedication.StartDate.Year, patientMedication.StartDate.Month, patientMedication.StartDate.Day);
                durationOnTherapy = (stopDate - startDate).Days + 1;
            }

            string note = patientMedication.RxSpecialInstruction;

            rxRequest.MedicationPrescribed.Directions = signature;
            // This overwrites the flag the sender set: the final value is just !DispenseAsWritten,
            // whatever the practice preference. So with the preference off and dispense-as-written
            // false, the message still allows substitution.
            rxRequest.MedicationPrescribed.SubstitutionAllowed = !patientMedication.DispenseAsWritten;
            // The written date is the creation date with its time removed.
            rxRequest.MedicationPrescribed.WrittenDate = new DateTime(patientMedication.CreatedWhen.Year, patientMedication.CreatedWhen.Month, patientMedication.CreatedWhen.Day);
            // The time is removed from LastFilledDate too. An unset value, DateTime.MinValue, is
            // sent as 1 January 0001.
            rxRequest.MedicationPrescribed.LastFillDate = new DateTime(patientMedication.LastFilledDate.Year, patientMedication.LastFilledDate.Month, patientMedication.LastFilledDate.Day);

            // The count goes out as text, for example "30", or "0" when either date is unset.
            rxRequest.MedicationPrescribed.DaysSupplied = durationOnTherapy.ToString();
            rxRequest.MedicationPrescribed.Note = note;
            rxRequest.MedicationPrescribed.Refills.Quantity = patientMedication.RXRefills;
            // The refill type and medication type are fixed to None and OutPatient for every
            // message.
            rxRequest.MedicationPrescribed.Refills.RefillType = SureScriptsNewRxLibrary.Data.enumSureScriptRefillType.None;
            rxRequest.MedicationPrescribed.MedType = SureScriptsNewRxLibrary.Data.enumSureScriptsMedType.OutPatient;
            // The order number and UniqID both come from UniqueId. The sender later parses the
            // order number back into a Guid.
            rxRequest.Header.PrescriberOrderNumber = patientMedication.UniqueId.ToString();
            rxRequest.MedicationPrescribed.UniqID = patientMedication.UniqueId.ToString();
        }
    }
}
