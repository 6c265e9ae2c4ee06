/*
 * Names the kinds of item a confirmation can concern; None, the first member, is the default and
 * is what ApiContext's session constructor sets.
 */
namespace GalraNo.Contract.Api
{
    public enum ConfirmationItemType
    {
        None,
        Allergy,
        Diagnosis,
        Medication,
        Procedure,
        Patient,
        Image,
        IcsImage,
        Document,
        MedicalQuestion,
        MedicationManagement,
        OutgoingCall,
        OtherCall,
        MedicationInformation,
        PatientDetails,
        PatientProcedure,
        PatientProblemList,
        Encounter,
        MessagesFromSim
    }
}
