/*
 * Reads a patient's lab orders from lab_nor, joined to provider, location and user tables, and
 * turns each row into a PatientOrder. Get and GetOrder first take enterprise and practice from
 * Session when one exists, and otherwise from the constructor. They then ask PersonRules whether
 * the person has an enterprise chart, and that answer picks the SQL and its parameters. Both hand
 * the open reader to GetOrders, which builds every row into a list and closes the reader. The
 * result therefore stays usable after the DatabaseClient is disposed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using GalraNo.iFX.Server.Core;
using GalraNo.Contract.ClinicalChart;
using GalraNo.Data;
using Convert = GalraNo.Contract.Orders.Convert;
using GalraNo.Contract.Orders;
using System.Data;
using GalraNo.DataAccess.PersonAccessibility;
using GalraNo.iFX.Core;
using GalraNo.Core;
using StructureMap;

namespace GalraNo.DataAccess.ClinicalChart
{
    [InProcServiceBehavior]
	public class PatientOrderDataAccess : InProcServiceBase, IPatientOrderDataAccess
	{
        /// <summary>
        /// Returns one person's orders within one enterprise and practice, only rows with
        /// delete_ind = 'N', newest created first. GetOrders looks columns up by name, so this
        /// select list and the two below must keep these column names.
        /// </summary>
        private static string GetOrdersByPersonIdSql =
		@"SELECT o.order_num, o.enc_id, o.person_id, o.ufo_num, 
			o.delete_ind, o.generated_by, o.order_type, o.test_location, o.ordering_provider, o.enc_timestamp, 
			p.description, o.sign_off_date, l.location_name, o.test_status, o.ngn_status, o.test_desc, o.lab_id, 
			o.ng_order_ind, o.create_timestamp, o.modify_timestamp, o.sign_off_date_tz, o.create_timestamp_tz, 
			o.modify_timestamp_tz, o.created_by, o.modified_by, o.signoff_comments_ind, o.documents_ind,
			o.enc_timestamp_tz, u.last_name, u.first_name, u.mi, o.intrf_msg, o.practice_id, o.enterprise_id 
			FROM lab_nor o LEFT JOIN provider_mstr p ON o.ordering_provider = p.provider_id LEFT JOIN 
			location_mstr l ON o.test_location = l.location_id LEFT JOIN user_mstr u ON o.sign_off_person = 
			u.user_id WHERE o.enterprise_id = @enterpriseID AND o.practice_id = @practiceID AND o.person_id = 
			@personID AND o.delete_ind = 'N' ORDER BY o.create_timestamp DESC";
        private const string GetAllOrdersByPersonSql =
          @"SELECT o.order_num, o.enc_id, o.person_id, o.ufo_num, o.delete_ind, o.generated_by, o.order_type, o.test_location, o.ordering_provider, o.enc_timestamp, 
			p.description, o.sign_off_date, l.location_name, o.test_status, o.ngn_status, o.test_desc, o.lab_id, 
			o.ng_order_ind, o.create_timestamp, o.modify_timestamp, o.sign_off_date_tz, o.create_timestamp_tz, 
			o.modify_timestamp_tz, o.created_by, o.modified_by, o.signoff_comments_ind, o.documents_ind,
			o.enc_timestamp_tz, u.last_name, u.first_name, u.mi, o.intrf_msg, o.practice_id, o.enterprise_id 
			FROM lab_nor o LEFT JOIN provider_mstr p ON o.ordering_provider = p.provider_id LEFT JOIN 
			location_mstr l ON o.test_location = l.location_id LEFT JOIN user_mstr u ON o.sign_off_person = 
			u.user_id WHERE o.person_id = @personID AND o.delete_ind = 'N' ORDER BY o.create_timestamp DESC";

		/// <summary>
		/// Filters by person and order number. Unless the person has an enterprise chart, it also
		/// filters by the enterprise and practice values passed with it.
		/// </summary>
		private const string GetOrderDetailSql =
		@"SELECT o.order_num, o.enc_id, o.person_id, o.ufo_num, o.delete_ind, o.generated_by, o.order_type, o.test_location, o.ordering_provider, o.enc_timestamp, 
			p.description, o.sign_off_date, l.location_name, o.test_status, o.ngn_status, o.test_desc, o.lab_id, 
			o.ng_order_ind, o.create_timestamp, o.modify_timestamp, o.sign_off_date_tz, o.create_timestamp_tz, 
			o.modify_timestamp_tz, o.created_by, o.modified_by, o.signoff_comments_ind, o.documents_ind,
			o.enc_timestamp_tz, u.last_name, u.first_name, u.mi, o.intrf_msg, o.practice_id, o.enterprise_id 
			FROM lab_nor o LEFT JOIN provider_mstr p ON o.ordering_provider = p.provider_id LEFT JOIN 
			location_mstr l ON o.test_location = l.location_id LEFT JOIN user_mstr u ON o.sign_off_person = 
			u.user_id WHERE o.person_id = @personID AND o.order_num = @orderNum AND o.delete_ind = 'N' AND (@enterpriseChart = 'Y' OR (o.enterprise_id = @enterpriseID AND o.practice_id = @practiceID)) ORDER BY o.create_timestamp DESC";
        /// <summary>
        /// Enterprise and practice used as query filters and passed to
        /// PersonRules.IsEnterpriseChart; every Get or GetOrder call made with a Session overwrites
        /// both, and the new values persist for later calls.
        /// </summary>
        private string m_enterpriseId = string.Empty;
        private string m_practiceId = string.Empty;



        /// <summary>
        /// Both ids keep their initial values until a call made with a Session fills them.
        /// </summary>
        [DefaultConstructor]
        public PatientOrderDataAccess(){}

        /// <summary>
        /// For use without a Session: these ids apply only while Session is null at call time.
        /// </summary>
        public PatientOrderDataAccess(string enterpriseId, string practiceId)
        {
            m_enterpriseId = enterpriseId;
            m_practiceId = practiceId;
        }

        /// <summary>
        /// Returns all non-deleted orders for the person, newest first, choosing between two
        /// queries by the enterprise-chart rule; convertDateTime is passed through to GetOrders.
        /// </summary>
        public IEnumerable<PatientOrder> Get(Guid personId, bool convertDateTime = true)
		{
            if (Session != null)
            {
                m_enterpriseId = Session.EnterpriseId;
                m_practiceId = Session.PracticeId;
            }
			IEnumerable<PatientOrder> orders = null;
            SmartParam patientProblemPersonId = new SmartParam("@personID", personId);
            SmartParam patientProblemEnterpriseId = new SmartParam("@enterpriseID", m_enterpriseId);
            SmartParam patientProblemPracticeId = new SmartParam("@practiceID", m_practiceId);
            PersonRules p = new PersonRules();
            // With an enterprise chart, orders from every enterprise and practice are returned for
            // the person; without one, only those matching m_enterpriseId and m_practiceId.
            bool isenterprisechart = p.IsEnterpriseChart(m_enterpriseId, personId);
            using (var dbClient = new DatabaseClient(InstanceMgr.ProcessInstance, Settings.MainDbDriver, Settings.MainDbConnectionString))
			{
                if(isenterprisechart)
                {
                    // Only @personID is bound, because this query has no enterprise or practice
                    // parameters.
                    using (DBCommand command = dbClient.CreateDBCommand(GetAllOrdersByPersonSql, patientProblemPersonId))
                    {
                        // GetOrders reads and closes the reader inside this using block, before
                        // the command and client are disposed.
                        orders = this.GetOrders(dbClient, command.ExecuteReader(), convertDateTime);
                    }
                }
                else
                {
                    using (DBCommand command = dbClient.CreateDBCommand(GetOrdersByPersonIdSql, patientProblemEnterpriseId, patientProblemPracticeId, patientProblemPersonId))
                    {
                        orders = this.GetOrders(dbClient, command.ExecuteReader(), convertDateTime);
                    }
                }
            }
			// When the query succeeds this is never null: GetOrders returns an empty list when no
			// rows match.
			return orders;		
		}

        /// <summary>
        /// Looks up one order by number for the person and returns null when none matches; unlike
        /// Get, it sends the enterprise-chart choice into a single query as a parameter.
        /// </summary>
        public PatientOrder GetOrder(Guid personId, Guid orderNumber, bool convertDateTime = true)
        {
            if (Session != null)
            {
                m_enterpriseId = Session.EnterpriseId;
                m_practiceId = Session.PracticeId;
            }
            IEnumerable<PatientOrder> orders = null;
            SmartParam patientProblemPersonId = new SmartParam("@personID", personId);
            SmartParam patientProblemEnterpriseId = new SmartParam("@enterpriseID", m_enterpriseId);
            SmartParam patientProblemPracticeId = new SmartParam("@practiceID", m_practiceId);
            SmartParam patientProblemOrderId = new SmartParam("@orderNum", orderNumber);
            PersonRules p = new PersonRules();
            // 'Y' makes the SQL condition @enterpriseChart = 'Y' true, which skips the enterprise
            // and practice comparison; 'N' requires both to match.
            SmartParam patientProblemEnterpriseChart = new SmartParam("@enterpriseChart", p.IsEnterpriseChart(m_enterpriseId, personId) ? "Y" : "N");
            using (var dbClient = new DatabaseClient(InstanceMgr.ProcessInstance, Settings.MainDbDriver, Settings.MainDbConnectionString))
            {
                using (DBCommand command = dbClient.CreateDBCommand(GetOrderDetailSql, patientProblemPersonId, patientProblemEnterpriseId, patientProblemPracticeId, patientProblemOrderId, patientProblemEnterpriseChart))
                {
                    orders = this.GetOrders(dbClient, command.ExecuteReader(), convertDateTime);
                }
            }
            // FirstOrDefault yields null when there are no rows; if several rows share the order
            // number, the ORDER BY makes the newest created one win.
            return orders.FirstOrDefault();
        }

        public void AddOrder(PatientOrder order)
        {
            throw new NotImplementedException("");
        }

		/// <summary>
		/// Builds a PatientOrder for every row by column name and returns the finished list. The
		/// finally block closes the reader even when a read or conversion throws.
		/// </summary>
		private IEnumerable<PatientOrder> GetOrders(DatabaseClient client, IDataReader reader, bool convertDateTime = true)
		{
			IList<PatientOrder> orders = new List<PatientOrder>();
			try
			{
				// A closed reader gives an empty list instead of an exception; the finally block
				// still runs on this path.
				if (reader.IsClosed)
				{
					return orders;
				}
				// Ordinals are resolved once, before the loop; GetOrdinal throws if a name is
				// missing from the SELECT, so a dropped column fails here rather than on each row.
				int orderNumFldIndex = reader.GetOrdinal("order_num");
                int encIDFldIndex = reader.GetOrdinal("enc_id");
                int personIDFldIndex = reader.GetOrdinal("person_id");
                int ufoNumFldIndex = reader.GetOrdinal("ufo_num");
                int deleteIndFldIndex = reader.GetOrdinal("delete_ind");
				int generatedByFldIndex = reader.GetOrdinal("generated_by");
				int orderTypeFldIndex = reader.GetOrdinal("order_type");
				int testLocationFldIndex = reader.GetOrdinal("test_location");
				int orderingProviderFldIndex = reader.GetOrdinal("ordering_provider");
				int encTimestampFldIndex = reader.GetOrdinal("enc_timestamp");
				int descriptionFldIndex = reader.GetOrdinal("description");
				int signOffDateFldIndex = reader.GetOrdinal("sign_off_date");
				int locationNameFldIndex = reader.GetOrdinal("location_name");
				int testStatusFldIndex = reader.GetOrdinal("test_status");
				int ngnStatusFldIndex = reader.GetOrdinal("ngn_status");
				int testDescFldIndex = reader.GetOrdinal("test_desc");
				int labIdFldIndex = reader.GetOrdinal("lab_id");
				int ngOrderIndFldIndex = reader.GetOrdinal("ng_order_ind");
				int createTimestampFldIndex = reader.GetOrdinal("create_timestamp");
				int modifyTimestampFldIndex = reader.GetOrdinal("modify_timestamp");
				int signOffDateTzFldIndex = reader.GetOrdinal("sign_off_date_tz");
				int createTimestampTzFldIndex = reader.GetOrdinal("create_timestamp_tz");
				int modifyTimestampTzFldIndex = reader.GetOrdinal("modify_timestamp_tz");
				int createdByFldIndex = reader.GetOrdinal("created_by");
				int modifiedByFldIndex = reader.GetOrdinal("modified_by");
				int signoffCommentsIndFldIndex = reader.GetOrdinal("signoff_comments_ind");
				int documentsIndFldIndex = reader.GetOrdinal("documents_ind");
				int encTimestampTzFldIndex = reader.GetOrdinal("enc_timestamp_tz");
				int lastNameFldIndex = reader.GetOrdinal("last_name");
				int firstNameFldIndex = reader.GetOrdinal("first_name");
				int intrfMsgFldIndex = reader.GetOrdinal("intrf_msg");
                int practiceIDFldIndex = reader.GetOrdinal("practice_id");
                int enterpriseIDFldIndex = reader.GetOrdinal("enterprise_id");

				// dt and tzabbr are reused as the out targets of every row's time zone conversion.
				DateTime dt = DateTime.MinValue;
				string tzabbr = string.Empty;

				while (reader.Read())
				{
					PatientOrder order = new PatientOrder();
					// Some columns are read without an IsDBNull check, so the code relies on them
					// being non-null: these five, plus delete_ind, order_type, created_by,
					// modified_by and the two indicator columns.
					order.OrderNumber = reader.GetGuid(orderNumFldIndex);
                    order.EncounterID = reader.GetGuid(encIDFldIndex);
                    order.UFONumber = reader.GetString(ufoNumFldIndex);
                    order.PracticeID = reader.GetString(practiceIDFldIndex);
                    order.EnterpriseID = reader.GetString(enterpriseIDFldIndex);
					
					// set person ID
					if (!reader.IsDBNull(personIDFldIndex))
					{
						order.PersonID = reader.GetGuid(personIDFldIndex);
					}

					// set delete indicator
					if (reader.GetString(deleteIndFldIndex) == "Y")
					{
						// Only an exact 'Y' sets the flag; the queries here return only rows with
						// delete_ind = 'N', so for them it keeps its default.
						order.DeleteInd = true;
					}

					// set generated by
					order.GeneratedBy = Application.Unknown; 
                    // GeneratedBy stays Application.Unknown when the column is NULL.
                    if (!reader.IsDBNull(generatedByFldIndex))
                    {
                        order.GeneratedBy = Convert.ToApplication(reader.GetString(generatedByFldIndex));
                    }

					// set order type
					order.OrderType = OrderType.None;
					// order_type has no null check; an empty value keeps OrderType.None.
					string sOrderType = reader.GetString(orderTypeFldIndex);
					if (!string.IsNullOrEmpty(sOrderType))
					{
						// Only the first character is converted, so a value "XY" is treated as
						// 'X'.
						order.OrderType = Convert.ToOrderType(sOrderType[0]);
					}
					
					// set status
					if (!reader.IsDBNull(ngnStatusFldIndex))
					{
						order.GalraNoStatus = reader.GetString(ngnStatusFldIndex);
					}

					// set interface message
					if (!reader.IsDBNull(intrfMsgFldIndex))
					{
						order.InterfaceMessage = reader.GetString(intrfMsgFldIndex);
					}
					
					// set signoff person
					string sLastName = null;
					if (!reader.IsDBNull(lastNameFldIndex))
					{
						sLastName = reader.GetString(lastNameFldIndex);
					}

					string sFirstName = null;
					if (!reader.IsDBNull(firstNameFldIndex))
					{
						sFirstName = reader.GetString(firstNameFldIndex);
					}

					// Builds the sign-off name: last name L and first name F give "L, F", and if
					// only one of them is present it is used alone. When both are missing,
					// SignoffPerson ends up null or empty.
					if (string.IsNullOrEmpty(sLastName))
					{
						order.SignoffPerson = sFirstName;
					}
					else if (string.IsNullOrEmpty(sFirstName))
					{
						order.SignoffPerson = sLastName;
					}
					else
					{
						order.SignoffPerson = String.Format("{0}, {1}", sLastName, sFirstName);
					}
					// The remaining optional columns, including those from the LEFT JOINs, are
					// copied only when not NULL, so each property keeps its default otherwise.
					if (!reader.IsDBNull(testLocationFldIndex))
					{
						order.TestLocationID = reader.GetGuid(testLocationFldIndex);
					}

					if (!reader.IsDBNull(orderingProviderFldIndex))
					{
						order.OrderingProviderID = reader.GetGuid(orderingProviderFldIndex);
					}

					if (!reader.IsDBNull(descriptionFldIndex))
					{
						order.OrderingProvider = reader.GetString(descriptionFldIndex);
					}
					
					if (!reader.IsDBNull(locationNameFldIndex))
					{
						order.TestLocation = reader.GetString(locationNameFldIndex);
					}

					if (!reader.IsDBNull(testStatusFldIndex))
					{
						order.TestStatus = reader.GetString(testStatusFldIndex);
					}

					if (!reader.IsDBNull(testDescFldIndex))
					{
						order.OrderDescription = reader.GetString(testDescFldIndex);
					}

					if (!reader.IsDBNull(labIdFldIndex))
					{
						// lab_id, created_by and modified_by are read with GetInt32, so those
						// columns must come back as 32-bit integers.
						order.LabID = reader.GetInt32(labIdFldIndex);
					}

					order.CreatedBy = reader.GetInt32(createdByFldIndex);
					order.ModifiedBy = reader.GetInt32(modifiedByFldIndex);

					// Only an exact "Y" sets either flag; any other value gives false.
					order.HasComments = reader.GetString(signoffCommentsIndFldIndex) == "Y"? true : false;
					order.HasDocuments = reader.GetString(documentsIndFldIndex) == "Y"? true : false;

					// Only the creation timestamp is copied and localized; when create_timestamp
					// is NULL, neither it nor its abbreviation is set.
					if (!reader.IsDBNull(createTimestampFldIndex))
					{
                        order.CreateTimestamp = reader.GetDateTime(createTimestampFldIndex);
                        // The abbreviation starts empty, so a NULL tz column leaves the raw
                        // timestamp with no abbreviation.
                        order.CreateTimeZoneAbbreviation = string.Empty;
                        if (!reader.IsDBNull(createTimestampTzFldIndex))
                        {
                            if (convertDateTime)
                            {
                                // The tz column is turned into text and parsed as an int, so it
                                // must hold a whole number; GetLocalizedInfo returns the converted
                                // time and its abbreviation through dt and tzabbr.
                                client.TimeZoneDbHelper.GetLocalizedInfo(order.CreateTimestamp, int.Parse(reader.GetValue(createTimestampTzFldIndex).ToString()), out dt, out tzabbr);
                                order.CreateTimestamp = dt;
                                order.CreateTimeZoneAbbreviation = tzabbr;
                            }
                            else
                            {
                                order.CreateTimestamp = order.CreateTimestamp;
                                // Without conversion, the stored timestamp is kept and the
                                // abbreviation holds the raw tz value as text.
                                order.CreateTimeZoneAbbreviation = reader.GetValue(createTimestampTzFldIndex).ToString();
                            }
                        }
					}

					orders.Add(order);
				}
			}
			finally
			{
				// Closing here ends the reader before the caller disposes the command and client.
				reader.Close();
			}
			return orders;
		}
	}
}
