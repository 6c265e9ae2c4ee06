/*
 * Plain mutable record for one pick-list entry: its site, practice, location, provider, four
 * qualifiers and description, plus per-field edit flags and audit fields; it holds no logic, so
 * any checks happen elsewhere.
 */
using System;

namespace GalraNo.WebForm.Validation.Model
{
    public class CustomPickListItem
    {
        /// <summary>
        /// If never assigned, Id stays Guid.Empty.
        /// </summary>
        public Guid Id { get; set; }
        public string SiteId { get; set; }
        public string PicklistName { get; set; }
        public string PracticeId { get; set; }
        public string LocationName { get; set; }
        public string ProviderName { get; set; }
        public string Qualifier1 { get; set; }
        public string Qualifier2 { get; set; }
        public string Qualifier3 { get; set; }
        public string Qualifier4 { get; set; }
        public string ListItemDescription { get; set; }
        public string EditMode { get; set; }
        /// <summary>
        /// These flags are nullable, so null (never set) stays distinct from an explicit false.
        /// </summary>
        public bool? CanEditPractice { get; set; }
        public bool? CanEditLocation { get; set; }
        public bool? CanEditProvider { get; set; }
        public bool? CanEditQualifier1 { get; set; }
        public bool? CanEditQualifier2 { get; set; }
        public bool? CanEditQualifier3 { get; set; }
        public bool? CanEditQualifier4 { get; set; }
        public bool? CanEditListItemDescription { get; set; }
        public bool? IsKbm { get; set; }
        public int CreatedBy { get; set; }
        /// <summary>
        /// An unassigned timestamp stays DateTime.MinValue, and no time zone kind is enforced here.
        /// </summary>
        public DateTime CreateTimestamp { get; set; }
        public int ModifiedBy { get; set; }
        public DateTime ModifyTimestamp { get; set; }
    }
}
