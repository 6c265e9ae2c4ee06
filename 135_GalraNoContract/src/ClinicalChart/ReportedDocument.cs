namespace GalraNo.Contract.ClinicalChart
{
    /// <summary>
    /// The observation ids under which a lab result carries an attached document or image rather
    /// than a value.
    /// </summary>
    public static class ReportedDocument
    {
        public const string DocumentObsID = "DOCUMENT";
        public const string ImageObsID = "IMAGE";
    }
}
