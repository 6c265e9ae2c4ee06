/*
 * Kinds of queue items, with aliases below. A member added after the alias block would take the
 * value after labResult, which equals Order, so new kinds belong before the alias comment.
 */
namespace GalraNo.Contract.ProviderApprovalQueue
{
    public enum ItemType
    {
        Document,
        PatientNote,
        Image,
        IcsImage,
        LabResult,
        Order,
        HIE,
        Unknown,
        Allergy,
        Immunization,
        Vitals,
        MedicationRequest,
        OutsidePatientDocument,
        ProviderAttestations,
        ReviewIn,
        ReviewOut,
        Rx,
        Charge,
        DataImport,
        OrderVerification,
        Feedback,

        // The names other callers give the kinds above.
        MedicalDocument = Document,
        ViewableImage = Image,
        ICSImage = IcsImage,
        Lab = LabResult,
        OrderResult = Order,
        document = Document,
        image = Image,
        imageGroup = IcsImage,
        labResult = LabResult
    }
}
