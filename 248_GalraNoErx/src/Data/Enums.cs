namespace GalraNo.Erx.Data
{
    /// <summary>Kinds of phone numbers; the writer sends each as its two-letter qualifier.</summary>
    public enum enumSureScriptsCNType
    {
        Unassigned,
        Business,
        Cell,
        Fax,
        Home,
        Office,
        Work,
        Beeper,
        Email
    }

    public enum enumSureScriptsGender
    {
        Unknown,
        Male,
        Female
    }

    /// <summary>Kinds of ids, written as the element name of the id.</summary>
    public enum enumSureScriptsIDType
    {
        NCPDPID,
        SPI,
        NPI,
        DEA,
        StateLicense,
        SSN,
        MedicalRecordNumber,
        AccountId,
        PortalId
    }

    public enum enumSureScriptRefillType
    {
        None,
        NUMBEROFREFILLS,
        ADDITIONALREFILLS,
        PRN
    }

    public enum enumSureScriptsMedType
    {
        OutPatient,
        InPatient
    }

    public enum enumSureScriptsRefillStatus
    {
        APPROVED,
        APPROVEDWITHCHANGES,
        DENIED,
        DENIEDNEWPRESCRIPTIONTOFOLLOW
    }

    /// <summary>Reasons for a denied refill, in the order of the reason codes AA to AH.</summary>
    public enum enumSureScriptsDenyReason
    {
        PERSONUNKNOWN,
        PERSONNOTPATIENT,
        PERSONNOLONGERPATIENT,
        REFILLTOOSOON,
        MEDNOTPRESCRIBED,
        PATIENTCONTACTPRESCRIBER,
        REFILLNOTAPPROPRIATE,
        DENYNEWRXTOFOLLOW,
        NONE,
        OTHER
    }
}
