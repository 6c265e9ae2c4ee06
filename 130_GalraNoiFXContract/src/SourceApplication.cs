namespace GalraNo.iFX.Contract
{
    /// <summary>
    /// The product a session was opened from.
    /// </summary>
    public enum SourceApplication
    {
        Gold,
        PracticeManagement,
        Focus,
        ClinicalDocumentation
    }
}
