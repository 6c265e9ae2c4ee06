/*
 * Validates one JSON-encoded questionnaire submission and returns either the text "Success" or the
 * message for the first rule it breaks. The public Validate deserializes the JSON and blocks on
 * the private async Validate. That method checks the required identifiers, obtains a bearer token,
 * then fetches the custom picklist items and the practice's pediatric age limit at the same time.
 * Each later section reads that one picklist list and the pediatric flag computed from the date of
 * birth, checking sections in a fixed order and stopping at the first failure. Errors thrown by
 * the HTTP helpers come back to the caller as an "Exception occurred" message.
 */
using System;
using GalraNo.WebForm.Validation.Model;
using RestSharp;
using System.Linq;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace GalraNo.WebForm.Validation
{
    /// <summary>
    /// Keeps no per-request state in fields: each validation fetches its own token, picklist items
    /// and age limit, so nothing is cached between submissions.
    /// </summary>
    public static class PrapareValidator
    {
        // WebForm End point Client credentials to get Token from auth service
        private static string ClientId = "YOUR_CLIENT_ID";
        /// <summary>
        /// Read only by GetAccessToken, which posts this value and ClientId as the client_secret
        /// and client_id form fields of a client-credentials token request.
        /// </summary>
        private static string ClientSecret = "YOUR_CLIENT_SECRET";

        /// <summary>
        /// Synchronous entry point that returns "Success", a validation message, or an exception
        /// text. A JSON literal null deserializes to a null request, which the private overload
        /// reports as "Invalid Request". Malformed JSON or a null string throws inside the try and
        /// is returned through the catch as text.
        /// </summary>
        public static string Validate(string formData)
        {
            // Assigned inside the lambda below, which captures it. If the task fails, the catch
            // overwrites it, so the empty value is never returned after a completed run.
            string validateResult = string.Empty;
            try
            {
                var request = JsonConvert.DeserializeObject<PrapareRequest>(formData);
                // Runs the async overload on a thread-pool thread and blocks until it finishes.
                // The awaits inside therefore do not resume on the caller's synchronization
                // context, so the blocking Wait is not left waiting for a continuation that needs
                // the blocked thread.
                Task.Run(async () => 
                {
                    var result = await Validate(request);
                    validateResult = result;
                }).Wait();
            }
            catch (Exception ex)
            {
                // Wait wraps any failure in an AggregateException, so ex.Message is the generic
                // aggregate text. The real error reaches the result through ex.InnerException,
                // whose string form (type, message and stack trace) is appended.
                validateResult = "Exception occurred " + ex.Message + " " + ex.InnerException;
            }
            return validateResult;
        }

        /// <summary>
        /// Wf-To-Api Request Validator
        /// </summary>
        /// <returns>Null if form validation is sucessful else error message</returns>
        private static async Task<string> Validate(PrapareRequest request)
        {
            #region Basic

            // Checks run top to bottom and each failing check returns at once, so a request is
            // reported on only one problem at a time. "Success" comes back only after every
            // section passes.
            if (request == null)
                return "Invalid Request";

            // SiteId and PracticeId are checked before any network call because the token request
            // sends SiteId and the pediatric-age URL is built from PracticeId.
            if (string.IsNullOrEmpty(request.SiteId))
                return "SiteId is required";
            if (string.IsNullOrEmpty(request.PracticeId))
                return "PracticeId is required.";

            // Runs synchronously before the first await, so it blocks the current thread. An
            // exception it throws faults the task returned by this method and reaches the public
            // entry point's catch. The token it returns is passed to both fetches below.
            var accessToken = GetAccessToken(request.SiteId, request.ApiOauthTokenUrl);
            // Both fetches are started before either is awaited, so the picklist query and the
            // practice-options query run at the same time with the same token.
            var taskCustomPickListValues = GetCustomPickListValues(accessToken, request.ApiBaseUrl);
            var taskPediatricAgeFromRoute = GetPediatricAgeFromRoute(accessToken, request.PracticeId, request.ApiBaseUrl);

            // Wait for both calls to complete.
            await Task.WhenAll(new Task[] { taskCustomPickListValues, taskPediatricAgeFromRoute });
            // Reading .Result here does not block: WhenAll has completed both tasks, and if either
            // had failed, the await above would already have thrown its exception.
            int pediatricAge = taskPediatricAgeFromRoute.Result;
            var customPickListValues = taskCustomPickListValues.Result;

            // The date of birth is checked only after the network calls, so a request without it
            // still costs a token and two fetches before it is reported.
            if (!request.DOB.HasValue || !request.DOB.HasValue)
                return "DOB is required.";
            // Compares against the local clock including the time of day, whereas the age computed
            // below uses dates only.
            if (request.DOB.Value > DateTime.Now)
                return "Date Of Birth cannot be in the future";
            var today = DateTime.Today;
            var dob = request.DOB.Value.Date;
            // Year difference, reduced by one while this year's birthday is still ahead. Example:
            // a birth date 14 calendar years back but one day later in the year gives 14 first.
            // Today minus 14 years is then the day before the birth date, dob is later than it,
            // and age becomes 13.
            var age = today.Year - dob.Year;
            if (dob > today.AddYears(-age))
                age--;
            // The limit is inclusive: with the default limit of 18, an 18-year-old counts as
            // pediatric and a 19-year-old does not. This flag drives the 'does not apply (for
            // pediatric)' and 'question not administered' rules in later sections.
            var pediatric = age <= pediatricAge;
            if (!request.PerformedDate.HasValue || !request.PerformedDate.HasValue)
                return "PerformedDate is required.";
            // Compared with the UTC clock. DateTime comparison ignores Kind, so the supplied value
            // is measured as if it were UTC.
            if (request.PerformedDate.Value > DateTime.UtcNow)
                return "PerformedDate cannot be in the future";

            #endregion

            #region FarmingOrIncome
            // Fixed answer lists are matched after trimming the input and lowercasing both sides,
            // so case and surrounding spaces do not matter. Mixed-case entries such as the refusal
            // text still match; the same pattern is used for every fixed list below.
            if (string.IsNullOrEmpty(request.WasFarmingSourceOfIncome))
                return "WasFarmingSourceOfIncome is required";
            var wasFarmingSourceOfIncomeValues = new[] { "yes", "no", "I choose not to answer this question" };
            if (!wasFarmingSourceOfIncomeValues.Any(x => x.ToLower() == request.WasFarmingSourceOfIncome.Trim().ToLower()))
                return "Invalid WasFarmingSourceOfIncome";
            // Picklist names are matched with exact, case-sensitive ==, so the Name returned by
            // the service must equal this text; only item descriptions are compared without case.
            // This list must be non-empty even when the answer is no, otherwise validation stops
            // with the 'Did not find' message.
            var wasFarmingSourceOfIncomePickList = customPickListValues.Where(t => t.Name == "Migrant Status").Select(x => x.Description).ToArray();
            if (wasFarmingSourceOfIncomePickList != null && wasFarmingSourceOfIncomePickList.Length > 0)
            {
                // Only a yes answer needs a detail. That detail must be non-blank and equal one of
                // the 'Migrant Status' item descriptions, ignoring case and outer spaces.
                if (request.WasFarmingSourceOfIncome.ToLower() == "yes")
                {
                    if ((request.WasFarmingSourceOfIncomeDetails == null) || (request.WasFarmingSourceOfIncomeDetails.Trim().Length == 0))
                        return "WasFarmingSourceOfIncomeDetails is required since WasFarmingSourceOfIncome is Yes";

                    if (!wasFarmingSourceOfIncomePickList.Any(x => x.ToLower() == request.WasFarmingSourceOfIncomeDetails.Trim().ToLower()))
                        return "Invalid WasFarmingSourceOfIncomeDetails";
                }
            }
            else
            {
                return "Did not find custom picklist for 'Migrant Status'";
            }

            #endregion
        
            #region Armed Forces
            // Four answers are allowed. Pediatric patients may give any of the four, while the
            // next check refuses the pediatric-only answer for adults.
            if (string.IsNullOrEmpty(request.HadBeenDischargedFromArmedForces))
                return "HadBeenDischargedFromArmedForces is required";
            var hadBeenDischargedFromArmedForcesValues = new[] { "yes", "no", "does not apply (for pediatric)", "i choose not to answer this question" };
            if (!hadBeenDischargedFromArmedForcesValues.Any(x => x.ToLower() == request.HadBeenDischargedFromArmedForces.Trim().ToLower()))
                return "Invalid HadBeenDischargedFromArmedForces";
            if(!pediatric && request.HadBeenDischargedFromArmedForces.Trim().ToLower() == "does not apply (for pediatric)")
                return "Invalid HadBeenDischargedFromArmedForces. 'Does not apply (for Pediatric)' is not valid for an adult patient.";
            #endregion

            #region Family Members
            // Any non-empty answer other than the refusal text must be a whole number from 1 to
            // 20. Int32.TryParse with default styles accepts leading and trailing white space, so
            // " 5 " passes, while "0", "21" and "5.5" are rejected.
            if (string.IsNullOrEmpty(request.NumberOfFamilyMembers))
                return "NumberOfFamilyMembers is required";
            if (request.NumberOfFamilyMembers.Trim().Length > 0 && request.NumberOfFamilyMembers.Trim().ToLower() != "i choose not to answer this question")
            {
                var numberOfFamilyMembers = 0;
                if (!Int32.TryParse(request.NumberOfFamilyMembers, out numberOfFamilyMembers))
                    return "Invalid NumberOfFamilyMembers";
                if ((numberOfFamilyMembers <= 0) || (numberOfFamilyMembers > 20))
                    return "Invalid NumberOfFamilyMembers";
            }


            #endregion

            #region Housing Details

            // Three answers are allowed. Each of the two non-refusal answers selects its own
            // picklist for HasHousingDetails, and the refusal text needs no detail.
            if ((request.HasHousing == null) || (request.HasHousing.Trim().Length == 0))
                return "HasHousing is required.";
            var hasHousingValues = new[] { "i have housing", "i do not have housing", "I choose not to answer this question" };
            if (!hasHousingValues.Any(x => x.ToLower() == request.HasHousing.Trim().ToLower()))
                return "Invalid HasHousing";

            if (request.HasHousing.Trim().ToLower() == "i have housing")
            {
                // Having housing requires a non-blank detail found in the 'Housing situation
                // today' picklist. An empty picklist stops validation even if a detail was given.
                var havingHousingSetDetailPickList = customPickListValues.Where(t => t.Name == "Housing situation today").Select(x => x.Description).ToArray();
                if (havingHousingSetDetailPickList != null && havingHousingSetDetailPickList.Length > 0)
                {
                    if ((request.HasHousingDetails == null) || (request.HasHousingDetails.Trim().Length == 0))
                        return "HasHousingDetails is required since HasHousing is 'I have housing'";

                    if (!havingHousingSetDetailPickList.Any(x => x.ToLower() == request.HasHousingDetails.Trim().ToLower()))
                    {
                        return "Invalid HasHousingDetails";
                    }
                }
                else
                {
                    return "Did not find custom picklist for 'Housing situation today'";
                }
            }
            else if (request.HasHousing.Trim().ToLower() == "i do not have housing")
            {
                // This picklist name is matched exactly, spaces included, so the Name returned by
                // the service must carry the same spacing; the picklist filter request uses that
                // spacing too.
                var haveNotHavingHousingSetDetailPickList = customPickListValues.Where
                    (t => t.Name == "Housing  Status").Select(x => x.Description).ToArray();
                if (haveNotHavingHousingSetDetailPickList != null && haveNotHavingHousingSetDetailPickList.Length > 0)
                {
                    if ((request.HasHousingDetails == null) || (request.HasHousingDetails.Trim().Length == 0))
                        return "HasHousingDetails is required since HasHousing is 'I do not have housing'";

                    if (!haveNotHavingHousingSetDetailPickList.Any(x => x.ToLower() == request.HasHousingDetails.Trim().ToLower()))
                    {
                        return "Invalid HasHousingDetails";
                    }
                }
                else
                {
                    return "Did not find custom picklist for 'Housing  Status'";
                }
            }

            // Asked whatever the housing answer was; only yes, no or the refusal text pass.
            if ((request.IsWorriedAboutLosingHousing == null) || (request.IsWorriedAboutLosingHousing.Trim().Length == 0))
                return "IsWorriedAboutLosingHousing is required.";
            var isWorriedAboutLosingHousingSetValues = new[] { "yes", "no", "I choose not to answer this question" };
            if (!isWorriedAboutLosingHousingSetValues.Any(x => x.ToLower() == request.IsWorriedAboutLosingHousing.Trim().ToLower()))
                return "Invalid IsWorriedAboutLosingHousing";

            #endregion

            #region Education
            // No fixed answer list is used here: the else-if chain defines the accepted answers.
            // Three answers each require a detail from their own picklist, the refusal text needs
            // none, and anything else falls through to 'Invalid HighestLevelOfSchoolCompleted'.
            if ((request.HighestLevelOfSchoolCompleted == null) || (request.HighestLevelOfSchoolCompleted.Trim().Length == 0))
                return "HighestLevelOfSchoolCompleted is required.";

            if (request.HighestLevelOfSchoolCompleted.Trim().ToLower() == "less than high school degree")
            {
                // The detail for each school level is looked up in the picklist named after that
                // level. The detail must be non-blank and match an item description, ignoring case
                // and outer spaces.
                var highestLevelOfSchoolLessThanHighSchoolSetDetailPickList = customPickListValues.Where(t => t.Name == "Less than high school").Select(x => x.Description).ToArray();
                if (highestLevelOfSchoolLessThanHighSchoolSetDetailPickList != null && highestLevelOfSchoolLessThanHighSchoolSetDetailPickList.Length > 0)
                {
                    if ((request.HighestLevelOfSchoolCompletedDetails == null) || (request.HighestLevelOfSchoolCompletedDetails.Trim().Length == 0))
                        return "HighestLevelOfSchoolCompletedDetails is required since HighestLevelOfSchoolCompleted is 'Less than high school degree'";

                    if (!highestLevelOfSchoolLessThanHighSchoolSetDetailPickList.Any(x => x.ToLower() == request.HighestLevelOfSchoolCompletedDetails.Trim().ToLower()))
                    {
                        return "Invalid HighestLevelOfSchoolCompletedDetails";
                    }
                }
                else
                {
                    return "Did not find custom picklist for 'Less than high school degree'";
                }
            }
            else if (request.HighestLevelOfSchoolCompleted.Trim().ToLower() == "more than high school")
            {
                var highestLevelOfSchoolMoreThanHighSchoolSetDetailPickList = customPickListValues.Where(t => t.Name == "More than high school").Select(x => x.Description).ToArray();
                if (highestLevelOfSchoolMoreThanHighSchoolSetDetailPickList != null && highestLevelOfSchoolMoreThanHighSchoolSetDetailPickList.Length > 0)
                {
                    if ((request.HighestLevelOfSchoolCompletedDetails == null) || (request.HighestLevelOfSchoolCompletedDetails.Trim().Length == 0))
                        return "HighestLevelOfSchoolCompletedDetails is required since HighestLevelOfSchoolCompleted is 'More than high school'";

                    if (!highestLevelOfSchoolMoreThanHighSchoolSetDetailPickList.Any(x => x.ToLower() == request.HighestLevelOfSchoolCompletedDetails.Trim().ToLower()))
                    {
                        return "Invalid HighestLevelOfSchoolCompletedDetails";
                    }
                }
                else
                {
                    return "Did not find custom picklist for 'More than high school'";
                }
            }
            else if (request.HighestLevelOfSchoolCompleted.Trim().ToLower() == "high school diploma or ged")
            {
                var setDetailPickListr = customPickListValues.Where(t => t.Name == "High school diploma or GED").Select(x => x.Description).ToArray();
                if (setDetailPickListr != null && setDetailPickListr.Length > 0)
                {
                    if ((request.HighestLevelOfSchoolCompletedDetails == null) || (request.HighestLevelOfSchoolCompletedDetails.Trim().Length == 0))
                        return "HighestLevelOfSchoolCompletedDetails is required since HighestLevelOfSchoolCompleted is 'High school diploma or GED'";

                    if (!setDetailPickListr.Any(x => x.ToLower() == request.HighestLevelOfSchoolCompletedDetails.Trim().ToLower()))
                    {
                        return "Invalid HighestLevelOfSchoolCompletedDetails";
                    }
                }
                else
                {
                    return "Did not find custom picklist for 'High school diploma or GED'";
                }
            }
            else if (request.HighestLevelOfSchoolCompleted.Trim().ToLower() != "i choose not to answer this question")
                return "Invalid HighestLevelOfSchoolCompleted";
            #endregion

            #region Employment
            if ((request.CurrentEmploymentSituation == null) || (request.CurrentEmploymentSituation.Trim().Length == 0))
                return "CurrentEmploymentSituation is required.";

            // Here the answer itself, not a separate detail, must match an item of the 'Current
            // work situation' picklist.
            var currentEmploymentSituationSetDetailPickList = customPickListValues.Where(t => t.Name == "Current work situation").Select(x => x.Description).ToArray();
            if (currentEmploymentSituationSetDetailPickList != null && currentEmploymentSituationSetDetailPickList.Length > 0)
            {
                if (!currentEmploymentSituationSetDetailPickList.Any(x => x.ToLower() == request.CurrentEmploymentSituation.Trim().ToLower()))
                {
                    return "Invalid CurrentEmploymentSituation";
                }
            }
            else
            {
                return "Did not find custom picklist for 'Current work situation'";
            }
            #endregion

            #region Insurance
            // MainInsurance is checked in three steps. The pediatric-only answer is refused for
            // adults, then the age group decides which answers are possible, then adult answers
            // are checked for their details.
            if (string.IsNullOrEmpty(request.MainInsurance))
                return "MainInsurance is required.";

            if (!pediatric && request.MainInsurance.Trim().ToLower() == "does not apply (for pediatric)")
                return "Invalid MainInsurance. 'Does not apply (For Pediatric)' is not valid for an adult patient.";

            var mainInsurance = request.MainInsurance.Trim().ToLower();
            // Adults may not answer 'question not administered', and pediatric patients may answer
            // only that or the pediatric-only value. Example: a pediatric patient answering
            // 'medicaid' meets the second clause and is rejected, while an adult answering
            // 'medicaid' goes on to the detail checks.
            if ((mainInsurance == "question not administered" && !pediatric) || (mainInsurance != "question not administered" && mainInsurance != "does not apply (for pediatric)" && pediatric))
                   return "Invalid MainInsurance";

            // Only adults reach the detail checks. A pediatric request that passed the rule above
            // needs no MainInsuranceDetails.
            if (!pediatric)
            {
                if (mainInsurance == "none/uninsured")
                {
                    // Each adult branch checks MainInsuranceDetails only for null, then compares
                    // its trimmed, lowercased value with the picklist named after the answer. An
                    // empty or blank detail therefore reaches the picklist compare as an empty
                    // string.
                    if (request.MainInsuranceDetails == null)
                        return "MainInsuranceDetails is required since MainInsurance is 'None/Uninsured'";
                    var mainInsuranceUninsuredDetailPickList = customPickListValues.Where(t => t.Name == "None/uninsured").Select(x => x.Description).ToArray();
                    if (mainInsuranceUninsuredDetailPickList != null && mainInsuranceUninsuredDetailPickList.Length > 0)
                    {
                        if (!mainInsuranceUninsuredDetailPickList.Any(x => x.ToLower() == request.MainInsuranceDetails.Trim().ToLower()))
                        {
                            return "Invalid MainInsurance";
                        }
                    }
                    else
                    {
                        return "Did not find custom picklist for 'None/uninsured'";
                    }
                }
                else if (mainInsurance == "medicaid")
                {
                    if (request.MainInsuranceDetails == null)
                        return "MainInsuranceDetails is required since MainInsurance is 'Medicaid'";
                    var mainInsuranceMedicaidDetailPickList = customPickListValues.Where(t => t.Name == "Medicaid").Select(x => x.Description).ToArray();
                    if (mainInsuranceMedicaidDetailPickList != null && mainInsuranceMedicaidDetailPickList.Length > 0)
                    {
                        if (!mainInsuranceMedicaidDetailPickList.Any(x => x.ToLower() == request.MainInsuranceDetails.Trim().ToLower()))
                        {
                            return "Invalid MainInsurance";
                        }
                    }
                    else
                    {
                        return "Did not find custom picklist for 'Medicaid'";
                    }
                }
                else if (mainInsurance == "chip medicaid")
                {
                    if (request.MainInsuranceDetails == null)
                        return "MainInsuranceDetails is required since MainInsurance is 'CHIP Medicaid'";
                    // This option has no picklist: the detail must be 'medicaid/schip', ignoring
                    // case and outer spaces.
                    if (request.MainInsuranceDetails.Trim().ToLower() != "medicaid/schip")
                        return "Invalid MainInsuranceDetails";
                }
                else if (mainInsurance == "medicare")
                {
                    if (request.MainInsuranceDetails == null)
                        return "MainInsuranceDetails is required since MainInsurance is 'Medicare'";
                    var mainInsuranceMedicareDetailPickList = customPickListValues.Where(t => t.Name == "Medicare").Select(x => x.Description).ToArray();
                    if (mainInsuranceMedicareDetailPickList != null && mainInsuranceMedicareDetailPickList.Length > 0)
                    {
                        if (!mainInsuranceMedicareDetailPickList.Any(x => x.ToLower() == request.MainInsuranceDetails.Trim().ToLower()))
                        {
                            return "Invalid MainInsurance";
                        }
                    }
                    else
                    {
                        return "Did not find custom picklist for 'Medicare'";
                    }
                }
                else if (mainInsurance == "other public insurance (non-chip)")
                {
                    if (request.MainInsuranceDetails == null)
                        return "MainInsuranceDetails is required since MainInsurance is 'Other public Insurance(Non-CHIP)'";
                    var mainInsuranceNonChipDetailPickList = customPickListValues.Where(t => t.Name == "Insurance (Non-CHIP)").Select(x => x.Description).ToArray();
                    if (mainInsuranceNonChipDetailPickList != null && mainInsuranceNonChipDetailPickList.Length > 0)
                    {
                        if (!mainInsuranceNonChipDetailPickList.Any(x => x.ToLower() == request.MainInsuranceDetails.Trim().ToLower()))
                        {
                            return "Invalid MainInsurance";
                        }
                    }
                    else
                    {
                        return "Did not find custom picklist for 'Insurance (Non-CHIP)'";
                    }
                }
                else if (mainInsurance == "other public insurance (chip)")
                {
                    if (request.MainInsuranceDetails == null)
                        return "MainInsuranceDetails is required since MainInsurance is 'Other public Insurance(CHIP)'";
                    var mainInsuranceChipDetailPickList = customPickListValues.Where(t => t.Name == "Insurance (CHIP)").Select(x => x.Description).ToArray();
                    if (mainInsuranceChipDetailPickList != null && mainInsuranceChipDetailPickList.Length > 0)
                    {
                        if (!mainInsuranceChipDetailPickList.Any(x => x.ToLower() == request.MainInsuranceDetails.Trim().ToLower()))
                        {
                            return "Invalid MainInsurance";
                        }
                    }
                    else
                    {
                        return "Did not find custom picklist for 'Insurance (CHIP)'";
                    }
                                      
                }
                else if (mainInsurance == "private insurance")
                {
                    if (request.MainInsuranceDetails == null)
                        return "MainInsuranceDetails is required since MainInsurance is 'Private Insurance'";
                    var mainInsurancePrivateDetailPickList = customPickListValues.Where(t => t.Name == "Private insurance").Select(x => x.Description).ToArray();
                    if (mainInsurancePrivateDetailPickList != null && mainInsurancePrivateDetailPickList.Length > 0)
                    {
                        if (!mainInsurancePrivateDetailPickList.Any(x => x.ToLower() == request.MainInsuranceDetails.Trim().ToLower()))
                        {
                            return "Invalid MainInsurance";
                        }
                    }
                    else
                    {
                        return "Did not find custom picklist for 'Private Insurance'";
                    }

                }
                else
                    return "Invalid MainInsurance";
            }
            #endregion

            #region Income
            //If RefuseToAnswerIncomeInfo is not "empty", it should be one of the following values: 'I choose not to answer this question' OR 'does not apply (for pediatric)'.
            if (request.RefuseToAnswerIncomeInfo != null)
            {
                // A non-blank value must be the refusal text or the pediatric-only value, and the
                // pediatric-only value is refused for adults.
                if (!string.IsNullOrWhiteSpace(request.RefuseToAnswerIncomeInfo))
                {
                    var isValidRefuseToIncome = new[] { "I choose not to answer this question", "does not apply (for pediatric)" };
                    if (!isValidRefuseToIncome.Any(x => x.ToLower() == request.RefuseToAnswerIncomeInfo.Trim().ToLower()))
                        return "Invalid RefuseToAnswerIncomeInfo";
                    if (!pediatric && request.RefuseToAnswerIncomeInfo.Trim().ToLower() == "does not apply (for pediatric)")
                        return "Invalid RefuseToAnswerIncomeInfo. 'Does not apply (for pediatric)' is not valid for an adult patient.";
                }
                else if (string.IsNullOrWhiteSpace(request.RefuseToAnswerIncomeInfo) && pediatric)
                {
                    // A blank or whitespace-only value is accepted for adults but rejected for
                    // pediatric patients.
                    return "RefuseToAnswerIncomeInfo shouldn't be an empty";
                }
            }
            else
            {
                // Null is always rejected, whatever the age group.
                return "RefuseToAnswerIncomeInfo is required";
            }
            #endregion

            #region Obtaining Resources
            //Multi select - at least 1 selected Resources
            if ((!string.IsNullOrEmpty(request.HadDifficultyObtainingFood)) || (!string.IsNullOrEmpty(request.HadDifficultyObtainingUtilities)) || (!string.IsNullOrEmpty(request.HadDifficultyObtainingMedicine)) || (!string.IsNullOrEmpty(request.HadDifficultyObtainingPhoneline)) || (!string.IsNullOrEmpty(request.HadDifficultyObtainingClothing)) || (!string.IsNullOrEmpty(request.HadDifficultyObtainingChildCare)) || (!string.IsNullOrEmpty(request.HadDifficultyObtainingOtherResources)))
            {
                //If at least one HadDifficultyObtainingResources is non-empty value, then it's invalid to have RefuseToAnswerDifficultyObtainingResources equal "I choose not to answer this question". 
                if (request.RefuseToAnswerDifficultyObtainingResources != null)
                {
                    // This refusal check runs before the seven difficulty answers are themselves
                    // validated. A request that combines the refusal text with any non-empty
                    // difficulty answer is reported here first.
                    if (request.RefuseToAnswerDifficultyObtainingResources.Trim().ToLower() == "i choose not to answer this question")
                        return "RefuseToAnswerDifficultyObtainingResources 'I choose not to answer this question' is invalid if other options are selected";
                }
            }

            // Food, utilities, medicine and phone line share one pattern: a trimmed yes or no, and
            // on yes a required non-blank detail from the shared 'Difficulty to get' picklist,
            // which each block looks up again by name.
            if (string.IsNullOrEmpty(request.HadDifficultyObtainingFood))
                return "HadDifficultyObtainingFood is required";
            // Trimmed and lowercased once and reused for the two checks below; the other
            // difficulty answers recompute the same normalization inline.
            var hadDifficultyObtainingFoodValue = request.HadDifficultyObtainingFood.Trim().ToLower();
            if ((hadDifficultyObtainingFoodValue != "yes") && (hadDifficultyObtainingFoodValue != "no"))
                return "Invalid HadDifficultyObtainingFood";
            if (hadDifficultyObtainingFoodValue == "yes")
            {
                if ((request.HadDifficultyObtainingFoodDetails == null) || (request.HadDifficultyObtainingFoodDetails.Trim().Length == 0))
                    return "HadDifficultyObtainingFoodDetails is required since HadDifficultyObtainingFood is 'Yes'";

                var hadDifficultyObtainingFoodSetDetailPickList = customPickListValues.Where(t => t.Name == "Difficulty to get").Select(x => x.Description).ToArray();
                if (hadDifficultyObtainingFoodSetDetailPickList != null && hadDifficultyObtainingFoodSetDetailPickList.Length > 0)
                {
                    if (!hadDifficultyObtainingFoodSetDetailPickList.Any(x => x.ToLower() == request.HadDifficultyObtainingFoodDetails.Trim().ToLower()))
                        return "Invalid HadDifficultyObtainingFoodDetails";
                }
                else
                {
                    return "Did not find custom pick list for Difficulty to get";
                }
            }

            if (string.IsNullOrEmpty(request.HadDifficultyObtainingUtilities))
                return "HadDifficultyObtainingUtilities is required";
            if (request.HadDifficultyObtainingUtilities.Trim().ToLower() != "yes" && request.HadDifficultyObtainingUtilities.Trim().ToLower() != "no")
                return "Invalid HadDifficultyObtainingUtilities";
            // A yes answer needs a detail from the same 'Difficulty to get' list as food, compared
            // without case or outer spaces.
            if (request.HadDifficultyObtainingUtilities.Trim().ToLower() == "yes")
            {
                if ((request.HadDifficultyObtainingUtilitiesDetails == null) || (request.HadDifficultyObtainingUtilitiesDetails.Trim().Length == 0))
                    return "HadDifficultyObtainingUtilHadDifficultyObtainingUtilitiesDetailsitiesDetails is required since HadDifficultyObtainingUtilities is 'Yes'";

                var hadDifficultyObtainingUtilitiesSetDetailPickList = customPickListValues.Where(t => t.Name == "Difficulty to get").Select(x => x.Description).ToArray();
                if (hadDifficultyObtainingUtilitiesSetDetailPickList != null && hadDifficultyObtainingUtilitiesSetDetailPickList.Length > 0)
                {
                    if (!hadDifficultyObtainingUtilitiesSetDetailPickList.Any(x => x.ToLower() == request.HadDifficultyObtainingUtilitiesDetails.Trim().ToLower()))
                        return "Invalid HadDifficultyObtainingUtilitiesDetails";
                }
                else
                {
                    return "Did not find custom pick list for Difficulty to get";
                }
            }

            if (string.IsNullOrEmpty(request.HadDifficultyObtainingMedicine))
                return "HadDifficultyObtainingMedicine is required";
            if (request.HadDifficultyObtainingMedicine.Trim().ToLower() != "yes" && request.HadDifficultyObtainingMedicine.Trim().ToLower() != "no")
                return "Invalid HadDifficultyObtainingMedicine";
            if (request.HadDifficultyObtainingMedicine.Trim().ToLower() == "yes")
            {
                if ((request.HadDifficultyObtainingMedicineDetails == null) || (request.HadDifficultyObtainingMedicineDetails.Trim().Length == 0))
                    return "HadDifficultyObtainingMedicineDetails is required since HadDifficultyObtainingMedicine is 'Yes'";

                var hadDifficultyObtainingMedicineSetDetailPickList = customPickListValues.Where(t => t.Name == "Difficulty to get").Select(x => x.Description).ToArray();
                if (hadDifficultyObtainingMedicineSetDetailPickList != null && hadDifficultyObtainingMedicineSetDetailPickList.Length > 0)
                {
                    if (!hadDifficultyObtainingMedicineSetDetailPickList.Any(x => x.ToLower() == request.HadDifficultyObtainingMedicineDetails.Trim().ToLower()))
                        return "Invalid HadDifficultyObtainingMedicineDetails";
                }
                else
                {
                    return "Did not find custom pick list for Difficulty to get";
                }
            }

            if (string.IsNullOrEmpty(request.HadDifficultyObtainingPhoneline))
                return "HadDifficultyObtainingPhoneline is required";
            if (request.HadDifficultyObtainingPhoneline.Trim().ToLower() != "yes" && request.HadDifficultyObtainingPhoneline.Trim().ToLower() != "no")
                return "Invalid HadDifficultyObtainingPhoneline";
            if (request.HadDifficultyObtainingPhoneline.Trim().ToLower() == "yes")
            {
                if ((request.HadDifficultyObtainingPhonelineDetails == null) || (request.HadDifficultyObtainingPhonelineDetails.Trim().Length == 0))
                    return "HadDifficultyObtainingPhonelineDetails is required since HadDifficultyObtainingPhoneline is 'Yes'";

                var hadDifficultyObtainingMedicineSetDetailPickList = customPickListValues.Where(t => t.Name == "Difficulty to get").Select(x => x.Description).ToArray();
                if (hadDifficultyObtainingMedicineSetDetailPickList != null && hadDifficultyObtainingMedicineSetDetailPickList.Length > 0)
                {
                    if (!hadDifficultyObtainingMedicineSetDetailPickList.Any(x => x.ToLower() == request.HadDifficultyObtainingPhonelineDetails.Trim().ToLower()))
                        return "Invalid HadDifficultyObtainingPhonelineDetails";
                }
                else
                {
                    return "Did not find custom pick list for Difficulty to get";
                }
            }

            // Clothing and child care accept only yes or no and take no detail.
            if (string.IsNullOrEmpty(request.HadDifficultyObtainingClothing))
                return "HadDifficultyObtainingClothing is required";
            var hadDifficultyObtainingClothingSetValues = new[] { "yes", "no" };
            if (!hadDifficultyObtainingClothingSetValues.Any(x => x.ToLower() == request.HadDifficultyObtainingClothing.Trim().ToLower()))
                return "Invalid HadDifficultyObtainingClothing";

            if (string.IsNullOrEmpty(request.HadDifficultyObtainingChildCare))
                return "HadDifficultyObtainingChildCare is required";
            var hadDifficultyObtainingChildCareSetValues = new[] { "yes", "no" };
            if (!hadDifficultyObtainingChildCareSetValues.Any(x => x.ToLower() == request.HadDifficultyObtainingChildCare.Trim().ToLower()))
                return "Invalid HadDifficultyObtainingChildCare";

            if (string.IsNullOrEmpty(request.HadDifficultyObtainingOtherResources))
                return "HadDifficultyObtainingOtherResources is required";
            // Free-text answer: it must be non-empty and at most 25 characters. Length is counted
            // before trimming, so surrounding spaces count toward the limit.
            if (request.HadDifficultyObtainingOtherResources.Length > 25)
                return "Invalid HadDifficultyObtainingOtherResources";

            if ((!string.IsNullOrEmpty(request.HadDifficultyObtainingFood)) || (!string.IsNullOrEmpty(request.HadDifficultyObtainingUtilities)) || (!string.IsNullOrEmpty(request.HadDifficultyObtainingMedicine)) || (!string.IsNullOrEmpty(request.HadDifficultyObtainingPhoneline)) || (!string.IsNullOrEmpty(request.HadDifficultyObtainingClothing)) || (!string.IsNullOrEmpty(request.HadDifficultyObtainingChildCare)) || (!string.IsNullOrEmpty(request.HadDifficultyObtainingOtherResources)))
            {
                //If any of HadDifficultyObtainingResources is not empty, it's invalid to have RefuseToAnswerDifficultyObtainingResources's SetValue equal 'Yes'.
                //There must be an "empty" value for the RefuseToAnswerDifficultyObtainingResources question in this case.
                if (!string.IsNullOrEmpty(request.RefuseToAnswerDifficultyObtainingResources) && (request.RefuseToAnswerDifficultyObtainingResources.Trim().ToLower() == "yes"))
                    return "RefuseToAnswerDifficultyObtainingResources cannot be 'Yes'";
            }

            #endregion

            #region Lack of Resources

            //Multi select - at least 1 selected Resources
            if ((!string.IsNullOrEmpty(request.LackOfTransportationCausedToMissMedication)) || (!string.IsNullOrEmpty(request.LackOfTransportationCausedToMissNonMedicalMeetings)) || (!string.IsNullOrEmpty(request.LackOfTransportationDidNotCauseToMissAppointments)))
            {
                //If any of non-blank values non blank then it's invalid to have RefuseToAnswerLackOfTransportationSituation be 'I choose not to answer the question'.
                if (request.RefuseToAnswerLackOfTransportationSituation != null)
                {
                    // None of the transportation fields is required. The three rules in this
                    // section only restrict combinations, so a request leaving all of them empty
                    // passes.
                    if (request.RefuseToAnswerLackOfTransportationSituation.Trim().ToLower() == "i choose not to answer this question")
                        return "RefuseToAnswerLackOfTransportationSituation 'I choose not to answer this question' is invalid if other options are selected";
                }
            }

            // Second rule: a 'no' for LackOfTransportationDidNotCauseToMissAppointments conflicts
            // with either missed-appointment answer or with any non-empty refusal value.
            if ((!string.IsNullOrEmpty(request.LackOfTransportationCausedToMissMedication)) || (!string.IsNullOrEmpty(request.LackOfTransportationCausedToMissNonMedicalMeetings)) || (!string.IsNullOrEmpty(request.RefuseToAnswerLackOfTransportationSituation)))
            {
                //If any of non-blank values non blank then it's invalid to have LackOfTransportationDidNotCauseToMissAppointments be 'No'.
                if (request.LackOfTransportationDidNotCauseToMissAppointments != null)
                {
                    if (request.LackOfTransportationDidNotCauseToMissAppointments.Trim().ToLower() == "no")
                        return "LackOfTransportationDidNotCauseToMissAppointments 'No' is invalid if other options are selected";
                }
            }

            // Third rule: a 'no' on its own needs a detail from the 'Transportation for Medical'
            // picklist. The presence check uses IsNullOrEmpty, so a whitespace-only detail goes on
            // to the picklist compare as an empty string.
            if (request.LackOfTransportationDidNotCauseToMissAppointments != null && request.LackOfTransportationDidNotCauseToMissAppointments.Trim().ToLower() == "no")
            {
                if (string.IsNullOrEmpty(request.LackOfTransportationDidNotCauseToMissAppointmentsDetails))
                    return "LackOfTransportationDidNotCauseToMissAppointmentsDetails is required since LackOfTransportationDidNotCauseToMissAppointments is 'No'";

                var lackOfTransportationDidNotCauseToMissAppointmentsDetailsSetDetailPickList = customPickListValues.Where(t => t.Name == "Transportation for Medical").Select(x => x.Description).ToArray();
                if (lackOfTransportationDidNotCauseToMissAppointmentsDetailsSetDetailPickList != null && lackOfTransportationDidNotCauseToMissAppointmentsDetailsSetDetailPickList.Length > 0)
                {
                    if (!lackOfTransportationDidNotCauseToMissAppointmentsDetailsSetDetailPickList.Any(x => x.ToLower() == request.LackOfTransportationDidNotCauseToMissAppointmentsDetails.Trim().ToLower()))
                        return "Invalid LackOfTransportationDidNotCauseToMissAppointmentsDetails";
                }
                else
                {
                    return "Did not find custom pick list for Transportation for Medical";
                }
            }

            #endregion

            #region Social Integration

            // Social contact and stress answers are checked directly against their picklists,
            // 'Social Friends' and 'Emotional Health', rather than against fixed lists.
            if ((request.FrequencyOfContactWithLovedOnes == null) || (request.FrequencyOfContactWithLovedOnes.Trim().Length == 0))
                return "FrequencyOfContactWithLovedOnes is required";
            var frequencyOfContactWithLovedOnesSetDetailPickList = customPickListValues.Where(t => t.Name == "Social Friends").Select(x => x.Description).ToArray();
            if (frequencyOfContactWithLovedOnesSetDetailPickList != null && frequencyOfContactWithLovedOnesSetDetailPickList.Length > 0)
            {
                if (!frequencyOfContactWithLovedOnesSetDetailPickList.Any(x => x.ToLower() == request.FrequencyOfContactWithLovedOnes.Trim().ToLower()))
                    return "Invalid FrequencyOfContactWithLovedOnes";
            }
            else
            {
                return "Did not find custom pick list for Social Friends";
            }
            #endregion

            #region StressAndMentalHealth

            if ((request.LevelOfStress == null) || (request.LevelOfStress.Trim().Length == 0))
                return "LevelOfStress is required";
            // Same pattern as the social contact check: the answer must be non-blank and equal an
            // item description, ignoring case and outer spaces.
            var setDetailPickList = customPickListValues.Where(t => t.Name == "Emotional Health").Select(x => x.Description).ToArray();
            if (setDetailPickList != null && setDetailPickList.Length > 0)
            {
                if (!setDetailPickList.Any(x => x.ToLower() == request.LevelOfStress.Trim().ToLower()))
                    return "Invalid LevelOfStress";
            }
            else
            {
                return "Did not find custom pick list for Emotional Health";
            }
            #endregion

            #region IncarcerationSings

            // The last four questions are optional: a null or empty answer skips the check, and a
            // given answer must match one of the listed texts, ignoring case and outer spaces.
            if (!string.IsNullOrEmpty(request.HadSpentTimeInJail))
            {
                var isValueIncluded = new[] { "Yes", "No", "I choose not to answer this question" };
                if (!isValueIncluded.Any(x => x.ToLower() == request.HadSpentTimeInJail.Trim().ToLower()))
                    return "Invalid HadSpentTimeInJail";
            }
            #endregion

            #region RefugeeStatus

            if (!string.IsNullOrEmpty(request.IsRefugee))
            {
                var isRefugeeIncluded = new[] { "Yes", "No", "I choose not to answer this question" };
                if (!isRefugeeIncluded.Any(x => x.ToLower() == request.IsRefugee.Trim().ToLower()))
                    return "Invalid IsRefugee";
            }
            #endregion

            #region HMainInsecurityHomeViolencewithin Residence
            if (!string.IsNullOrEmpty(request.FeelsSafeAtResidence))
            {
                // Allows 'Unsure' in addition to yes, no and the refusal text.
                var FeelsSafeAtResidenceIncluded = new[] { "Yes", "No", "Unsure", "I choose not to answer this question" };
                if (!FeelsSafeAtResidenceIncluded.Any(x => x.ToLower() == request.FeelsSafeAtResidence.Trim().ToLower()))
                    return "Invalid FeelsSafeAtResidence";
            }
            #endregion

            #region Afraid of Partner

            if (!string.IsNullOrEmpty(request.WasAfraidOfPartner))
            {
                // Adds the option of having had no partner to the yes, no, unsure and refusal
                // answers.
                var feelsAfraidOfPartnerIncluded = new[] { "Yes", "No", "Unsure", "I have not had a partner in the past year", "I choose not to answer this question" };
                if (!feelsAfraidOfPartnerIncluded.Any(s => s.ToLower() == request.WasAfraidOfPartner.Trim().ToLower()))
                    return "Invalid WasAfraidOfPartner";
            }
            #endregion

            #region Construct Final Result

            // Reached only when every section has passed; this is the value the public Validate
            // returns for a valid form.
            return "Success";
            #endregion

        }

        /// <summary>
        /// Makes a synchronous client-credentials token request and returns only the access token
        /// string. It sends the static credentials together with the caller's site id.
        /// </summary>
        private static string GetAccessToken(string siteId, string apiOauthTokenUrl)
        {
            try
            {
                // A new client is built per call from the token URL passed in the request, so each
                // submission may name its own auth service.
                var client = new RestClient(apiOauthTokenUrl);
                var tokenRequest = new RestRequest(Method.POST);
               
                //Remove all parameters if exist any
                tokenRequest.Parameters.Clear();
                // For a POST, RestSharp sends these four parameters as a form-encoded body.
                tokenRequest.AddParameter("client_id", ClientId);
                tokenRequest.AddParameter("client_secret", ClientSecret);
                tokenRequest.AddParameter("site_id", siteId);
                tokenRequest.AddParameter("grant_type", "client_credentials");

                // Execute does not throw on transport errors. It reports them through
                // ResponseStatus and a zero StatusCode, which the range check below turns into an
                // exception.
                var response = client.Execute(tokenRequest);

                if (response == null)
                    throw new Exception("Unable to obtain access token");

                // Any status from 200 through 399 with a completed response counts as success, so
                // redirects are accepted too, and the body is then parsed as token JSON.
                if (!(response.StatusCode >= (System.Net.HttpStatusCode)200 && response.StatusCode <= (System.Net.HttpStatusCode)399
                    && response.ResponseStatus == ResponseStatus.Completed))
                    throw new Exception(String.Format("Unable to obtain access token: {0} {1}", (int)response.StatusCode, response.StatusDescription));

                // A body that Json.NET reads as null, such as an empty body, gives a null object
                // and the 'Unable to deserialize' exception. JSON that does not fit the type
                // throws from Json.NET itself.
                var tokenResponse = JsonConvert.DeserializeObject<NGAuthTokenReponse>(response.Content);
                if (tokenResponse == null)
                    throw new Exception("Unable to deserialize auth token reponse");

                // No expiry or token type is kept, because each validation fetches a fresh token.
                return tokenResponse.access_token;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Fetches the items of every picklist the validator reads in one filtered GET and flattens
        /// them into CustomPickList rows holding Id, list name and item description.
        /// </summary>
        private static async Task<List<CustomPickList>> GetCustomPickListValues(string accessToken, string apiBaseURL)
        {
            try
            {
                // Joined by plain concatenation, so ApiBaseUrl must end with a slash for the path
                // to attach correctly; the practice-options URL below relies on the same thing.
                string fullUrl = apiBaseURL + "master/custom-picklist-items";
                var client = new RestClient(fullUrl);
                var pickListRequest = new RestRequest(Method.GET);
                pickListRequest.AddHeader("cache-control", "no-cache");
                // The token from GetAccessToken is sent as a bearer credential; the no-cache
                // header asks intermediaries for fresh data.
                pickListRequest.AddHeader("Authorization", "Bearer " + accessToken);
                // OData-style query: the filter selects picklists by lowercase name, $top asks for
                // at most 1000 items in this single request, and items come back sorted by
                // description.
                pickListRequest.AddParameter("$filter", "pickListName eq 'migrant status' or pickListName eq 'current work situation' or pickListName eq 'housing  status' or pickListName eq 'housing situation today' or pickListName eq 'none/uninsured' or pickListName eq 'medicaid' or pickListName eq 'medicare' or pickListName eq 'insurance (non-chip)' or pickListName eq 'insurance (chip)' or pickListName eq 'private insurance' or pickListName eq 'difficulty to get' or pickListName eq 'social friends' or pickListName eq 'emotional health' or pickListName eq 'less than high school' or pickListName eq 'more than high school' or pickListName eq 'high school diploma or ged' or pickListName eq 'main insurance' or pickListName eq 'housing situation today' or pickListName eq 'none/uninsured' or pickListName eq 'medicaid' or pickListName eq 'chip medicaid' or pickListName eq 'medicare' or pickListName eq 'insurance (non-chip)' or pickListName eq 'insurance (chip)' or pickListName eq 'private insurance' or pickListName eq 'difficulty to get' or pickListName eq 'social friends' or pickListName eq 'emotional health' or pickListName eq 'less than high school' or pickListName eq 'more than high school' or pickListName eq 'high school diploma or ged' or pickListName eq 'Transportation for Medical'");
                pickListRequest.AddParameter("$top", "1000");
                pickListRequest.AddParameter("$orderby", "listItemDescription");

                // Awaited, so this runs at the same time as the practice-options request started
                // alongside it in Validate.
                IRestResponse pickListResponse = await client.ExecuteGetTaskAsync(pickListRequest);

                if (pickListResponse == null)
                    throw new Exception(String.Format("Call to {0} is unsuccessful", fullUrl));

                if (!(pickListResponse.StatusCode >= (System.Net.HttpStatusCode)200 && pickListResponse.StatusCode <= (System.Net.HttpStatusCode)399
                    && pickListResponse.ResponseStatus == ResponseStatus.Completed))
                    throw new Exception(String.Format("Call to {0} is unsuccessful: {1} {2}", fullUrl, (int)pickListResponse.StatusCode, pickListResponse.StatusDescription));

                var pickListResult = JsonConvert.DeserializeObject<PageResult<CustomPickListResponse>>(pickListResponse.Content);

                List<CustomPickList> resultList = new List<CustomPickList>();

                // When the reply is null or has no items, an empty list is returned instead of an
                // error. Each later picklist lookup in Validate then fails with its 'Did not find
                // custom picklist' message.
                if (pickListResult != null && pickListResult.Items.Count() > 0)
                {
                    // Only the list name and item description are used by the checks; Validate
                    // filters these rows by Name and compares Description.
                    resultList = pickListResult.Select(t => new CustomPickList
                    {
                        Id = t.Id,
                        Name = t.PicklistName,
                        Description = t.ListItemDescription
                    }).ToList();                   
                }

                return resultList;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Returns the highest age still treated as pediatric for the practice: 18 unless the
        /// practice options supply a value.
        /// </summary>
        private static async Task<int> GetPediatricAgeFromRoute(string accessToken, string practiceId, string apiBaseUrl)
        {
            // Default kept when the options or their PraparePediatricAge value are absent.
            int pediatricAge = 18;
            try
            {
                // The practice id is inserted into the path as given, so the options belong to the
                // practice named in the request.
                string fullUrl = apiBaseUrl + "master/practices/" + practiceId + "/options";
                var client = new RestClient(fullUrl);
                var practiceOptionsRequest = new RestRequest(Method.GET);
                practiceOptionsRequest.AddHeader("cache-control", "no-cache");
                practiceOptionsRequest.AddHeader("Authorization", "Bearer " + accessToken);

                IRestResponse practiceOptionsResponse = await client.ExecuteGetTaskAsync(practiceOptionsRequest);

                if (practiceOptionsResponse == null)
                    throw new Exception(String.Format("Call to {0} is unsuccessful", fullUrl));

                if (!(practiceOptionsResponse.StatusCode >= (System.Net.HttpStatusCode)200 && practiceOptionsResponse.StatusCode <= (System.Net.HttpStatusCode)399
                    && practiceOptionsResponse.ResponseStatus == ResponseStatus.Completed))
                    throw new Exception(String.Format("Call to {0} is unsuccessful: {1} {2}", fullUrl, (int)practiceOptionsResponse.StatusCode, practiceOptionsResponse.StatusDescription));

                // A null result or a null PraparePediatricAge leaves the default of 18 in place.
                var practiceOptions = JsonConvert.DeserializeObject<PracticeOptions>(practiceOptionsResponse.Content);

                if (practiceOptions != null && practiceOptions.PraparePediatricAge != null)
                {
                    // Split(null) splits on white space and only the first token is parsed, so "21
                    // years" yields 21. An empty string or a value with leading white space gives
                    // an empty first token, fails to parse and throws, as does any first token
                    // that is not an integer.
                    var ageString = practiceOptions.PraparePediatricAge.Split(null);
                    if(ageString != null && ageString.Length > 0 && !Int32.TryParse(ageString[0], out pediatricAge))
                        throw new Exception("Invalid Pediatric Age");
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            // Holds either the default or the parsed value; a parse failure throws before reaching
            // this point.
            return pediatricAge;
        }
    }
}
