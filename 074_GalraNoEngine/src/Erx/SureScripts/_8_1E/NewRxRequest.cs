using System;

namespace GalraNo.Engine.Erx.SureScripts._8_1E
{
    /// <summary>
    /// Outgoing new-prescription message; RefillRequest and RefillResponse derive from it, so
    /// defaults set here apply to all three.
    /// </summary>
    public class NewRxRequest
    {
        public NewRxRequest()
        {
            RxId = Guid.Empty;
            OrderId = Guid.Empty;
            Gender = enumSureScriptsGender.eUNKNOWN;
            EnrollmentType = Contract.Erx.enumEnrollmentType.eNEW_CROP;
            UserId = "0";
            Pharmacy = new Pharmacy();
            Medication = new Medication();
            PersonId = Guid.Empty;
            PharmacyId = Guid.Empty;
            ProviderId = Guid.Empty;
            SupervisingProviderId = string.Empty;
            EnterpriseId = string.Empty;
            PracticeId = string.Empty;
            RequireSupervisor = false;
            Patient = new erxPatient();
            Prescriber = new Prescriber();
            // Supervisor is always a non-null Prescriber, so writers receive an empty supervisor
            // when SetSupervisor is never called.
            Supervisor = new Prescriber();
            Header = new RoutingInfo();
            RxReferenceNumber = string.Empty;
            BenefitsCoordination = new BenefitsCoordination();
            SubstituteGenericForBrand = false;
            InternalPharmacy = false;

            Stat = false;
        }
        public Guid RxId { get; set; }
        public Guid OrderId { get; set; }
        public enumSureScriptsGender Gender { get; set; }

        public Contract.Erx.enumEnrollmentType EnrollmentType { get; set; }
        public string UserId { get; set; }
        public Pharmacy Pharmacy { get; set; }      //1
        public Medication Medication { get; set; }  //journal //1
        public Guid PersonId { get; set; }
        public Guid PharmacyId { get; set; }
        public Guid ProviderId { get; set; }
        public string SupervisingProviderId { get; set; }
        public string EnterpriseId { get; set; }
        public string PracticeId { get; set; }
        public bool RequireSupervisor { get; set; }
        public erxPatient Patient { get; set; }         //0..2
        public Prescriber Prescriber { get; set; }      //1..2
        public Prescriber Supervisor { get; set; }
        public RoutingInfo Header { get; set; }         // 1
        public string RxReferenceNumber { get; set; }
        public BenefitsCoordination BenefitsCoordination { get; set; }
        public bool SubstituteGenericForBrand { get; set; }
        public Boolean InternalPharmacy { get; set; }

        public bool Stat { get; set; }


        /// <summary>
        /// Appends to the contact and ID collections instead of replacing them, so calling this
        /// twice duplicates every phone, fax and ID entry.
        /// </summary>
        public void SetPharmacy(Contract.Pharmacies.Pharmacy pharmacy)
        {
            // Only the chief pharmacist's name is known, so it goes into LastName and the other
            // name parts are cleared.
            Pharmacy.Pharmacist.FirstName = string.Empty;
            Pharmacy.Pharmacist.LastName = pharmacy.ChiefPharmName;
            Pharmacy.Pharmacist.MiddleName = string.Empty;
            Pharmacy.Pharmacist.SuffixName = string.Empty;
            Pharmacy.Pharmacist.PrefixName = string.Empty;

            Pharmacy.Address.AddressLine1 = pharmacy.AddressLine1;
            Pharmacy.Address.AddressLine2 = pharmacy.AddressLine2;
            Pharmacy.Address.City = pharmacy.City;
            Pharmacy.Address.State = pharmacy.State;
            Pharmacy.Address.Zip = pharmacy.Zip;
            Pharmacy.ContactNumbers.Add(new ContactNumber(pharmacy.PhoneNumber, enumSureScriptsCNType.eTELEPHONE));
            Pharmacy.ContactNumbers.Add(new ContactNumber(pharmacy.Fax, enumSureScriptsCNType.eFAX));

            Pharmacy.StoreName = pharmacy.Name;
            Pharmacy.PharmacyIDs.Add(new Identification(pharmacy.NcpdpId, enumSureScriptsIDType.eNCPDP));
            Pharmacy.PharmacyIDs.Add(new Identification(pharmacy.PharmacyId.ToString(), enumSureScriptsIDType.eFILE_ID));
        }


