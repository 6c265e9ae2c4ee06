#pragma warning disable 1591

namespace GalraNo.Manager.Api.PatientVitalSigns
{
    using System;
	using System.Collections.Generic;
	using System.Globalization;
	using System.Linq;
	using System.ServiceModel;
	using GalraNo.iFX.Contract;
	using GalraNo.iFX.Server.Core;
	using GalraNo.Contract.PatientVitalSigns;
	using GalraNo.DataAccess.PatientVitalSigns;
	using GalraNo.iFX.PermissionSets;
    using GalraNo.DataAccess.ClinicalChart;
	using GalraNo.Contract.ClinicalChart;
	using GalraNo.iFX.Server;
    using GalraNo.Engine.PatientDemographics;
	using GalraNo.Core.Logging;
	using System.IO;
	using GalraNo.iFX.Data;
	using GalraNo.Contract.Api;
	using GalraNo.Engine.PatientHistory;

	[IntranetServiceBehavior]
	public class PatientVitalSignsManager :  ServiceBase, IPatientVitalSignsManager
	{
		#region Dispose Methods
		#region Public Interface

		[OperationBehavior(TransactionScopeRequired = false)]
        public override void Dispose()
		{
			// Dispose is guarded by the Disposed flag so a repeated call does not run the base
			// cleanup twice.
			if (!Disposed)
			{
				base.Dispose();
			}
		}
		#endregion Dispose Methods
		#endregion


		#region VitalSigns
        /// <summary>
        /// Gets the vital sign for the PersonId
        /// </summary>
        /// <param name="personId">PersonId of the patient.</param>
		/// <param name="enterpriseChart">Boolean value which will determin whether to get vital signs Of Enterprise or user's Practice</param>
        /// <returns>The requested vital signs.</returns>
        public IEnumerable<PatientVitalSigns> GetVitalSigns(Guid personId, bool enterpriseChart)
		{
			using (var dataAccess = CreateService<IPatientVitalSignsDataAccess>())
			{
                // Passing enterpriseChart selects between enterprise-wide and practice-level
                // vitals. The enterprise and practice ids always come from the session.
                return dataAccess.GetVitalSigns(personId, enterpriseChart, Session.User.EnterpriseId, Session.User.PracticeId, false);
			}
		}

