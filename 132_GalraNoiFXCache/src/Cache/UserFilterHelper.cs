namespace GalraNo.iFX.Cache
{
    /// <summary>
    /// The patient filters of a user.
    /// </summary>
    public static class UserFilterHelper
    {
        /// <summary>
        /// The user's patient share type in the practice (user preference PatientShareType, by
        /// name); NoLimits when none is set.
        /// </summary>
        public static PatientShareType GetPatientShareType(string enterpriseId, string practiceId, int userId)
        {
            return PreferenceHelper.GetUserPreference(PatientShareType.NoLimits, "PatientShareType", enterpriseId, practiceId, userId);
        }
    }
}