        /// <summary>
        /// Set InternalPharmacy before calling this; the SSN is added only if the flag is already
        /// true at call time.
        /// </summary>
        public void SetPatient(Contract.Persons.Person patient)
        {
            Patient.Address.AddressLine1 = patient.AddressLine1;
            Patient.Address.AddressLine2 = patient.AddressLine2;
            Patient.Address.City = patient.City;
            Patient.Address.State = patient.State;
            Patient.Address.Zip = patient.Zip;
            Patient.ContactNumbers.Add(new ContactNumber(patient.HomePhone, enumSureScriptsCNType.eHOME_PHONE));
            Patient.PatientIds.Add(new Identification(patient.PersonId.ToString(), enumSureScriptsIDType.eFILE_ID));
            if (InternalPharmacy)
            {
                //add social security to the transaction since this is an internal pharmacy
                Patient.PatientIds.Add(new Identification(patient.Ssn, enumSureScriptsIDType.eSOCIAL_SECURITY));
            }
            Patient.Name.FirstName = patient.FirstName;
            Patient.Name.LastName = patient.LastName;
            Patient.Name.MiddleName = patient.MiddleName;
            Patient.Name.SuffixName = patient.Suffix;
            Patient.Name.PrefixName = patient.Prefix;
            Patient.DateOfBirth = patient.DateOfBirth;

            // Sex must be non-null or ToUpper throws; any value other than M or F leaves the
            // gender at its prior value.
            if (patient.Sex.ToUpper().Equals("M"))
                Patient.Gender = enumSureScriptsGender.eMALE;
            else if (patient.Sex.ToUpper().Equals("F"))
                Patient.Gender = enumSureScriptsGender.eFEMALE;



        }


        /// <summary>
        /// Like the other setters, this appends IDs and contact numbers, so repeated calls produce
        /// duplicates.
        /// </summary>
        public void SetPrescriber(GalraNo.iFX.Cache.ErxProvider prescriber, GalraNo.iFX.Cache.ProviderPractice providerPractice, GalraNo.iFX.Cache.Provider provider)
        {
            Prescriber.Address.AddressLine1 = prescriber.AddressLine1;
            Prescriber.Address.AddressLine2 = prescriber.AddressLine2;
            Prescriber.Address.City = prescriber.City;
            Prescriber.Address.State = prescriber.State;
            Prescriber.Address.Zip = prescriber.Zip;
            Prescriber.ContactNumbers.Add(new ContactNumber(prescriber.Phone, enumSureScriptsCNType.ePRIMARY_CONTACT));
            Prescriber.ContactNumbers.Add(new ContactNumber(prescriber.Fax, enumSureScriptsCNType.eFAX));
            Prescriber.EmailAddress = provider.Email;
            Prescriber.PrescriberIDs.Add(new Identification(providerPractice.DeaNumber, enumSureScriptsIDType.eDEA_NUMBER));
            Prescriber.PrescriberIDs.Add(new Identification(provider.NationalProviderId, enumSureScriptsIDType.eNPI));
            Prescriber.PrescriberIDs.Add(new Identification(prescriber.SpiNbr, enumSureScriptsIDType.eSPI));
            Prescriber.Name.FirstName = provider.FirstName;
            Prescriber.Name.LastName = provider.LastName;
            Prescriber.Name.MiddleName = provider.MiddleName;
            // The degree suffix and the state licence ID are sent only when the universal
            // standalone-RCM preference is on; it defaults to false.
            var BetterRCM = GalraNo.iFX.Cache.PreferenceHelper.GetUniversalPreference<Boolean>(false, iFX.Cache.UniversalPreferenceKey.eSTANDALONE_RCM_CLAIM);
            if (BetterRCM)
            {
                Prescriber.Name.SuffixName = provider.Degree;
                                    //send NM1/08
                if (provider.OtherLicDescription.ToUpper().Equals("CTP"))
                    Prescriber.PrescriberIDs.Add(new Identification(provider.OtherLicId, enumSureScriptsIDType.eSTATE_LICENSE_NUMBER));
                }
        }


