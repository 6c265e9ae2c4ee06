using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.ServiceModel;
using GalraNo.Core;
using GalraNo.Data;
using GalraNo.iFX.Core;
using GalraNo.iFX.Data;
using GalraNo.iFX.Data.Schema;
using GalraNo.iFX.Server.Core;

namespace GalraNo.DataAccess.PatientVitalSigns
{
	/// <summary>
	/// Vital signs (vital_signs_) and the obstetric data of an encounter (ob_data_).
	/// </summary>
	[InProcServiceBehavior]
	public class PatientVitalSignsDataAccess : InProcServiceBase, IPatientVitalSignsDataAccess
	{
		private const string SqlVitals = "SELECT seq_no, enc_id, person_id, enterprise_id, practice_id, measure_date, measured_by, " +
		                                 " height_cm, height_ft, height_in, weight_kg, weight_lb, bmi, body_surface_area, " +
		                                 " waist_circumference_cm, waist_circumference_in, hip_circumference_cm, hip_circumference_in, waist_hip_ratio " +
		                                 " FROM vital_signs_ WHERE person_id = @personId AND enterprise_id = @enterpriseId ";

		private const string SqlAdd = "INSERT INTO vital_signs_ (seq_no, enc_id, person_id, enterprise_id, practice_id, measure_date, measured_by, " +
		                              " height_cm, height_ft, height_in, weight_kg, weight_lb, bmi, body_surface_area, " +
		                              " waist_circumference_cm, waist_circumference_in, hip_circumference_cm, hip_circumference_in, waist_hip_ratio, create_timestamp) " +
		                              " VALUES (@seqNo, @encId, @personId, @enterpriseId, @practiceId, @measureDate, @measuredBy, " +
		                              " @heightCm, @heightFt, @heightIn, @weightKg, @weightLb, @bmi, @bsa, @waistCm, @waistIn, @hipCm, @hipIn, @whr, GETDATE())";

		private const string SqlLastHeight = "SELECT TOP 1 height_cm, height_ft, height_in, measure_date FROM vital_signs_ " +
		                                     " WHERE person_id = @personId AND enterprise_id = @enterpriseId AND practice_id = @practiceId " +
		                                     " AND height_cm IS NOT NULL ORDER BY measure_date DESC";

		private const string SqlObData = "SELECT {0} FROM ob_data_ WHERE enc_id = @encId AND person_id = @personId";

		public IEnumerable<GalraNo.Contract.PatientVitalSigns.PatientVitalSigns> GetVitalSigns(Guid personId, bool enterpriseChart, string enterpriseId, string practiceId, bool convertToLocalTime = true)
		{
			var vitals = new List<GalraNo.Contract.PatientVitalSigns.PatientVitalSigns>();
			var sql = SqlVitals + (enterpriseChart ? "" : " AND practice_id = @practiceId ") + " ORDER BY measure_date DESC";
			using (var client = NewClient())
			using (var table = new SmartDataTable(sql, client, Params(personId, enterpriseId, practiceId)))
			{
				foreach (SmartRow row in table)
				{
					vitals.Add(new GalraNo.Contract.PatientVitalSigns.PatientVitalSigns
					{
						SequenceNumber = row["seq_no"].GetSysGuid(),
						EncounterId = row["enc_id"].GetSysGuid(),
						PersonId = row["person_id"].GetSysGuid(),
						EnterpriseId = row["enterprise_id"].GetString(),
						PracticeId = row["practice_id"].GetString(),
						MeasurementDate = row["measure_date"].GetDateTimeSafe(),
						MeasuredBy = row["measured_by"].GetString(),
						Height_Cm = Number(row["height_cm"]),
						Height_Ft = Number(row["height_ft"]),
						Height_In = Number(row["height_in"]),
						Weight_Kg = Number(row["weight_kg"]),
						Weight_Lb = Number(row["weight_lb"]),
						BMI = Number(row["bmi"]) ?? 0,
						BodySurfaceArea = Number(row["body_surface_area"]) ?? 0,
						WaistCircumference_Cm = Number(row["waist_circumference_cm"]),
						WaistCircumference_In = Number(row["waist_circumference_in"]),
						HipCircumference_Cm = Number(row["hip_circumference_cm"]),
						HipCircumference_In = Number(row["hip_circumference_in"]),
						WaistHipRatio = Number(row["waist_hip_ratio"]) ?? 0
					});
				}
			}
			return vitals;
		}

