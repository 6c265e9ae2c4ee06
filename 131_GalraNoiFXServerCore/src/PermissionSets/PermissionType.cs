namespace GalraNo.iFX.PermissionSets
{
    public enum PermissionType
    {
        OrganisationalGroup,
        Feature,
        View,
        Update,
        Add,
        Action,
        Employee,
        Delete,
        Print,
        Functional,
        Create,
        Appointments,
        Execute,
        Clinical
    }
}