        public void SetPrescriberAgent(GalraNo.iFX.Cache.User prescriberAgent)
        {
            Prescriber.AgentName.FirstName = prescriberAgent.FirstName;
            Prescriber.AgentName.LastName = prescriberAgent.LastName;
            Prescriber.AgentName.MiddleName = prescriberAgent.MiddleInitial;
        }


        /// <summary>
        /// Erx and practice records may be null and then contribute no SPI or DEA ID; the provider
        /// record is required.
        /// </summary>
        public void SetSupervisor(GalraNo.iFX.Cache.ErxProvider supervisorErx, GalraNo.iFX.Cache.ProviderPractice supervisorPractice, GalraNo.iFX.Cache.Provider supervisorProvider)
        {
            // Address and phone come from the provider record, not the eRx record as in
            // SetPrescriber.
            Supervisor.Address.AddressLine1 = supervisorProvider.AddressLine1;
            Supervisor.Address.AddressLine2 = supervisorProvider.AddressLine2;
            Supervisor.Address.City = supervisorProvider.City;
            Supervisor.Address.State = supervisorProvider.State;
            Supervisor.Address.Zip = supervisorProvider.ZipCode;
            Supervisor.ContactNumbers.Add(new ContactNumber(supervisorProvider.PhoneNumber, enumSureScriptsCNType.eTELEPHONE));
            Supervisor.EmailAddress = supervisorProvider.Email;
            // 9/7/2011-27292
            Supervisor.PrescriberIDs.Add(new Identification(supervisorProvider.NationalProviderId, enumSureScriptsIDType.eNPI));

            //Supervisor Name
            Supervisor.Name.FirstName = supervisorProvider.FirstName;
            Supervisor.Name.MiddleName = supervisorProvider.MiddleName;
            Supervisor.Name.LastName = supervisorProvider.LastName;


            if (supervisorErx != null)
                Supervisor.PrescriberIDs.Add(new Identification(supervisorErx.SpiNbr, enumSureScriptsIDType.eSPI));

            if (supervisorPractice != null)
                Supervisor.PrescriberIDs.Add(new Identification(supervisorPractice.DeaNumber, enumSureScriptsIDType.eDEA_NUMBER));
        }