		/// <summary>
		/// Adds the given Patient Vital Signs in the database
		/// </summary>
		/// <param name="patientVitalSignsAddRequest">The vital signs.</param>
		/// <returns>Always null.</returns>
		/// <exception cref="System.IO.InvalidDataException"></exception>
		/// <exception cref="System.ApplicationException"></exception>
		public IEnumerable<string> Add(PatientVitalSignsAddRequest patientVitalSignsAddRequest)
		{
            IEnumerable<string> retrunValue = null;
            // Without the permission the call returns null quietly and writes nothing. Callers
            // cannot tell this apart from a successful add, which also returns null.
            if (!Session.User.HasPermission(PermissionType.Execute, PermissionTokenType.BusinesRuler, (PermPos)25))
            {
                Logger.Trace(string.Format("user ({0}) does not have permission to add a Vital Signs", Session.User.UserId));
                return null;
            }

			if (patientVitalSignsAddRequest.PatientVitalSigns == null)
			{
                throw new InvalidDataException(@"PatientVitalSigns is Null");
			}

            // The encounter insert and the vitals insert share transaction.Id. Nothing is
            // committed until both have succeeded, so a throw before Commit leaves neither write
            // committed.
            using (var transaction = SmartTransactionManager.Begin())
			{
				// adding new encounter here
				// If there is no encounter id assigned then generate new encounter and save the record
				#region Encounter

				if (patientVitalSignsAddRequest.PatientVitalSigns.EncounterId == Guid.Empty)
				{
					// This is a separate check from the add permission above. Failing it throws
					// rather than returning null, so the caller sees why the encounter could not
					// be made.
					if (!Session.User.OperationAllowed(891))
					{
						throw new ApplicationException(string.Format(CultureInfo.CurrentUICulture, Resources.ExceptionEncounterAddPermsDenied));
					}

					PatientEncounter patientEncounter = new PatientEncounter()
												{
													PersonId = patientVitalSignsAddRequest.PatientVitalSigns.PersonId,
													RenderingProviderId = Session.GetContext<ApiContext>().ProviderId,
													LocationId = patientVitalSignsAddRequest.EncounterLocationId,
													ClinicalIndicator = true,
													EncounterTimestamp = patientVitalSignsAddRequest.PatientVitalSigns.EncounterTimestamp
												};

					using (var phe = CreateService<IPatientHistoryEngine>())
					{
						patientEncounter = phe.Add(patientVitalSignsAddRequest.PatientVitalSigns.PersonId, patientEncounter, false, transaction.Id);
					}

					if (patientEncounter == null)
					{
						throw new ApplicationException(string.Format(CultureInfo.CurrentUICulture, Resources.ExceptionEncounterNotAvailable));
					}

					// The new encounter's id has to be copied back before the insert so the vitals
					// row points at the encounter made in this same transaction.
					patientVitalSignsAddRequest.PatientVitalSigns.EncounterId = patientEncounter.EncounterId;
				}

				#endregion Encounter

                // Enterprise, practice and measurer always come from the session, whatever the
                // client sent.
                patientVitalSignsAddRequest.PatientVitalSigns.EnterpriseId = Session.User.EnterpriseId;
				patientVitalSignsAddRequest.PatientVitalSigns.PracticeId = Session.User.PracticeId;
				patientVitalSignsAddRequest.PatientVitalSigns.MeasuredBy = Session.User.UserName;
                patientVitalSignsAddRequest.PatientVitalSigns.PersonId = patientVitalSignsAddRequest.PatientVitalSigns.PersonId;

			    // 214569 - There is one page that will not follow the correct flow of creating a guid and just pass empty.
			    if (patientVitalSignsAddRequest.PatientVitalSigns.SequenceNumber == Guid.Empty)
			    {
			        patientVitalSignsAddRequest.PatientVitalSigns.SequenceNumber = Guid.NewGuid();
			    }

				// Derived values are computed before the insert so that BMI, body surface area and
				// waist-to-hip ratio are stored with the row. The request object is changed in
				// place and is also what gets returned.
				PatientVitalSignsAddRequest newPatientVitalSignsAddRequest = ValidateVitals(patientVitalSignsAddRequest);
				
					using (var dataAccess = CreateService<IPatientVitalSignsDataAccess>())
					{
						dataAccess.Add(newPatientVitalSignsAddRequest.PatientVitalSigns, transaction.Id);
					}

					transaction.Commit();
				
			}

			return retrunValue;
		}

		/// <summary>
		/// Gets the Patient Vital Sign Settings.
		/// </summary>
		/// <returns>Patient Vital Sign Settings</returns>
		public PatientVitalSignsSettings GetPatientVitalSignsSettings()
		{
            // The thresholds are fixed in code, not read from storage. Diabetic patients have
            // their own lower blood pressure maximums (130/80), separate from the general ones
            // (140/90).
            return new PatientVitalSignsSettings
                   {
					   TemperatureThresholdF = 99.9,
					   TemperatureThresholdC = 37.7,
					   BPSystolicRangeMin = 80,
					   BPSystolicRangeMax = 200,
					   BPDiastolicRangeMin = 60,
                       BPDiastolicRangeMax = 100,
                       BPSystolicMax = 140,
                       BPDiastolicMax = 90,
                       BPDiabeticSystolicMax = 130,
                       BPDiabeticDiastolicMax = 80,
                       PulseMax = 100,
                       PulseMin = 60,
                       RespirationMax = 20,
                       RespirationMin = 12,
                       PulseOxRestThreshold = 90,
                       WaistHipRatioThresholsFemale = 0.81,
                       WaistHipRatioThresholsMale = 0.95,
                       BMIThresholdUnderWeight = 18.5,
                       BMIThresholdOverWeight = 25.0,
                       BMIThresholdObese = 30.0
                   };
		}

