namespace GalraNo.Contract.ClinicalChart
{
    /// <summary>
    /// The telephone call templates, by the reason text a call's contact rows carry
    /// (telephone_contact_.txt_reason).
    /// </summary>
    public static class TemplateType
    {
        public const string TelephoneMedQuest = "Medical Question";
        public const string TelephoneMedMngt = "Medication Management";
        public const string TelephoneOutgoing = "Outgoing";
        public const string TelephoneOther = "Other";
    }
}
