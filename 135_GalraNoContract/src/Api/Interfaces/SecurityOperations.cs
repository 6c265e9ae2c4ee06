namespace GalraNo.Contract.Api.Interfaces
{
    /// <summary>
    /// Security positions of the operations the API checks with User.OperationAllowed.
    /// </summary>
    public enum SecurityOperations : long
    {
        EncounterAdd = 891
    }
}
