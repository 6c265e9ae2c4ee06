namespace GalraNo.Contract.ProviderApprovalQueue
{
    /// <summary>
    /// Unknown is produced only by CustomRule text parsing, never by the character code parser.
    /// </summary>
    public enum ItemType
    {
        Document,
        PatientNote,
        Image,
        IcsImage,
        LabResult,
        Order,
        HIE,
        Unknown
    }
}
