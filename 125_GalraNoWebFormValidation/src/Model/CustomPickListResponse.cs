/*
 * Carries one pick-list entry as plain settable properties: its identifiers, four qualifiers, a
 * description, per-field edit flags and audit fields.
 */
using System;

namespace GalraNo.WebForm.Validation.Model
{
    public class CustomPickListResponse
    {
        /// <summary>
        /// A Guid cannot be null, so an instance whose Id is never set holds Guid.Empty.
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
        /// The edit flags and IsKbm are nullable, so null stays distinct from false, and no default
        /// is set here.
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
        /// <summary>
        /// Audit fields are non-nullable, so an unset instance holds 0 and DateTime.MinValue.
        /// </summary>
        public int CreatedBy { get; set; }
        public DateTime CreateTimestamp { get; set; }
        public int ModifiedBy { get; set; }
        public DateTime ModifyTimestamp { get; set; }

    }
}