        /// <summary>
        /// Mutates the caller's medication: an empty refill count is rewritten to "0" on the passed
        /// object.
        /// </summary>
        public void SetMedication(GalraNo.Contract.ClinicalChart.PatientMedication patientMedication, GalraNo.Contract.MedicationMaster.MedicationMaster medicationMaster)
        {
            if (string.IsNullOrEmpty(patientMedication.RXRefills))
                patientMedication.RXRefills = "0";
            string medName = patientMedication.MedicationName;
            bool substitionAllowed = false;
            // Generic substitution happens only when the request allows it, the brand was chosen
            // and dispense-as-written is off.
            if (SubstituteGenericForBrand && !patientMedication.IsGenericSelected && !patientMedication.DispenseAsWritten)
            {
                medName = patientMedication.GenericName;
                substitionAllowed = true;
            }
            string formText = string.Empty;
            if (substitionAllowed)
            {
                formText = medicationMaster.Form;
            }
            string drugDescription = medName;
            // A substituted generic gets dose and form appended, e.g. name "Amoxicillin", dose
            // "500 mg", form "Capsule" gives "Amoxicillin 500 mg Capsule".
            if (substitionAllowed)
            {
                //has to be non-brand
                drugDescription = string.Format("{0} {1} {2}", medName, medicationMaster.Dose, medicationMaster.Form);
            }

            Medication.DrugCoded.ProductCode = patientMedication.NDC_ID;
            Medication.DrugCoded.ProductCodeQualifier = "ND";
            Medication.MedName = medName;
            Medication.FormText = formText;
            Medication.Quantity = patientMedication.RXQuantity;
            Medication.QuantityQualifier = patientMedication.RxUnitCode;
            Medication.DrugDescription = drugDescription;
            string directions = string.Empty;
            // Internal pharmacies prefer sig codes, external ones prefer the free-text
            // description; each falls back to the other when empty.
            if (InternalPharmacy)
            {
                if (!string.IsNullOrEmpty(patientMedication.SigCodes))
                    directions = patientMedication.SigCodes;
                else
                    directions = patientMedication.SigDescription;
            }
            else
            {
                if (!string.IsNullOrEmpty(patientMedication.SigDescription))
                    directions = patientMedication.SigDescription;
                else
                    directions = patientMedication.SigCodes;
            }

            // 3/17/2011-#23670 days supplied
            int daysSupplied = 0;
            // DateTime.MinValue marks an unset date; if either date is unset, days supplied stays
            // 0.
            if (patientMedication.StopDate != DateTime.MinValue && patientMedication.StartDate != DateTime.MinValue)
            {
                // Times are dropped so the count is whole calendar days.
                var stopDate = new DateTime(patientMedication.StopDate.Year, patientMedication.StopDate.Month, patientMedication.StopDate.Day);
                var startDate = new DateTime(patientMedication.StartDate.Year, patientMedication.StartDate.Month, patientMedication.StartDate.Day);

                // Inclusive count: start the 1st and stop the 10th gives 9 + 1 = 10 days.
                daysSupplied = ((stopDate - startDate).Days) + 1;
            }

            // 4/9/2011  #23618 follow pumc.pb convention for sending stat
            string note = patientMedication.RxSpecialInstruction;
            // 7/7/2011 -#25691 (checkin#2), 25680, 25679
            // 11/7/2011 #30077: Use the Stat flag to determine if a message is "urgent"
            if (InternalPharmacy && Stat)
            {
                // Note must be non-null here. "STAT:" is prefixed once; a note already starting
                // with it in any case is left as is, and notes under 5 characters are always
                // prefixed.
                if ((note.Length >= 5) && (note.Substring(0, 5).ToUpper() != "STAT:"))
                {
                    note = "STAT:" + note;
                }
                else if (note.Length < 5)
                {
                    note = "STAT:" + note;
                }
            }

            Medication.Directions = directions;
            Medication.SubstitutionAllowed = !patientMedication.DispenseAsWritten;
            // Written and last-fill dates keep only the date part; an unset LastFilledDate stays
            // MinValue.
            Medication.WrittenDate = new DateTime(patientMedication.CreatedWhen.Year, patientMedication.CreatedWhen.Month, patientMedication.CreatedWhen.Day);
            Medication.LastFillDate = new DateTime(patientMedication.LastFilledDate.Year, patientMedication.LastFilledDate.Month, patientMedication.LastFilledDate.Day);
            Medication.DaysSupplied = daysSupplied.ToString();
            Medication.Note = note;
            Medication.Refills.Quantity = patientMedication.RXRefills;
            Medication.Refills.RefillType = enumSureScriptRefillType.eNUMBER_OF_REFILLS;
            Medication.MedType = enumSureScriptsMedType.ePRESCRIBED;
            // The order ID and the medication's unique ID both come from the same medication
            // record.
            OrderId = patientMedication.UniqueId;
            Medication.UniqID = patientMedication.UniqueId.ToString();


        }


        /// <summary>
        /// The message ID is used as both the request's RxId and the header message ID.
        /// </summary>
        public void SetTransactionData(string To, string From, string MessageID, string RelatedMessageID)
        {
            Guid rxId;
            Guid.TryParse(MessageID, out rxId);
            RxId = rxId;
            Header.To = To;
            Header.From = From;
            Header.MessageId = MessageID;
            Header.RelatesToMessageId = RelatedMessageID;
            // 10/8/2010 - 18495 Production now sends request with type P 
            Header.TestMessageInd = false;
            Header.AuthenticateInd = false;
        }

        public void SetIds(string EntepriseID, string PracticeID, string UserID)
        {
            EnterpriseId = EntepriseID;
            PracticeId = PracticeID;
            UserId = UserID;
        }
    }
}
