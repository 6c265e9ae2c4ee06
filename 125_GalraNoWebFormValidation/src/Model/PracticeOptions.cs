/*
 * Holds settings for one practice as plain settable properties.
 */
using System;

namespace GalraNo.WebForm.Validation.Model
{
    public class PracticeOptions
    {
        public string PracticeId { get; set; }
        public bool DisplayLast4SsnDigits { get; set; }
        /// <summary>
        /// Nullable, so an unset library id is null rather than Guid.Empty.
        /// </summary>
        public Guid? PatientReasonCodeLibraryId { get; set; }
        public Guid? PayerReasonCodeLibraryId { get; set; }
        public string PraparePediatricAge { get; set; }
    }
}
