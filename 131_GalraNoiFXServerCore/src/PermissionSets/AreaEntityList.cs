namespace GalraNo.iFX.PermissionSets
{
    /// <summary>
    /// Security positions of the modules' areas.
    /// </summary>
    public enum AreaEntityList
    {
        Patients
    }
}
