/*
 * Chooses which timestamp to show; the short names alias the three full ones by value.
 */
namespace GalraNo.Contract.ProviderApprovalQueue
{
    public enum DateTimeDisplayType
    {
        CreateTimestamp,
        ModifyTimestamp,
        EncounterTimestamp,
        Created = CreateTimestamp,
        Modified = ModifyTimestamp,
        Encounter = EncounterTimestamp
    }
}
