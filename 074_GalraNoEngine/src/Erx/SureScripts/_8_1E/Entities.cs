using System;
using System.Collections;
using System.Linq;

namespace GalraNo.Engine.Erx.SureScripts._8_1E
{
    /// <summary>
    /// Message entities of this version. Each constructor fills every string and child object, so
    /// writers can read them without null checks.
    /// </summary>
    public class Name
    {
        public string FirstName { get; set; } = string.Empty;
        public string LastName { get; set; } = string.Empty;
        public string MiddleName { get; set; } = string.Empty;
        public string PrefixName { get; set; } = string.Empty;
        public string SuffixName { get; set; } = string.Empty;

        /// <summary>"Last, First Middle", or empty when no name is set.</summary>
        public override string ToString()
        {
            string given = string.Join(" ", new[] { FirstName, MiddleName }.Where(s => !string.IsNullOrEmpty(s)));
            return string.IsNullOrEmpty(LastName) ? given : (string.IsNullOrEmpty(given) ? LastName : LastName + ", " + given);
        }
    }

    public class Address
    {
        public string AddressLine1 { get; set; } = string.Empty;
        public string AddressLine2 { get; set; } = string.Empty;
        public string City { get; set; } = string.Empty;
        public string State { get; set; } = string.Empty;
        public string Zip { get; set; } = string.Empty;
        public string PlaceLocationQualifier { get; set; } = string.Empty;

        public override string ToString()
        {
            return string.Join(", ", new[] { AddressLine1, AddressLine2, City, (State + " " + Zip).Trim() }.Where(s => !string.IsNullOrEmpty(s)));
        }
    }

    public class ContactNumber
    {
        public ContactNumber()
        {
        }

        public ContactNumber(string number, enumSureScriptsCNType type)
        {
            Number = number ?? string.Empty;
            Type = type;
        }

        public string Number { get; set; } = string.Empty;
        public enumSureScriptsCNType Type { get; set; }
    }

    public class ContactNumberCollection : CollectionBase
    {
        public void Add(ContactNumber number)
        {
            List.Add(number);
        }

        public ContactNumber this[int index]
        {
            get { return (ContactNumber)List[index]; }
        }
    }

    public class Identification
    {
        public Identification()
        {
        }

        public Identification(string id, enumSureScriptsIDType idType)
        {
            Id = id ?? string.Empty;
            IdType = idType;
        }

        public string Id { get; set; } = string.Empty;
        public enumSureScriptsIDType IdType { get; set; }
    }

    public class IdentificationCollection : CollectionBase
    {
        public void Add(Identification id)
        {
            List.Add(id);
        }

        public Identification this[int index]
        {
            get { return (Identification)List[index]; }
        }
    }

    public class erxPatient
    {
        public enum enumPatientRelationship
        {
            eUNKNOWN = 0,
            eCARDHOLDER = 1,
            eSPOUSE = 2,
            eCHILD = 3,
            eOTHER = 4
        }

        public Name Name { get; set; } = new Name();
        public Address Address { get; set; } = new Address();
        public ContactNumberCollection ContactNumbers { get; set; } = new ContactNumberCollection();
        public IdentificationCollection PatientIds { get; set; } = new IdentificationCollection();
        public DateTime DateOfBirth { get; set; } = Utility.DefaultDate();
        public enumSureScriptsGender Gender { get; set; } = enumSureScriptsGender.eUNKNOWN;
        public string EMailAddress { get; set; } = string.Empty;
        public enumPatientRelationship PatientRelationship { get; set; }
    }

    public class Pharmacy
    {
        public string StoreName { get; set; } = string.Empty;
        public Name Pharmacist { get; set; } = new Name();
        public Name PharmacistAgent { get; set; } = new Name();
        public Address Address { get; set; } = new Address();
        public ContactNumberCollection ContactNumbers { get; set; } = new ContactNumberCollection();
        public IdentificationCollection PharmacyIDs { get; set; } = new IdentificationCollection();
        public string EmailAddress { get; set; } = string.Empty;
        public string ServiceLevel { get; set; } = "0";
        public string Status { get; set; } = string.Empty;
        public DateTime LastUpdate { get; set; } = Utility.DefaultDate();
    }

