/*
 * Declares a one-method contract returning built SQL text, and three encounter audit actions.
 */
namespace GalraNo.DataAccess.ClinicalChart
{
    public interface Istrategy
    {
        string BuidSQL();
    }


    internal enum enumEncounterAudit
    {
        LOCK,
        UNLOCK,
        DELETE
    }
}
