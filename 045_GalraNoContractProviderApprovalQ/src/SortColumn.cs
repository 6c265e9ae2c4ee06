/*
 * Columns a queue list can sort by; Type and Name alias ItemType and PatientName.
 */
using System;

namespace GalraNo.Contract.ProviderApprovalQueue
{
    public enum SortColumn
    {
        ItemType,
        ItemDescription,
        PatientName,
        DateTime,
        Priority,
        Type = ItemType,
        Name = PatientName,
    }
}