    public class CodedDrug
    {
        public string ProductCode { get; set; } = string.Empty;
        public string ProductCodeQualifier { get; set; } = string.Empty;
        public string Strength { get; set; } = string.Empty;
        public string StrengthUnits { get; set; } = string.Empty;
        public string DosageForm { get; set; } = string.Empty;
        public string DrugDBCode { get; set; } = string.Empty;
        public string DrugDBCodeQualifier { get; set; } = string.Empty;
    }

    public class MedicationRefills
    {
        public string Quantity { get; set; } = string.Empty;
        public enumSureScriptRefillType RefillType { get; set; } = enumSureScriptRefillType.None;
    }

    public class Medication
    {
        public string DrugDescription { get; set; } = string.Empty;
        public CodedDrug DrugCoded { get; set; } = new CodedDrug();
        public string MedName { get; set; } = string.Empty;
        public string FormText { get; set; } = string.Empty;
        public string Quantity { get; set; } = string.Empty;
        public string QuantityQualifier { get; set; } = string.Empty;
        public string CodeListQualifier { get; set; } = string.Empty;
        public string DaysSupplied { get; set; } = string.Empty;
        public string Directions { get; set; } = string.Empty;
        public string Note { get; set; } = string.Empty;
        public MedicationRefills Refills { get; set; } = new MedicationRefills();
        public bool SubstitutionAllowed { get; set; }
        public DateTime WrittenDate { get; set; } = Utility.DefaultDate();
        public DateTime LastFillDate { get; set; } = Utility.DefaultDate();
        public DateTime EffectiveDate { get; set; } = Utility.DefaultDate();
        public enumSureScriptsMedType MedType { get; set; }
        public string UniqID { get; set; } = string.Empty;
        public string HashValue { get; set; } = string.Empty;
        public DiagnosisCollection Diagnoses { get; set; } = new DiagnosisCollection();
        public PriorAuthorization PriorAuthorization { get; set; } = new PriorAuthorization();
        public DrugCoverageStatus DrugCoverageStatusCode { get; set; } = new DrugCoverageStatus();
    }

    /// <summary>What the pharmacy dispensed, as a refill request carries it.</summary>
    public class DispensedMedication : Medication
    {
        public Prescriber Prescriber { get; set; } = new Prescriber();
        public Pharmacy Pharmacy { get; set; } = new Pharmacy();
    }

    public class DigitalSignature
    {
        public string DigestValue { get; set; } = string.Empty;
        public string SignatureValue { get; set; } = string.Empty;
        public string X509Data { get; set; } = string.Empty;
    }

    public class BenefitsCoordination
    {
        public IdentificationCollection PayerIDs { get; set; } = new IdentificationCollection();
        public string PayerName { get; set; } = string.Empty;
        public string CardholderID { get; set; } = string.Empty;
        public string CardholderName { get; set; } = string.Empty;
        public string GroupID { get; set; } = string.Empty;
        public string PBMMemberID { get; set; } = string.Empty;
        public string Consent { get; set; } = string.Empty;
        public DateTime EffectiveDate { get; set; } = Utility.DefaultDate();
        public DateTime ExpirationDate { get; set; } = Utility.DefaultDate();
    }

    public class ApprovalStatus
    {
        public bool Approved { get; set; }
        public enumSureScriptsRefillStatus Response { get; set; }
        public GalraNo.Contract.ErxRefills.DenyReason DenyReason { get; set; }
        public string ReasonCode { get; set; } = string.Empty;
        public string Note { get; set; } = string.Empty;
    }

    public class MailBox
    {
        public string MailboxID { get; set; } = string.Empty;
        public string AcknowledgementID { get; set; } = string.Empty;
        public string DeliveredID { get; set; } = string.Empty;
    }

    public class AppVersion
    {
        public string VendorName { get; set; } = string.Empty;
        public string AppName { get; set; } = string.Empty;
        public string ApplicationVersion { get; set; } = string.Empty;
    }

    public enum enumSureScriptsGender { eUNKNOWN, eMALE, eFEMALE }

    public enum enumSureScriptsRefillStatus { eAPPROVED, eAPPROVED_WITH_CHANGES, eDENIED, eDENIED_NEWRX_TO_FOLLOW }

