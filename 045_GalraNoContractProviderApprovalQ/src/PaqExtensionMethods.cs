/*
 * Turns item types and sign-off statuses into single-character codes; the item codes mirror the
 * ones QueueItem parses.
 */
using System;

namespace GalraNo.Contract.ProviderApprovalQueue
{
    public static class PaqExtensionMethods
    {
        /// <summary>
        /// Only four kinds have a code here. PatientNote, Order and HIE, which QueueItem reads as
        /// N, R and H, throw ArgumentException, as does Unknown.
        /// </summary>
        public static char ToChar(this ItemType itemType)
        {
            switch (itemType)
            {
                case ItemType.Document:
                    return 'D';

                case ItemType.IcsImage:
                    return 'S';

                case ItemType.Image:
                    return 'I';

                case ItemType.LabResult:
                    return 'L';

                default:
                    throw new ArgumentException(string.Concat("Unexpected item type '", itemType, "'"));
            }
        }

        /// <summary>
        /// Reassigned maps to 'P' rather than its initial letter; an integer cast to an undefined
        /// status throws.
        /// </summary>
        public static char ToChar(this SignoffStatus signoffStatus)
        {
            switch (signoffStatus)
            {
                case SignoffStatus.Accepted:
                    return 'A';

                case SignoffStatus.Rejected:
                    return 'R';

                case SignoffStatus.Reassigned:
                    return 'P';

                default:
                    throw new ArgumentException(String.Concat("Unexpected sign off status '", signoffStatus, "'"));
            }
        }
    }
}
