namespace GalraNo.iFX.Cache
{
    /// <summary>
    /// The keys of the universal preferences.
    /// </summary>
    public enum UniversalPreferenceKey
    {
        AllergyAllowDeleteWithReason,
        AllergyPromptForDeleteReasons,
        CHECK_CONTRAINDICATIONS,
        CHECK_DRUG_TO_DRUG_INTERACTION,
        CHECK_SAME_THERAPY_DUP_RX,
        CHECK_UNVERIFIED_ALLERGIES,
        CHECK_UNVERIFIED_DRUGS,
        CTPLicenseAsLicenseNumber,
        CheckDeaRefillLimit,
        DEFAULT_ALLERGY_SEV_LEVEL,
        DEFAULT_DRUG_INTER_SEV_LEVEL,
        DEFAULT_SEVERITY_LEVEL_DIRECT_CONTRAINDICATIONS,
        DEFAULT_SEVERITY_LEVEL_GERIATRIC_PRECAUTIONS,
        DEFAULT_SEVERITY_LEVEL_PEDIATRIC_PRECAUTIONS,
        DEFAULT_SEVERITY_LEVEL_RELATED_CONTRAINDICATIONS,
        DUR_CHECK_INCLUDE_STOPPED_TODAY_MEDS,
        DUR_GERIATRIC_AGE,
        DUR_OVERRIDE_REASON_REQUIRED_FOR_ALLERGY,
        DUR_OVERRIDE_REASON_REQUIRED_FOR_CONTRAINDICATION,
        DUR_OVERRIDE_REASON_REQUIRED_FOR_DRUG,
        DUR_OVERRIDE_REASON_REQUIRED_FOR_DUPLICATE_MEDICATION,
        DrugAllergyDetail_Allergy_Text_Is_Required_For_Allergy_Interaction,
        DrugAllergy_Include_Medications_Discontinued_Today,
        EnableFaxCoverPage,
        ErxMaxDea,
        IsWareHousePharmacy,
        MedDurGeriatricAge,
        MedicationGeriatricAgeInYears,
        MedicationNonNumericQuantity,
        SendFaxCoverPageByDefault,
        eDefaultBlobStreamDsn,
        eDocumentsMessagingPath,
        eSTANDALONE_RCM_CLAIM
    }
}
