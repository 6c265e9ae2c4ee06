/*
 * Serves pharmacy refill requests that are stored as e-prescribing messages. It can turn a stored
 * request into a flat DetailedRefillRequest for display, find the patient medication a request
 * would renew, and approve or deny a request by building, writing and recording a reply message.
 * Each public entry point reads the database version through GetSureScriptsFormatVersion and
 * routes to a private method for the 4.20, 8.1E or 10.6 message format; any other version goes to
 * 10.6. Approve and deny share one sequence: load the refill details and the original message,
 * build the reply, record it in history and the export queue, close the workflow task, write a
 * patient email file and its record, then store the request status with the email id. Each
 * data-access service is created for one step and disposed right after it, and provider, user and
 * preference lookups come from in-memory caches.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Text;
using System.IO;

using GalraNo.Core.Logging;
using GalraNo.DataAccess.Erx;
using GalraNo.DataAccess.ApplicationInfo;
using GalraNo.DataAccess.ClinicalChart;
using GalraNo.DataAccess.MedicationMaster;
using GalraNo.DataAccess.Persons;
using GalraNo.Erx;
using GalraNo.Engine.Erx.SureScripts;
using Version = GalraNo.Engine.Erx.SureScripts.Version;

using GalraNo.iFX.Cache;
using GalraNo.iFX.Server.Core;

using GalraNo.Contract.Erx;
using GalraNo.Contract.ErxRefills;
using GalraNo.Contract.ClinicalChart;
using GalraNo.Contract.Persons;
using GalraNo.iFX.Contract;

namespace GalraNo.Engine.Api.Erx
{
    /// <summary>
    /// The refill engine is used to provide utility methods when processing refill requests.
    /// </summary>
    [InProcServiceBehavior]
    public class RefillEngine : InProcServiceBase, IRefillEngine
    {
        /// <summary>
        /// Gets a detailed refill request.
        /// </summary>
        /// <param name="requestId">The request id.</param>
        /// <returns>A detailed refill request.</returns>
        [System.ServiceModel.OperationBehavior( TransactionScopeRequired = false )]
        public GalraNo.Contract.ErxRefills.DetailedRefillRequest GetDetailedRefillRequest( Guid requestId )
        {
            // Routes on the format version, which is read from the database on every call. All
            // three private readers fill the same DetailedRefillRequest shape, but only the 10.6
            // reader sets DateofBirth, so callers on 4.20 or 8.1E get whatever default that
            // property has.
            DetailedRefillRequest detailedRefillRequest = null;
            Version sureScriptsVersion = this.GetSureScriptsFormatVersion();
            if ( sureScriptsVersion == Version._4_20 )
            {
                detailedRefillRequest = this.GetDetailedRefillRequestPerSureScriptsVersion420Format( requestId );
            }
            else if ( sureScriptsVersion == Version._8_1E )
            {
                detailedRefillRequest = this.GetDetailedRefillRequestPerSureScriptsVersion81EFormat( requestId );
            }
            else // Default to 10.6, the way we have been
            {
                // Every version value other than the two checked above ends up here, so a database
                // version that maps to neither 4.20 nor 8.1E is read with the 10.6 reader.
                detailedRefillRequest = this.GetDetailedRefillRequestPerSureScriptsVersion106Format( requestId );
            }

            return detailedRefillRequest;
        }

        /// <summary>
        /// Reads a stored request with the 10.6 reader whatever version the database reports, so it
        /// skips the dispatch that GetDetailedRefillRequest uses. Apart from the DateofBirth rule
        /// it fills the result field for field like
        /// GetDetailedRefillRequestPerSureScriptsVersion106Format. It throws when no message is
        /// stored for the id or when the reader yields no request.
        /// </summary>
        [System.ServiceModel.OperationBehavior(TransactionScopeRequired = false)]
        public GalraNo.Contract.ErxRefills.DetailedRefillRequest GetDetailedUnRefillRequest(Guid requestId)
        {
            DetailedRefillRequest detailedRefillRequest = null;

                RequestMessage _requestMessage = null;
                // Casting with 'as' lets the using block take a service that may not implement
                // IDisposable. In that case the expression is null and the using block disposes
                // nothing. The same pattern wraps every service this class creates.
                IErxDataAccess erxDataAccess = CreateService<IErxDataAccess>();
                using (erxDataAccess as IDisposable)
                {
                    _requestMessage = erxDataAccess.GetRequestMessage(requestId);
                }

                // A null message is turned into an exception, so callers never receive an empty
                // DetailedRefillRequest for an unknown id.
                if (_requestMessage == null)
                {
                    throw new Exception(String.Format("unable to load erx request message for id ({0})", requestId));
                }

                // The reader is bound to the 10.6 schema and parses the raw message text held on
                // the stored row. A null parse result is reported as an exception below instead of
                // being mapped.
                GalraNo.Erx.RxRefillRequestReader reader = new GalraNo.Erx.RxRefillRequestReader(GalraNo.Erx.enumMessageSchema.SS10_6);
                GalraNo.Erx.RxRefillRequest _rxRefillRequest = reader.GetRxRefillRequestReader(_requestMessage.Message);

                if (_rxRefillRequest == null)
                {
                    throw new Exception(String.Format("unable to load rx refill request for id ({0})", requestId));
                }

            detailedRefillRequest = new GalraNo.Contract.ErxRefills.DetailedRefillRequest();
            Guid guid_out = Guid.Empty;
            // The order number is parsed leniently. Text that is not a Guid, such as 'ABC123',
            // leaves OrderId at Guid.Empty instead of throwing, so an empty OrderId can mean
            // either 'no order' or 'not a Guid'.
            Guid.TryParse(_rxRefillRequest.Header.PrescriberOrderNumber, out guid_out);
            detailedRefillRequest.OrderId = guid_out;
            detailedRefillRequest.RxReferenceNumber = _rxRefillRequest.Header.RxReferenceNumber;
            // The message id is parsed strictly with Guid.Parse. A header MessageID that is not a
            // Guid throws FormatException, and no result is returned at all.
            detailedRefillRequest.MessageId = Guid.Parse(_rxRefillRequest.Header.MessageID);
            detailedRefillRequest.PatientName = _rxRefillRequest.Patient.Name.ToString();
            detailedRefillRequest.ProviderName = _rxRefillRequest.Prescriber.Name.ToString();

            string phoneNumber = String.Empty;
            // Only the first prescriber contact number is shown. An empty list gives an empty
            // string instead of an index error; later numbers are ignored.
            if (_rxRefillRequest.Prescriber.ContactNumbers.Count > 0)
            {
                phoneNumber = _rxRefillRequest.Prescriber.ContactNumbers[0].Number;
            }
            detailedRefillRequest.ProviderContactNumber = phoneNumber;

            detailedRefillRequest.ProviderClinicName = _rxRefillRequest.Prescriber.ClinicName;
            detailedRefillRequest.ProviderSpecialty = _rxRefillRequest.Prescriber.SpecialtyCode;
            // Agent and supervisor names go through ToString on the parsed name objects, so those
            // objects must be present on the parsed prescriber and supervisor even when the
            // message carries no agent or supervisor.
            detailedRefillRequest.PrescriberAgentName = _rxRefillRequest.Prescriber.AgentName.ToString();
            detailedRefillRequest.SupervisorName = _rxRefillRequest.Supervisor.Name.ToString();

            phoneNumber = String.Empty;
            // The same first-number-or-empty rule as for the prescriber applies to the supervisor
            // and, below, to the pharmacy.
            if (_rxRefillRequest.Supervisor.ContactNumbers.Count > 0)
            {
                phoneNumber = _rxRefillRequest.Supervisor.ContactNumbers[0].Number;
            }
            detailedRefillRequest.SupervisorContactNumber = phoneNumber;

            detailedRefillRequest.SupervisorClinicName = _rxRefillRequest.Supervisor.ClinicName;
            detailedRefillRequest.SupervisorSpecialty = _rxRefillRequest.Supervisor.SpecialtyCode;
            detailedRefillRequest.PharmacyName = _rxRefillRequest.Pharmacy.StoreName;
            detailedRefillRequest.PharmacyAddress = _rxRefillRequest.Pharmacy.Address.ToString();

            phoneNumber = string.Empty;
            if (_rxRefillRequest.Pharmacy.ContactNumbers.Count > 0)
            {
                phoneNumber = _rxRefillRequest.Pharmacy.ContactNumbers[0].Number;
            }
            detailedRefillRequest.PharmacyContactNumber = phoneNumber;

            detailedRefillRequest.MedicationName = _rxRefillRequest.MedicationPrescribed.DrugDescription;
            // Days supply and the fields below come from the prescribed medication section. The
            // dispensed section of the message is not read by this method.
            detailedRefillRequest.DaysSupply = (_rxRefillRequest.MedicationPrescribed.DaysSupplied);
            // IMPORTANT: check for a default date (connotes unknown) and provide the 'minimum'
            detailedRefillRequest.LastFillDate = _rxRefillRequest.MedicationPrescribed.LastFillDate == GalraNo.Engine.Erx.SureScripts._10_6.Utility.DefaultDate() ? DateTime.MinValue : _rxRefillRequest.MedicationPrescribed.LastFillDate;
            // The written date follows the same rule as the last fill date above: a value equal to
            // the 10.6 utility's DefaultDate() becomes DateTime.MinValue, so consumers test for
            // MinValue and not for the parser's placeholder date.
            detailedRefillRequest.WrittenDate = _rxRefillRequest.MedicationPrescribed.WrittenDate == GalraNo.Engine.Erx.SureScripts._10_6.Utility.DefaultDate() ? DateTime.MinValue : _rxRefillRequest.MedicationPrescribed.WrittenDate;
            detailedRefillRequest.Substitution = _rxRefillRequest.MedicationPrescribed.SubstitutionAllowed;
            detailedRefillRequest.Sig = _rxRefillRequest.MedicationPrescribed.Directions;
            detailedRefillRequest.Note = _rxRefillRequest.MedicationPrescribed.Note;
            detailedRefillRequest.Strength = _rxRefillRequest.MedicationPrescribed.DrugCoded.Strength;
            // Dose form and strength unit codes are turned into readable descriptions through the
            // 10.6 utility lookups. The NDC product code just below is copied as raw text.
            detailedRefillRequest.DosageForm = GalraNo.Engine.Erx.SureScripts._10_6.Utility.GetDoseFormDescription(_rxRefillRequest.MedicationPrescribed.DrugCoded.DosageForm);
            detailedRefillRequest.Units = GalraNo.Engine.Erx.SureScripts._10_6.Utility.GetUnitDescription(_rxRefillRequest.MedicationPrescribed.DrugCoded.StrengthUnits);
            detailedRefillRequest.NdcId = _rxRefillRequest.MedicationPrescribed.DrugCoded.ProductCode;
            detailedRefillRequest.Refills = _rxRefillRequest.MedicationPrescribed.Refills.Quantity;
            // No MinValue test is made here, so a birth date equal to DateTime.MinValue is still
            // formatted as a date. The 10.6 helper blanks it instead.
            detailedRefillRequest.DateofBirth = string.Format("{0:MM/dd/yyyy}",_rxRefillRequest.Patient.DateOfBirth);
            string quantity = _rxRefillRequest.MedicationPrescribed.Quantity.Value;
            // A qualifier of PRN in any letter case and with outer spaces, for example ' prn ',
            // replaces the numeric quantity with the text PRN. The qualifier must not be null,
            // because ToUpper is called on it.
            if (string.Equals("PRN", _rxRefillRequest.MedicationPrescribed.Quantity.Qualifier.ToUpper().Trim()))
            {
                quantity = "PRN";
            }
            detailedRefillRequest.Quantity = quantity;


            return detailedRefillRequest;
           
        }

        /// <summary>
        /// Gets a patient medication to renew from a refill request message id.
        /// </summary>
        /// <param name="messageId">The message id.</param>
        /// <returns>A patient medication.</returns>
        [System.ServiceModel.OperationBehavior( TransactionScopeRequired = false )]
        public PatientMedication GetPatientMedicationToRenewFromRefillRequestMessageId( Guid messageId )
        {
            // Resolves the medication in two steps. GetErxRefillDetails gives the person, NDC and
            // practice for the message id; GetRefillMedicationUniqueId maps those three to a
            // patient medication id, which GetByUniqueId then loads. Missing details or an empty
            // id throw, but a null from the final load is returned to the caller as is.
            PatientMedication patientMedicationToRenew = null;

            ErxRefillDetails erxRefillDetails = null;
            IErxDataAccess erxDataAccess = this.CreateService<IErxDataAccess>();
            using ( erxDataAccess as IDisposable )
            {
                erxRefillDetails = erxDataAccess.GetErxRefillDetails( messageId );
            }

            if ( erxRefillDetails == null )
            {
                throw new Exception( String.Format( "unable to load erx refill details for id ({0})", messageId ) );
            }

            Guid refillPatientMedicationUniqueId = Guid.Empty;
            // A new service instance is created because the earlier one was disposed when its
            // using block ended. Reusing the old reference would call into a disposed service.
            erxDataAccess = this.CreateService<IErxDataAccess>();
            using ( erxDataAccess as IDisposable )
            {
                refillPatientMedicationUniqueId = erxDataAccess.GetRefillMedicationUniqueId( erxRefillDetails.PersonId, erxRefillDetails.NdcId, erxRefillDetails.PracticeId );
            }

            // Guid.Empty is read as 'no matching medication'. The exception names the person and
            // NDC so the failed pairing can be traced; the practice is used in the lookup but left
            // out of the message.
            if ( refillPatientMedicationUniqueId.Equals( Guid.Empty ) )
            {
                throw new Exception( String.Format( "unable to load refill medication for person ({0}) and ndc ({1})", erxRefillDetails.PersonId, erxRefillDetails.NdcId ) );
            }

            IPatientMedicationDataAccess patientMedicationDataAccess = CreateService<IPatientMedicationDataAccess>();
            using ( patientMedicationDataAccess as IDisposable )
            {
                // The second argument is Guid.Empty here and at every other GetByUniqueId call in
                // this class.
                patientMedicationToRenew = patientMedicationDataAccess.GetByUniqueId( refillPatientMedicationUniqueId, Guid.Empty );
            }

            return patientMedicationToRenew;
        }

        /// <summary>
        /// Approves a refill request.
        /// </summary>
        /// <param name="approvedRefillRequest">The approved refill request.</param>
        /// <param name="encounterId">The encounter id.</param>
        /// <returns>A refill result.</returns>
        [System.ServiceModel.OperationBehavior( TransactionScopeRequired = false )]
        public RefillResult Approve( ApprovedRefillRequest approvedRefillRequest, Guid encounterId )
        {
            // Uses the same version routing as GetDetailedRefillRequest. Each branch returns a
            // RefillResult in which rule failures set Succeeded to false and add one message to
            // Errors, while missing data surfaces as a thrown exception instead of a result.
            RefillResult refillResult = null;

            Version sureScriptsVersion = this.GetSureScriptsFormatVersion();
            if ( sureScriptsVersion == Version._4_20 )
            {
                refillResult = this.ApprovePerSureScriptsVersion420Format( approvedRefillRequest, encounterId );
            }
            else if ( sureScriptsVersion == Version._8_1E )
            {
                refillResult = this.ApprovePerSureScriptsVersion81EFormat( approvedRefillRequest, encounterId );
            }
            else // Default to 10.6, the way we have been
            {
                // The 10.6 approval does not look up a provider or supervisor and does not load
                // the medication before renewing it, so the supervisor rules only apply on the two
                // other formats.
                refillResult = this.ApprovePerSureScriptsVersion106Format( approvedRefillRequest, encounterId );
            }

            return refillResult;
        }

        /// <summary>
        /// Denies a refill request.
        /// </summary>
        /// <param name="deniedRefillRequest">The denied refill request.</param>
        /// <param name="encounterId">The encounter id.</param>
        /// <returns>A refill result.</returns>
        [System.ServiceModel.OperationBehavior( TransactionScopeRequired = false )]
        public RefillResult Deny( DeniedRefillRequest deniedRefillRequest, Guid encounterId )
        {
            // Uses the same version routing as Approve. The deny helpers make no refill-count or
            // DEA check. Only the 4.20 and 8.1E helpers can return a failed result, and only when
            // a required supervisor cannot be resolved.
            RefillResult refillResult = null;

            Version sureScriptsVersion = this.GetSureScriptsFormatVersion();
            if ( sureScriptsVersion == Version._4_20 )
            {
                refillResult = this.DenyPerSureScriptsVersion420Format( deniedRefillRequest, encounterId );
            }
            else if ( sureScriptsVersion == Version._8_1E )
            {
                refillResult = this.DenyPerSureScriptsVersion81EFormat( deniedRefillRequest, encounterId );
            }
            else // Default to 10.6, the way we have been
            {
                refillResult = this.DenyPerSureScriptsVersion106Format( deniedRefillRequest, encounterId );
            }

            return refillResult;
        }

        /// <summary>
        /// Gets a detailed refill request per the 4_20 SureScripts format.
        /// </summary>
        /// <param name="requestId">The request id.</param>
        /// <returns>A detailed refill request.</returns>
        private DetailedRefillRequest GetDetailedRefillRequestPerSureScriptsVersion420Format( Guid requestId )
        {
            // Parses with the 4.20 reader, which is built from the stored message's Type, and maps
            // the result into the shared shape. OrderId and MessageId are taken from the parsed
            // request with no string parsing, and DateofBirth is not set.
            DetailedRefillRequest detailedRefillRequest = null;

            RequestMessage requestMessage = null;
            IErxDataAccess erxDataAccess = this.CreateService<IErxDataAccess>();
            using ( erxDataAccess as IDisposable )
            {
                // A null message for the id becomes an exception below, the same rule as on the
                // 10.6 path.
                requestMessage = erxDataAccess.GetRequestMessage( requestId );
            }

            if ( requestMessage == null )
            {
                throw new Exception( String.Format( "unable to load erx request message for id ({0})", requestId ) );
            }

            // The 4.20 reader takes the stored message type instead of a fixed schema, so the Type
            // column decides how the message text is read.
            GalraNo.Engine.Erx.SureScripts._4_20.RefillRequestReader reader = new GalraNo.Engine.Erx.SureScripts._4_20.RefillRequestReader( requestMessage.Type );
            GalraNo.Engine.Erx.SureScripts._4_20.RefillRequest sureScriptsRefillRequest = reader.GetRxRefillRequest( requestMessage.Message );

            if ( sureScriptsRefillRequest == null )
            {
                throw new Exception( String.Format( "unable to load rx refill request for id ({0})", requestId ) );
            }

            detailedRefillRequest = new DetailedRefillRequest();
            detailedRefillRequest.OrderId = sureScriptsRefillRequest.OrderId;
            detailedRefillRequest.RxReferenceNumber = sureScriptsRefillRequest.RxReferenceNumber;
            // MessageId comes from the parsed header. The 8.1E helper uses the requestId argument
            // instead, so the two formats can report different ids for the same stored row.
            detailedRefillRequest.MessageId = sureScriptsRefillRequest.Header.MessageId;
            detailedRefillRequest.PatientName = sureScriptsRefillRequest.Patient.Name.ToString();
            detailedRefillRequest.ProviderName = sureScriptsRefillRequest.Prescriber.Name.ToString();

            string phoneNumber = string.Empty;
            // Only the first contact number is used, and an empty list gives an empty string, as
            // in the other readers.
            if ( sureScriptsRefillRequest.Prescriber.ContactNumbers.Count > 0 )
            {
                phoneNumber = sureScriptsRefillRequest.Prescriber.ContactNumbers[0].Number;
            }
            detailedRefillRequest.ProviderContactNumber = phoneNumber;

            detailedRefillRequest.ProviderClinicName = sureScriptsRefillRequest.Prescriber.ClinicName;
            detailedRefillRequest.ProviderSpecialty = sureScriptsRefillRequest.Prescriber.SpecialtyCode;
            detailedRefillRequest.PrescriberAgentName = sureScriptsRefillRequest.Prescriber.AgentName.ToString();
            detailedRefillRequest.SupervisorName = sureScriptsRefillRequest.Supervisor.Name.ToString();

            phoneNumber = string.Empty;
            if ( sureScriptsRefillRequest.Supervisor.ContactNumbers.Count > 0 )
            {
                phoneNumber = sureScriptsRefillRequest.Supervisor.ContactNumbers[0].Number;
            }
            detailedRefillRequest.SupervisorContactNumber = phoneNumber;

            detailedRefillRequest.SupervisorClinicName = sureScriptsRefillRequest.Supervisor.ClinicName;
            detailedRefillRequest.SupervisorSpecialty = sureScriptsRefillRequest.Supervisor.SpecialtyCode;
            detailedRefillRequest.PharmacyName = sureScriptsRefillRequest.Pharmacy.StoreName;
            detailedRefillRequest.PharmacyAddress = sureScriptsRefillRequest.Pharmacy.Address.ToString();

            phoneNumber = string.Empty;
            if ( sureScriptsRefillRequest.Pharmacy.ContactNumbers.Count > 0 )
            {
                phoneNumber = sureScriptsRefillRequest.Pharmacy.ContactNumbers[0].Number;
            }
            detailedRefillRequest.PharmacyContactNumber = phoneNumber;

            detailedRefillRequest.MedicationName = sureScriptsRefillRequest.Medication.DrugDescription;
            // The 4.20 medication section is named Medication and holds a single drug. The 8.1E
            // and 10.6 readers read a MedicationPrescribed section instead.
            detailedRefillRequest.DaysSupply = sureScriptsRefillRequest.Medication.DaysSupplied;
            // IMPORTANT: check for a default date (connotes unknown) and provide the 'minimum'
            detailedRefillRequest.LastFillDate = sureScriptsRefillRequest.Medication.LastFillDate == GalraNo.Engine.Erx.SureScripts._4_20.Utility.DefaultDate() ? DateTime.MinValue : sureScriptsRefillRequest.Medication.LastFillDate;
            // Both dates are compared with the 4.20 utility's own DefaultDate(). A value equal to
            // it becomes DateTime.MinValue; every other date passes through unchanged.
            detailedRefillRequest.WrittenDate = sureScriptsRefillRequest.Medication.WrittenDate == GalraNo.Engine.Erx.SureScripts._4_20.Utility.DefaultDate() ? DateTime.MinValue : sureScriptsRefillRequest.Medication.WrittenDate;
            detailedRefillRequest.Substitution = sureScriptsRefillRequest.Medication.SubstitutionAllowed;
            detailedRefillRequest.Sig = sureScriptsRefillRequest.Medication.Directions;
            detailedRefillRequest.Note = sureScriptsRefillRequest.Medication.Note;
            detailedRefillRequest.Strength = sureScriptsRefillRequest.Medication.DrugCoded.Strength;
            // The descriptions come from the 4.20 utility tables, which are separate from the 8.1E
            // and 10.6 lookups used on the other paths.
            detailedRefillRequest.DosageForm = GalraNo.Engine.Erx.SureScripts._4_20.Utility.GetDoseFormDescription( sureScriptsRefillRequest.Medication.DrugCoded.DosageForm );
            detailedRefillRequest.Units = GalraNo.Engine.Erx.SureScripts._4_20.Utility.GetUnitDescription( sureScriptsRefillRequest.Medication.DrugCoded.StrengthUnits );
            detailedRefillRequest.NdcId = sureScriptsRefillRequest.Medication.DrugCoded.ProductCode;
            detailedRefillRequest.Refills = sureScriptsRefillRequest.Medication.Refills.Quantity;
            // On 4.20 the quantity and its qualifier are flat strings on the medication, not the
            // Value and Qualifier pair used in 10.6. The PRN override works the same way, and a
            // null qualifier would fail at ToUpper.
            string quantity = sureScriptsRefillRequest.Medication.Quantity;
            if ( string.Equals( "PRN", sureScriptsRefillRequest.Medication.QuantityQualifier.ToUpper().Trim() ) )
            {
                quantity = "PRN";
            }
            detailedRefillRequest.Quantity = quantity;

            return detailedRefillRequest;
        }

        /// <summary>
        /// Gets a detailed refill request per the 8.1E SureScripts format.
        /// </summary>
        /// <param name="requestId">The request id.</param>
        /// <returns>A detailed refill request.</returns>
        private DetailedRefillRequest GetDetailedRefillRequestPerSureScriptsVersion81EFormat( Guid requestId )
        {
            // Follows the 4.20 reader path but reads the MedicationPrescribed section, uses the
            // 8.1E utility for the default date, dose form and units, and reports the caller's
            // requestId as MessageId. DateofBirth is not set.
            DetailedRefillRequest detailedRefillRequest = null;

            RequestMessage requestMessage = null;
            IErxDataAccess erxDataAccess = this.CreateService<IErxDataAccess>();
            using ( erxDataAccess as IDisposable )
            {
                requestMessage = erxDataAccess.GetRequestMessage( requestId );
            }

            if ( requestMessage == null )
            {
                throw new Exception( String.Format( "unable to load erx request message for id ({0})", requestId ) );
            }

            // As on 4.20, the reader is chosen by the stored message Type, and a null parse result
            // throws below instead of returning an empty result.
            GalraNo.Engine.Erx.SureScripts._8_1E.RefillRequestReader reader = new GalraNo.Engine.Erx.SureScripts._8_1E.RefillRequestReader( requestMessage.Type );
            GalraNo.Engine.Erx.SureScripts._8_1E.RefillRequest sureScriptsRefillRequest = reader.GetRxRefillRequest( requestMessage.Message );

            if ( sureScriptsRefillRequest == null )
            {
                throw new Exception( String.Format( "unable to load rx refill request for id ({0})", requestId ) );
            }

            detailedRefillRequest = new DetailedRefillRequest();
            detailedRefillRequest.OrderId = sureScriptsRefillRequest.OrderId;
            detailedRefillRequest.RxReferenceNumber = sureScriptsRefillRequest.RxReferenceNumber;
            // The requestId argument is echoed back as MessageId, so the result carries the stored
            // row's id and not an id read from inside the message.
            detailedRefillRequest.MessageId = requestId;
            detailedRefillRequest.PatientName = sureScriptsRefillRequest.Patient.Name.ToString();
            detailedRefillRequest.ProviderName = sureScriptsRefillRequest.Prescriber.Name.ToString();

            string phoneNumber = string.Empty;
            // The prescriber, supervisor and pharmacy each show only their first contact number,
            // or an empty string when the list is empty.
            if ( sureScriptsRefillRequest.Prescriber.ContactNumbers.Count > 0 )
            {
                phoneNumber = sureScriptsRefillRequest.Prescriber.ContactNumbers[0].Number;
            }
            detailedRefillRequest.ProviderContactNumber = phoneNumber;

            detailedRefillRequest.ProviderClinicName = sureScriptsRefillRequest.Prescriber.ClinicName;
            detailedRefillRequest.ProviderSpecialty = sureScriptsRefillRequest.Prescriber.SpecialtyCode;
            detailedRefillRequest.PrescriberAgentName = sureScriptsRefillRequest.Prescriber.AgentName.ToString();
            detailedRefillRequest.SupervisorName = sureScriptsRefillRequest.Supervisor.Name.ToString();

            phoneNumber = string.Empty;
            if ( sureScriptsRefillRequest.Supervisor.ContactNumbers.Count > 0 )
            {
                phoneNumber = sureScriptsRefillRequest.Supervisor.ContactNumbers[0].Number;
            }
            detailedRefillRequest.SupervisorContactNumber = phoneNumber;

            detailedRefillRequest.SupervisorClinicName = sureScriptsRefillRequest.Supervisor.ClinicName;
            detailedRefillRequest.SupervisorSpecialty = sureScriptsRefillRequest.Supervisor.SpecialtyCode;
            detailedRefillRequest.PharmacyName = sureScriptsRefillRequest.Pharmacy.StoreName;
            detailedRefillRequest.PharmacyAddress = sureScriptsRefillRequest.Pharmacy.Address.ToString();

            phoneNumber = string.Empty;
            if ( sureScriptsRefillRequest.Pharmacy.ContactNumbers.Count > 0 )
            {
                phoneNumber = sureScriptsRefillRequest.Pharmacy.ContactNumbers[0].Number;
            }
            detailedRefillRequest.PharmacyContactNumber = phoneNumber;

            detailedRefillRequest.MedicationName = sureScriptsRefillRequest.MedicationPrescribed.DrugDescription;
            // Days supply and the other medication fields come from the prescribed section. The
            // dispensed section, which this format also carries, is not shown here.
            detailedRefillRequest.DaysSupply = sureScriptsRefillRequest.MedicationPrescribed.DaysSupplied;
            // IMPORTANT: check for a default date (connotes unknown) and provide the 'minimum'
            detailedRefillRequest.LastFillDate = sureScriptsRefillRequest.MedicationPrescribed.LastFillDate == GalraNo.Engine.Erx.SureScripts._8_1E.Utility.DefaultDate() ? DateTime.MinValue : sureScriptsRefillRequest.MedicationPrescribed.LastFillDate;
            // The written date is compared with the 8.1E DefaultDate() and becomes
            // DateTime.MinValue on a match, like the last fill date above.
            detailedRefillRequest.WrittenDate = sureScriptsRefillRequest.MedicationPrescribed.WrittenDate == GalraNo.Engine.Erx.SureScripts._8_1E.Utility.DefaultDate() ? DateTime.MinValue : sureScriptsRefillRequest.MedicationPrescribed.WrittenDate;
            detailedRefillRequest.Substitution = sureScriptsRefillRequest.MedicationPrescribed.SubstitutionAllowed;
            detailedRefillRequest.Sig = sureScriptsRefillRequest.MedicationPrescribed.Directions;
            detailedRefillRequest.Note = sureScriptsRefillRequest.MedicationPrescribed.Note;
            detailedRefillRequest.Strength = sureScriptsRefillRequest.MedicationPrescribed.DrugCoded.Strength;
            detailedRefillRequest.DosageForm = GalraNo.Engine.Erx.SureScripts._8_1E.Utility.GetDoseFormDescription( sureScriptsRefillRequest.MedicationPrescribed.DrugCoded.DosageForm );
            detailedRefillRequest.Units = GalraNo.Engine.Erx.SureScripts._8_1E.Utility.GetUnitDescription( sureScriptsRefillRequest.MedicationPrescribed.DrugCoded.StrengthUnits );
            detailedRefillRequest.NdcId = sureScriptsRefillRequest.MedicationPrescribed.DrugCoded.ProductCode;
            detailedRefillRequest.Refills = sureScriptsRefillRequest.MedicationPrescribed.Refills.Quantity;
            // Quantity is a flat string as on 4.20. A PRN qualifier in any case replaces it with
            // the text PRN.
            string quantity = sureScriptsRefillRequest.MedicationPrescribed.Quantity;
            if ( string.Equals( "PRN", sureScriptsRefillRequest.MedicationPrescribed.QuantityQualifier.ToUpper().Trim() ) )
            {
                quantity = "PRN";
            }
            detailedRefillRequest.Quantity = quantity;

            return detailedRefillRequest;
        }

        /// <summary>
        /// Gets a detailed refill request per the 10.6 SureScripts format.
        /// </summary>
        /// <param name="requestId">The request id.</param>
        /// <returns>A detailed refill request.</returns>
        private DetailedRefillRequest GetDetailedRefillRequestPerSureScriptsVersion106Format( Guid requestId )
        {
            // Produces the same mapping as GetDetailedUnRefillRequest but is reached through the
            // version dispatch. The only difference between the two is the DateofBirth rule below.
            DetailedRefillRequest detailedRefillRequest = null;

            RequestMessage requestMessage = null;
            IErxDataAccess erxDataAccess = this.CreateService<IErxDataAccess>();
            using ( erxDataAccess as IDisposable )
            {
                requestMessage = erxDataAccess.GetRequestMessage( requestId );
            }

            if ( requestMessage == null )
            {
                throw new Exception( String.Format( "unable to load erx request message for id ({0})", requestId ) );
            }

            // The reader is fixed to the 10.6 schema and ignores the stored message Type, unlike
            // the 4.20 and 8.1E readers.
            GalraNo.Erx.RxRefillRequestReader reader = new GalraNo.Erx.RxRefillRequestReader( GalraNo.Erx.enumMessageSchema.SS10_6 );
            GalraNo.Erx.RxRefillRequest _rxRefillRequest = reader.GetRxRefillRequestReader( requestMessage.Message );

            if ( _rxRefillRequest == null )
            {
                throw new Exception( String.Format( "unable to load rx refill request for id ({0})", requestId ) );
            }

            detailedRefillRequest = new DetailedRefillRequest();
            Guid guid_out = Guid.Empty;
            // TryParse leaves guid_out at Guid.Empty when the prescriber order number is not a
            // Guid, so OrderId is empty instead of throwing.
            Guid.TryParse( _rxRefillRequest.Header.PrescriberOrderNumber, out guid_out );
            detailedRefillRequest.OrderId = guid_out;
            detailedRefillRequest.RxReferenceNumber = _rxRefillRequest.Header.RxReferenceNumber;
            // Guid.Parse throws FormatException on a header MessageID that is not a Guid, which
            // ends the call with no result.
            detailedRefillRequest.MessageId = Guid.Parse( _rxRefillRequest.Header.MessageID );
            detailedRefillRequest.PatientName = _rxRefillRequest.Patient.Name.ToString();
            detailedRefillRequest.ProviderName = _rxRefillRequest.Prescriber.Name.ToString();

            string phoneNumber = string.Empty;
            if ( _rxRefillRequest.Prescriber.ContactNumbers.Count > 0 )
            {
                phoneNumber = _rxRefillRequest.Prescriber.ContactNumbers[0].Number;
            }
            detailedRefillRequest.ProviderContactNumber = phoneNumber;

            detailedRefillRequest.ProviderClinicName = _rxRefillRequest.Prescriber.ClinicName;
            detailedRefillRequest.ProviderSpecialty = _rxRefillRequest.Prescriber.SpecialtyCode;
            detailedRefillRequest.PrescriberAgentName = _rxRefillRequest.Prescriber.AgentName.ToString();
            detailedRefillRequest.SupervisorName = _rxRefillRequest.Supervisor.Name.ToString();

            phoneNumber = string.Empty;
            if ( _rxRefillRequest.Supervisor.ContactNumbers.Count > 0 )
            {
                phoneNumber = _rxRefillRequest.Supervisor.ContactNumbers[0].Number;
            }
            detailedRefillRequest.SupervisorContactNumber = phoneNumber;

            detailedRefillRequest.SupervisorClinicName = _rxRefillRequest.Supervisor.ClinicName;
            detailedRefillRequest.SupervisorSpecialty = _rxRefillRequest.Supervisor.SpecialtyCode;
            detailedRefillRequest.PharmacyName = _rxRefillRequest.Pharmacy.StoreName;
            detailedRefillRequest.PharmacyAddress = _rxRefillRequest.Pharmacy.Address.ToString();

            phoneNumber = string.Empty;
            if ( _rxRefillRequest.Pharmacy.ContactNumbers.Count > 0 )
            {
                phoneNumber = _rxRefillRequest.Pharmacy.ContactNumbers[0].Number;
            }
            detailedRefillRequest.PharmacyContactNumber = phoneNumber;

            detailedRefillRequest.MedicationName = _rxRefillRequest.MedicationPrescribed.DrugDescription;
            detailedRefillRequest.DaysSupply = _rxRefillRequest.MedicationPrescribed.DaysSupplied;
            // IMPORTANT: check for a default date (connotes unknown) and provide the 'minimum'
            detailedRefillRequest.LastFillDate = _rxRefillRequest.MedicationPrescribed.LastFillDate == GalraNo.Engine.Erx.SureScripts._10_6.Utility.DefaultDate() ? DateTime.MinValue : _rxRefillRequest.MedicationPrescribed.LastFillDate;
            detailedRefillRequest.WrittenDate = _rxRefillRequest.MedicationPrescribed.WrittenDate == GalraNo.Engine.Erx.SureScripts._10_6.Utility.DefaultDate() ? DateTime.MinValue : _rxRefillRequest.MedicationPrescribed.WrittenDate;
            detailedRefillRequest.Substitution = _rxRefillRequest.MedicationPrescribed.SubstitutionAllowed;
            detailedRefillRequest.Sig = _rxRefillRequest.MedicationPrescribed.Directions;
            detailedRefillRequest.Note = _rxRefillRequest.MedicationPrescribed.Note;
            detailedRefillRequest.Strength = _rxRefillRequest.MedicationPrescribed.DrugCoded.Strength;
            detailedRefillRequest.DosageForm = GalraNo.Engine.Erx.SureScripts._10_6.Utility.GetDoseFormDescription( _rxRefillRequest.MedicationPrescribed.DrugCoded.DosageForm );
            detailedRefillRequest.Units = GalraNo.Engine.Erx.SureScripts._10_6.Utility.GetUnitDescription( _rxRefillRequest.MedicationPrescribed.DrugCoded.StrengthUnits );
            detailedRefillRequest.NdcId = _rxRefillRequest.MedicationPrescribed.DrugCoded.ProductCode;
            detailedRefillRequest.Refills = _rxRefillRequest.MedicationPrescribed.Refills.Quantity;
            // A birth date equal to DateTime.MinValue becomes an empty string; any other date uses
            // the MM/dd/yyyy pattern. Only this reader blanks the unknown birth date.
            detailedRefillRequest.DateofBirth = _rxRefillRequest.Patient.DateOfBirth == DateTime.MinValue ? string.Empty : string.Format( "{0:MM/dd/yyyy}", _rxRefillRequest.Patient.DateOfBirth );
            string quantity = _rxRefillRequest.MedicationPrescribed.Quantity.Value;
            // The PRN check reads the qualifier of the 10.6 quantity object, so both Quantity and
            // its Qualifier must be non-null for this line to run.
            if ( string.Equals( "PRN", _rxRefillRequest.MedicationPrescribed.Quantity.Qualifier.ToUpper().Trim() ) )
            {
                quantity = "PRN";
            }
            detailedRefillRequest.Quantity = quantity;

            return detailedRefillRequest;
        }

        /// <summary>
        /// Approves a refill request per the 4_20 SureScripts format.
        /// </summary>
        /// <param name="approvedRefillRequest">The approved refill request.</param>
        /// <param name="encounterId">The encounter id.</param>
        /// <returns>A refill result.</returns>
        private RefillResult ApprovePerSureScriptsVersion420Format( ApprovedRefillRequest approvedRefillRequest, Guid encounterId )
        {
            // Approves in this order: check the refill count; load the refill details and the
            // medication to renew; resolve the provider and any supervisor; renew the medication;
            // then build, write and record a 4.20 reply before auditing, closing the workflow and
            // emailing. Rule failures return Succeeded false with one message, and missing data
            // throws. Anything that throws after RenewMedication does so with the renewal call
            // already made.
            RefillResult refillResult = new RefillResult();
            List<string> errors = new List<string>();
            // Succeeded starts true and is cleared only on the early-return branches. Errors holds
            // the same list instance as the local errors, so adding to errors later is visible on
            // the result.
            refillResult.Succeeded = true;
            refillResult.Errors = errors;

            #region Simple scenario checks.
            // Zero or negative refill counts are rejected before anything is loaded. The smallest
            // accepted value is 1, which the patient email words as one fill with no refills.
            if ( approvedRefillRequest.Refills < 1 )
            {
                StringBuilder sbError = new StringBuilder();
                sbError.AppendFormat( Resources.INVALID_REFILL_AMOUNT );
                errors.Add( sbError.ToString() );

                refillResult.Succeeded = false;
                return refillResult;
            }
            #endregion

            #region Load up the refill request context.
            ErxRefillDetails erxRefillDetails = null;
            IErxDataAccess erxDataAccess = this.CreateService<IErxDataAccess>();
            using ( erxDataAccess as IDisposable )
            {
                erxRefillDetails = erxDataAccess.GetErxRefillDetails( approvedRefillRequest.RequestId );
            }

            // Missing refill details throw instead of returning an error result, because nothing
            // below can run without the person, provider and pharmacy they carry.
            if ( erxRefillDetails == null )
            {
                throw new Exception( String.Format( "approve refill failed, unable to load erx refill details for ({0})", approvedRefillRequest.RequestId ) );
            }

            // Both the pharmacy name and the pharmacy id are required. The email and the
            // sent-medication audit use the name, while the reply and the history rows use the id.
            if ( string.IsNullOrEmpty( erxRefillDetails.PharmacyName ) || erxRefillDetails.PharmacyId == Guid.Empty )
            {
                throw new Exception( String.Format( "approve refill failed, unable to find requesting pharmacy for ({0})", approvedRefillRequest.RequestId ) );
            }

            // The DEA class is converted to int. A class of 2, for example, stops the approval
            // with REFILL_DEA_NOT_SUPPORTED formatted with 2, while 0 lets it continue.
            int deaClass = Convert.ToInt32( erxRefillDetails.DeaClass );
            if ( deaClass > 0 )
            {
                StringBuilder sbError = new StringBuilder();
                sbError.AppendFormat( Resources.REFILL_DEA_NOT_SUPPORTED, deaClass );
                errors.Add( sbError.ToString() );

                refillResult.Succeeded = false;
                return refillResult;
            }

            Guid refillPatientMedicationUniqueId = Guid.Empty;
            erxDataAccess = this.CreateService<IErxDataAccess>();
            using ( erxDataAccess as IDisposable )
            {
                // The id is not compared with Guid.Empty here, unlike in
                // GetPatientMedicationToRenewFromRefillRequestMessageId. The null check after the
                // medication load is the guard on this path.
                refillPatientMedicationUniqueId = erxDataAccess.GetRefillMedicationUniqueId( erxRefillDetails.PersonId, erxRefillDetails.NdcId, erxRefillDetails.PracticeId );
            }

            PatientMedication patientMedicationToRenew = null;
            IPatientMedicationDataAccess patientMedicationDataAccess = this.CreateService<IPatientMedicationDataAccess>();
            using ( patientMedicationDataAccess as IDisposable )
            {
                patientMedicationToRenew = patientMedicationDataAccess.GetByUniqueId( refillPatientMedicationUniqueId, Guid.Empty );
            }

            if ( patientMedicationToRenew == null )
            {
                throw new Exception( String.Format( "approve refill failed, unable to load medication id ({0})", refillPatientMedicationUniqueId ) );
            }
            #endregion

            #region Setup transaction ids.
            ErxProvider erxProvider = null;
            // The provider is matched by the refill's provider id within the medication's
            // practice, not the session practice. DefaultIfEmpty().First() gives null when nothing
            // matches and the first row when several do.
            erxProvider = ListCache.Lists.ErxProviders.Where( p => p.ProviderId == erxRefillDetails.ProviderId && p.PracticeId == patientMedicationToRenew.PracticeId ).DefaultIfEmpty().First();
            if ( erxProvider == null )
            {
                throw new Exception( String.Format( "approve refill failed, unable to load provider ({0})", erxRefillDetails.ProviderId ) );
            }

            Guid supervisingProviderId = Guid.Empty;
            // When the provider needs a supervisor, the candidate is the provider's
            // SupervisingProviderId in the same practice, joined to the provider and e-prescribing
            // records by provider id alone. It qualifies if it has at least one of a DEA number,
            // an NPI or an SPI, needs no supervisor itself and is not deleted. The first
            // qualifying row is taken.
            if ( erxProvider.RequireSupervisorInd )
            {
                ProviderPractice supervisor = null;
                supervisor = ( from pp in ListCache.Lists.ProviderPractices
                               where pp.ProviderId == erxProvider.SupervisingProviderId &&
                                     pp.PracticeId == erxProvider.PracticeId
                               join pm in ListCache.Lists.Providers on pp.ProviderId equals pm.ProviderId
                               join pe in ListCache.Lists.ErxProviders on pp.ProviderId equals pe.ProviderId
                               where ( string.IsNullOrEmpty( pp.DeaNumber ) == false
                                    || string.IsNullOrEmpty( pm.NationalProviderId ) == false
                                    || string.IsNullOrEmpty( pe.SpiNbr ) == false )
                                  && pe.RequireSupervisorInd == false
                                  && pm.DeleteInd == false
                               select pp ).DefaultIfEmpty().First();
                // No qualifying supervisor stops the approval with SUPERVISOR_REQUIRED before the
                // medication is renewed, so nothing has been written yet.
                if ( supervisor == null )
                {
                    errors.Add( Resources.SUPERVISOR_REQUIRED );
                    refillResult.Succeeded = false;
                    return refillResult;
                }

                // The supervisor must also have an e-prescribing record in its own practice.
                // supervisingProviderId stays Guid.Empty when no supervisor is required, and that
                // empty value later chooses to echo the request's supervisor.
                ErxProvider erxSupervisor = ListCache.Lists.ErxProviders.Where( p => p.ProviderId == supervisor.ProviderId &&
                                                                                     p.PracticeId == supervisor.PracticeId ).DefaultIfEmpty().First();
                if ( erxSupervisor == null )
                {
                    errors.Add( Resources.SUPERVISOR_REQUIRED );
                    refillResult.Succeeded = false;
                    return refillResult;
                }
                supervisingProviderId = erxSupervisor.ProviderId;
            }

            Guid renewedMedicationUniqueId = Guid.Empty;
            erxDataAccess = this.CreateService<IErxDataAccess>();
            using ( erxDataAccess as IDisposable )
            {
                // The value passed is one less than the approved count: 3 approved refills passes
                // 2. This matches the '1 fill with 2 refills' wording that the patient email uses
                // for the same count.
                int medicationDaysSupply = approvedRefillRequest.Refills - 1;
                renewedMedicationUniqueId = erxDataAccess.RenewMedication( refillPatientMedicationUniqueId, medicationDaysSupply, encounterId, approvedRefillRequest.MedicationDurAuditId, erxRefillDetails.RequestedAmount, erxRefillDetails.ProviderId );
            }

            // An empty id from RenewMedication is the renewal failure the code tests for. It is
            // reported as UNABLE_TO_RENEW_MEDICATION in the result instead of being thrown.
            if ( renewedMedicationUniqueId == Guid.Empty )
            {
                errors.Add( Resources.UNABLE_TO_RENEW_MEDICATION );
                refillResult.Succeeded = false;
                return refillResult;
            }

            // The original message is loaded again here because the reply is built by assigning
            // sections taken from the parsed request.
            RequestMessage requestMessage = null;
            erxDataAccess = this.CreateService<IErxDataAccess>();
            using ( erxDataAccess as IDisposable )
            {
                requestMessage = erxDataAccess.GetRequestMessage( approvedRefillRequest.RequestId );
            }

            if ( requestMessage == null )
            {
                throw new Exception( String.Format( "approve refill failed, unable to load erx request message for id ({0})", approvedRefillRequest.RequestId ) );
            }

            // The reader is again chosen by the stored message Type, so the reply is built from
            // the same parse used to show the request.
            GalraNo.Engine.Erx.SureScripts._4_20.RefillRequestReader refillRequestReader = new GalraNo.Engine.Erx.SureScripts._4_20.RefillRequestReader( requestMessage.Type );
            GalraNo.Engine.Erx.SureScripts._4_20.RefillRequest refillRequest = refillRequestReader.GetRxRefillRequest( requestMessage.Message );

            GalraNo.Engine.Erx.SureScripts._4_20.RefillResponse refillResponse = new GalraNo.Engine.Erx.SureScripts._4_20.RefillResponse();
            // The reply's ids come from the current session's enterprise, practice and user, not
            // from the refill details.
            refillResponse.SetIds( this.Session.EnterpriseId, this.Session.PracticeId, this.Session.UserId.ToString() );
            refillResponse.PersonId = erxRefillDetails.PersonId;
            refillResponse.ProviderId = erxRefillDetails.ProviderId;
            refillResponse.PharmacyId = erxRefillDetails.PharmacyId;

            // The From and To ids are taken from the request header addresses and passed in that
            // order. A new message id and the request's own id, converted by ToSSGuid, are passed
            // as the related id so the reply can be tied back to the request.
            string from = GalraNo.Engine.Erx.SureScripts._4_20.Utility.GetIDFromEMail( refillRequest.Header.From );
            string to = GalraNo.Engine.Erx.SureScripts._4_20.Utility.GetIDFromEMail( refillRequest.Header.To );
            Guid sentMessageId = Guid.NewGuid();
            string relatedMessageId = GalraNo.Engine.Erx.SureScripts._4_20.Utility.ToSSGuid( refillRequest.Header.MessageId );
            refillResponse.SetTransactionData( from, to, sentMessageId, relatedMessageId );

            // The test flag is copied from the request, so a test request gets a test reply. The
            // pharmacy, prescriber, patient and medication sections are taken from the parsed
            // request instead of being built again.
            refillResponse.Header.TestMessageInd = refillRequest.Header.TestMessageInd;
            refillResponse.Pharmacy = refillRequest.Pharmacy;
            refillResponse.Prescriber = refillRequest.Prescriber;
            refillResponse.Patient = refillRequest.Patient;
            refillResponse.Medication = refillRequest.Medication;

            // Guid.Empty can only reach this point when the provider needs no supervisor, because
            // the other cases returned earlier. The request's own supervisor section is then sent
            // back unchanged.
            if ( supervisingProviderId == Guid.Empty )
            {
                refillResponse.Supervisor = refillRequest.Supervisor;
            }
            else
            {
                // The supervising provider's records are looked up in the medication's practice.
                // Only the Provider record is required; the e-prescribing and practice records may
                // be null when they are passed to SetSupervisor.
                ErxProvider erxSupervisingProvider = ListCache.Lists.ErxProviders.Where( p => p.ProviderId == supervisingProviderId && p.PracticeId == patientMedicationToRenew.PracticeId ).DefaultIfEmpty().First();
                ProviderPractice providerSupervisingPractice = ListCache.Lists.ProviderPractices.Where( p => p.ProviderId == supervisingProviderId && p.PracticeId == patientMedicationToRenew.PracticeId ).DefaultIfEmpty().First();
                Provider providerSupervising = ListCache.Lists.Providers.Where( p => p.ProviderId == supervisingProviderId ).DefaultIfEmpty().First();

                if ( providerSupervising == null )
                {
                    throw new Exception( String.Format( "approve refill failed, unable to load supervising provider for id ({0})", supervisingProviderId ) );
                }

                refillResponse.SetSupervisor( erxSupervisingProvider, providerSupervisingPractice, providerSupervising );
            }

            // The reference number and order id are copied from the request so the reply answers
            // the same prescription.
            refillResponse.RxReferenceNumber = refillRequest.RxReferenceNumber;
            refillResponse.OrderId = refillRequest.OrderId;

            GalraNo.Engine.Erx.SureScripts._4_20.enumSureScriptsRefillStatus enumSureScriptsRefillStatus = GalraNo.Engine.Erx.SureScripts._4_20.enumSureScriptsRefillStatus.eAPPROVED;
            // The count the pharmacy asked for decides the status. If it requested 3 and 3 are
            // approved, the status stays APPROVED; if 2 are approved, it becomes
            // APPROVED_WITH_CHANGES. A value Convert.ToInt32 cannot read is logged with the
            // message id and rethrown as the inner exception.
            int refillQtyFromRequest = 0;
            try
            {
                refillQtyFromRequest = Convert.ToInt32( erxRefillDetails.RequestedRefillQuantity );
            }
            catch ( Exception ex )
            {
                Logger.Error( String.Format( "unable to convert requested refill quantity of '{0}' ToInt32 for message ({1})", erxRefillDetails.RequestedRefillQuantity, erxRefillDetails.MessageId ) );
                throw new Exception( String.Format( "approve refill failed, see inner exception" ), ex );
            }

            if ( approvedRefillRequest.Refills != refillQtyFromRequest )
            {
                enumSureScriptsRefillStatus = GalraNo.Engine.Erx.SureScripts._4_20.enumSureScriptsRefillStatus.eAPPROVED_WITH_CHANGES;
            }
            refillResponse.ApprovalStatus.Response = enumSureScriptsRefillStatus;
            refillResponse.ApprovalStatus.Note = approvedRefillRequest.Note;
            // Approved is set together with Response, so the reply carries both the status and the
            // yes/no flag.
            refillResponse.ApprovalStatus.Approved = true;

            // The reply's refill quantity becomes the approved count as text, typed as a number of
            // refills. The written date is the server's local time at approval.
            refillResponse.Medication.Refills.Quantity = approvedRefillRequest.Refills.ToString();
            refillResponse.Medication.Refills.RefillType = GalraNo.Engine.Erx.SureScripts._4_20.enumSureScriptRefillType.eNUMBER_OF_REFILLS;
            refillResponse.Medication.WrittenDate = DateTime.Now;

            SureScriptsSettings sureScriptsSettings = null;
            ISureScriptsSettingsDataAccess sureScriptsSettingsDataAccess = CreateService<ISureScriptsSettingsDataAccess>();
            using ( sureScriptsSettingsDataAccess as IDisposable )
            {
                // The stored settings are handed to the writer before the reply is written.
                sureScriptsSettings = sureScriptsSettingsDataAccess.GetSettings();
            }

            GalraNo.Engine.Erx.SureScripts._4_20.RefillResponseWriter refillResponseWriter = new GalraNo.Engine.Erx.SureScripts._4_20.RefillResponseWriter();
            refillResponseWriter.Settings = sureScriptsSettings;
            // WriteXML fills refillResponseWriter.Xml, and that text is what is stored in history
            // and queued for export below.
            refillResponseWriter.WriteXML( refillResponse );

            erxDataAccess = this.CreateService<IErxDataAccess>();
            using ( erxDataAccess as IDisposable )
            {
                // Four records receive the same reply text. The request's history row is updated,
                // a new history row is added for the reply keyed by its header message id, the
                // reply is queued for export with code 'P', and the request is linked to the
                // reply's id.
                string enrollmentType = refillResponse.EnrollmentType.ToString();
                string messageType = GalraNo.Engine.Erx.SureScripts._4_20.enumSureScriptsMessageType.RefillResponse.ToString();

                // A status must be assinged to the request, this does it.  
                erxDataAccess.UpdateErxHistory( approvedRefillRequest.RequestId, messageType, refillResponseWriter.Xml );
                erxDataAccess.AddToErxHistory( enrollmentType, messageType, refillResponseWriter.Xml, refillResponse.Header.MessageId, refillResponse.PharmacyId, refillResponse.ProviderId, refillResponse.PersonId, refillResponse.OrderId );
                erxDataAccess.AddToSureScriptsMsgExport( refillResponseWriter.Xml, messageType, refillResponse.Header.MessageId, "P" );
                erxDataAccess.UpdateErxRefillRequest( approvedRefillRequest.RequestId, refillResponse.Header.MessageId );
            }

            // The renewed medication is loaded again by its new id so the audit below records the
            // row that RenewMedication created, not the original one.
            PatientMedication newlyRenewedAndSentMedication = null;
            patientMedicationDataAccess = this.CreateService<IPatientMedicationDataAccess>();
            using ( patientMedicationDataAccess as IDisposable )
            {
                newlyRenewedAndSentMedication = patientMedicationDataAccess.GetByUniqueId( renewedMedicationUniqueId, Guid.Empty );
            }

            erxDataAccess = this.CreateService<IErxDataAccess>();
            using ( erxDataAccess as IDisposable )
            {
                // The sent-medication audit uses the requesting pharmacy's id and name and the
                // reply's header message id, which is the same id used for history and export.
                erxDataAccess.AuditSentMedication( newlyRenewedAndSentMedication, erxRefillDetails.PharmacyId, erxRefillDetails.PharmacyName, refillResponse.Header.MessageId );

                // Complete the workflow.  Assumming that the person that made the prescription is also the one responding to the refill request.
                Guid taskId = erxDataAccess.GetWorkFlowTaskId( approvedRefillRequest.RequestId );
                // The workflow task is completed only if it has not been accepted. A task that has
                // already been accepted is left as it is.
                if ( !erxDataAccess.IsWorkflowTaskAccepted( taskId ) )
                {
                    erxDataAccess.CompleteErxRefillRequestWorkflowTask( taskId );
                }
            }

            // The email is made after the reply is recorded, with approved set to true, the
            // approved count for the renewal wording, and eNONE because no deny reason applies.
            // Its id is then stored on the request together with status 'A'.
            Guid enmailId = CreatePatientEmailPerSureScriptsVersion420Format( erxRefillDetails, encounterId, true, approvedRefillRequest.Refills, GalraNo.Engine.Erx.SureScripts._4_20.enumSureScriptsDenyReason.eNONE, approvedRefillRequest.Note );
            erxDataAccess = this.CreateService<IErxDataAccess>();
            using ( erxDataAccess as IDisposable )
            {
                erxDataAccess.UpdateErxRefillRequestStatus( approvedRefillRequest.RequestId, enmailId, "A" );
            }
            #endregion

            return refillResult;
        }

        /// <summary>
        /// Approves a refill request per the 8.1E SureScripts format.
        /// </summary>
        /// <param name="approvedRefillRequest">The approved refill request.</param>
        /// <param name="encounterId">The encounter id.</param>
        /// <returns>A refill result.</returns>
        private RefillResult ApprovePerSureScriptsVersion81EFormat( ApprovedRefillRequest approvedRefillRequest, Guid encounterId )
        {
            // Follows the same sequence and rules as the 4.20 approval, using 8.1E types. The
            // reply carries both a prescribed and a dispensed medication section, and history,
            // export and audit are keyed by sentMessageId directly instead of by a value read back
            // from the reply header.
            RefillResult refillResult = new RefillResult();
            List<string> errors = new List<string>();
            refillResult.Succeeded = true;
            refillResult.Errors = errors;

            #region Simple scenario checks.
            // The refill count check, the details check, the pharmacy check and the DEA check
            // below match the 4.20 approval.
            if ( approvedRefillRequest.Refills < 1 )
            {
                StringBuilder sbError = new StringBuilder();
                sbError.AppendFormat( Resources.INVALID_REFILL_AMOUNT );
                errors.Add( sbError.ToString() );

                refillResult.Succeeded = false;
                return refillResult;
            }
            #endregion

            #region Load up the refill request context.
            ErxRefillDetails erxRefillDetails = null;
            IErxDataAccess erxDataAccess = this.CreateService<IErxDataAccess>();
            using ( erxDataAccess as IDisposable )
            {
                erxRefillDetails = erxDataAccess.GetErxRefillDetails( approvedRefillRequest.RequestId );
            }

            if ( erxRefillDetails == null )
            {
                throw new Exception( String.Format( "approve refill failed, unable to load erx refill details for ({0})", approvedRefillRequest.RequestId ) );
            }

            if ( string.IsNullOrEmpty( erxRefillDetails.PharmacyName ) || erxRefillDetails.PharmacyId == Guid.Empty )
            {
                throw new Exception( String.Format( "approve refill failed, unable to find requesting pharmacy for ({0})", approvedRefillRequest.RequestId ) );
            }

            int deaClass = Convert.ToInt32( erxRefillDetails.DeaClass );
            if ( deaClass > 0 )
            {
                StringBuilder sbError = new StringBuilder();
                sbError.AppendFormat( Resources.REFILL_DEA_NOT_SUPPORTED, deaClass );
                errors.Add( sbError.ToString() );

                refillResult.Succeeded = false;
                return refillResult;
            }

            Guid refillPatientMedicationUniqueId = Guid.Empty;
            erxDataAccess = this.CreateService<IErxDataAccess>();
            using ( erxDataAccess as IDisposable )
            {
                refillPatientMedicationUniqueId = erxDataAccess.GetRefillMedicationUniqueId( erxRefillDetails.PersonId, erxRefillDetails.NdcId, erxRefillDetails.PracticeId );
            }

            PatientMedication patientMedicationToRenew = null;
            IPatientMedicationDataAccess patientMedicationDataAccess = this.CreateService<IPatientMedicationDataAccess>();
            using ( patientMedicationDataAccess as IDisposable )
            {
                patientMedicationToRenew = patientMedicationDataAccess.GetByUniqueId( refillPatientMedicationUniqueId, Guid.Empty );
            }

            if ( patientMedicationToRenew == null )
            {
                throw new Exception( String.Format( "approve refill failed, unable to load medication id ({0})", refillPatientMedicationUniqueId ) );
            }
            #endregion

            #region Setup transaction ids.
            ErxProvider erxProvider = null;
            // As on 4.20, the provider is matched in the medication's practice, and a missing
            // provider throws.
            erxProvider = ListCache.Lists.ErxProviders.Where( p => p.ProviderId == erxRefillDetails.ProviderId && p.PracticeId == patientMedicationToRenew.PracticeId ).DefaultIfEmpty().First();
            if ( erxProvider == null )
            {
                throw new Exception( String.Format( "approve refill failed, unable to load provider ({0})", erxRefillDetails.ProviderId ) );
            }

            Guid supervisingProviderId = Guid.Empty;
            if ( erxProvider.RequireSupervisorInd )
            {
                ProviderPractice supervisor = null;
                // The supervisor query is the same as on 4.20: at least one of DEA number, NPI or
                // SPI, no supervisor of its own, and not deleted.
                supervisor = ( from pp in ListCache.Lists.ProviderPractices
                               where pp.ProviderId == erxProvider.SupervisingProviderId &&
                                     pp.PracticeId == erxProvider.PracticeId
                               join pm in ListCache.Lists.Providers on pp.ProviderId equals pm.ProviderId
                               join pe in ListCache.Lists.ErxProviders on pp.ProviderId equals pe.ProviderId
                               where ( string.IsNullOrEmpty( pp.DeaNumber ) == false
                                    || string.IsNullOrEmpty( pm.NationalProviderId ) == false
                                    || string.IsNullOrEmpty( pe.SpiNbr ) == false )
                                  && pe.RequireSupervisorInd == false
                                  && pm.DeleteInd == false
                               select pp ).DefaultIfEmpty().First();
                if ( supervisor == null )
                {
                    errors.Add( Resources.SUPERVISOR_REQUIRED );
                    refillResult.Succeeded = false;
                    return refillResult;
                }

                ErxProvider erxSupervisor = ListCache.Lists.ErxProviders.Where( p => p.ProviderId == supervisor.ProviderId &&
                                                                                     p.PracticeId == supervisor.PracticeId ).DefaultIfEmpty().First();
                if ( erxSupervisor == null )
                {
                    errors.Add( Resources.SUPERVISOR_REQUIRED );
                    refillResult.Succeeded = false;
                    return refillResult;
                }
                supervisingProviderId = erxSupervisor.ProviderId;
            }

            Guid renewedMedicationUniqueId = Guid.Empty;
            erxDataAccess = this.CreateService<IErxDataAccess>();
            using ( erxDataAccess as IDisposable )
            {
                // As on 4.20, one less than the approved count is passed to RenewMedication: 1
                // approved passes 0.
                int medicationDaysSupply = approvedRefillRequest.Refills - 1;
                renewedMedicationUniqueId = erxDataAccess.RenewMedication( refillPatientMedicationUniqueId, medicationDaysSupply, encounterId, approvedRefillRequest.MedicationDurAuditId, erxRefillDetails.RequestedAmount, erxRefillDetails.ProviderId );
            }

            if ( renewedMedicationUniqueId == Guid.Empty )
            {
                errors.Add( Resources.UNABLE_TO_RENEW_MEDICATION );
                refillResult.Succeeded = false;
                return refillResult;
            }

            RequestMessage requestMessage = null;
            erxDataAccess = this.CreateService<IErxDataAccess>();
            using ( erxDataAccess as IDisposable )
            {
                requestMessage = erxDataAccess.GetRequestMessage( approvedRefillRequest.RequestId );
            }

            if ( requestMessage == null )
            {
                throw new Exception( String.Format( "approve refill failed, unable to load erx request message for id ({0})", approvedRefillRequest.RequestId ) );
            }

            GalraNo.Engine.Erx.SureScripts._8_1E.RefillRequestReader refillRequestReader = new GalraNo.Engine.Erx.SureScripts._8_1E.RefillRequestReader( requestMessage.Type );
            GalraNo.Engine.Erx.SureScripts._8_1E.RefillRequest refillRequest = refillRequestReader.GetRxRefillRequest( requestMessage.Message );

            GalraNo.Engine.Erx.SureScripts._8_1E.RefillResponse refillResponse = new GalraNo.Engine.Erx.SureScripts._8_1E.RefillResponse();
            refillResponse.SetIds( this.Session.EnterpriseId, this.Session.PracticeId, this.Session.UserId.ToString() );
            refillResponse.PersonId = erxRefillDetails.PersonId;
            refillResponse.ProviderId = erxRefillDetails.ProviderId;
            refillResponse.PharmacyId = erxRefillDetails.PharmacyId;

            string from = GalraNo.Engine.Erx.SureScripts._8_1E.Utility.GetIDFromEMail( refillRequest.Header.From );
            string to = GalraNo.Engine.Erx.SureScripts._8_1E.Utility.GetIDFromEMail( refillRequest.Header.To );
            Guid sentMessageId = Guid.NewGuid();
            string relatedMessageId = GalraNo.Engine.Erx.SureScripts._8_1E.Utility.ToSSGuid( refillRequest.Header.MessageId );
            // The 8.1E SetTransactionData takes the new message id as a string. The Guid itself is
            // kept in sentMessageId and used for every record written below.
            refillResponse.SetTransactionData( from, to, sentMessageId.ToString(), relatedMessageId );

            refillResponse.Header.TestMessageInd = refillRequest.Header.TestMessageInd;
            refillResponse.Pharmacy = refillRequest.Pharmacy;
            refillResponse.Prescriber = refillRequest.Prescriber;
            refillResponse.Patient = refillRequest.Patient;
            // Both the prescribed and the dispensed sections of the request are carried into the
            // reply. The approval below then edits both.
            refillResponse.MedicationPrescribed = refillRequest.MedicationPrescribed;
            refillResponse.MedicationDispensed = refillRequest.MedicationDispensed;

            if ( supervisingProviderId == Guid.Empty )
            {
                refillResponse.Supervisor = refillRequest.Supervisor;
            }
            else
            {
                // As on 4.20, only the Provider record is required before SetSupervisor; the two
                // other lookups may pass null.
                ErxProvider erxSupervisingProvider = ListCache.Lists.ErxProviders.Where( p => p.ProviderId == supervisingProviderId && p.PracticeId == patientMedicationToRenew.PracticeId ).DefaultIfEmpty().First();
                ProviderPractice providerSupervisingPractice = ListCache.Lists.ProviderPractices.Where( p => p.ProviderId == supervisingProviderId && p.PracticeId == patientMedicationToRenew.PracticeId ).DefaultIfEmpty().First();
                Provider providerSupervising = ListCache.Lists.Providers.Where( p => p.ProviderId == supervisingProviderId ).DefaultIfEmpty().First();

                if ( providerSupervising == null )
                {
                    throw new Exception( String.Format( "approve refill failed, unable to load supervising provider for id ({0})", supervisingProviderId ) );
                }

                refillResponse.SetSupervisor( erxSupervisingProvider, providerSupervisingPractice, providerSupervising );
            }

            refillResponse.RxReferenceNumber = refillRequest.RxReferenceNumber;
            refillResponse.OrderId = refillRequest.OrderId;

            GalraNo.Engine.Erx.SureScripts._8_1E.enumSureScriptsRefillStatus enumSureScriptsRefillStatus = GalraNo.Engine.Erx.SureScripts._8_1E.enumSureScriptsRefillStatus.eAPPROVED;
            int refillQtyFromRequest = 0;
            try
            {
                // A requested quantity that cannot be converted stops the approval here, after the
                // medication has already been renewed.
                refillQtyFromRequest = Convert.ToInt32( erxRefillDetails.RequestedRefillQuantity );
            }
            catch ( Exception ex )
            {
                Logger.Error( String.Format( "unable to convert requested refill quantity of '{0}' ToInt32 for message ({1})", erxRefillDetails.RequestedRefillQuantity, erxRefillDetails.MessageId ) );
                throw new Exception( String.Format( "approve refill failed, see inner exception" ), ex );
            }

            if ( approvedRefillRequest.Refills != refillQtyFromRequest )
            {
                enumSureScriptsRefillStatus = GalraNo.Engine.Erx.SureScripts._8_1E.enumSureScriptsRefillStatus.eAPPROVED_WITH_CHANGES;
            }
            refillResponse.ApprovalStatus.Response = enumSureScriptsRefillStatus;
            refillResponse.ApprovalStatus.Note = approvedRefillRequest.Note;
            refillResponse.ApprovalStatus.Approved = true;

            // Both medication sections get the approved count, the additional-refills type and the
            // current local time, so the two sections agree in the written reply.
            refillResponse.MedicationPrescribed.Refills.Quantity = approvedRefillRequest.Refills.ToString();
            refillResponse.MedicationDispensed.Refills.Quantity = approvedRefillRequest.Refills.ToString();
            refillResponse.MedicationPrescribed.Refills.RefillType = GalraNo.Engine.Erx.SureScripts._8_1E.enumSureScriptRefillType.eADDITIONAL_REFILLS_AUTHORIZED;
            refillResponse.MedicationDispensed.Refills.RefillType = GalraNo.Engine.Erx.SureScripts._8_1E.enumSureScriptRefillType.eADDITIONAL_REFILLS_AUTHORIZED;
            refillResponse.MedicationPrescribed.WrittenDate = DateTime.Now;
            refillResponse.MedicationDispensed.WrittenDate = DateTime.Now;

            SureScriptsSettings sureScriptsSettings = null;
            ISureScriptsSettingsDataAccess sureScriptsSettingsDataAccess = CreateService<ISureScriptsSettingsDataAccess>();
            using ( sureScriptsSettingsDataAccess as IDisposable )
            {
                sureScriptsSettings = sureScriptsSettingsDataAccess.GetSettings();
            }

            // This writer gets its settings through an object initializer. WriteXML then fills
            // Xml, which is the text recorded below.
            GalraNo.Engine.Erx.SureScripts._8_1E.RefillResponseWriter refillResponseWriter = new GalraNo.Engine.Erx.SureScripts._8_1E.RefillResponseWriter { Settings = sureScriptsSettings };
            refillResponseWriter.WriteXML( refillResponse );

            erxDataAccess = this.CreateService<IErxDataAccess>();
            using ( erxDataAccess as IDisposable )
            {
                string enrollmentType = refillResponse.EnrollmentType.ToString();
                string messageType = GalraNo.Engine.Erx.SureScripts._8_1E.enumSureScriptsMessageType.RefillResponse.ToString();

                // A status must be assinged to the request, this does it.  
                erxDataAccess.UpdateErxHistory( approvedRefillRequest.RequestId, messageType, refillResponseWriter.Xml );
                // History, export and the request link all use sentMessageId, the Guid generated
                // above, not a value read back from the reply header.
                erxDataAccess.AddToErxHistory( enrollmentType, messageType, refillResponseWriter.Xml, sentMessageId, refillResponse.PharmacyId, refillResponse.ProviderId, refillResponse.PersonId, refillResponse.OrderId );
                erxDataAccess.AddToSureScriptsMsgExport( refillResponseWriter.Xml, messageType, sentMessageId, "P" );
                erxDataAccess.UpdateErxRefillRequest( approvedRefillRequest.RequestId, sentMessageId );
            }

            PatientMedication newlyRenewedAndSentMedication = null;
            patientMedicationDataAccess = this.CreateService<IPatientMedicationDataAccess>();
            using ( patientMedicationDataAccess as IDisposable )
            {
                newlyRenewedAndSentMedication = patientMedicationDataAccess.GetByUniqueId( renewedMedicationUniqueId, Guid.Empty );
            }

            erxDataAccess = this.CreateService<IErxDataAccess>();
            using ( erxDataAccess as IDisposable )
            {
                // The audit uses sentMessageId too, so the audit row and the history row share one
                // id.
                erxDataAccess.AuditSentMedication( newlyRenewedAndSentMedication, erxRefillDetails.PharmacyId, erxRefillDetails.PharmacyName, sentMessageId );

                // Complete the workflow.  Assumming that the person that made the prescription is also the one responding to the refill request.
                Guid taskId = erxDataAccess.GetWorkFlowTaskId( approvedRefillRequest.RequestId );
                if ( !erxDataAccess.IsWorkflowTaskAccepted( taskId ) )
                {
                    erxDataAccess.CompleteErxRefillRequestWorkflowTask( taskId );
                }
            }

            // The email uses the 8.1E deny-reason enum with eNONE, and the approved count shapes
            // its renewal wording.
            Guid enmailId = CreatePatientEmailPerSureScriptsVersion81EFormat( erxRefillDetails, encounterId, true, approvedRefillRequest.Refills, GalraNo.Engine.Erx.SureScripts._8_1E.enumSureScriptsDenyReason.eNONE, approvedRefillRequest.Note );
            erxDataAccess = this.CreateService<IErxDataAccess>();
            using ( erxDataAccess as IDisposable )
            {
                erxDataAccess.UpdateErxRefillRequestStatus( approvedRefillRequest.RequestId, enmailId, "A" );
            }
            #endregion

            return refillResult;
        }

        /// <summary>
        /// Approves a refill request per the 10.6 SureScripts format.
        /// </summary>
        /// <param name="approvedRefillRequest">The approved refill request.</param>
        /// <param name="encounterId">The encounter id.</param>
        /// <returns>A refill result.</returns>
        private RefillResult ApprovePerSureScriptsVersion106Format( ApprovedRefillRequest approvedRefillRequest, Guid encounterId )
        {
            // This approval differs from the other two. It does not load the medication record or
            // resolve a provider or supervisor before renewing, and it builds the reply with the
            // shared 10.6 library types from the parsed request. The test flag is forced off, both
            // medication sections get the approved count, and the new history row is tied to the
            // renewed medication id.
            RefillResult refillResult = new RefillResult();
            List<string> errors = new List<string>();
            refillResult.Succeeded = true;
            refillResult.Errors = errors;

            #region Simple scenario checks.
            if ( approvedRefillRequest.Refills < 1 )
            {
                StringBuilder sbError = new StringBuilder();
                sbError.AppendFormat( Resources.INVALID_REFILL_AMOUNT );
                errors.Add( sbError.ToString() );

                refillResult.Succeeded = false;
                return refillResult;
            }
            #endregion

            #region Load up the refill request context.
            ErxRefillDetails erxRefillDetails = null;
            IErxDataAccess erxDataAccess = this.CreateService<IErxDataAccess>();
            using ( erxDataAccess as IDisposable )
            {
                erxRefillDetails = erxDataAccess.GetErxRefillDetails( approvedRefillRequest.RequestId );
            }

            if ( erxRefillDetails == null )
            {
                throw new Exception( String.Format( "approve refill failed, unable to load erx refill details for ({0})", approvedRefillRequest.RequestId ) );
            }

            if ( string.IsNullOrEmpty( erxRefillDetails.PharmacyName ) || erxRefillDetails.PharmacyId == Guid.Empty )
            {
                throw new Exception( String.Format( "approve refill failed, unable to find requesting pharmacy for ({0})", approvedRefillRequest.RequestId ) );
            }

            // The DEA rule matches the other formats: any class above 0 returns
            // REFILL_DEA_NOT_SUPPORTED with the class number.
            int deaClass = Convert.ToInt32( erxRefillDetails.DeaClass );
            if ( deaClass > 0 )
            {
                StringBuilder sbError = new StringBuilder();
                sbError.AppendFormat( Resources.REFILL_DEA_NOT_SUPPORTED, deaClass );
                errors.Add( sbError.ToString() );

                refillResult.Succeeded = false;
                return refillResult;
            }

            Guid refillPatientMedicationUniqueId = Guid.Empty;
            erxDataAccess = this.CreateService<IErxDataAccess>();
            using ( erxDataAccess as IDisposable )
            {
                // The id goes to RenewMedication without an empty check or a medication load. The
                // empty-result check after renewal is the only guard on this path.
                refillPatientMedicationUniqueId = erxDataAccess.GetRefillMedicationUniqueId( erxRefillDetails.PersonId, erxRefillDetails.NdcId, erxRefillDetails.PracticeId );
            }

            Guid renewedMedicationUniqueId = Guid.Empty;
            erxDataAccess = this.CreateService<IErxDataAccess>();
            using ( erxDataAccess as IDisposable )
            {
                // One less than the approved count is passed, the same as on the other formats.
                int medicationDaysSupply = approvedRefillRequest.Refills - 1;
                renewedMedicationUniqueId = erxDataAccess.RenewMedication( refillPatientMedicationUniqueId, medicationDaysSupply, encounterId, approvedRefillRequest.MedicationDurAuditId, erxRefillDetails.RequestedAmount, erxRefillDetails.ProviderId );
            }

            if ( renewedMedicationUniqueId == Guid.Empty )
            {
                errors.Add( Resources.UNABLE_TO_RENEW_MEDICATION );
                refillResult.Succeeded = false;
                return refillResult;
            }
            #endregion

            #region Respond and save to correctly track the transaction.
            RequestMessage requestMessage = null;
            erxDataAccess = this.CreateService<IErxDataAccess>();
            using ( erxDataAccess as IDisposable )
            {
                requestMessage = erxDataAccess.GetRequestMessage( approvedRefillRequest.RequestId );
            }

            if ( requestMessage == null )
            {
                throw new Exception( String.Format( "approve refill failed, unable to load erx request message for id ({0})", approvedRefillRequest.RequestId ) );
            }

            GalraNo.Erx.RxRefillRequestReader refillRequestReader = new GalraNo.Erx.RxRefillRequestReader( GalraNo.Erx.enumMessageSchema.SS10_6 );
            GalraNo.Erx.RxRefillRequest refillRequestOrginal = refillRequestReader.GetRxRefillRequestReader( requestMessage.Message );

            // The reply is constructed from the original parsed request. Its header then gets a
            // new message id and addressing from the physician side to the pharmacy.
            GalraNo.Erx.RxRefillResponse refillResponse = new GalraNo.Erx.RxRefillResponse( refillRequestOrginal );
            Guid sentMessageId = Guid.NewGuid();
            refillResponse.Header.MessageID = sentMessageId.ToString();
            refillResponse.Header.ToMailType = GalraNo.Erx.enumERxMailType.Pharmacy;
            refillResponse.Header.FromMailType = GalraNo.Erx.enumERxMailType.Physician;
            // The test and authenticate flags are set to false whatever the request carried, while
            // the 4.20 and 8.1E paths copy the request's test flag.
            refillResponse.Header.TestMessageInd = false;
            refillResponse.Header.AuthenticateInd = false;
            refillResponse.ApprovalStatus.Note = approvedRefillRequest.Note;
            refillResponse.ApprovalStatus.Approved = true;
            refillResponse.MedicationPrescribed.Refills.Quantity = approvedRefillRequest.Refills.ToString();
            refillResponse.MedicationPrescribed.Refills.RefillType = GalraNo.Erx.Data.enumSureScriptRefillType.ADDITIONALREFILLS;
            refillResponse.MedicationPrescribed.WrittenDate = DateTime.Now;
            // After the refills are set, each section takes the potency unit code from the
            // matching section of the original request, so the reply keeps the request's units.
            refillResponse.MedicationPrescribed.Quantity.PotencyUnitCode = refillRequestOrginal.MedicationPrescribed.Quantity.PotencyUnitCode;
            refillResponse.MedicationDispensed.Refills.Quantity = approvedRefillRequest.Refills.ToString();
            refillResponse.MedicationDispensed.Refills.RefillType = GalraNo.Erx.Data.enumSureScriptRefillType.ADDITIONALREFILLS;
            refillResponse.MedicationDispensed.WrittenDate = DateTime.Now;
            refillResponse.MedicationDispensed.Quantity.PotencyUnitCode = refillRequestOrginal.MedicationDispensed.Quantity.PotencyUnitCode;
            // When the dispensed section has no drug description, the dispensed slot is given the
            // prescribed section, so the written reply never carries an empty dispensed drug.
            if ( String.IsNullOrEmpty( refillResponse.MedicationDispensed.DrugDescription ) )
                refillResponse.MedicationDispensed = refillResponse.MedicationPrescribed;

            // The status rule is the same as on the other formats: APPROVED when the approved
            // count equals the requested count, otherwise APPROVEDWITHCHANGES.
            GalraNo.Erx.Data.enumSureScriptsRefillStatus refillStatus = GalraNo.Erx.Data.enumSureScriptsRefillStatus.APPROVED;
            int refillQtyFromRequest = 0;
            try
            {
                refillQtyFromRequest = Convert.ToInt32( erxRefillDetails.RequestedRefillQuantity );
            }
            catch ( Exception ex )
            {
                Logger.Error( String.Format( "unable to convert requested refill quantity of '{0}' ToInt32 for message ({1})", erxRefillDetails.RequestedRefillQuantity, erxRefillDetails.MessageId ) );
                throw new Exception( String.Format( "approve refill failed, see inner exception" ), ex );
            }

            if ( approvedRefillRequest.Refills != refillQtyFromRequest )
            {
                refillStatus = GalraNo.Erx.Data.enumSureScriptsRefillStatus.APPROVEDWITHCHANGES;
            }
            refillResponse.ApprovalStatus.Response = refillStatus;

            GalraNo.Erx.RxRefillResponseWriter refillResponseWriter = new GalraNo.Erx.RxRefillResponseWriter( GalraNo.Erx.enumMessageSchema.SS10_6 );
            // This writer returns the text directly and takes no settings object. That returned
            // text is what gets stored below.
            string messageText = refillResponseWriter.WriteXML( refillResponse );

            erxDataAccess = this.CreateService<IErxDataAccess>();
            using ( erxDataAccess as IDisposable )
            {
                // Enrollment and message type are literal strings here, where the other formats
                // use enum names turned into text.
                string enrollmentType = "SURESCRIPTS";
                string messageType = "RefillResponse";

                // A status must be assinged to the request, this does it.  
                erxDataAccess.UpdateErxHistory( approvedRefillRequest.RequestId, messageType, messageText );
                // The last history argument is the renewed medication id; the 4.20 and 8.1E paths
                // pass the request's order id in that position.
                erxDataAccess.AddToErxHistory( enrollmentType, messageType, messageText, sentMessageId, erxRefillDetails.PharmacyId, erxRefillDetails.ProviderId, erxRefillDetails.PersonId, renewedMedicationUniqueId );
                erxDataAccess.AddToSureScriptsMsgExport( messageText, messageType, sentMessageId, "P" );
                erxDataAccess.UpdateErxRefillRequest( approvedRefillRequest.RequestId, sentMessageId );
            }

            PatientMedication newlyRenewedAndSentMedication = null;
            IPatientMedicationDataAccess patientMedicationDataAccess = this.CreateService<IPatientMedicationDataAccess>();
            using ( patientMedicationDataAccess as IDisposable )
            {
                // The renewed row is loaded again so the audit describes the newly created
                // medication and not the original one.
                newlyRenewedAndSentMedication = patientMedicationDataAccess.GetByUniqueId( renewedMedicationUniqueId, Guid.Empty );
            }

            erxDataAccess = this.CreateService<IErxDataAccess>();
            using ( erxDataAccess as IDisposable )
            {
                erxDataAccess.AuditSentMedication( newlyRenewedAndSentMedication, erxRefillDetails.PharmacyId, erxRefillDetails.PharmacyName, sentMessageId );

                // Complete the workflow.  Assumming that the person that made the prescription is also the one responding to the refill request.
                Guid taskId = erxDataAccess.GetWorkFlowTaskId( approvedRefillRequest.RequestId );
                if ( !erxDataAccess.IsWorkflowTaskAccepted( taskId ) )
                {
                    erxDataAccess.CompleteErxRefillRequestWorkflowTask( taskId );
                }
            }
            // The email is made with the 10.6 deny-reason enum set to NONE, and its id is stored
            // with status 'A' below.
            Guid enmailId = CreatePatientEmailPerSureScriptsVersion106Format( erxRefillDetails, encounterId, true, approvedRefillRequest.Refills, GalraNo.Erx.Data.enumSureScriptsDenyReason.NONE, approvedRefillRequest.Note );

            erxDataAccess = this.CreateService<IErxDataAccess>();
            using ( erxDataAccess as IDisposable )
            {
                erxDataAccess.UpdateErxRefillRequestStatus( approvedRefillRequest.RequestId, enmailId, "A" );
            }
            #endregion

            return refillResult;
        }

        /// <summary>
        /// Denies a refill request per the 4_20 SureScripts format.
        /// </summary>
        /// <param name="deniedRefillRequest">The denied refill request.</param>
        /// <param name="encounterId">The encounter id.</param>
        /// <returns>A refill result.</returns>
        private RefillResult DenyPerSureScriptsVersion420Format( DeniedRefillRequest deniedRefillRequest, Guid encounterId )
        {
            // Denies without any rule checks. It loads the details and the original message,
            // builds a 4.20 reply marked denied with zero refills and the caller's reason and
            // note, records it, closes the workflow and sends the email. A failed result comes
            // only from a required supervisor that cannot be resolved. The details and the stored
            // message are used directly, so both must exist for the request id.
            RefillResult refillResult = new RefillResult();
            refillResult.Succeeded = true;
            List<string> errors = new List<string>();
            refillResult.Errors = errors;

            ErxRefillDetails erxRefillDetails = null;
            IErxDataAccess erxDataAccess = this.CreateService<IErxDataAccess>();
            using ( erxDataAccess as IDisposable )
            {
                erxRefillDetails = erxDataAccess.GetErxRefillDetails( deniedRefillRequest.RequestId );
            }

            RequestMessage requestMessage = null;
            erxDataAccess = this.CreateService<IErxDataAccess>();
            using ( erxDataAccess as IDisposable )
            {
                // The stored message is read by the same request id as the details, and its Type
                // chooses the 4.20 reader just below.
                requestMessage = erxDataAccess.GetRequestMessage( deniedRefillRequest.RequestId );
            }

            GalraNo.Engine.Erx.SureScripts._4_20.RefillRequestReader refillRequestReader = new GalraNo.Engine.Erx.SureScripts._4_20.RefillRequestReader( requestMessage.Type );
            GalraNo.Engine.Erx.SureScripts._4_20.RefillRequest refillRequest = refillRequestReader.GetRxRefillRequest( requestMessage.Message );

            GalraNo.Engine.Erx.SureScripts._4_20.RefillResponse refillResponse = new GalraNo.Engine.Erx.SureScripts._4_20.RefillResponse();
            // The session ids and the details' person, provider and pharmacy are set the same way
            // as in the 4.20 approval.
            refillResponse.SetIds( this.Session.EnterpriseId, this.Session.PracticeId, this.Session.UserId.ToString() );
            refillResponse.PersonId = erxRefillDetails.PersonId;
            refillResponse.ProviderId = erxRefillDetails.ProviderId;
            refillResponse.PharmacyId = erxRefillDetails.PharmacyId;

            string from = GalraNo.Engine.Erx.SureScripts._4_20.Utility.GetIDFromEMail( refillRequest.Header.From );
            string to = GalraNo.Engine.Erx.SureScripts._4_20.Utility.GetIDFromEMail( refillRequest.Header.To );
            Guid sentMessageId = Guid.NewGuid();
            string relatedMessageId = GalraNo.Engine.Erx.SureScripts._4_20.Utility.ToSSGuid( refillRequest.Header.MessageId );
            // The new message id and the related request id are set here. The reply's header
            // message id is what keys history and export below.
            refillResponse.SetTransactionData( from, to, sentMessageId, relatedMessageId );

            refillResponse.Header.TestMessageInd = refillRequest.Header.TestMessageInd;
            refillResponse.Pharmacy = refillRequest.Pharmacy;
            refillResponse.Prescriber = refillRequest.Prescriber;
            refillResponse.Patient = refillRequest.Patient;
            refillResponse.Medication = refillRequest.Medication;

            // The medication lookup in a denial serves only to find the practice for the provider
            // match. Nothing is renewed.
            Guid refillPatientMedicationUniqueId = Guid.Empty;
            erxDataAccess = this.CreateService<IErxDataAccess>();
            using ( erxDataAccess as IDisposable )
            {
                refillPatientMedicationUniqueId = erxDataAccess.GetRefillMedicationUniqueId( erxRefillDetails.PersonId, erxRefillDetails.NdcId, erxRefillDetails.PracticeId );
            }

            PatientMedication patientMedicationToRenew = null;
            IPatientMedicationDataAccess patientMedicationDataAccess = this.CreateService<IPatientMedicationDataAccess>();
            using ( patientMedicationDataAccess as IDisposable )
            {
                patientMedicationToRenew = patientMedicationDataAccess.GetByUniqueId( refillPatientMedicationUniqueId, Guid.Empty );
            }

            // The provider lookup depends on the medication. When no medication is found,
            // erxProvider is null, the supervisor step is skipped, and the request's own
            // supervisor section is echoed.
            ErxProvider erxProvider = patientMedicationToRenew == null ? null : ListCache.Lists.ErxProviders.Where( p => p.ProviderId == erxRefillDetails.ProviderId && p.PracticeId == patientMedicationToRenew.PracticeId ).DefaultIfEmpty().First();
            Guid supervisingProviderId = Guid.Empty;
            if ( erxProvider != null && erxProvider.RequireSupervisorInd )
            {
                ProviderPractice supervisor = null;
                // This query is stricter than the one used for approval: the supervising candidate
                // needs a DEA number, an NPI and an SPI all present, besides needing no supervisor
                // itself and not being deleted.
                supervisor = ( from pp in ListCache.Lists.ProviderPractices
                               where pp.ProviderId == erxProvider.SupervisingProviderId &&
                                     pp.PracticeId == erxProvider.PracticeId
                               join pm in ListCache.Lists.Providers on pp.ProviderId equals pm.ProviderId
                               join pe in ListCache.Lists.ErxProviders on pp.ProviderId equals pe.ProviderId
                               where string.IsNullOrEmpty( pp.DeaNumber ) == false &&
                                     string.IsNullOrEmpty( pm.NationalProviderId ) == false &&
                                     pe.RequireSupervisorInd == false &&
                                     string.IsNullOrEmpty( pe.SpiNbr ) == false &&
                                     pm.DeleteInd == false
                               select pp ).DefaultIfEmpty().First();
                // An unresolvable supervisor returns SUPERVISOR_REQUIRED before anything is
                // written, so the request stays open.
                if ( supervisor == null )
                {
                    errors.Add( Resources.SUPERVISOR_REQUIRED );
                    refillResult.Succeeded = false;
                    return refillResult;
                }

                ErxProvider erxSupervisor = ListCache.Lists.ErxProviders.Where( p => p.ProviderId == supervisor.ProviderId &&
                                                                                     p.PracticeId == supervisor.PracticeId ).DefaultIfEmpty().First();
                if ( erxSupervisor == null )
                {
                    errors.Add( Resources.SUPERVISOR_REQUIRED );
                    refillResult.Succeeded = false;
                    return refillResult;
                }
                supervisingProviderId = erxSupervisor.ProviderId;
            }

            // IMPORTANT: if an id is passed for the supervising it suggests that it is different
            if ( supervisingProviderId == Guid.Empty )
            {
                refillResponse.Supervisor = refillRequest.Supervisor;
            }
            else
            {
                // SetSupervisor receives whatever the three cache lookups return, including null
                // for any record that was not found.
                ErxProvider erxSupervisingProvider = ListCache.Lists.ErxProviders.Where( p => p.ProviderId == supervisingProviderId && p.PracticeId == patientMedicationToRenew.PracticeId ).DefaultIfEmpty().First();
                ProviderPractice providerSupervisingPractice = ListCache.Lists.ProviderPractices.Where( p => p.ProviderId == supervisingProviderId && p.PracticeId == patientMedicationToRenew.PracticeId ).DefaultIfEmpty().First();
                Provider providerSupervising = ListCache.Lists.Providers.Where( p => p.ProviderId == supervisingProviderId ).DefaultIfEmpty().First();

                refillResponse.SetSupervisor( erxSupervisingProvider, providerSupervisingPractice, providerSupervising );
            }

            refillResponse.RxReferenceNumber = refillRequest.RxReferenceNumber;
            refillResponse.OrderId = refillRequest.OrderId;
            // The approval block gets the denied status, Approved set to false, and the caller's
            // note and reason.
            refillResponse.ApprovalStatus.Response = GalraNo.Engine.Erx.SureScripts._4_20.enumSureScriptsRefillStatus.eDENIED;
            refillResponse.ApprovalStatus.Note = deniedRefillRequest.Note;
            refillResponse.ApprovalStatus.Approved = false;
            refillResponse.ApprovalStatus.DenyReason = deniedRefillRequest.Reason;

            // A denied reply carries zero refills, typed as a number of refills, and the current
            // local time as its written date.
            refillResponse.Medication.Refills.Quantity = "0";
            refillResponse.Medication.Refills.RefillType = GalraNo.Engine.Erx.SureScripts._4_20.enumSureScriptRefillType.eNUMBER_OF_REFILLS;
            refillResponse.Medication.WrittenDate = DateTime.Now;

            SureScriptsSettings sureScriptsSettings = null;
            ISureScriptsSettingsDataAccess sureScriptsSettingsDataAccess = CreateService<ISureScriptsSettingsDataAccess>();
            using ( sureScriptsSettingsDataAccess as IDisposable )
            {
                sureScriptsSettings = sureScriptsSettingsDataAccess.GetSettings();
            }

            GalraNo.Engine.Erx.SureScripts._4_20.RefillResponseWriter refillResponseWriter = new GalraNo.Engine.Erx.SureScripts._4_20.RefillResponseWriter();
            refillResponseWriter.Settings = sureScriptsSettings;
            // As in the approval, WriteXML fills the writer's Xml, which is the text stored in
            // history and the export queue.
            refillResponseWriter.WriteXML( refillResponse );

            erxDataAccess = this.CreateService<IErxDataAccess>();
            using ( erxDataAccess as IDisposable )
            {
                string enrollmentType = refillResponse.EnrollmentType.ToString();
                string messageType = GalraNo.Engine.Erx.SureScripts._4_20.enumSureScriptsMessageType.RefillResponse.ToString();

                // A status must be assinged to the request, this does it.  
                erxDataAccess.UpdateErxHistory( deniedRefillRequest.RequestId, messageType, refillResponseWriter.Xml );
                // The new history row, the export entry and the request link all use the reply
                // header's message id.
                erxDataAccess.AddToErxHistory( enrollmentType, messageType, refillResponseWriter.Xml, refillResponse.Header.MessageId, refillResponse.PharmacyId, refillResponse.ProviderId, refillResponse.PersonId, refillResponse.OrderId );
                erxDataAccess.AddToSureScriptsMsgExport( refillResponseWriter.Xml, messageType, refillResponse.Header.MessageId, "P" );
                erxDataAccess.UpdateErxRefillRequest( deniedRefillRequest.RequestId, refillResponse.Header.MessageId );
            }

            // Complete the workflow.  Assumming that the person that made the prescription is also the one responding to the refill request.
            erxDataAccess = this.CreateService<IErxDataAccess>();
            using ( erxDataAccess as IDisposable )
            {
                // As in the approval, only a task that has not been accepted is completed.
                Guid taskId = erxDataAccess.GetWorkFlowTaskId( deniedRefillRequest.RequestId );
                if ( !erxDataAccess.IsWorkflowTaskAccepted( taskId ) )
                {
                    erxDataAccess.CompleteErxRefillRequestWorkflowTask( taskId );
                }
            }
            // The caller's reason is cast to the 4.20 deny-reason enum by its numeric value for
            // the email text, and a value with no matching case prints 'Other'. Refills is passed
            // as 0 but is unused when approved is false.
            Guid enmailId = CreatePatientEmailPerSureScriptsVersion420Format( erxRefillDetails, encounterId, false, 0, (GalraNo.Engine.Erx.SureScripts._4_20.enumSureScriptsDenyReason)deniedRefillRequest.Reason, deniedRefillRequest.Note );
            erxDataAccess = this.CreateService<IErxDataAccess>();
            using ( erxDataAccess as IDisposable )
            {
                // The email id is stored on the request together with status 'D'.
                erxDataAccess.UpdateErxRefillRequestStatus( deniedRefillRequest.RequestId, enmailId, "D" );
            }

            return refillResult;
        }

        /// <summary>
        /// Denies a refill request per the 8.1E SureScripts format.
        /// </summary>
        /// <param name="deniedRefillRequest">The denied refill request.</param>
        /// <param name="encounterId">The encounter id.</param>
        /// <returns>A refill result.</returns>
        private RefillResult DenyPerSureScriptsVersion81EFormat( DeniedRefillRequest deniedRefillRequest, Guid encounterId )
        {
            // Follows the same steps as the 4.20 denial using 8.1E types. Both medication sections
            // are echoed and zeroed, and history, export and the request link are keyed by
            // sentMessageId.
            RefillResult refillResult = new RefillResult();
            refillResult.Succeeded = true;
            List<string> errors = new List<string>();
            refillResult.Errors = errors;

            ErxRefillDetails erxRefillDetails = null;
            IErxDataAccess erxDataAccess = this.CreateService<IErxDataAccess>();
            using ( erxDataAccess as IDisposable )
            {
                erxRefillDetails = erxDataAccess.GetErxRefillDetails( deniedRefillRequest.RequestId );
            }

            RequestMessage requestMessage = null;
            erxDataAccess = this.CreateService<IErxDataAccess>();
            using ( erxDataAccess as IDisposable )
            {
                requestMessage = erxDataAccess.GetRequestMessage( deniedRefillRequest.RequestId );
            }

            // The 8.1E reader is chosen by the stored message Type. The stored message must exist,
            // because it is read without a null test.
            GalraNo.Engine.Erx.SureScripts._8_1E.RefillRequestReader refillRequestReader = new GalraNo.Engine.Erx.SureScripts._8_1E.RefillRequestReader( requestMessage.Type );
            GalraNo.Engine.Erx.SureScripts._8_1E.RefillRequest refillRequest = refillRequestReader.GetRxRefillRequest( requestMessage.Message );

            GalraNo.Engine.Erx.SureScripts._8_1E.RefillResponse refillResponse = new GalraNo.Engine.Erx.SureScripts._8_1E.RefillResponse();
            refillResponse.SetIds( this.Session.EnterpriseId, this.Session.PracticeId, this.Session.UserId.ToString() );
            refillResponse.PersonId = erxRefillDetails.PersonId;
            refillResponse.ProviderId = erxRefillDetails.ProviderId;
            refillResponse.PharmacyId = erxRefillDetails.PharmacyId;

            string from = GalraNo.Engine.Erx.SureScripts._8_1E.Utility.GetIDFromEMail( refillRequest.Header.From );
            string to = GalraNo.Engine.Erx.SureScripts._8_1E.Utility.GetIDFromEMail( refillRequest.Header.To );
            Guid sentMessageId = Guid.NewGuid();
            string relatedMessageId = GalraNo.Engine.Erx.SureScripts._8_1E.Utility.ToSSGuid( refillRequest.Header.MessageId );
            // The 8.1E SetTransactionData takes the message id as a string, and the Guid is kept
            // for the records below.
            refillResponse.SetTransactionData( from, to, sentMessageId.ToString(), relatedMessageId );

            refillResponse.Header.TestMessageInd = refillRequest.Header.TestMessageInd;
            refillResponse.Pharmacy = refillRequest.Pharmacy;
            refillResponse.Prescriber = refillRequest.Prescriber;
            refillResponse.Patient = refillRequest.Patient;
            refillResponse.MedicationPrescribed = refillRequest.MedicationPrescribed;
            refillResponse.MedicationDispensed = refillRequest.MedicationDispensed;

            Guid refillPatientMedicationUniqueId = Guid.Empty;
            erxDataAccess = this.CreateService<IErxDataAccess>();
            using ( erxDataAccess as IDisposable )
            {
                refillPatientMedicationUniqueId = erxDataAccess.GetRefillMedicationUniqueId( erxRefillDetails.PersonId, erxRefillDetails.NdcId, erxRefillDetails.PracticeId );
            }

            PatientMedication patientMedicationToRenew = null;
            IPatientMedicationDataAccess patientMedicationDataAccess = this.CreateService<IPatientMedicationDataAccess>();
            using ( patientMedicationDataAccess as IDisposable )
            {
                patientMedicationToRenew = patientMedicationDataAccess.GetByUniqueId( refillPatientMedicationUniqueId, Guid.Empty );
            }

            // As on 4.20, a missing medication leaves erxProvider null, which skips the supervisor
            // step and echoes the request's supervisor.
            ErxProvider erxProvider = patientMedicationToRenew == null ? null : ListCache.Lists.ErxProviders.Where( p => p.ProviderId == erxRefillDetails.ProviderId && p.PracticeId == patientMedicationToRenew.PracticeId ).DefaultIfEmpty().First();
            Guid supervisingProviderId = Guid.Empty;
            if ( erxProvider != null && erxProvider.RequireSupervisorInd )
            {
                ProviderPractice supervisor = null;
                // The supervisor query is the stricter version that requires a DEA number, an NPI
                // and an SPI, as in the 4.20 denial.
                supervisor = ( from pp in ListCache.Lists.ProviderPractices
                               where pp.ProviderId == erxProvider.SupervisingProviderId &&
                                     pp.PracticeId == erxProvider.PracticeId
                               join pm in ListCache.Lists.Providers on pp.ProviderId equals pm.ProviderId
                               join pe in ListCache.Lists.ErxProviders on pp.ProviderId equals pe.ProviderId
                               where string.IsNullOrEmpty( pp.DeaNumber ) == false &&
                                     string.IsNullOrEmpty( pm.NationalProviderId ) == false &&
                                     pe.RequireSupervisorInd == false &&
                                     string.IsNullOrEmpty( pe.SpiNbr ) == false &&
                                     pm.DeleteInd == false
                               select pp ).DefaultIfEmpty().First();
                if ( supervisor == null )
                {
                    errors.Add( Resources.SUPERVISOR_REQUIRED );
                    refillResult.Succeeded = false;
                    return refillResult;
                }

                ErxProvider erxSupervisor = ListCache.Lists.ErxProviders.Where( p => p.ProviderId == supervisor.ProviderId &&
                                                                                     p.PracticeId == supervisor.PracticeId ).DefaultIfEmpty().First();
                if ( erxSupervisor == null )
                {
                    errors.Add( Resources.SUPERVISOR_REQUIRED );
                    refillResult.Succeeded = false;
                    return refillResult;
                }
                supervisingProviderId = erxSupervisor.ProviderId;
            }

            // IMPORTANT: if an id is passed for the supervising it suggests that it is different
            if ( supervisingProviderId == Guid.Empty )
            {
                refillResponse.Supervisor = refillRequest.Supervisor;
            }
            else
            {
                // The supervisor's records are passed to SetSupervisor as found, with no null test
                // on any of them.
                ErxProvider erxSupervisingProvider = ListCache.Lists.ErxProviders.Where( p => p.ProviderId == supervisingProviderId && p.PracticeId == patientMedicationToRenew.PracticeId ).DefaultIfEmpty().First();
                ProviderPractice providerSupervisingPractice = ListCache.Lists.ProviderPractices.Where( p => p.ProviderId == supervisingProviderId && p.PracticeId == patientMedicationToRenew.PracticeId ).DefaultIfEmpty().First();
                Provider providerSupervising = ListCache.Lists.Providers.Where( p => p.ProviderId == supervisingProviderId ).DefaultIfEmpty().First();

                refillResponse.SetSupervisor( erxSupervisingProvider, providerSupervisingPractice, providerSupervising );
            }

            refillResponse.RxReferenceNumber = refillRequest.RxReferenceNumber;
            refillResponse.OrderId = refillRequest.OrderId;
            // Denied status, Approved false, and the caller's note and reason are set on the
            // approval block.
            refillResponse.ApprovalStatus.Response = GalraNo.Engine.Erx.SureScripts._8_1E.enumSureScriptsRefillStatus.eDENIED;
            refillResponse.ApprovalStatus.Note = deniedRefillRequest.Note;
            refillResponse.ApprovalStatus.Approved = false;
            refillResponse.ApprovalStatus.DenyReason = deniedRefillRequest.Reason;

            // Both sections get zero refills typed as additional refills authorized, the same type
            // the 8.1E approval uses, and the current local time.
            refillResponse.MedicationPrescribed.Refills.Quantity = "0";
            refillResponse.MedicationDispensed.Refills.Quantity = "0";
            refillResponse.MedicationPrescribed.Refills.RefillType = GalraNo.Engine.Erx.SureScripts._8_1E.enumSureScriptRefillType.eADDITIONAL_REFILLS_AUTHORIZED;
            refillResponse.MedicationDispensed.Refills.RefillType = GalraNo.Engine.Erx.SureScripts._8_1E.enumSureScriptRefillType.eADDITIONAL_REFILLS_AUTHORIZED;
            refillResponse.MedicationPrescribed.WrittenDate = DateTime.Now;
            refillResponse.MedicationDispensed.WrittenDate = DateTime.Now;

            SureScriptsSettings sureScriptsSettings = null;
            ISureScriptsSettingsDataAccess sureScriptsSettingsDataAccess = CreateService<ISureScriptsSettingsDataAccess>();
            using ( sureScriptsSettingsDataAccess as IDisposable )
            {
                sureScriptsSettings = sureScriptsSettingsDataAccess.GetSettings();
            }

            // The writer is given the stored settings, then WriteXML fills the Xml text that is
            // recorded below.
            GalraNo.Engine.Erx.SureScripts._8_1E.RefillResponseWriter refillResponseWriter = new GalraNo.Engine.Erx.SureScripts._8_1E.RefillResponseWriter() { Settings = sureScriptsSettings };
            refillResponseWriter.WriteXML( refillResponse );

            erxDataAccess = this.CreateService<IErxDataAccess>();
            using ( erxDataAccess as IDisposable )
            {
                string enrollmentType = refillResponse.EnrollmentType.ToString();
                string messageType = GalraNo.Engine.Erx.SureScripts._8_1E.enumSureScriptsMessageType.RefillResponse.ToString();

                // A status must be assinged to the request, this does it.  
                erxDataAccess.UpdateErxHistory( deniedRefillRequest.RequestId, messageType, refillResponseWriter.Xml );
                // The records are keyed by sentMessageId, matching the 8.1E approval.
                erxDataAccess.AddToErxHistory( enrollmentType, messageType, refillResponseWriter.Xml, sentMessageId, refillResponse.PharmacyId, refillResponse.ProviderId, refillResponse.PersonId, refillResponse.OrderId );
                erxDataAccess.AddToSureScriptsMsgExport( refillResponseWriter.Xml, messageType, sentMessageId, "P" );
                erxDataAccess.UpdateErxRefillRequest( deniedRefillRequest.RequestId, sentMessageId );
            }

            // Complete the workflow.  Assumming that the person that made the prescription is also the one responding to the refill request.
            erxDataAccess = this.CreateService<IErxDataAccess>();
            using ( erxDataAccess as IDisposable )
            {
                Guid taskId = erxDataAccess.GetWorkFlowTaskId( deniedRefillRequest.RequestId );
                if ( !erxDataAccess.IsWorkflowTaskAccepted( taskId ) )
                {
                    erxDataAccess.CompleteErxRefillRequestWorkflowTask( taskId );
                }
            }
            // The reason is cast to the 8.1E deny-reason enum by numeric value, and the email id
            // is then stored with status 'D'.
            Guid enmailId = CreatePatientEmailPerSureScriptsVersion81EFormat( erxRefillDetails, encounterId, false, 0, (GalraNo.Engine.Erx.SureScripts._8_1E.enumSureScriptsDenyReason)deniedRefillRequest.Reason, deniedRefillRequest.Note );
            erxDataAccess = this.CreateService<IErxDataAccess>();
            using ( erxDataAccess as IDisposable )
            {
                erxDataAccess.UpdateErxRefillRequestStatus( deniedRefillRequest.RequestId, enmailId, "D" );
            }

            return refillResult;
        }

        /// <summary>
        /// Denies a refill request per the 10.6 SureScripts format.
        /// </summary>
        /// <param name="deniedRefillRequest">The denied refill request.</param>
        /// <param name="encounterId">The encounter id.</param>
        /// <returns>A refill result.</returns>
        private RefillResult DenyPerSureScriptsVersion106Format( DeniedRefillRequest deniedRefillRequest, Guid encounterId )
        {
            // Builds and records a 10.6 denial without first looking up the provider, supervisor
            // or medication record. The encounter id decides the rest: with an encounter, a
            // patient email is written and the matched-request status is updated; with Guid.Empty,
            // no email is made and the unmatched-request status update receives an empty email id.
            RefillResult refillResult = new RefillResult();
            refillResult.Succeeded = true;
            List<string> errors = new List<string>();
            refillResult.Errors = errors;

            ErxRefillDetails erxRefillDetails = null;
            RequestMessage requestMessage = null;
            IErxDataAccess erxDataAccess = this.CreateService<IErxDataAccess>();
            // The details and the stored message are read through one service instance, where the
            // other paths open one service per call.
            using ( erxDataAccess as IDisposable )
            {
                erxRefillDetails = erxDataAccess.GetErxRefillDetails( deniedRefillRequest.RequestId );
                requestMessage = erxDataAccess.GetRequestMessage( deniedRefillRequest.RequestId );
            }

            RxRefillRequestReader refillRequestReader = new RxRefillRequestReader( enumMessageSchema.SS10_6 );
            RxRefillRequest refillRequestOrginal = refillRequestReader.GetRxRefillRequestReader( requestMessage.Message );

            // The reply is constructed from the original request and then readdressed from the
            // physician side to the pharmacy, with a new message id and both flags off.
            RxRefillResponse refillResponse = new RxRefillResponse( refillRequestOrginal );
            Guid sentMessageId = Guid.NewGuid();
            refillResponse.Header.MessageID = sentMessageId.ToString();
            refillResponse.Header.ToMailType = enumERxMailType.Pharmacy;
            refillResponse.Header.FromMailType = enumERxMailType.Physician;
            refillResponse.Header.TestMessageInd = false;
            refillResponse.Header.AuthenticateInd = false;
            refillResponse.ApprovalStatus.Approved = false;
            refillResponse.ApprovalStatus.Response = GalraNo.Erx.Data.enumSureScriptsRefillStatus.DENIED;
            // The caller's reason is cast to the 10.6 deny-reason enum by numeric value, so the
            // caller's values must line up with that enum.
            refillResponse.ApprovalStatus.DenyReason = (GalraNo.Erx.Data.enumSureScriptsDenyReason)deniedRefillRequest.Reason;
            refillResponse.ApprovalStatus.Note = deniedRefillRequest.Note;
            refillResponse.MedicationPrescribed.Refills.Quantity = "0";
            // Both sections carry zero refills typed as a number of refills, while the 10.6
            // approval uses the additional-refills type.
            refillResponse.MedicationPrescribed.Refills.RefillType = GalraNo.Erx.Data.enumSureScriptRefillType.NUMBEROFREFILLS;
            refillResponse.MedicationPrescribed.WrittenDate = DateTime.Now;
            // Each section keeps the potency unit code from the matching section of the original
            // request.
            refillResponse.MedicationPrescribed.Quantity.PotencyUnitCode = refillRequestOrginal.MedicationPrescribed.Quantity.PotencyUnitCode;
            refillResponse.MedicationDispensed.Refills.Quantity = "0";
            refillResponse.MedicationDispensed.Refills.RefillType = GalraNo.Erx.Data.enumSureScriptRefillType.NUMBEROFREFILLS;
            refillResponse.MedicationDispensed.WrittenDate = DateTime.Now;
            refillResponse.MedicationDispensed.Quantity.PotencyUnitCode = refillRequestOrginal.MedicationDispensed.Quantity.PotencyUnitCode;
            // An empty dispensed drug description is replaced by the prescribed section, the same
            // as in the 10.6 approval.
            if ( String.IsNullOrEmpty( refillResponse.MedicationDispensed.DrugDescription ) )
                refillResponse.MedicationDispensed = refillResponse.MedicationPrescribed;

            RxRefillResponseWriter refillResponseWriter = new RxRefillResponseWriter( enumMessageSchema.SS10_6 );
            // The writer returns the reply text, and that text is stored in history and export
            // below.
            string messageText = refillResponseWriter.WriteXML( refillResponse );

            erxDataAccess = this.CreateService<IErxDataAccess>();
            using ( erxDataAccess as IDisposable )
            {
                string enrollmentType = "SURESCRIPTS";
                string messageType = "RefillResponse";

                Guid renewedMedicationUniqueId = Guid.Empty;
                // The medication id for history is chosen in three cases. With no encounter it
                // stays Guid.Empty, because TryParse is not reached. With an encounter and a
                // UniqID that parses as a Guid, the parsed id is used. Otherwise TryParse leaves
                // Guid.Empty and the id is looked up by person, NDC and practice.
                if ( encounterId != Guid.Empty && !Guid.TryParse( refillRequestOrginal.MedicationPrescribed.UniqID, out renewedMedicationUniqueId ) )
                {
                    renewedMedicationUniqueId = erxDataAccess.GetRefillMedicationUniqueId( erxRefillDetails.PersonId, erxRefillDetails.NdcId, erxRefillDetails.PracticeId );
                }

                // A status must be assinged to the request, this does it.  
                erxDataAccess.UpdateErxHistory( deniedRefillRequest.RequestId, messageType, messageText );
                // The last history argument is that medication id, following the 10.6 approval,
                // which passes the renewed medication id in the same place.
                erxDataAccess.AddToErxHistory( enrollmentType, messageType, messageText, sentMessageId, erxRefillDetails.PharmacyId, erxRefillDetails.ProviderId, erxRefillDetails.PersonId, renewedMedicationUniqueId );
                erxDataAccess.AddToSureScriptsMsgExport( messageText, messageType, sentMessageId, "P" );
                erxDataAccess.UpdateErxRefillRequest( deniedRefillRequest.RequestId, sentMessageId );
            }

            erxDataAccess = this.CreateService<IErxDataAccess>();
            using ( erxDataAccess as IDisposable )
            {
                // As on the other paths, the workflow task is completed only if it has not been
                // accepted.
                Guid taskId = erxDataAccess.GetWorkFlowTaskId( deniedRefillRequest.RequestId );
                if ( !erxDataAccess.IsWorkflowTaskAccepted( taskId ) )
                {
                    erxDataAccess.CompleteErxRefillRequestWorkflowTask( taskId );
                }
            }

            // The email id stays Guid.Empty when there is no encounter, and that empty id goes to
            // the unmatched status update below.
            Guid enmailId = Guid.Empty;
            if ( encounterId != Guid.Empty )
            {
                // The 10.6 note uses the caller's deny reason.
                enmailId = CreatePatientEmailPerSureScriptsVersion106Format( erxRefillDetails, encounterId, false, 0, (GalraNo.Erx.Data.enumSureScriptsDenyReason)deniedRefillRequest.Reason, deniedRefillRequest.Note );
            }

            erxDataAccess = this.CreateService<IErxDataAccess>();
            using ( erxDataAccess as IDisposable )
            {
                // A request with an encounter updates the normal request status. A request without
                // one goes through the unmatched-request status call; both pass code 'D'.
                if ( encounterId != Guid.Empty )
                {
                    erxDataAccess.UpdateErxRefillRequestStatus( deniedRefillRequest.RequestId, enmailId, "D" );
                }
                else
                {
                    erxDataAccess.UpdateErxUnMatchedRefillRequestStatus( deniedRefillRequest.RequestId, enmailId, "D" );
                }
            }

            return refillResult;
        }

        /// <summary>
        /// Creates a patient email per the 4_20 SureScripts format.
        /// </summary>
        /// <param name="erxRefillDetails">The erx refill details.</param>
        /// <param name="encounterId">The encounter id.</param>
        /// <param name="approved">True or false, whether the refill was approved.</param>
        /// <param name="refills">The number of refill requested.</param>
        /// <param name="denyReason">The refill denied reason, if approved is false.</param>
        /// <param name="note">A note.</param>
        /// <returns>An email id.</returns>
        private Guid CreatePatientEmailPerSureScriptsVersion420Format( ErxRefillDetails erxRefillDetails, Guid encounterId, bool approved, int refills, GalraNo.Engine.Erx.SureScripts._4_20.enumSureScriptsDenyReason denyReason, string note )
        {
            #region Format email text
            // Fills a fixed text template with twenty placeholders. In order they are the time and
            // the signing user, then the pharmacy's name, address, city, state, zip and formatted
            // phone, then the request date, drug, sig, amount, days supply, refill count, last
            // fill date and the two notes. The text ends with APPROVED or DENIED and its detail in
            // parentheses.
            String emailTemplate = "Medication Renewal Request\r\nTime: {0}\r\nUser: {1}, {2}\r\n\r\nPharmacy\r\n{3}\r\n{4}\r\n{5}, {6} {7}\r\n{8}\r\n\r\nPrescription\r\nRequest Date: {9}\r\nPrescription: {10}\r\nSIG: {11}\r\nQuantiy: {12}\r\nDays supply: {13}\r\nRefills: {14}\r\nLast filled: {15}\r\nNotes from Pharmacy: {16}\r\nNotes to Pharmacy: {17}\r\n{18} ({19})\r\n";

            // The user is the session user in the cached user list, and it is looked up twice,
            // once for each name. If the user is not in the list, First() gives null and reading
            // the name throws.
            string providerLastName = ListCache.Lists.Users.Where( p => p.UserId == this.Session.UserId ).DefaultIfEmpty().First().LastName;
            string providerFirstName = ListCache.Lists.Users.Where( p => p.UserId == this.Session.UserId ).DefaultIfEmpty().First().FirstName;
            string approvedMessage;
            string renewalMessage;
            if ( approved )
            {
                approvedMessage = "APPROVED";
                // The renewal wording counts one fill plus refills. Refills 1 gives '1 fill with
                // no refills', 2 gives '1 fill with 1 refill', and 3 gives '1 fill with 2
                // refills'.
                int renewalAmount = refills - 1;
                if ( renewalAmount == 0 )
                {
                    renewalMessage = "1 fill with no refills";
                }
                else
                {
                    renewalMessage = String.Format( "1 fill with {0} refill{1}", renewalAmount, ( renewalAmount > 1 ? "s" : "" ) );
                }
            }
            else
            {
                approvedMessage = "DENIED";
                // Each deny reason maps to a fixed text. eNONE and any value outside the listed
                // cases print 'Other'.
                switch ( denyReason )
                {
                    case GalraNo.Engine.Erx.SureScripts._4_20.enumSureScriptsDenyReason.ePERSON_UNKNOWN:
                        renewalMessage = "Person unknown to prescriber";
                        break;
                    case GalraNo.Engine.Erx.SureScripts._4_20.enumSureScriptsDenyReason.ePERSON_NOT_PATIENT:
                        renewalMessage = "Person never a patient";
                        break;
                    case GalraNo.Engine.Erx.SureScripts._4_20.enumSureScriptsDenyReason.ePERSON_NO_LONGER_PATIENT:
                        renewalMessage = "Person no longer a patient";
                        break;
                    case GalraNo.Engine.Erx.SureScripts._4_20.enumSureScriptsDenyReason.eREFILL_TOO_SOON:
                        renewalMessage = "Refill requested too soon";
                        break;
                    case GalraNo.Engine.Erx.SureScripts._4_20.enumSureScriptsDenyReason.eMED_NOT_PRESCRIBED:
                        renewalMessage = "Medication never prescribed";
                        break;
                    case GalraNo.Engine.Erx.SureScripts._4_20.enumSureScriptsDenyReason.ePATIENT_CONTACT_PRESCRIBER:
                        renewalMessage = "Patient must contact provider first";
                        break;
                    case GalraNo.Engine.Erx.SureScripts._4_20.enumSureScriptsDenyReason.eREFILL_NOT_APPROPRIATE:
                        renewalMessage = "Refill not appropriate";
                        break;
                    case GalraNo.Engine.Erx.SureScripts._4_20.enumSureScriptsDenyReason.eDENY_NEWRX_TO_FOLLOW:
                        renewalMessage = "Denial - New prescription to follow";
                        break;
                    case GalraNo.Engine.Erx.SureScripts._4_20.enumSureScriptsDenyReason.eNONE:
                    default:
                        renewalMessage = "Other";
                        break;
                }
            }

            // The refill count printed comes from the pharmacy's requested quantity in the
            // details, not the approved count. The approved count only shapes the renewal wording
            // at the end.
            String body = String.Format( emailTemplate,
                //time
                DateTime.Now.ToString( "MM/dd/yyyy hh:mm tt" ),
                //user
                providerLastName,
                providerFirstName,
                //  pharmacy
                erxRefillDetails.PharmacyName,
                erxRefillDetails.PharmacyAddressLine1,
                erxRefillDetails.PharmacyCity,
                erxRefillDetails.PharmacyState,
                erxRefillDetails.PharmacyZip,
                FormatPhoneNumber( erxRefillDetails.PharmacyPhone ),
                //  prescription
                //request date
                erxRefillDetails.CreateTimestamp.ToString(),
                //presription
                erxRefillDetails.RequestedMed,
                //  SIG
                erxRefillDetails.Sig,
                //  Quantity
                erxRefillDetails.RequestedAmount,
                //  Days supply
                erxRefillDetails.DaysSupply,
                //Refills
                erxRefillDetails.RequestedRefillQuantity,
                //Last Filled
                FormatDate( erxRefillDetails.LastFillDate ),
                //  notes from pharmacy
                //  notes to pharmacy
                erxRefillDetails.Notes,
                note,
                //APPROVED or DENIED,
                //Renewel message or Denial Message
                approvedMessage,
                renewalMessage );
            #endregion

            //create an email to store in database and/or as txt file
            Guid emailId = Guid.NewGuid();

            #region Determine where email will be stored
            // The target folder comes from the documents messaging path preference. When that
            // preference is absent the folder is empty and the file name below is relative to the
            // process's current directory.
            string emailFilePath = string.Empty;
            UniversalPreference filePath = PreferenceCache.Groups.Universal.Where( p => p.UniversalPreferenceKey == UniversalPreferenceKey.eDocumentsMessagingPath ).DefaultIfEmpty().First();
            if ( filePath != null )
            {
                emailFilePath = filePath.UserPreferenceValue.GetString();
            }
            // The blob flag comes from the first system preference group, and the blob DSN is only
            // read when the flag is set.
            bool storeAsBlob = PreferenceCache.Groups.System.First().Preference<bool>( SystemInformationKey.eRefillEmailAsBlob );

            string blobDSN = string.Empty;
            if ( storeAsBlob )
            {
                UniversalPreference blobDsn = PreferenceCache.Groups.Universal.Where( p => p.UniversalPreferenceKey == UniversalPreferenceKey.eDefaultBlobStreamDsn ).DefaultIfEmpty().First();
                if ( blobDsn != null )
                {
                    blobDSN = blobDsn.UserPreferenceValue.GetString();
                }
            }

            string filePathName = string.Empty;
            try
            {
                // The file is named by the new email id with a .txt extension inside the
                // configured folder. An ArgumentException from an invalid folder value is logged
                // and rethrown as the inner exception.
                filePathName = Path.ChangeExtension( Path.Combine( emailFilePath, emailId.ToString() ), "txt" );
            }
            catch ( ArgumentException ex )
            {
                Logger.Error( "unable to format file path for patient email" );
                throw new Exception( String.Format( "approve refill failed, see inner exception" ), ex );
            }
            #endregion

            #region Write the email stream to the method determined above
            // The text file is written whether or not storeAsBlob is set; the flag and DSN are
            // only recorded on the email row. Disposing in finally flushes and closes the writer
            // even when WriteLine throws.
            StreamWriter sw = new StreamWriter( filePathName );
            try
            {
                sw.WriteLine( body );
            }
            finally
            {
                if ( sw != null )
                {
                    ( (IDisposable)sw ).Dispose();
                }
            }
            #endregion

            #region Create the email record to be saved...oh my giddies this is unweildy!
            // The email record points at the written file and carries the session's enterprise,
            // practice and user with the encounter and person. Its id is what the callers store as
            // the email id on the request status.
            ErxPatientEmail patientEmail = new ErxPatientEmail();
            patientEmail.BlobDSN = blobDSN;
            patientEmail.EmailFilePath = filePathName;
            patientEmail.EmailId = emailId;
            patientEmail.EncounterId = encounterId;
            patientEmail.Enterprise = this.Session.EnterpriseId;
            patientEmail.PersonId = erxRefillDetails.PersonId;
            patientEmail.Practice = this.Session.PracticeId;
            patientEmail.StoreAsBlob = storeAsBlob;
            patientEmail.UserId = this.Session.UserId;

            // AddPatientEmail is the final step, so a failure here leaves the text file on disk
            // without a matching email row.
            IErxDataAccess erxDataAccess = this.CreateService<IErxDataAccess>();
            using ( erxDataAccess as IDisposable )
            {
                erxDataAccess.AddPatientEmail( patientEmail );
            }
            #endregion

            return emailId;
        }

        /// <summary>
        /// Creates a patient email per the 8.1E SureScripts format.
        /// </summary>
        /// <param name="erxRefillDetails">The erx refill details.</param>
        /// <param name="encounterId">The encounter id.</param>
        /// <param name="approved">True or false, whether the refill was approved.</param>
        /// <param name="refills">The number of refill requested.</param>
        /// <param name="denyReason">The refill denied reason, if approved is false.</param>
        /// <param name="note">A note.</param>
        /// <returns>An email id.</returns>
        private Guid CreatePatientEmailPerSureScriptsVersion81EFormat( ErxRefillDetails erxRefillDetails, Guid encounterId, bool approved, int refills, GalraNo.Engine.Erx.SureScripts._8_1E.enumSureScriptsDenyReason denyReason, string note )
        {
            #region Format email text
            // Builds the same text as the 4.20 email builder, with the same twenty placeholders,
            // and differs only in the deny-reason enum it switches on.
            String emailTemplate = "Medication Renewal Request\r\nTime: {0}\r\nUser: {1}, {2}\r\n\r\nPharmacy\r\n{3}\r\n{4}\r\n{5}, {6} {7}\r\n{8}\r\n\r\nPrescription\r\nRequest Date: {9}\r\nPrescription: {10}\r\nSIG: {11}\r\nQuantiy: {12}\r\nDays supply: {13}\r\nRefills: {14}\r\nLast filled: {15}\r\nNotes from Pharmacy: {16}\r\nNotes to Pharmacy: {17}\r\n{18} ({19})\r\n";

            // The session user must be in the cached user list, because the null from
            // DefaultIfEmpty would otherwise be read for the name.
            string providerLastName = ListCache.Lists.Users.Where( p => p.UserId == this.Session.UserId ).DefaultIfEmpty().First().LastName;
            string providerFirstName = ListCache.Lists.Users.Where( p => p.UserId == this.Session.UserId ).DefaultIfEmpty().First().FirstName;
            string approvedMessage;
            string renewalMessage;
            if ( approved )
            {
                approvedMessage = "APPROVED";
                // Refills 1 gives '1 fill with no refills'. Any larger count gives one fill plus
                // count minus one refills, with a plural 's' from 2 refills up.
                int renewalAmount = refills - 1;
                if ( renewalAmount == 0 )
                {
                    renewalMessage = "1 fill with no refills";
                }
                else
                {
                    renewalMessage = String.Format( "1 fill with {0} refill{1}", renewalAmount, ( renewalAmount > 1 ? "s" : "" ) );
                }
            }
            else
            {
                approvedMessage = "DENIED";
                // The 8.1E reasons map to the same texts as the 4.20 reasons, and an unlisted
                // value prints 'Other'.
                switch ( denyReason )
                {
                    case GalraNo.Engine.Erx.SureScripts._8_1E.enumSureScriptsDenyReason.ePERSON_UNKNOWN:
                        renewalMessage = "Person unknown to prescriber";
                        break;
                    case GalraNo.Engine.Erx.SureScripts._8_1E.enumSureScriptsDenyReason.ePERSON_NOT_PATIENT:
                        renewalMessage = "Person never a patient";
                        break;
                    case GalraNo.Engine.Erx.SureScripts._8_1E.enumSureScriptsDenyReason.ePERSON_NO_LONGER_PATIENT:
                        renewalMessage = "Person no longer a patient";
                        break;
                    case GalraNo.Engine.Erx.SureScripts._8_1E.enumSureScriptsDenyReason.eREFILL_TOO_SOON:
                        renewalMessage = "Refill requested too soon";
                        break;
                    case GalraNo.Engine.Erx.SureScripts._8_1E.enumSureScriptsDenyReason.eMED_NOT_PRESCRIBED:
                        renewalMessage = "Medication never prescribed";
                        break;
                    case GalraNo.Engine.Erx.SureScripts._8_1E.enumSureScriptsDenyReason.ePATIENT_CONTACT_PRESCRIBER:
                        renewalMessage = "Patient must contact provider first";
                        break;
                    case GalraNo.Engine.Erx.SureScripts._8_1E.enumSureScriptsDenyReason.eREFILL_NOT_APPROPRIATE:
                        renewalMessage = "Refill not appropriate";
                        break;
                    case GalraNo.Engine.Erx.SureScripts._8_1E.enumSureScriptsDenyReason.eDENY_NEWRX_TO_FOLLOW:
                        renewalMessage = "Denial - New prescription to follow";
                        break;
                    case GalraNo.Engine.Erx.SureScripts._8_1E.enumSureScriptsDenyReason.eNONE:
                    default:
                        renewalMessage = "Other";
                        break;
                }
            }

            // The phone and the last fill date are formatted by FormatPhoneNumber and FormatDate;
            // every other value is inserted as it is.
            String body = String.Format( emailTemplate,
                //time
                DateTime.Now.ToString( "MM/dd/yyyy hh:mm tt" ),
                //user
                providerLastName,
                providerFirstName,
                //  pharmacy
                erxRefillDetails.PharmacyName,
                erxRefillDetails.PharmacyAddressLine1,
                erxRefillDetails.PharmacyCity,
                erxRefillDetails.PharmacyState,
                erxRefillDetails.PharmacyZip,
                FormatPhoneNumber( erxRefillDetails.PharmacyPhone ),
                //  prescription
                //request date
                erxRefillDetails.CreateTimestamp.ToString(),
                //presription
                erxRefillDetails.RequestedMed,
                //  SIG
                erxRefillDetails.Sig,
                //  Quantity
                erxRefillDetails.RequestedAmount,
                //  Days supply
                erxRefillDetails.DaysSupply,
                //Refills
                erxRefillDetails.RequestedRefillQuantity,
                //Last Filled
                FormatDate( erxRefillDetails.LastFillDate ),
                //  notes from pharmacy
                //  notes to pharmacy
                erxRefillDetails.Notes,
                note,
                //APPROVED or DENIED,
                //Renewel message or Denial Message
                approvedMessage,
                renewalMessage );
            #endregion

            //create an email to store in database and/or as txt file
            Guid emailId = Guid.NewGuid();

            #region Determine where email will be stored
            string emailFilePath = string.Empty;
            // The folder preference and blob settings are read the same way as in the 4.20
            // builder.
            UniversalPreference filePath = PreferenceCache.Groups.Universal.Where( p => p.UniversalPreferenceKey == UniversalPreferenceKey.eDocumentsMessagingPath ).DefaultIfEmpty().First();
            if ( filePath != null )
            {
                emailFilePath = filePath.UserPreferenceValue.GetString();
            }
            bool storeAsBlob = PreferenceCache.Groups.System.First().Preference<bool>( SystemInformationKey.eRefillEmailAsBlob );

            String blobDSN = String.Empty;
            if ( storeAsBlob )
            {
                UniversalPreference blobDsn = PreferenceCache.Groups.Universal.Where( p => p.UniversalPreferenceKey == UniversalPreferenceKey.eDefaultBlobStreamDsn ).DefaultIfEmpty().First();
                if ( blobDsn != null )
                {
                    blobDSN = blobDsn.UserPreferenceValue.GetString();
                }
            }

            string filePathName = string.Empty;
            try
            {
                // The file is named by the email id with a .txt extension, and a path-format error
                // is logged and rethrown.
                filePathName = Path.ChangeExtension( Path.Combine( emailFilePath, emailId.ToString() ), "txt" );
            }
            catch ( ArgumentException ex )
            {
                Logger.Error( "unable to format file path for patient email" );
                throw new Exception( String.Format( "approve refill failed, see inner exception" ), ex );
            }
            #endregion

            #region Write the email stream to the method determined above
            // The file is written and the writer disposed in finally, regardless of the blob flag.
            StreamWriter sw = new StreamWriter( filePathName );
            try
            {
                sw.WriteLine( body );
            }
            finally
            {
                if ( sw != null )
                {
                    ( (IDisposable)sw ).Dispose();
                }
            }
            #endregion

            #region Create the email record to be saved...oh my giddies this is unweildy!
            ErxPatientEmail patientEmail = new ErxPatientEmail();
            patientEmail.BlobDSN = blobDSN;
            patientEmail.EmailFilePath = filePathName;
            patientEmail.EmailId = emailId;
            patientEmail.EncounterId = encounterId;
            patientEmail.Enterprise = this.Session.EnterpriseId;
            patientEmail.PersonId = erxRefillDetails.PersonId;
            patientEmail.Practice = this.Session.PracticeId;
            patientEmail.StoreAsBlob = storeAsBlob;
            patientEmail.UserId = this.Session.UserId;

            // The email row is saved last, and its id is returned to the caller to store on the
            // request.
            IErxDataAccess erxDataAccess = this.CreateService<IErxDataAccess>();
            using ( erxDataAccess as IDisposable )
            {
                erxDataAccess.AddPatientEmail( patientEmail );
            }
            #endregion

            return emailId;
        }

        /// <summary>
        /// Creates a patient email per the 10.6 SureScripts format.
        /// </summary>
        /// <param name="erxRefillDetails">The erx refill details.</param>
        /// <param name="encounterId">The encounter id.</param>
        /// <param name="approved">True or false, whether the refill was approved.</param>
        /// <param name="refills">The number of refill requested.</param>
        /// <param name="denyReason">The refill denied reason, if approved is false.</param>
        /// <param name="note">A note.</param>
        /// <returns>An email id.</returns>
        private Guid CreatePatientEmailPerSureScriptsVersion106Format( ErxRefillDetails erxRefillDetails, Guid encounterId, bool approved, int refills, GalraNo.Erx.Data.enumSureScriptsDenyReason denyReason, string note )
        {
            #region Format email text
            // Builds the same text as the other two email builders, switching on the 10.6
            // library's deny-reason enum. It is called from the 10.6 approval, and from the 10.6
            // denial only when an encounter is given.
            String emailTemplate = "Medication Renewal Request\r\nTime: {0}\r\nUser: {1}, {2}\r\n\r\nPharmacy\r\n{3}\r\n{4}\r\n{5}, {6} {7}\r\n{8}\r\n\r\nPrescription\r\nRequest Date: {9}\r\nPrescription: {10}\r\nSIG: {11}\r\nQuantiy: {12}\r\nDays supply: {13}\r\nRefills: {14}\r\nLast filled: {15}\r\nNotes from Pharmacy: {16}\r\nNotes to Pharmacy: {17}\r\n{18} ({19})\r\n";

            // As in the other builders, the session user must exist in the cached list for both
            // name reads.
            string providerLastName = ListCache.Lists.Users.Where( p => p.UserId == this.Session.UserId ).DefaultIfEmpty().First().LastName;
            string providerFirstName = ListCache.Lists.Users.Where( p => p.UserId == this.Session.UserId ).DefaultIfEmpty().First().FirstName;
            string approvedMessage;
            string renewalMessage;
            if ( approved )
            {
                approvedMessage = "APPROVED";
                // The renewal wording is the same: the approved count minus one is shown as
                // refills after the first fill.
                int renewalAmount = refills - 1;
                if ( renewalAmount == 0 )
                {
                    renewalMessage = "1 fill with no refills";
                }
                else
                {
                    renewalMessage = String.Format( "1 fill with {0} refill{1}", renewalAmount, ( renewalAmount > 1 ? "s" : "" ) );
                }
            }
            else
            {
                approvedMessage = "DENIED";
                // The 10.6 reason names have no underscores, but the texts match the other
                // builders, and NONE or an unlisted value prints 'Other'.
                switch ( denyReason )
                {
                    case GalraNo.Erx.Data.enumSureScriptsDenyReason.PERSONUNKNOWN:
                        renewalMessage = "Person unknown to prescriber";
                        break;
                    case GalraNo.Erx.Data.enumSureScriptsDenyReason.PERSONNOTPATIENT:
                        renewalMessage = "Person never a patient";
                        break;
                    case GalraNo.Erx.Data.enumSureScriptsDenyReason.PERSONNOLONGERPATIENT:
                        renewalMessage = "Person no longer a patient";
                        break;
                    case GalraNo.Erx.Data.enumSureScriptsDenyReason.REFILLTOOSOON:
                        renewalMessage = "Refill requested too soon";
                        break;
                    case GalraNo.Erx.Data.enumSureScriptsDenyReason.MEDNOTPRESCRIBED:
                        renewalMessage = "Medication never prescribed";
                        break;
                    case GalraNo.Erx.Data.enumSureScriptsDenyReason.PATIENTCONTACTPRESCRIBER:
                        renewalMessage = "Patient must contact provider first";
                        break;
                    case GalraNo.Erx.Data.enumSureScriptsDenyReason.REFILLNOTAPPROPRIATE:
                        renewalMessage = "Refill not appropriate";
                        break;
                    case GalraNo.Erx.Data.enumSureScriptsDenyReason.DENYNEWRXTOFOLLOW:
                        renewalMessage = "Denial - New prescription to follow";
                        break;
                    case GalraNo.Erx.Data.enumSureScriptsDenyReason.NONE:
                    default:
                        renewalMessage = "Other";
                        break;
                }
            }

            // The pharmacy phone and last fill date go through the shared formatters, which expect
            // a ten- or seven-character phone and an eight-character date.
            String body = String.Format( emailTemplate,
                //time
                DateTime.Now.ToString( "MM/dd/yyyy hh:mm tt" ),
                //user
                providerLastName,
                providerFirstName,
                //  pharmacy
                erxRefillDetails.PharmacyName,
                erxRefillDetails.PharmacyAddressLine1,
                erxRefillDetails.PharmacyCity,
                erxRefillDetails.PharmacyState,
                erxRefillDetails.PharmacyZip,
                FormatPhoneNumber( erxRefillDetails.PharmacyPhone ),
                //  prescription
                //request date
                erxRefillDetails.CreateTimestamp.ToString(),
                //presription
                erxRefillDetails.RequestedMed,
                //  SIG
                erxRefillDetails.Sig,
                //  Quantity
                erxRefillDetails.RequestedAmount,
                //  Days supply
                erxRefillDetails.DaysSupply,
                //Refills
                erxRefillDetails.RequestedRefillQuantity,
                //Last Filled
                FormatDate( erxRefillDetails.LastFillDate ),
                //  notes from pharmacy
                //  notes to pharmacy
                erxRefillDetails.Notes,
                note,
                //APPROVED or DENIED,
                //Renewel message or Denial Message
                approvedMessage,
                renewalMessage );
            #endregion

            //create an email to store in database and/or as txt file
            Guid emailId = Guid.NewGuid();

            #region Determine where email will be stored
            string emailFilePath = string.Empty;
            // The folder preference, blob flag and DSN are read the same way as in the other
            // builders.
            UniversalPreference filePath = PreferenceCache.Groups.Universal.Where( p => p.UniversalPreferenceKey == UniversalPreferenceKey.eDocumentsMessagingPath ).DefaultIfEmpty().First();
            if ( filePath != null )
            {
                emailFilePath = filePath.UserPreferenceValue.GetString();
            }
            bool storeAsBlob = PreferenceCache.Groups.System.First().Preference<bool>( SystemInformationKey.eRefillEmailAsBlob );

            String blobDSN = String.Empty;
            if ( storeAsBlob )
            {
                UniversalPreference blobDsn = PreferenceCache.Groups.Universal.Where( p => p.UniversalPreferenceKey == UniversalPreferenceKey.eDefaultBlobStreamDsn ).DefaultIfEmpty().First();
                if ( blobDsn != null )
                {
                    blobDSN = blobDsn.UserPreferenceValue.GetString();
                }
            }

            string filePathName = string.Empty;
            try
            {
                // Naming and error handling match the other builders: the email id plus .txt, and
                // an ArgumentException wrapped and rethrown.
                filePathName = Path.ChangeExtension( Path.Combine( emailFilePath, emailId.ToString() ), "txt" );
            }
            catch ( ArgumentException ex )
            {
                Logger.Error( "unable to format file path for patient email" );
                throw new Exception( String.Format( "approve refill failed, see inner exception" ), ex );
            }
            #endregion

            #region Write the email stream to the method determined above
            // The file is written and disposed in finally whatever the blob flag says.
            StreamWriter sw = new StreamWriter( filePathName );
            try
            {
                sw.WriteLine( body );
            }
            finally
            {
                if ( sw != null )
                {
                    ( (IDisposable)sw ).Dispose();
                }
            }
            #endregion

            #region Create the email record to be saved...oh my giddies this is unweildy!
            ErxPatientEmail patientEmail = new ErxPatientEmail();
            patientEmail.BlobDSN = blobDSN;
            patientEmail.EmailFilePath = filePathName;
            patientEmail.EmailId = emailId;
            patientEmail.EncounterId = encounterId;
            patientEmail.Enterprise = this.Session.EnterpriseId;
            patientEmail.PersonId = erxRefillDetails.PersonId;
            patientEmail.Practice = this.Session.PracticeId;
            patientEmail.StoreAsBlob = storeAsBlob;
            patientEmail.UserId = this.Session.UserId;

            // The record is saved after the file exists, and its id is returned for the status
            // update.
            IErxDataAccess erxDataAccess = this.CreateService<IErxDataAccess>();
            using ( erxDataAccess as IDisposable )
            {
                erxDataAccess.AddPatientEmail( patientEmail );
            }
            #endregion

            return emailId;
        }

        /// <summary>
        /// Formats a phone number.
        /// </summary>
        /// <param name="value">The value to format.</param>
        /// <returns>A formated phone number.</returns>
        private static string FormatPhoneNumber( string value )
        {
            // The value must not be null because it is trimmed first. Ten characters such as
            // '0123456789' become '(012) 345-6789', seven such as '1234567' become '123-4567', and
            // any other length is returned trimmed but otherwise unchanged. The characters are not
            // checked to be digits.
            value = value.Trim();

            string formattedValue = value;

            if ( value.Length == 10 )
            {
                formattedValue = string.Format( "({0}) {1}-{2}", value.Substring( 0, 3 ), value.Substring( 3, 3 ), value.Substring( 6, 4 ) );
            }
            else if ( value.Length == 7 )
            {
                formattedValue = string.Format( "{0}-{1}", value.Substring( 0, 3 ), value.Substring( 3, 4 ) );
            }

            return formattedValue;
        }

        /// <summary>
        /// Formats a date.
        /// </summary>
        /// <param name="value">The value to format.</param>
        /// <returns>A formated date.</returns>
        private static string FormatDate( string value )
        {
            // Expects an eight-character year-month-day string and must not be null. After
            // trimming, a value of any other length prints as empty.
            value = value.Trim();

            if ( value.Length != 8 )
                return "";

            // Characters are rearranged by position only: placeholder 0 is the separator, then
            // month, day and year, so 'abcdefgh' becomes 'ef/gh/abcd'. Nothing checks that the
            // characters are digits or form a valid date.
            string formattedValue = String.Format( "{1}{0}{2}{0}{3}", "/", value.Substring( 4, 2 ), value.Substring( 6, 2 ), value.Substring( 0, 4 ) );

            return formattedValue;
        }

        /// <summary>
        /// Gets the SureScripts format verion from the application database information.
        /// </summary>
        /// <returns>A Version, from SureScripts.</returns>
        private Version GetSureScriptsFormatVersion()
        {
            // The format version is derived from the application database's version string on
            // every call, with no caching here. VersionHelper.ConvertToVersion decides how that
            // string maps onto the Version values that the callers compare against.
            Version sureScriptsVersion;
            IApplicationInfoDataAccess applicationInfoDataAccess = this.CreateService<IApplicationInfoDataAccess>();
            using ( applicationInfoDataAccess as IDisposable )
            {
                string applicationInfoDatabaseVersion = applicationInfoDataAccess.GetDbVersion();
                sureScriptsVersion = VersionHelper.ConvertToVersion( applicationInfoDatabaseVersion );
            }

            return sureScriptsVersion;
        }
    }
}
