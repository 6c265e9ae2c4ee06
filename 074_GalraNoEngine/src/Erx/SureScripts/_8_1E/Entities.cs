namespace GalraNo.Engine.Erx.SureScripts._8_1E
{
    // The entities of 8.1E are those of 4.20 under this version's names, so that the 8.1E reader
    // builds them and the 4.20 writer writes them. A member typed by one of this version's enums
    // (the reader and RefillEngine assign its values) stands again here and keeps its value in the
    // 4.20 member, the enums having the same members; what 8.1E alone carries is below.

    public class Name : _4_20.Name { }

    public class Address : _4_20.Address { }

    public class ContactNumber : _4_20.ContactNumber
    {
        public new enumSureScriptsCNType Type { get { return (enumSureScriptsCNType)base.Type; } set { base.Type = (_4_20.enumSureScriptsCNType)value; } }
    }

    public class ContactNumberCollection : _4_20.ContactNumberCollection { }

    public class Identification : _4_20.Identification
    {
        public new enumSureScriptsIDType IdType { get { return (enumSureScriptsIDType)base.IdType; } set { base.IdType = (_4_20.enumSureScriptsIDType)value; } }
    }

    public class IdentificationCollection : _4_20.IdentificationCollection { }

    public class erxPatient : _4_20.erxPatient
    {
        public new enumSureScriptsGender Gender { get { return (enumSureScriptsGender)base.Gender; } set { base.Gender = (_4_20.enumSureScriptsGender)value; } }
    }

    public class Pharmacy : _4_20.Pharmacy { }

    public class CodedDrug : _4_20.CodedDrug { }

    public class MedicationRefills : _4_20.MedicationRefills
    {
        public new enumSureScriptRefillType RefillType { get { return (enumSureScriptRefillType)base.RefillType; } set { base.RefillType = (_4_20.enumSureScriptRefillType)value; } }
    }

    public class Medication : _4_20.Medication
    {
        public Medication()
        {
            Refills = new MedicationRefills();
        }

        public new MedicationRefills Refills { get { return (MedicationRefills)base.Refills; } set { base.Refills = value; } }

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

    public class BenefitsCoordination : _4_20.BenefitsCoordination { }

    public class ApprovalStatus : _4_20.ApprovalStatus
    {
        public new enumSureScriptsRefillStatus Response { get { return (enumSureScriptsRefillStatus)base.Response; } set { base.Response = (_4_20.enumSureScriptsRefillStatus)value; } }
    }

    public class MailBox : _4_20.MailBox { }

    public class AppVersion : _4_20.AppVersion { }

    public enum enumSureScriptsGender { eUNKNOWN, eMALE, eFEMALE }

    public enum enumSureScriptsRefillStatus { eAPPROVED, eAPPROVED_WITH_CHANGES, eDENIED, eDENIED_NEWRX_TO_FOLLOW }

    /// <summary>Deny reasons, in the order of the contract's DenyReason and of the reason codes AA to AH.</summary>
    public enum enumSureScriptsDenyReason { ePERSON_UNKNOWN, ePERSON_NOT_PATIENT, ePERSON_NO_LONGER_PATIENT, eREFILL_TOO_SOON, eMED_NOT_PRESCRIBED, ePATIENT_CONTACT_PRESCRIBER, eREFILL_NOT_APPROPRIATE, eDENY_NEWRX_TO_FOLLOW, eNONE }

    public enum enumSureScriptRefillType { None, eNUMBER_OF_REFILLS, eADDITIONAL_REFILLS_AUTHORIZED, ePHARMACY_REQUESTED_REFILLS, eAS_NEEDED, eREPEAT }

    public enum enumSureScriptsMessageType { NewRx, RefillRequest, RefillResponse, Status, Error, Verify, GetMessage, DirectoryDownload, Unknown }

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
