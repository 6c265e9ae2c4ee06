/*
 * Carries one set of questionnaire answers for a site and practice, together with the patient's
 * birth date, the date performed and two API URL strings, all as plain settable properties. Every
 * answer is a string, and several questions have a paired Details string next to the main answer.
 */
using System;

namespace GalraNo.WebForm.Validation.Model
{
    public class PrapareRequest
    {
        public string SiteId { get; set; }
        public string PracticeId { get; set; }
        /// <summary>
        /// Both dates are nullable, so null means not supplied rather than DateTime.MinValue.
        /// </summary>
        public DateTime? DOB { get; set; }
        public DateTime? PerformedDate { get; set; }
        /// <summary>
        /// Each answer is free text, and nothing in this class limits its values or ties it to its
        /// Details partner.
        /// </summary>
        public string WasFarmingSourceOfIncome { get; set; }
        public string WasFarmingSourceOfIncomeDetails { get; set; }
        public string HadBeenDischargedFromArmedForces { get; set; }
        /// <summary>
        /// Kept as a string, not a number, so any text passes through unparsed.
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
        public string HadDifficultyObtainingChildCare { get; set; }
        public string HadDifficultyObtainingOtherResources { get; set; }
        /// <summary>
        /// Three answer groups each have their own refuse-to-answer string, and nothing here checks
        /// it against the answers in that group.
        /// </summary>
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
        /// <summary>
        /// These carry the same two URL property names as CagDetails, alongside the answers.
        /// </summary>
        public string ApiBaseUrl { get; set; }
        public string ApiOauthTokenUrl { get; set; }
    }
}