		/// <summary>
        /// Gets the patient type, gender and diabetic status of the Person.
        /// </summary>
        /// <param name="personId">PersonId of the patient.</param>
        /// <returns>The Patient Details</returns>
		public PatientDetails GetPatientDetails(Guid personId)
		{
            PatientDetails patientDetails = new PatientDetails();
            int patientAge = 0;
            double defaultAge = 0;

            using (var dataAccess = CreateService<IPatientVitalSignsDataAccess>())
            {
                // This is the configured age limit for pediatric patients. It is read before
                // demographics because the patient type depends on it.
                defaultAge = dataAccess.GetPedsAge();
            }
            using (var patientDemographicsEngine = CreateService<IPatientDemographicsEngine>())
            {
                var patientDemographics = patientDemographicsEngine.Get(personId);
                if (patientDemographics != null)
                {
                    patientAge = patientDemographics.AgeInYears;
                    patientDetails.PatientGender =  patientDemographics.Sex;
                }
            }

            // Age is compared with the configured pediatric age, and anyone at or under it who is
            // 2 or younger is an Infant. If no demographics are found, age stays 0, so the patient
            // counts as an Infant whenever the configured age is 0 or more.
            PatientTypes patientType = patientAge <= defaultAge ? (patientAge <= 2 ? PatientTypes.Infant : PatientTypes.Children) : PatientTypes.Adult;
            
            patientDetails.PatientType = patientType;
            using (var dataAccess = CreateService<IPatientDiagnosisDataAccess>())
            {
				IEnumerable<PatientDiagnosis> patientDiagnosis = dataAccess.Get(personId);
				// An unresolved problem is one whose DateResolved is still DateTime.MinValue. Only
				// those are checked.
				var activeProblem=patientDiagnosis.Where(d => d.DateResolved == DateTime.MinValue);
				foreach(PatientDiagnosis problem in activeProblem)
				{
					// Any active diagnosis code starting with "250" marks the patient as diabetic.
					// The loop stops at the first match.
					if (problem.IcdCodeId.StartsWith("250"))
					{
                        patientDetails.IsDiabetic = true;
						break;
					}
				}
            }
        
            return patientDetails;
		}

		/// <summary>
		/// GetFullMeasuredByName.
		/// </summary>
		/// <returns>The Full Name string.</returns>
		public string GetFullMeasuredByName()
		{
			return Session.User.UserName;
		}

		/// <summary>
        /// Gets the Carried Forword Height of the Patient
        /// </summary>
        /// <param name="personId">PersonId of the patient.</param>
        /// <returns>A Dictionary of string and double, containing CF Height_ft, CF Height_in, CF Height_cm and Date on which it was Measured</returns>
		public Dictionary<string, double?> GetCarriedForwardHeight(Guid personId)
		{
			using (var dataAccess = CreateService<IPatientVitalSignsDataAccess>())
			{
			
                // Enterprise and practice come from the session, so the carried-forward height is
                // scoped to the caller's own organisation.
                return dataAccess.GetCarriedForwardHeight(personId, Session.User.EnterpriseId, Session.User.PracticeId);
			}
		}

		/// <summary>
		/// Gets the gestational weeks.
		/// </summary>
		/// <param name="encounterId">The encounter identifier.</param>
		/// <param name="personId">The person identifier.</param>
		/// <returns></returns>
		public int GetGestationalWeeks(Guid encounterId, Guid personId)
		{
			using (var dataAccess = CreateService<IPatientVitalSignsDataAccess>())
			{
				return dataAccess.GetGestationalWeeks(encounterId, personId);
			}
		}
		/// <summary>
		/// Gets the LMP.
		/// </summary>
		/// <param name="encounterId">The encounter identifier.</param>
		/// <param name="personId">The person identifier.</param>
		/// <returns>The string value of LMP</returns>
		public string GetLMP(Guid encounterId, Guid personId)
		{
			using (var dataAccess = CreateService<IPatientVitalSignsDataAccess>())
			{
				return dataAccess.GetLMP(encounterId, personId);
			}
		}

		/// <summary>
		/// Gets the menopausal stage.
		/// </summary>
		/// <param name="encounterId">The encounter identifier.</param>
		/// <param name="personId">The person identifier.</param>
		/// <returns>The string value of Meno Pausal Stage</returns>
		public string GetMenopausalStage(Guid encounterId, Guid personId)
		{
			using (var dataAccess = CreateService<IPatientVitalSignsDataAccess>())
			{
				return dataAccess.GetMenopausalStage(encounterId, personId);
			}
		}



		/// <summary>
		/// Gets the last measured height date.
		/// </summary>
		/// <param name="personId">The person identifier.</param>
		/// <returns>The string value of Height</returns>
		public string GetLastMeasuredHeightDate(Guid personId)
		{
			using (var dataAccess = CreateService<IPatientVitalSignsDataAccess>())
			{
                return dataAccess.GetLastMeasuredHeightDate(personId, Session.User.EnterpriseId, Session.User.PracticeId);
			}
		}

