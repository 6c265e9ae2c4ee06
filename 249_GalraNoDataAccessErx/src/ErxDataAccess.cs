namespace GalraNo.DataAccess.Erx
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Linq;
    using System.ServiceModel;
    using GalraNo.Contract.ClinicalChart;
    using GalraNo.Contract.Erx;
    using GalraNo.Contract.ErxRefills;
    using GalraNo.Core;
    using GalraNo.Data;
    using GalraNo.iFX.Core;
    using GalraNo.iFX.Data.Entity;
    using GalraNo.iFX.Server.Core;

    /// <summary>
    /// The e-prescribing tables. A refill request (rx_refill_request) is keyed by the message id of
    /// the inbound RefillRequest kept in erx_message_history, and is pending while its to-do task
    /// (user_todo_list, pat_item_type 'R') is open and no response was sent.
    /// </summary>
    [InProcServiceBehavior]
    public class ErxDataAccess : InProcServiceBase, IErxDataAccess
    {
        private const string SqlPendingRefills = "FROM rx_refill_request r LEFT JOIN user_todo_list t ON t.task_id = r.workflow_task_id " +
                                                 "WHERE r.provider_id = @providerId AND r.matched_person_id = @personId AND r.refill_response IS NULL " +
                                                 "AND t.task_completed = 0 AND t.pat_item_type = 'R' AND t.task_deleted IS NULL";

        private const string SqlRefillColumns = "SELECT r.request_id, r.workflow_task_id, r.request_med, r.req_refill_qty, r.sig, r.create_timestamp, r.matched_person_id ";

        private static DatabaseClient Client()
        {
            return new DatabaseClient(InstanceMgr.ProcessInstance, Settings.MainDbDriver, Settings.MainDbConnectionString);
        }

        private static SmartParam P(string name, object value)
        {
            return new SmartParam(name, value, ParameterDirection.Input);
        }

        private static int Execute(string sql, params SmartParam[] parameters)
        {
            using (var client = Client())
            {
                return client.ExecuteNonQuery(sql, parameters);
            }
        }

        private static SmartRow FirstRow(DatabaseClient client, string sql, params SmartParam[] parameters)
        {
            using (var table = new SmartDataTable(sql, client, parameters))
            {
                return table.Count > 0 ? table[0] : null;
            }
        }

        [OperationBehavior(TransactionScopeRequired = false)]
        public RequestMessage GetRequestMessage(Guid requestId)
        {
            using (var client = Client())
            {
                SmartRow row = FirstRow(client, "SELECT message_id, enrollment_type, message_text FROM erx_message_history WHERE message_id = @messageId", P("@messageId", requestId));
                if (row == null)
                {
                    return null;
                }
                // "SURESCRIPTS", as the 10.6 path stores it, reads as SureScripts.
                enumEnrollmentType type;
                if (!Enum.TryParse(row["enrollment_type"].GetString(), true, out type))
                {
                    type = enumEnrollmentType.SureScripts;
                }
                return new RequestMessage { MessageId = row["message_id"].GetSysGuid(), Type = type, Message = row["message_text"].GetString() };
            }
        }

        [OperationBehavior(TransactionScopeRequired = false)]
        public void AddToErxHistory(string enrollmentType, string messageType, string messageText, Guid messageId, Guid pharmacyId, Guid providerId, Guid personId, Guid orderId)
        {
            Execute("INSERT INTO erx_message_history (message_id, enrollment_type, message_type, message_text, pharmacy_id, provider_id, person_id, order_id, create_timestamp) " +
                    "VALUES (@messageId, @enrollmentType, @messageType, @messageText, @pharmacyId, @providerId, @personId, @orderId, GETDATE())",
                    P("@messageId", messageId), P("@enrollmentType", enrollmentType), P("@messageType", messageType), P("@messageText", messageText),
                    P("@pharmacyId", pharmacyId), P("@providerId", providerId), P("@personId", personId), P("@orderId", orderId));
        }

        [OperationBehavior(TransactionScopeRequired = false)]
        public void AddToSureScriptsMsgExport(string messageText, string messageType, Guid messageId, string status)
        {
            Execute("INSERT INTO surescripts_msg_export (message_id, message_type, message_text, status, create_timestamp) VALUES (@messageId, @messageType, @messageText, @status, GETDATE())",
                    P("@messageId", messageId), P("@messageType", messageType), P("@messageText", messageText), P("@status", status));
        }

        [OperationBehavior(TransactionScopeRequired = false)]
        public void UpdateErxHistory(Guid messageId, string messageType, string messageText)
        {
            Execute("UPDATE erx_message_history SET response_type = @messageType, response_text = @messageText WHERE message_id = @messageId",
                    P("@messageType", messageType), P("@messageText", messageText), P("@messageId", messageId));
        }

        [OperationBehavior(TransactionScopeRequired = false)]
        public void AuditSentMedication(PatientMedication patientMedication, Guid pharmacyId, string pharmacyName, Guid messageId)
        {
            Guid auditId = Guid.NewGuid();
            Execute("INSERT INTO prescription_audit (uniq_id, medication_id, person_id, operation_type, destination, destination_id, message_id, create_timestamp) " +
                    "VALUES (@auditId, @medicationId, @personId, 'E', @destination, @destinationId, @messageId, GETDATE())",
                    P("@auditId", auditId), P("@medicationId", patientMedication.UniqueId), P("@personId", patientMedication.PersonId),
                    P("@destination", pharmacyName), P("@destinationId", pharmacyId), P("@messageId", messageId));
            Execute("UPDATE patient_medication SET send_audit_id = @auditId, last_audit_type = 'E' WHERE uniq_id = @medicationId",
                    P("@auditId", auditId), P("@medicationId", patientMedication.UniqueId));
        }

        [OperationBehavior(TransactionScopeRequired = false)]
        public string GetUserProviderRelationship(Guid providerId)
        {
            using (var client = Client())
            {
                SmartRow row = FirstRow(client, "SELECT r.relationship_desc FROM user_provider_xref x INNER JOIN user_provider_relationship r ON x.relationship_id = r.relationship_id " +
                                                "WHERE x.user_id = @userId AND x.provider_id = @providerId", P("@userId", Session.UserId), P("@providerId", providerId));
                return row == null ? string.Empty : row["relationship_desc"].GetString();
            }
        }

        [OperationBehavior(TransactionScopeRequired = false)]
        public bool CheckProviderERxSubscription(Guid providerId)
        {
            using (var client = Client())
            {
                return FirstRow(client, "SELECT provider_id FROM erx_provider_mstr WHERE provider_id = @providerId AND practice_id = @practiceId " +
                                        "AND enroll_date <= GETDATE() AND (unenroll_date IS NULL OR unenroll_date > GETDATE())",
                                P("@providerId", providerId), P("@practiceId", Session.PracticeId)) != null;
            }
        }

        [OperationBehavior(TransactionScopeRequired = false)]
        public int GetPendingRefillsCount(Guid personId, Guid providerId)
        {
            using (var client = Client())
            {
                return client.ExecuteSmartValue("SELECT count(*) " + SqlPendingRefills, P("@providerId", providerId), P("@personId", personId)).GetInt32Safe();
            }
        }

        [OperationBehavior(TransactionScopeRequired = false)]
        public IEnumerable<RefillRequest> GetPendingRefills(Guid personId, Guid providerId)
        {
            return ReadRefills(SqlRefillColumns + SqlPendingRefills + " ORDER BY r.create_timestamp", P("@providerId", providerId), P("@personId", personId));
        }

        [OperationBehavior(TransactionScopeRequired = false)]
        public IList<RefillRequest> getUnMatchedRefills(Guid providerId)
        {
            return ReadRefills(SqlRefillColumns + "FROM rx_refill_request r LEFT JOIN user_todo_list t ON t.task_id = r.workflow_task_id " +
                               "WHERE r.provider_id = @providerId AND r.matched_person_id IS NULL AND r.refill_response IS NULL AND t.task_completed = 0 AND t.task_deleted IS NULL " +
                               "ORDER BY r.create_timestamp", P("@providerId", providerId));
        }

        private static List<RefillRequest> ReadRefills(string sql, params SmartParam[] parameters)
        {
            using (var client = Client())
            using (var table = new SmartDataTable(sql, client, parameters))
            {
                List<RefillRequest> refills = new EntityHelper<RefillRequest>(table).ToList();
                for (int i = 0; i < refills.Count; i++)
                {
                    refills[i].Sig = table[i]["sig"].GetString();
                    refills[i].RefillDate = table[i]["create_timestamp"].GetDateTimeSafe();
                    refills[i].MatchedPersonId = table[i]["matched_person_id"].GetSysGuidSafe();
                }
                return refills;
            }
        }

        [OperationBehavior(TransactionScopeRequired = false)]
        public ErxRefillDetails GetErxRefillDetails(Guid requestId)
        {
            using (var client = Client())
            {
                SmartRow row = FirstRow(client, "SELECT r.request_id, r.matched_person_id, r.provider_id, r.practice_id, r.pharmacy_id, r.ndc_id, r.request_med, r.req_refill_qty, " +
                                                "r.requested_amount, r.days_supply, r.sig, r.dea_class, r.last_fill_date, r.notes, r.create_timestamp, " +
                                                "p.name, p.address_line_1, p.city, p.state, p.zip, p.phone " +
                                                "FROM rx_refill_request r LEFT JOIN pharmacy_mstr p ON p.pharmacy_id = r.pharmacy_id WHERE r.request_id = @requestId",
                                        P("@requestId", requestId));
                if (row == null)
                {
                    return null;
                }
                return new ErxRefillDetails
                {
                    MessageId = row["request_id"].GetSysGuid(),
                    PersonId = row["matched_person_id"].GetSysGuidSafe(),
                    ProviderId = row["provider_id"].GetSysGuidSafe(),
                    PracticeId = row["practice_id"].GetString(),
                    PharmacyId = row["pharmacy_id"].GetSysGuidSafe(),
                    NdcId = row["ndc_id"].GetString(),
                    RequestedMed = row["request_med"].GetString(),
                    RequestedRefillQuantity = row["req_refill_qty"].GetString(),
                    RequestedAmount = row["requested_amount"].GetString(),
                    DaysSupply = row["days_supply"].GetString(),
                    Sig = row["sig"].GetString(),
                    DeaClass = row["dea_class"].IsNullOrEmpty ? "0" : row["dea_class"].GetString(),
                    LastFillDate = row["last_fill_date"].GetString(),
                    Notes = row["notes"].GetString(),
                    CreateTimestamp = row["create_timestamp"].GetDateTimeSafe(),
                    PharmacyName = row["name"].GetString(),
                    PharmacyAddressLine1 = row["address_line_1"].GetString(),
                    PharmacyCity = row["city"].GetString(),
                    PharmacyState = row["state"].GetString(),
                    PharmacyZip = row["zip"].GetString(),
                    PharmacyPhone = row["phone"].GetString()
                };
            }
        }

        [OperationBehavior(TransactionScopeRequired = false)]
        public Guid GetRefillMedicationUniqueId(Guid personId, string ndcId, string practiceId)
        {
            using (var client = Client())
            {
                SmartRow row = FirstRow(client, "SELECT TOP 1 uniq_id FROM patient_medication WHERE person_id = @personId AND ndc_id = @ndcId AND practice_id = @practiceId ORDER BY create_timestamp DESC",
                                        P("@personId", personId), P("@ndcId", ndcId), P("@practiceId", practiceId));
                return row == null ? Guid.Empty : row["uniq_id"].GetSysGuidSafe();
            }
        }

        [OperationBehavior(TransactionScopeRequired = false)]
        public Guid RenewMedication(Guid medicationUniqueId, int refills, Guid encounterId, Guid durAuditId, string quantity, Guid providerId)
        {
            Guid renewedId = Guid.NewGuid();
            int rows = Execute("INSERT INTO patient_medication (uniq_id, person_id, enc_id, enterprise_id, practice_id, location_id, provider_id, medication_name, ndc_id, gcn_seqno, medid, " +
                               "sig_codes, sig_desc, rx_units, ng_med_rx_unit_code, rx_quanity, rx_refills, org_refills, dispense_as_writtn_ind, poeostrid, dur_audit_id, renew_parent_id, " +
                               "start_date, created_by, create_timestamp, modified_by, modify_timestamp) " +
                               "SELECT @renewedId, person_id, @encounterId, enterprise_id, practice_id, location_id, @providerId, medication_name, ndc_id, gcn_seqno, medid, " +
                               "sig_codes, sig_desc, rx_units, ng_med_rx_unit_code, @quantity, @refills, @refills, dispense_as_writtn_ind, poeostrid, @durAuditId, uniq_id, " +
                               "CONVERT(VARCHAR, GETDATE(), 112), @userId, GETDATE(), @userId, GETDATE() FROM patient_medication WHERE uniq_id = @medicationId",
                               P("@renewedId", renewedId), P("@encounterId", encounterId), P("@providerId", providerId), P("@quantity", quantity),
                               P("@refills", refills.ToString()), P("@durAuditId", durAuditId), P("@userId", Session.UserId), P("@medicationId", medicationUniqueId));
            return rows > 0 ? renewedId : Guid.Empty;
        }

        [OperationBehavior(TransactionScopeRequired = false)]
        public void UpdateErxRefillRequest(Guid requestId, Guid responseMessageId)
        {
            Execute("UPDATE rx_refill_request SET refill_response = @responseId WHERE request_id = @requestId", P("@responseId", responseMessageId.ToString()), P("@requestId", requestId));
        }

        [OperationBehavior(TransactionScopeRequired = false)]
        public void UpdateErxRefillRequestStatus(Guid requestId, Guid enmailId, string status)
        {
            Execute("UPDATE rx_refill_request SET status = @status, enmail_id = @enmailId WHERE request_id = @requestId", P("@status", status), P("@enmailId", enmailId), P("@requestId", requestId));
        }

        [OperationBehavior(TransactionScopeRequired = false)]
        public void UpdateErxUnMatchedRefillRequestStatus(Guid requestId, Guid enmailId, string status)
        {
            Execute("UPDATE rx_refill_request SET status = @status, enmail_id = @enmailId WHERE request_id = @requestId AND matched_person_id IS NULL",
                    P("@status", status), P("@enmailId", enmailId), P("@requestId", requestId));
        }

        [OperationBehavior(TransactionScopeRequired = false)]
        public Guid GetWorkFlowTaskId(Guid requestId)
        {
            using (var client = Client())
            {
                SmartRow row = FirstRow(client, "SELECT workflow_task_id FROM rx_refill_request WHERE request_id = @requestId", P("@requestId", requestId));
                return row == null ? Guid.Empty : row["workflow_task_id"].GetSysGuidSafe();
            }
        }

        [OperationBehavior(TransactionScopeRequired = false)]
        public bool IsWorkflowTaskAccepted(Guid taskId)
        {
            using (var client = Client())
            {
                SmartRow row = FirstRow(client, "SELECT task_completed FROM user_todo_list WHERE task_id = @taskId", P("@taskId", taskId));
                return row != null && row["task_completed"].GetString() == "1";
            }
        }

        [OperationBehavior(TransactionScopeRequired = false)]
        public void CompleteErxRefillRequestWorkflowTask(Guid taskId)
        {
            Execute("UPDATE user_todo_list SET task_completed = 1 WHERE task_id = @taskId", P("@taskId", taskId));
        }

        [OperationBehavior(TransactionScopeRequired = false)]
        public void AddPatientEmail(ErxPatientEmail patientEmail)
        {
            Execute("INSERT INTO patient_email (email_id, enc_id, person_id, enterprise_id, practice_id, file_path, store_as_blob_ind, blob_dsn, created_by, create_timestamp) " +
                    "VALUES (@emailId, @encounterId, @personId, @enterpriseId, @practiceId, @filePath, @blobInd, @blobDsn, @userId, GETDATE())",
                    P("@emailId", patientEmail.EmailId), P("@encounterId", patientEmail.EncounterId), P("@personId", patientEmail.PersonId),
                    P("@enterpriseId", patientEmail.Enterprise), P("@practiceId", patientEmail.Practice), P("@filePath", patientEmail.EmailFilePath),
                    P("@blobInd", patientEmail.StoreAsBlob ? "Y" : "N"), P("@blobDsn", patientEmail.BlobDSN), P("@userId", patientEmail.UserId));
        }

        [OperationBehavior(TransactionScopeRequired = false)]
        public string GetMedIdByNdCId(string ndcId)
        {
            using (var client = Client())
            {
                SmartRow row = FirstRow(client, "SELECT medid FROM fdb_medication WHERE ndc_id = @ndcId", P("@ndcId", ndcId));
                return row == null ? string.Empty : row["medid"].GetString();
            }
        }

        [OperationBehavior(TransactionScopeRequired = false)]
        public string MatchRefillRequest(Guid personId, Guid requestId, string ndcId)
        {
            int rows = Execute("UPDATE rx_refill_request SET matched_person_id = @personId, ndc_id = @ndcId WHERE request_id = @requestId",
                               P("@personId", personId), P("@ndcId", ndcId), P("@requestId", requestId));
            Execute("UPDATE erx_message_history SET person_id = @personId WHERE message_id = @requestId", P("@personId", personId), P("@requestId", requestId));
            return rows > 0 ? "Success" : "Failure";
        }
    }
}
