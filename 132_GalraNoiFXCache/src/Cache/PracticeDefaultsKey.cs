namespace GalraNo.iFX.Cache
{
    /// <summary>
    /// The keys of a practice's defaults.
    /// </summary>
    public enum PracticeDefaultsKey
    {
        DefaultBillableEncounters,
        DefaultClinicalEncounters,
        DefaultEncounterCoverages,
        DefaultEncounterDiagnosis,
        DefaultEncounterFields,
        DefaultOpticalEncounters
    }
}