		/// <summary>
		/// Determines whether [is57 database new columns allowed].
		/// </summary>
		/// <returns>Bool response</returns>
		public bool Is57DBNewColumnsAllowed()
		{
			using (var dataAccess = CreateService<IPatientVitalSignsDataAccess>())
			{
				return dataAccess.Is57DBNewColumnsAllowed();
			}
		}

		/// <summary>
		/// Validates the vitals.
		/// </summary>
		/// <param name="patientVitalSignsAddRequest">The patient vital signs add request.</param>
		/// <returns></returns>
		private PatientVitalSignsAddRequest ValidateVitals(PatientVitalSignsAddRequest patientVitalSignsAddRequest)
		{
			PatientVitalSigns patientVitalSigns = patientVitalSignsAddRequest.PatientVitalSigns;
			PatientDetails patientDetails = GetPatientDetails(patientVitalSigns.PersonId);

			#region Waist Hip Ratio

            patientVitalSignsAddRequest.PatientVitalSigns.WaistHipRatio = 
            CalculateWaistHipRatio(patientVitalSigns.WaistCircumference_In.GetValueOrDefault(), patientVitalSigns.WaistCircumference_Cm.GetValueOrDefault(),
			patientVitalSigns.HipCircumference_In.GetValueOrDefault(), patientVitalSigns.HipCircumference_Cm.GetValueOrDefault());

			#endregion Waist Hip Ratio

			#region BSA & BMI
			// Infants get no BMI or body surface area. Their stored values are left as the request
			// sent them.
			if (patientDetails.PatientType == PatientTypes.Adult || patientDetails.PatientType == PatientTypes.Children)
			{
				if (patientVitalSigns.Height_Ft.GetValueOrDefault() > 0 || patientVitalSigns.Height_In.GetValueOrDefault() > 0 || patientVitalSigns.Weight_Lb.GetValueOrDefault() > 0)
				{
                    patientVitalSignsAddRequest.PatientVitalSigns.BMI = CalculateStandardBMI(patientVitalSigns.Weight_Lb.GetValueOrDefault(), patientVitalSigns.Height_Ft.GetValueOrDefault(), patientVitalSigns.Height_In.GetValueOrDefault());
                    patientVitalSignsAddRequest.PatientVitalSigns.BodySurfaceArea = CalculateStandardBSA(patientVitalSigns.Weight_Lb.GetValueOrDefault(), patientVitalSigns.Height_Ft.GetValueOrDefault(), patientVitalSigns.Height_In.GetValueOrDefault());
				}

				// This runs after the imperial block. When both imperial and metric entries are
				// present, the metric results overwrite the imperial ones.
				if (patientVitalSigns.Height_Cm.GetValueOrDefault() > 0 || patientVitalSigns.Weight_Kg.GetValueOrDefault() > 0)
				{
                    patientVitalSignsAddRequest.PatientVitalSigns.BMI = CalculateMetricBMI(patientVitalSigns.Weight_Kg.GetValueOrDefault(), patientVitalSigns.Height_Cm.GetValueOrDefault());
                    patientVitalSignsAddRequest.PatientVitalSigns.BodySurfaceArea = CalculateMetricBSA(patientVitalSigns.Weight_Kg.GetValueOrDefault(), patientVitalSigns.Height_Cm.GetValueOrDefault());
				}
			}
			#endregion BSA & BMI

            return patientVitalSignsAddRequest;
		}

		/// <summary>
		/// Calculates the waist hip ratio.
		/// </summary>
		/// <param name="waistIn">The waist in.</param>
		/// <param name="waistCm">The waist cm.</param>
		/// <param name="hipIn">The hip in.</param>
		/// <param name="hipCm">The hip cm.</param>
		/// <returns></returns>
		private double CalculateWaistHipRatio(double waistIn, double waistCm, double hipIn, double hipCm)
		{
			// Each input is rounded to 2 decimals before dividing. For example, 32 in waist over
			// 38 in hip gives 0.8421, stored as 0.84.
			var waistin = Math.Round(waistIn * 100) / 100;
			var waistcm = Math.Round(waistCm * 100) / 100;
			var hipin = Math.Round(hipIn * 100) / 100;
			var hipcm = Math.Round(hipCm * 100) / 100;
			double value = 0;

			if (waistin > 0 && hipin > 0)
			{
				value = waistin / hipin;
			}
			// The centimetre pair is checked second, so it wins when both pairs are filled. A pair
			// with either side at 0 is ignored, and if neither pair is usable the result is 0.
			if (waistcm > 0 && hipcm > 0)
			{
				value = waistcm / hipcm;
			}

			if (value > 0)
			{
			    return Math.Round(value, 2, MidpointRounding.AwayFromZero);
			}
            return 0;
		}

