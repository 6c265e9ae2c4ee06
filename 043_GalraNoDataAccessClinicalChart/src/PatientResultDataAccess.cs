/*
 * Reads lab panels and their observation results from the main database and groups the flat rows
 * into panel objects, each with its child results. Results come either for one order, through an
 * inline SQL query, or for a person, through the ng_lab_get_results stored procedure. Each public
 * read method opens a DatabaseClient, loads a SmartDataTable and passes both to the private
 * GetResults. That method still needs the client open, because it uses it for time-zone
 * conversion. Enterprise and practice IDs are kept in instance fields, set by the constructor or
 * replaced from the session in Get.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.ServiceModel;
using GalraNo.Contract.Api.ClinicalChart;
using GalraNo.Contract.ClinicalChart;
using GalraNo.Contract.ClinicalTasking;
using GalraNo.Contract.Common;
using GalraNo.Contract.Orders;
using GalraNo.Contract.Persons;
using GalraNo.Core;
using GalraNo.Data;
using GalraNo.iFX.Core;
using GalraNo.iFX.Data;
using GalraNo.iFX.Formatter;
using GalraNo.iFX.Server.Core;
using CC = GalraNo.Contract.ClinicalChart;
using Convert = GalraNo.Contract.Orders.Convert;
using PR = GalraNo.Contract.Persons;


namespace GalraNo.DataAccess.ClinicalChart
{
	[InProcServiceBehaviorAttribute]
	public class PatientResultDataAccess : InProcServiceBase, IPatientResultDataAccess
	{
		private const string GetResultsSp = "ng_lab_get_results";
		/// <summary>
		/// The {0} placeholder is filled by GetOrderResults, either with nothing or with a
		/// confidentiality filter. The LEFT JOIN keeps panels that have no result rows, and rows
		/// flagged deleted are dropped. Rows come grouped by panel description, with the newest
		/// panel first and results in sequence order.
		/// </summary>
		private const string GetResultsByOrderSql = @"SELECT r.obs_batt_id, r.test_desc, x.obs_id, l.enc_id, 
			x.result_desc, x.observ_value, x.abnorm_flags, r.coll_date_time, l.create_timestamp AS orderTime, 
			x.units, x.ref_range, x.obx_seq_num, r.unique_obr_num, x.obs_date_time, NULL as enc_id, 
			x.create_timestamp AS resultTime, x.result_seq_num, x.comment_ind, r.ngn_order_num, 
			x.result_comment AS comments, r.create_timestamp AS panelTime, r.obr_comment, 
			r.order_result_stat AS panelStatus, x.observ_result_stat, r.ng_test_desc, x.clinical_name, 
			x.prod_id_code1, x.prod_id_code1_txt, x.prod_id_code1_typ, r.spec_src_code1, r.spec_src_code1_txt, 
            r.coll_date_time_tz, l.create_timestamp_tz as order_create_timestamp_tz, r.date_time_reported, 
			r.date_time_reported_tz, r.create_timestamp_tz as panel_create_timestamp_tz, x.obs_date_time_tz, 
			x.loinc_code FROM lab_nor l, lab_results_obr_p r LEFT JOIN lab_results_obx x ON (r.unique_obr_num = 
			x.unique_obr_num AND (x.delete_ind != 'Y' OR x.delete_ind IS NULL)) WHERE l.order_num = @orderNum AND 
			l.order_num = r.ngn_order_num AND (r.delete_ind != 'Y' OR r.delete_ind IS NULL){0} 
			ORDER BY r.test_desc, r.create_timestamp DESC, x.result_seq_num, x.result_desc";
		/// <summary>
		/// These fields are read only by Get; the public GetResults overload takes its IDs as
		/// arguments instead.
		/// </summary>
		private string _enterpriseId = string.Empty;
		private string _practiceId = string.Empty;


        [StructureMap.DefaultConstructor]
		public PatientResultDataAccess() { }

		public PatientResultDataAccess(string enterpriseId, string practiceId)
		{
			_enterpriseId = enterpriseId;
			_practiceId = practiceId;
		}

		#region "IPatientResultDataAccess Members"



		[OperationBehavior(TransactionScopeRequired = false)]
		public IEnumerable<ReportedPanel> GetOrderResults(Guid orderId, bool showConfidential)
		{
			// The @confidential parameter is added only when the filter text is added, so the
			// placeholders and the parameter list always match.
			string sql = string.Format(GetResultsByOrderSql, showConfidential ? string.Empty : " AND r.confidential_ind = @confidential");

			SmartParam[] parms = (showConfidential) ?
			new[] { new SmartParam("@orderNum", orderId) } :
			new[] { new SmartParam("@orderNum", orderId),
			new SmartParam("@confidential", 'N') };

			using (var client = new DatabaseClient(InstanceMgr.ProcessInstance, Settings.MainDbDriver, Settings.MainDbConnectionString))
			{
				using (var table = new SmartDataTable(sql, client, parms))
				{
					// GetResults fills a list completely before returning. The table and client
					// are therefore still alive for every row and every time-zone lookup before
					// the using blocks dispose them.
					return GetResults(client, table);
				}
			}
		}

		[OperationBehavior(TransactionScopeRequired = true)]
		public void AddPanel(ReportedPanel panel)
		{
			// Always throws, so this service cannot write panels.
			throw new NotSupportedException();
		}

		[OperationBehavior(TransactionScopeRequired = false)]
		public IEnumerable<ReportedPanel> Get(Guid personId)
		{
			// Session values, when present, override whatever the constructor stored. Without a
			// session, the fields keep their constructor values or empty strings.
			if (Session != null)
			{
				_enterpriseId = Session.EnterpriseId;
				_practiceId = Session.PracticeId;
			}
			var accessRules = new DataAccess.PersonAccessibility.PersonRules();
            bool isEnterpriseChart = accessRules.IsEnterpriseChart(_enterpriseId, personId);
			

			// For an enterprise chart, the practice ID is sent as an empty string instead of the
			// current practice.
			SmartParam[] parms = new[] {
				new SmartParam("pi_person_id", personId),
				new SmartParam("pi_enterprise_id", _enterpriseId),
				new SmartParam("pi_practice_id", isEnterpriseChart ? string.Empty : _practiceId)};
			using (var client = new DatabaseClient(InstanceMgr.ProcessInstance, Settings.MainDbDriver, Settings.MainDbConnectionString))
			using (var table = new SmartDataTable("ng_lab_get_results", client, parms))
			{
				return GetResults(client, table);
			}
		}

		/// <summary>
		/// Rows missing obs_batt_id or test_desc are skipped. The remaining rows are grouped by
		/// unique_obr_num in a Hashtable: the first row for a panel builds it and later rows reuse
		/// it. The returned list keeps the order in which panels were first seen, so rows A/r1,
		/// A/r2, B/r1 give two panels, with A holding two results.
		/// </summary>
		private static IEnumerable<ReportedPanel> GetResults(DatabaseClient client, SmartDataTable table)
		{
			var dictPanel = new Hashtable();
			var ret = new List<ReportedPanel>();
			var localDateTime = DateTime.MinValue;
			var timeZoneAbbreviation = string.Empty;
			foreach (var r in table)
			{
				if (string.IsNullOrEmpty(r["obs_batt_id"].GetString()) || string.IsNullOrEmpty(r["test_desc"].GetString())) continue;

				Guid unique_obr_num = r["unique_obr_num"].GetSysGuidSafe();
				ReportedPanel panel;
				if (dictPanel.ContainsKey(unique_obr_num))
				{
					panel = (ReportedPanel) dictPanel[unique_obr_num];
				}
				else
				{
					//Build.
				    panel = new ReportedPanel
				    {
				        PanelID = unique_obr_num,
				        OrderID = r["ngn_order_num"].GetSysGuidSafe(),
				        EncounterId = r["enc_id"].GetSysGuidSafe(),
				        ObsBatteryID = r["obs_batt_id"].GetString(),
				        OrderCreateDateTime = r["orderTime"].GetDateTimeSafe(),
				        GalraNoDescription = r["ng_test_desc"].GetString(),
				        CollectionDateTime = r["coll_date_time"].IsNull ? (DateTime?) null : r["coll_date_time"].GetDateTime(),
				        CreateDate = r["panelTime"].GetDateTimeSafe(),
				        PanelComment = r["obr_comment"].GetString()
				    };


				    // The stored order time is converted using the row's time-zone code. The out
				    // variables are shared between conversions and are overwritten on each call.
				    client.TimeZoneDbHelper.GetLocalizedInfo(panel.OrderCreateDateTime,
				        r["order_create_timestamp_tz"].GetInt32Safe(), out localDateTime, out timeZoneAbbreviation);
				    panel.OrderCreateDateTime = localDateTime;
				    panel.OrderCreateTimeZoneAbbreviation = timeZoneAbbreviation;


				    // A null collection time stays null and gets no abbreviation.
				    if (panel.CollectionDateTime.HasValue)
				    {
				        client.TimeZoneDbHelper.GetLocalizedInfo(panel.CollectionDateTime.Value,
				            r["coll_date_time_tz"].GetInt32Safe(), out localDateTime, out timeZoneAbbreviation);
				        panel.CollectionDateTime = localDateTime;
				        panel.CollectionTimeZoneAbbreviation = timeZoneAbbreviation;
				    }


				    // An empty status leaves ResultStatus at its default.
				    var panelStatus = r["panelStatus"].GetString();
				    if (!string.IsNullOrEmpty(panelStatus))
				    {
				        panel.ResultStatus = Convert.ToResultStatus(panelStatus);
				    }


				    dictPanel[unique_obr_num] = panel;
				    ret.Add(panel);
				}
				var obsID = r["obs_id"].GetString();
				// A panel row with no obs_id, which is what the LEFT JOIN yields for a panel
				// without results, or a row with the document or image observation ID, adds no
				// result. The panel itself is still kept.
				if (!(string.IsNullOrEmpty(obsID) || obsID == ReportedDocument.DocumentObsID || obsID == ReportedDocument.ImageObsID))
				{
				    var result = new ReportedResult
				    {
				        PanelID = unique_obr_num,
				        ObservationID = obsID,
				        Description = r["result_desc"].GetString(),
				        ObxSequence = r["obx_seq_num"].GetInt32Safe(),
				        ClinicalName = r["clinical_name"].GetString(),
				        Value = r["observ_value"].GetString(),
				        Flag = r["abnorm_flags"].GetString(),
				        Units = r["units"].GetString(),
				        Range = r["ref_range"].GetString(),
				        ObsDateTime = r["obs_date_time"].GetDateTimeSafe(),
				        DisplaySequence = r["result_seq_num"].GetInt32Safe(),
				        Comment = r["comments"].GetString()
				    };

				    var observ_result_stat = r["observ_result_stat"].GetString();
				    if (!string.IsNullOrEmpty(observ_result_stat)) { result.ResultStatus = Convert.ToResultStatus(observ_result_stat); }

				    // compare indices to find highest level of abnormality
				    var resultIndex = Convert.ToAbnormalFlagIndex(result.Flag);

				    // The panel keeps the highest index among its results; indices 0, 2 and 1
				    // leave it at 2.
				    if (panel.AbnormalFlagIndex < resultIndex)
				        panel.AbnormalFlagIndex = resultIndex;

				    panel.Results.Add(result);
				}
			}
			return ret;
		}

		#endregion

		/// <summary>
		/// Uses the passed enterprise and practice IDs as given, with no session override and no
		/// enterprise-chart check.
		/// </summary>
		[OperationBehavior(TransactionScopeRequired = false)]
		public IEnumerable<ReportedPanel> GetResults(string enterpriseId, string practiceId, Guid personId)
		{
			SmartParam[] parms = new[] {
				new SmartParam("pi_person_id", personId),
				new SmartParam("pi_enterprise_id", enterpriseId),
				new SmartParam("pi_practice_id", practiceId)};
			using (var client = new DatabaseClient(InstanceMgr.ProcessInstance, Settings.MainDbDriver, Settings.MainDbConnectionString))
			using (var table = new SmartDataTable(GetResultsSp, client, parms))
			{
				return GetResults(client, table);
			}
		}



		#region IDisposable Members

		
		/// <summary>
		/// Each call opens and disposes its own client, so the instance holds nothing to release.
		/// </summary>
		public void Dispose()
		{
		}

		#endregion

	}
}
