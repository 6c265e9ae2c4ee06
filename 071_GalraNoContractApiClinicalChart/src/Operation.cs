namespace GalraNo.Contract.Api.ClinicalChart
{
    /// <summary>
    /// Security operation numbers, as User.OperationAllowed takes them.
    /// </summary>
    public static class Operation
    {
        public const long Encounter_Add = (long)ClinicalChartEncounterOperations.AddEncounter;
    }
}