		/// <summary>
		/// Calculates the standard BMI.
		/// </summary>
		/// <param name="weightLb">The weight lb.</param>
		/// <param name="heightFt">The height ft.</param>
		/// <param name="heightIn">The height in.</param>
		/// <returns></returns>
		private double CalculateStandardBMI(double weightLb, double heightFt, double heightIn)
		{
			var weight = Math.Round(weightLb * 100) / 100;
			var heightft = Math.Round(heightFt * 100) / 100;
			var heightin = Math.Round(heightIn * 100) / 100;
			double value = 0;

			// Height is converted to total inches as ft*12 + in. For example, 150 lb at 5 ft 10 in
			// gives 703*150/70² = 21.52.
			value = (703 * weight) / Math.Pow((heightft * 12) + heightin, 2);

			// With both weight and height at 0 the division gives NaN. NaN fails this test, so 0
			// is returned. With height at 0 alone the result is infinity, which also returns 0.
			if (value > 0 && !double.IsInfinity(value))
			{
				return Math.Round(value, 2, MidpointRounding.AwayFromZero);
			}
			return 0;
		}

		/// <summary>
		/// Calculates the standard BSA.
		/// </summary>
		/// <param name="weightLb">The weight lb.</param>
		/// <param name="heightFt">The height ft.</param>
		/// <param name="heightIn">The height in.</param>
		/// <returns></returns>
		private double CalculateStandardBSA(double weightLb, double heightFt, double heightIn)
		{
			var weight = Math.Round(weightLb * 100) / 100;
			var heightft = Math.Round(heightFt * 100) / 100;
			var heightin = Math.Round(heightIn * 100) / 100;
			double value = 0;

			// For example, 150 lb at 70 in gives sqrt(70*150/3131) = sqrt(3.3536), stored as 1.83.
			value = Math.Sqrt((((heightft * 12) + heightin) * weight) / 3131);

			if (value > 0)
			{
				return Math.Round(value, 2, MidpointRounding.AwayFromZero);
			}
			return 0;
		}

		/// <summary>
		/// Calculates the metric BMI.
		/// </summary>
		/// <param name="weightKg">The weight kg.</param>
		/// <param name="heightCm">The height cm.</param>
		/// <returns></returns>
		private double CalculateMetricBMI(double weightKg, double heightCm)
		{
			var weight = Math.Round(weightKg * 100) / 100;
			var heightcm = Math.Round(heightCm * 100) / 100;
			double value = 0;

			// Multiplying by 10000 converts cm² to m². For example, 70 kg at 175 cm gives
			// 70/30625*10000 = 22.857, stored as 22.86.
			value = (weight / Math.Pow(heightcm, 2)) * 10000;

			if (value > 0 && !double.IsInfinity(value))
			{
				return Math.Round(value, 2, MidpointRounding.AwayFromZero);
			}
			return 0;
		}

		/// <summary>
		/// Calculates the metric BSA.
		/// </summary>
		/// <param name="weightKg">The weight kg.</param>
		/// <param name="heightCm">The height cm.</param>
		/// <returns></returns>
		private double CalculateMetricBSA(double weightKg, double heightCm)
		{
			var weight = Math.Round(weightKg * 100) / 100;
			var heightcm = Math.Round(heightCm * 100) / 100;
			double value = 0;

			// For example, 175 cm and 70 kg give sqrt(12250/3600) = sqrt(3.4028), stored as 1.84.
			value = Math.Sqrt((heightcm * weight) / 3600);

			if (value > 0)
			{
				return Math.Round(value, 2, MidpointRounding.AwayFromZero);
			}
			return 0;
		}
		#endregion

	}
}

#pragma warning restore 1591
