namespace GalraNo.iFX.PermissionSets
{
    /// <summary>
    /// Security positions of the chart's UI tokens.
    /// </summary>
    public enum Perms
    {
        PatientAllergy
    }
}
