/*
 * Carries one set of screening answers as plain settable properties with no logic of its own: two
 * identifiers, two optional dates, and many answers held as strings. Several answers have a
 * matching Details string beside them.
 */
using System;

namespace GalraNo.WebForm.Validation.Model
{
    public class PrapareAnswersRequest
    {
        public string SiteId { get; set; }
        public string PracticeId { get; set; }
        /// <summary>
        /// DOB and PerformedDate are nullable, so an absent date stays null rather than
        /// DateTime.MinValue.
        /// </summary>
        public DateTime? DOB { get; set; }
        public DateTime? PerformedDate { get; set; }
        /// <summary>
        /// Answers are typed as string, not bool or enum, so this class enforces no allowed values;
        /// null, empty or any text is accepted.
        /// </summary>
        public string WasFarmingSourceOfIncome { get; set; }
        /// <summary>
        /// Details fields are independent properties; nothing here requires one when its answer is
        /// set, or clears it otherwise.
        /// </summary>
        public string WasFarmingSourceOfIncomeDetails { get; set; }
        public string HadBeenDischargedFromArmedForces { get; set; }
        /// <summary>
        /// Held as a string, so any numeric parsing happens wherever this value is read.
        /// </summary>
        public string NumberOfFamilyMembers { get; set; }
        public string HasHousing { get; set; }
        public string HasHousingDetails { get; set; }
        public string IsWorriedAboutLosingHousing { get; set; }
        public string HighestLevelOfSchoolCompleted { get; set; }
        public string HighestLevelOfSchoolCompletedDetails { get; set; }
        public string CurrentEmploymentSituation { get; set; }
        public string MainInsurance { get; set; }
        public string MainInsuranceDetails { get; set; }
        /// <summary>
        /// Refusal flags sit beside the answers they cover, and setting one leaves those answers
        /// unchanged.
        /// </summary>
        public string RefuseToAnswerIncomeInfo { get; set; }
        public string HadDifficultyObtainingFood { get; set; }
        public string HadDifficultyObtainingFoodDetails { get; set; }
        public string HadDifficultyObtainingUtilities { get; set; }
        public string HadDifficultyObtainingUtilitiesDetails { get; set; }
        public string HadDifficultyObtainingMedicine { get; set; }
        public string HadDifficultyObtainingMedicineDetails { get; set; }
        public string HadDifficultyObtainingPhoneline { get; set; }
        public string HadDifficultyObtainingPhonelineDetails { get; set; }
        public string HadDifficultyObtainingClothing { get; set; }
        /// <summary>
        /// Unlike food, utilities, medicine and phone line, these three answers have no Details
        /// partner.
        /// </summary>
        public string HadDifficultyObtainingChildCare { get; set; }
        public string HadDifficultyObtainingOtherResources { get; set; }
        public string RefuseToAnswerDifficultyObtainingResources { get; set; }
        public string LackOfTransportationCausedToMissMedication { get; set; }
        public string LackOfTransportationCausedToMissNonMedicalMeetings { get; set; }
        public string LackOfTransportationDidNotCauseToMissAppointments { get; set; }
        public string LackOfTransportationDidNotCauseToMissAppointmentsDetails { get; set; }
        public string RefuseToAnswerLackOfTransportationSituation { get; set; }
        public string FrequencyOfContactWithLovedOnes { get; set; }
        public string LevelOfStress { get; set; }
        public string HadSpentTimeInJail { get; set; }
        public string IsRefugee { get; set; }
        public string FeelsSafeAtResidence { get; set; }
        public string WasAfraidOfPartner { get; set; }

    }
}
