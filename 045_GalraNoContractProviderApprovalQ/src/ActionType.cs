/*
 * Lists the actions a rule can take; None is another name for Unknown and shares its value.
 */
namespace GalraNo.Contract.ProviderApprovalQueue
{
    public enum ActionType
    {
        CreateToDoTask,
        LaunchDocument,
        LaunchImage,
        LaunchTemplate,
        LockEncounter,
        SendToGaldaRel,
        SendToPatientPortal,
        Unknown,
        None = Unknown
    }
}