		public void Add(GalraNo.Contract.PatientVitalSigns.PatientVitalSigns vitalSign, Guid smartTransactionId)
		{
			DatabaseClient client = SmartTransactionManager.GetDatabaseClient(smartTransactionId);
			client.ExecuteNonQuery(SqlAdd,
				new SmartParam("@seqNo", vitalSign.SequenceNumber, ParameterDirection.Input),
				new SmartParam("@encId", vitalSign.EncounterId, ParameterDirection.Input),
				new SmartParam("@personId", vitalSign.PersonId, ParameterDirection.Input),
				new SmartParam("@enterpriseId", vitalSign.EnterpriseId, ParameterDirection.Input),
				new SmartParam("@practiceId", vitalSign.PracticeId, ParameterDirection.Input),
				new SmartParam("@measureDate", vitalSign.MeasurementDate == DateTime.MinValue ? DateTime.Now : vitalSign.MeasurementDate, ParameterDirection.Input),
				new SmartParam("@measuredBy", vitalSign.MeasuredBy, ParameterDirection.Input),
				new SmartParam("@heightCm", vitalSign.Height_Cm, ParameterDirection.Input),
				new SmartParam("@heightFt", vitalSign.Height_Ft, ParameterDirection.Input),
				new SmartParam("@heightIn", vitalSign.Height_In, ParameterDirection.Input),
				new SmartParam("@weightKg", vitalSign.Weight_Kg, ParameterDirection.Input),
				new SmartParam("@weightLb", vitalSign.Weight_Lb, ParameterDirection.Input),
				new SmartParam("@bmi", vitalSign.BMI, ParameterDirection.Input),
				new SmartParam("@bsa", vitalSign.BodySurfaceArea, ParameterDirection.Input),
				new SmartParam("@waistCm", vitalSign.WaistCircumference_Cm, ParameterDirection.Input),
				new SmartParam("@waistIn", vitalSign.WaistCircumference_In, ParameterDirection.Input),
				new SmartParam("@hipCm", vitalSign.HipCircumference_Cm, ParameterDirection.Input),
				new SmartParam("@hipIn", vitalSign.HipCircumference_In, ParameterDirection.Input),
				new SmartParam("@whr", vitalSign.WaistHipRatio, ParameterDirection.Input));
		}

		/// <summary>
		/// The age up to which a patient is pediatric: appSetting "PedsAge", else 18.
		/// </summary>
		public int GetPedsAge()
		{
			int age;
			return int.TryParse(ConfigurationManager.AppSettings["PedsAge"], out age) ? age : 18;
		}

		public int GetGestationalWeeks(Guid encounterId, Guid personId)
		{
			return ObData("gestational_weeks", encounterId, personId).GetInt32Safe();
		}

		public string GetLMP(Guid encounterId, Guid personId)
		{
			return ObData("lmp", encounterId, personId).GetString();
		}

		public string GetMenopausalStage(Guid encounterId, Guid personId)
		{
			return ObData("menopausal_stage", encounterId, personId).GetString();
		}

		/// <summary>
		/// An unresolved diagnosis with an ICD code under 250 (diabetes mellitus).
		/// </summary>
		public bool GetDiabeticFlag(Guid personId)
		{
			using (var client = NewClient())
			{
				return client.ExecuteSmartValue("SELECT count(*) FROM patient_diagnosis WHERE person_id = @personId AND icd9cm_code_id LIKE '250%' " +
				                                " AND (date_resolved = '' OR date_resolved = '00000000' OR date_resolved IS NULL)",
					new SmartParam("@personId", personId, ParameterDirection.Input)).GetInt32Safe() > 0;
			}
		}

		public Dictionary<string, double?> GetCarriedForwardHeight(Guid personId, string enterpriseId, string practiceId)
		{
			var height = new Dictionary<string, double?>();
			using (var client = NewClient())
			using (var table = new SmartDataTable(SqlLastHeight, client, Params(personId, enterpriseId, practiceId)))
			{
				if (table.Count > 0)
				{
					height.Add("Height_Cm", Number(table[0]["height_cm"]));
					height.Add("Height_Ft", Number(table[0]["height_ft"]));
					height.Add("Height_In", Number(table[0]["height_in"]));
				}
			}
			return height;
		}

		public string GetLastMeasuredHeightDate(Guid personId, string enterpriseId, string practiceId)
		{
			using (var client = NewClient())
			using (var table = new SmartDataTable(SqlLastHeight, client, Params(personId, enterpriseId, practiceId)))
			{
				return table.Count > 0 ? table[0]["measure_date"].GetDateTime().ToShortDateString() : string.Empty;
			}
		}

		/// <summary>
		/// Whether vital_signs_ has the waist and hip columns.
		/// </summary>
		public bool Is57DBNewColumnsAllowed()
		{
			return new DatabaseSchemaValidator().ValidateTableSchema("vital_signs_", new[] { "waist_circumference_cm", "hip_circumference_cm", "waist_hip_ratio" });
		}

		private static DatabaseClient NewClient()
		{
			return new DatabaseClient(InstanceMgr.ProcessInstance, Settings.MainDbDriver, Settings.MainDbConnectionString);
		}

		private static SmartParam[] Params(Guid personId, string enterpriseId, string practiceId)
		{
			return new[]
			{
				new SmartParam("@personId", personId, ParameterDirection.Input),
				new SmartParam("@enterpriseId", enterpriseId, ParameterDirection.Input),
				new SmartParam("@practiceId", practiceId, ParameterDirection.Input)
			};
		}

		private static SmartValue ObData(string column, Guid encounterId, Guid personId)
		{
			using (var client = NewClient())
			{
				return client.ExecuteSmartValue(string.Format(SqlObData, column),
					new SmartParam("@encId", encounterId, ParameterDirection.Input),
					new SmartParam("@personId", personId, ParameterDirection.Input));
			}
		}

		private static double? Number(SmartValue value)
		{
			return value.IsNull ? (double?)null : Convert.ToDouble(value.Value);
		}
	}
}
