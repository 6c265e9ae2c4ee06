namespace GalraNo.Contract.Api.ClinicalChart
{
    /// <summary>
    /// The security operations of a chart's encounters, as User.OperationAllowed takes them.
    /// </summary>
    public enum ClinicalChartEncounterOperations : long
    {
        AddEncounter = 891
    }
}
