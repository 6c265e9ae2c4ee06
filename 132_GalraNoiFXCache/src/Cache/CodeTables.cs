namespace GalraNo.iFX.Cache
{
    /// <summary>
    /// The code types of the code_tables list.
    /// </summary>
    public static class CodeTables
    {
        public enum CodeTypes
        {
            AllergySeverity,
            SigUnit,
            PrnReason
        }
    }
}
