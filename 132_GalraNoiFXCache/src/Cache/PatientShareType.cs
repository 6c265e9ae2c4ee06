namespace GalraNo.iFX.Cache
{
    /// <summary>
    /// Which patients a user's lists show.
    /// </summary>
    public enum PatientShareType
    {
        NoSharing,
        ResponsibleProvider,
        PatientsWithPatientRelationship,
        PSHARE_STRICT,
        PSHARE_NONE,
        PSHARE_BALANCE,
        PSHARE_ACTIVE,
        NoLimits,
        AllPatients
    }
}
