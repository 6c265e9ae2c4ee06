using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using GalraNo.Data;
using GalraNo.GaldaRel.Data;

namespace GalraNo.GaldaRel.Medications
{
    public enum MedicationRenewalItemStatus
    {
        Pending = 0,
        Approved = 1,
        Denied = 2
    }

    /// <summary>
    /// One medication of a renewal request (nx_med_renewal_items) and the answer to it.
    /// </summary>
    public class MedicationRenewalLineItem
    {
        public string Id { get; set; }

        public string PatientMedicationId { get; set; }

        public string ProviderFirstName { get; set; }

        public string ProviderLastName { get; set; }

        public MedicationRenewalItemStatus Status { get; set; }

        public bool IsDeleted { get; set; }
    }

    /// <summary>
    /// A patient's request from the portal to renew medications (nx_med_renewal): routed to a
    /// user by its category or assigned to one, read, answered (handled) and exported back to the
    /// portal. Times are UTC.
    /// </summary>
    public class MedicationRenewalTransaction
    {
        internal const string Columns = "r.trans_id, r.nx_practice_id, r.person_id, r.patient_first_name, r.patient_last_name, r.patient_dob, r.rr_category_name, r.sub_category_name, r.recipient_name, r.assigned_to, r.assigned_to_type, r.pharmacy_id, r.alt_pharmacy_id, r.request_reason, r.request_date, r.response_date, r.renewal_response, r.handled_when, r.read_when, r.exported_when, r.delete_ind";

        internal MedicationRenewalTransaction(SmartRow row)
        {
            Id = row["trans_id"].GetString();
            NXPracticeId = row["nx_practice_id"].GetString();
            PatientId = row["person_id"].GetString();
            PatientFirstName = row["patient_first_name"].GetString();
            PatientLastName = row["patient_last_name"].GetString();
            PatientDOB = row["patient_dob"].GetDate();
            RRCategoryName = row["rr_category_name"].GetString();
            SubCategoryName = row["sub_category_name"].GetString();
            RecipientName = row["recipient_name"].GetString();
            AssignedTo = row["assigned_to"].IsNullOrEmpty ? null : row["assigned_to"].GetString();
            AssignedToType = row["assigned_to_type"].IsNullOrEmpty ? EmrPrincipalTypes.User : (EmrPrincipalTypes)Enum.Parse(typeof(EmrPrincipalTypes), row["assigned_to_type"].GetString());
            PharmacyId = row["pharmacy_id"].GetString();
            AltPharmacyId = row["alt_pharmacy_id"].GetString();
            RequestReason = row["request_reason"].GetString();
            RequestDate = row["request_date"].GetDate();
            ResponseDate = row["response_date"].GetDate();
            RenewalResponse = row["renewal_response"].GetString();
            HandledWhen = row["handled_when"].GetDate();
            ReadWhen = row["read_when"].GetDate();
            ExportedWhen = row["exported_when"].GetDate();
            IsDeleted = row["delete_ind"].GetBoolean();
        }

        public string Id { get; private set; }

        public string NXPracticeId { get; private set; }

        public string PatientId { get; private set; }

        public string PatientFirstName { get; private set; }

        public string PatientLastName { get; private set; }

        public DateTime? PatientDOB { get; private set; }

        public string RRCategoryName { get; private set; }

        public string SubCategoryName { get; private set; }

        public string RecipientName { get; private set; }

        public string AssignedTo { get; set; }

        public EmrPrincipalTypes AssignedToType { get; set; }

        public string PharmacyId { get; private set; }

        public string AltPharmacyId { get; private set; }

        /// <summary>
        /// The patient's reason, HTML-encoded as the portal sends it.
        /// </summary>
        public string RequestReason { get; private set; }

        public DateTime? RequestDate { get; private set; }

        public DateTime? ResponseDate { get; set; }

        public string RenewalResponse { get; set; }

        public DateTime? HandledWhen { get; set; }

        public DateTime? ReadWhen { get; set; }

        public DateTime? ExportedWhen { get; private set; }

        public bool IsDeleted { get; private set; }

        public List<GaldaRelObjectNote> Notes { get; private set; }

        public List<MedicationRenewalLineItem> LineItems { get; private set; }

        public string getDecodedReason()
        {
            return WebUtility.HtmlDecode(RequestReason);
        }

        public void LoadNotes(ClientDatabaseConnection connection)
        {
            Notes = GaldaRelObjectNote.Load(connection, Id);
        }

        public void LoadChildren(ClientDatabaseConnection connection)
        {
            LineItems = connection.Select("SELECT item_id, medication_id, provider_first_name, provider_last_name, status, delete_ind FROM nx_med_renewal_items WHERE trans_id = @p0", Id)
                .Select(r => new MedicationRenewalLineItem
                {
                    Id = r["item_id"].GetString(),
                    PatientMedicationId = r["medication_id"].GetString(),
                    ProviderFirstName = r["provider_first_name"].GetString(),
                    ProviderLastName = r["provider_last_name"].GetString(),
                    Status = (MedicationRenewalItemStatus)r["status"].GetInt32Safe(),
                    IsDeleted = r["delete_ind"].GetBoolean()
                }).ToList();
        }

        /// <summary>
        /// The task description of the request: who asks for how many medications.
        /// </summary>
        public string ToString(ClientDatabaseConnection connection)
        {
            if (LineItems == null)
                LoadChildren(connection);
            return string.Format("Prescription renewal request from {0} {1} for {2} medication(s)", PatientFirstName, PatientLastName, LineItems.Count(i => !i.IsDeleted));
        }

        /// <summary>
        /// Writes the request's state, its new notes and the answers to its medications.
        /// </summary>
        public bool Save(ClientDatabaseConnection connection, EmrUser user)
        {
            return connection.Save(() =>
            {
                connection.Execute("UPDATE nx_med_renewal SET assigned_to = @p0, assigned_to_type = @p1, response_date = @p2, renewal_response = @p3, handled_when = @p4, read_when = @p5, modified_by = @p6, modify_timestamp = @p7 WHERE trans_id = @p8",
                    AssignedTo, AssignedTo == null ? null : AssignedToType.ToString(), ResponseDate, RenewalResponse, HandledWhen, ReadWhen, user.Id, DateTime.UtcNow, Id);
                foreach (GaldaRelObjectNote note in Notes ?? new List<GaldaRelObjectNote>())
                    note.Save(connection);
                foreach (MedicationRenewalLineItem item in LineItems ?? new List<MedicationRenewalLineItem>())
                    connection.Execute("UPDATE nx_med_renewal_items SET status = @p0 WHERE item_id = @p1", (int)item.Status, item.Id);
            });
        }

        /// <summary>
        /// Hands the answered request back to the portal: it is marked for the portal to send the
        /// patient.
        /// </summary>
        public bool Export(ClientDatabaseConnection connection, EmrUser user)
        {
            if (!HandledWhen.HasValue)
                return false;
            ExportedWhen = DateTime.UtcNow;
            return connection.Execute("UPDATE nx_med_renewal SET exported_when = @p0, modified_by = @p1 WHERE trans_id = @p2", ExportedWhen, user.Id, Id) == 1;
        }
    }
}
