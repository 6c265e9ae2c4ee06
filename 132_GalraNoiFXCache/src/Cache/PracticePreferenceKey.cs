namespace GalraNo.iFX.Cache
{
    /// <summary>
    /// The keys of a practice's preferences.
    /// </summary>
    public enum PracticePreferenceKey
    {
        AppointmentResourceOn,
        AppointmentScheduling_v2_ENABLEV2,
        ApptIgnorePatientPrivacyLevel,
        DefaultServiceItemLibraryForPracticeAndDepartment,
        DiagnosisRiskAdjustment,
        DuplicateCheckDemographics,
        DuplicateCheckSsn,
        ErxGenericMaps,
        ExcludeAllSsn,
        ExcludeSsn,
        InternalCodeLibraryId,
        ShowEventsForAllShareTypesOnSchedule,
        SiglessMedication
    }
}