    /// <summary>Deny reasons, in the order of the contract's DenyReason and of the reason codes AA to AH.</summary>
    public enum enumSureScriptsDenyReason { ePERSON_UNKNOWN, ePERSON_NOT_PATIENT, ePERSON_NO_LONGER_PATIENT, eREFILL_TOO_SOON, eMED_NOT_PRESCRIBED, ePATIENT_CONTACT_PRESCRIBER, eREFILL_NOT_APPROPRIATE, eDENY_NEWRX_TO_FOLLOW, eNONE }

    public enum enumSureScriptRefillType { None, eNUMBER_OF_REFILLS, eADDITIONAL_REFILLS_AUTHORIZED, ePHARMACY_REQUESTED_REFILLS, eAS_NEEDED, eREPEAT }

    public enum enumSureScriptsMessageType { NewRx, RefillRequest, RefillResponse, Status, Error, Verify, GetMessage, DirectoryDownload, Unknown }

    public enum enumSureScriptsMedType { ePRESCRIBED, eDISPENSED }

    public enum enumSureScriptsCNType { eUNKNOWN, eTELEPHONE, eWORK_PHONE, eHOME_PHONE, eCELL, eFAX, ePAGER, eNIGHT_PHONE, eEMAIL, ePRIMARY_CONTACT }

    public enum enumSureScriptsIDType
    {
        eUNKNOWN, eNCPDP, eSPI, eNPI, eDEA_NUMBER, eSTATE_LICENSE_NUMBER, eSOCIAL_SECURITY, eMEDICAID_NUMBER, eMEDICARE_NUMBER, eUPIN, eHIN,
        ePAYER_ID, eBIN_LOCATION_NUMBER, eCardHolderID, eCoPayID, eContractNumber, eCoverageListID, eDENTIST_LICENSE_NUMBER, eElectronicDevicePin,
        eFILE_ID, eFacilityNetworkNumber, eFacilityNumber, eFormularyList, eGroupNumber, eHCFA, eMutuallyDefined, eNAIC_CODE, ePPO_NUMBER,
        ePRIOR_AUTHORIZATION, ePROMOTION_NUMBER, ePersonCode, ePersonalIDNumber, ePlanNumber, eProviderUID, eSECONDARY_COVERAGE, eSubmitterNumber,
        eTIN, eUserID
    }
}

namespace GalraNo.Engine.Erx.SureScripts._8_1E
{
    /// <summary>The coverage flags of a medication; each status code of the message sets one.</summary>
    public class DrugCoverageStatus
    {
        public bool Approved { get; set; }
        public bool CompoundDrug { get; set; }
        public bool ControlledSubstance { get; set; }
        public bool DEAIFR { get; set; }
        public bool DifferentialCoPay { get; set; }
        public bool NonFormulary { get; set; }
        public bool NotReimbursed { get; set; }
        public bool Preferred { get; set; }
        public bool PriorAuthorizationRequired { get; set; }
        public bool StepTherapyRequired { get; set; }
        public bool Supplies { get; set; }
        public bool Unknown { get; set; }
    }

    public class PriorAuthorization
    {
        public string Qualifier { get; set; } = string.Empty;
        public string Value { get; set; } = string.Empty;
    }

    public class DiagnosisCode
    {
        public string Qualifier { get; set; } = string.Empty;
        public string Value { get; set; } = string.Empty;
    }

    public class Diagnosis
    {
        public enum enumClinicalInformationQualifier
        {
            None,
            Prescriber,
            Pharmacy
        }

        public enumClinicalInformationQualifier ClinicalInformationQualifier { get; set; }
        public DiagnosisCode Primary { get; set; } = new DiagnosisCode();
        public DiagnosisCode Secondary { get; set; } = new DiagnosisCode();
    }

    public class DiagnosisCollection : System.Collections.CollectionBase
    {
        public void Add(Diagnosis diagnosis)
        {
            List.Add(diagnosis);
        }

        public Diagnosis this[int index]
        {
            get { return (Diagnosis)List[index]; }
        }
    }

    /// <summary>The status the network answers a message with.</summary>
    public class MessageStatus
    {
        public string Code { get; set; } = string.Empty;
        public string Description { get; set; } = string.Empty;
        public string DescriptionCode { get; set; } = string.Empty;
    }
}
