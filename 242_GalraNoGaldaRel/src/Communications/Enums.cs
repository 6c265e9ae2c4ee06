namespace GalraNo.GaldaRel.Communications
{
    public enum DeliveryAddressType
    {
        User,
        Group,
        SecurityGroup,
        Patient
    }

    /// <summary>
    /// What a message attachment is, by the names of the portal contract's attachment types.
    /// </summary>
    public enum GaldaRelCommAttachmentType
    {
        GaldaRelTemplate = 0,
        IMHForm = 1,
        FileAttachment = 2,
        Document = 3,
        EMRImage = 4,
        EMRCrystalReport = 5,
        PatientEmail = 6,
        ICSImages = 7,
        PatientEducation = 8,
        None = 9,
        PatientDoc = 10,
        Image = 11,
        ICSImage = 12,
        Report = 13,
        PatentEducation = 14
    }

    /// <summary>
    /// The categories of portal items a user's routing rules route.
    /// </summary>
    public enum MessageCategories
    {
        Messages,
        Prescription,
        Prescriptions = Prescription
    }

    /// <summary>
    /// How an item is added to the patient's chart: as received from the portal, or by the server
    /// on the user's response.
    /// </summary>
    public enum AddToChartType
    {
        Received,
        Server
    }
}
