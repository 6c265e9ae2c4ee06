/*
 * Reads patient documents, patient images and scanned ICS documents from the main database and
 * returns them as entity objects, adds category descriptions to each one, and also looks up page
 * files, page counts, user annotation preferences and server time. It writes two kinds of
 * signature annotation rows. Each method opens its own DatabaseClient and disposes it before
 * returning, so no connection outlives a call. The object's only shared state is the three id
 * fields. The ICS chart methods overwrite them from Session when a session exists; otherwise they
 * keep the values given to the constructor.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.ServiceModel;
using System.Text;
using GalraNo.Contract.ECL;
using GalraNo.Contract.ElectronicContentLib;
using GalraNo.Core;
using GalraNo.Data;
using GalraNo.iFX.Core;
using GalraNo.iFX.Data.Entity;
using GalraNo.iFX.Data.Schema;
using GalraNo.iFX.Server.Core;
using StructureMap;


namespace GalraNo.DataAccess.ECLPatient
{
    /// <summary>
    /// This class is responsible for the data access to patient data.
    /// </summary>
    [InProcServiceBehaviorAttribute]
    public class ECLPatientDataAccess : InProcServiceBase, IEclPatientDataAccess
    {
        /// <summary>
        /// Written as preference_type by AddEmrImageSignatureAnnotation.
        /// GetEHRProviderSignaturePreference filters on the same number as the literal '1000', so a
        /// change here must be made there too or the reader will no longer find rows this class
        /// writes.
        /// </summary>
        private const int EmrSignaturePreferenceId = 1000;
        // Private fields for enterprise, practice, and user IDs
        private string _enterpriseId = string.Empty;
        /// <summary>
        /// These ids start empty and are filled either by the three-argument constructor or from
        /// Session in the ICS chart methods, where they become the practice or enterprise filter.
        /// With the default constructor and no session, that filter is bound to an empty string.
        /// </summary>
        private string _practiceId = string.Empty;
        private string _userId = string.Empty;
        #region Constructors
        /// <summary>
        /// Leaves all three ids empty. The ICS chart methods then depend on Session to supply the
        /// practice and enterprise used in their filters.
        /// </summary>
        [DefaultConstructor]
        public ECLPatientDataAccess()
        {
        }

        /// <summary>
        /// Initializes a new instance of the class.
        /// </summary>
        /// <param name="enterpriseId">The enterprise id where patient lives.</param>
        /// <param name="practiceId">The practice id where patient lives.</param>
        /// <param name="userId">The user id who is accessing the patient data.</param>
        public ECLPatientDataAccess(string enterpriseId, string practiceId, string userId)
        {
            // sets the enterprise id where patient lives
            _enterpriseId = enterpriseId;

            // sets the practice id where the patient lives
            _practiceId = practiceId;

            // sets the user id who is accessing the patient data
            _userId = userId;
        }
        #endregion
        #region Public methods
        /// <summary>
        /// Returns a patient document given a person and document id.  This method will only search
        /// the encounters that belong to the current logged in practice.
        /// </summary>
        /// <param name="personId">The personId to get the document of.</param>
        /// <param name="documentId">The document to get.</param>
        /// <returns>A document object, representing a patient document.</returns>
        [OperationBehavior(TransactionScopeRequired = false)]
        public PatientDocument GetPatientDocument(Guid personId, Guid documentId)
        {
            // An empty value in either id rejects the call before any database work is done.
            if (personId == Guid.Empty || documentId == Guid.Empty)
                throw new ArgumentException("PersonId is required");
            // The query joins each document to its encounter for the encounter fields.
            // security_items is left-joined on the document description, so perm_pos is null when
            // no undeleted item of type 'D' has that description.
            StringBuilder query = new StringBuilder();

            query.Append(@" SELECT p.enterprise_id, p.practice_id, p.person_id, p.case_id, p.enc_timestamp, p.enc_timestamp_tz, p.enc_id, p.parent_enc_id, ");
            query.Append(@" d.document_desc, d.document_id, d.signoff_status, d.app_created_by, s.perm_pos, d.create_timestamp, d.create_timestamp_tz ");
            query.Append(@" FROM patient_documents d WITH (NOLOCK) ");
            query.Append(@" LEFT OUTER JOIN security_items s WITH (NOLOCK) ON d.document_desc = s.description AND ");
            query.Append(@" s.item_type = 'D' and s.delete_ind = 'N' ");
            query.Append(@" INNER JOIN patient_encounter p WITH (NOLOCK) on d.enc_id = p.enc_id ");
            // The query filters on the person and the document id alone and applies no enterprise
            // or practice condition.
            query.Append(@" WHERE d.person_id = p.person_id ");
            query.Append(@" AND p.person_id = @personId ");
            query.Append(@" AND d.document_id = @documentId ");

            IEnumerable<PatientDocument> ret;

            // One connection serves both queries below and is disposed when the using block ends,
            // after the categories have been attached.
            using (DatabaseClient database = new DatabaseClient(GalraNo.Core.InstanceMgr.ProcessInstance, Settings.MainDbDriver, Settings.MainDbConnectionString))
            {
                using (var table = new SmartDataTable(query.ToString(), database, false, new SmartParam("@personId", personId), new SmartParam("@documentId", documentId)))
                {
                    // Materializing into an array makes the Update call below change the same
                    // objects that are returned, instead of objects built by a second enumeration.
                    ret = new EntityHelper<PatientDocument>(table).ToArray();
                }

                // Maps a document id to the descriptions of its view categories. It is built from
                // view_history rows of object_type 'D' that match the document's encounter and
                // description.
                Dictionary<Guid, List<string>> docCategories = new Dictionary<Guid, List<string>>();
                // This query returns categories for all of the person's documents, not only the
                // requested one; entries for other documents are never used. The WHERE test on
                // vcm.delete_ind also drops rows where no category joined, because comparing NULL
                // with 'Y' is not true.
                using (var table = new SmartDataTable("select pd.document_id, pd.document_desc, vh.cat_id, vcm.cat_desc from patient_documents pd left join view_history vh on pd.enc_id = vh.enc_id and pd.document_desc = vh.[object_id] and vh.object_type = 'D' left join view_categories_mstr vcm on vh.cat_id = vcm.cat_id where pd.person_id = @personId AND vcm.delete_ind <> 'Y'", database, false, new SmartParam("@personId", personId)))
                {
                    foreach (var row in table)
                    {
                        Guid docId = row["document_id"].GetSysGuid();
                        string category = row["cat_desc"].GetString();
                        // Null or empty descriptions are skipped. A document with no category rows
                        // therefore gets no dictionary entry and keeps whatever Categories value
                        // the entity already had.
                        if (!string.IsNullOrEmpty(category))
                        {
                            // Grouping example: rows (D1, Labs), (D1, Imaging), (D2, Notes) give
                            // D1 → [Labs, Imaging] and D2 → [Notes]. The query has no DISTINCT, so
                            // a category repeated in view_history appears more than once in the
                            // list.
                            if (docCategories.ContainsKey(docId))
                            {
                                docCategories[docId].Add(category);
                            }
                            else
                            {
                                docCategories.Add(docId, new List<string>() { category });
                            }
                        }

                    }
                }
                // Only documents that have a dictionary entry are touched. Each one receives the
                // dictionary's own list instance, not a copy.
                ret.Where(d => docCategories.ContainsKey(d.DocumentId)).Update(d => d.Categories = docCategories[d.DocumentId]);
            }
            // Returns null when nothing matched. If the joins produced more than one row for the
            // document, for example two undeleted security_items sharing its description,
            // SingleOrDefault throws InvalidOperationException.
            return ret.SingleOrDefault();
        }

        /// <summary>
        /// Returns a patient document given a person and document id.  This method will search
        /// all the encounters on entire enterprise
        /// </summary>
        /// <param name="personId">The personId to get the document of.</param>
        /// <param name="enterpriseId">The enterprise id where patient lives.</param>
        /// <param name="practiceId">The practice id where the patient lives.</param>
        /// <param name="documentId">The document to get.</param>
        /// <returns>A document object, representing a patient document.</returns>
        [OperationBehavior(TransactionScopeRequired = false)]
        public PatientDocument GetPatientDocument(Guid personId, string enterpriseId, string practiceId, Guid documentId)
        {
            // Each required input is checked in turn, and the first empty one throws with its own
            // message before a connection is opened.
            if (personId == Guid.Empty)
                throw new ArgumentException("PersonId is required");
            if (string.IsNullOrEmpty(enterpriseId))
                throw new ArgumentException("Enterprise id is required");
            if (string.IsNullOrEmpty(practiceId))
                throw new ArgumentException("Practice id is required");
            if (documentId == Guid.Empty)
                throw new ArgumentException("DocumentId is required");

            IEnumerable<PatientDocument> ret;

            using (DatabaseClient database = new DatabaseClient(GalraNo.Core.InstanceMgr.ProcessInstance, Settings.MainDbDriver, Settings.MainDbConnectionString))
            {
                // Selects the same columns as the two-id overload. The document must also agree
                // with its encounter on enterprise, practice and person, and the encounter must
                // belong to the given enterprise and practice.
                using (var table = new SmartDataTable(@"SELECT p.enterprise_id, p.practice_id, p.person_id, p.case_id, p.enc_timestamp, p.enc_timestamp_tz, p.enc_id, p.parent_enc_id, d.document_desc, d.document_id, d.signoff_status, d.app_created_by, s.perm_pos, d.create_timestamp, d.create_timestamp_tz FROM patient_documents d WITH (NOLOCK) LEFT OUTER JOIN security_items s WITH (NOLOCK) ON d.document_desc = s.description AND s.item_type = 'D' and s.delete_ind = 'N' INNER JOIN patient_encounter p WITH (NOLOCK) on d.enc_id = p.enc_id WHERE d.enterprise_id = p.enterprise_id AND d.practice_id = p.practice_id AND d.person_id = p.person_id AND p.enterprise_id = @enterpriseId AND p.practice_id = @practiceId AND p.person_id = @personId AND d.document_id = @documentId", database, false, new SmartParam("@personId", personId), new SmartParam("@enterpriseId", enterpriseId), new SmartParam("@practiceId", practiceId), new SmartParam("@documentId", documentId)))
                {
                    // Materialized so that the category assignment below changes the returned
                    // objects.
                    ret = (new EntityHelper<PatientDocument>(table)).ToArray();
                }

                // Same id-to-categories grouping as the other overload. The source query here is
                // also limited to the given enterprise and practice.
                Dictionary<Guid, List<string>> docCategories = new Dictionary<Guid, List<string>>();

                // Covers all of the person's documents in that enterprise and practice. Rows
                // without an undeleted category are dropped by the delete_ind test, and null
                // descriptions are skipped below.
                using (var table = new SmartDataTable("select pd.document_id, pd.document_desc, vh.cat_id, vcm.cat_desc from patient_documents pd left join view_history vh on pd.enc_id = vh.enc_id and pd.document_desc = vh.[object_id] and vh.object_type = 'D' left join view_categories_mstr vcm on vh.cat_id = vcm.cat_id where pd.person_id = @personId AND pd.enterprise_id = @enterpriseId AND pd.practice_id = @practiceId AND vcm.delete_ind <> 'Y'", database, false, new SmartParam("@personId", personId), new SmartParam("@enterpriseId", enterpriseId), new SmartParam("@practiceId", practiceId)))
                {
                    foreach (var row in table)
                    {
                        Guid docId = row["document_id"].GetSysGuid();
                        string category = row["cat_desc"].GetString();
                        if (!string.IsNullOrEmpty(category))
                        {
                            if (docCategories.ContainsKey(docId))
                            {
                                docCategories[docId].Add(category);
                            }
                            else
                            {
                                docCategories.Add(docId, new List<string>() { category });
                            }
                        }
                    }
                }
                // Attaches the grouped list only to documents that have at least one category.
                ret.Where(d => docCategories.ContainsKey(d.DocumentId)).Update(d => d.Categories = docCategories[d.DocumentId]);
            }
            // Null when no row matched; throws if the joins produced more than one row.
            return ret.SingleOrDefault();
        }

        /// <summary>
        /// Returns a patient document list of the person.  This method will only search
        /// the encounters that belong to the current logged in practice.
        /// </summary>
        /// <param name="personId">The personId to get the document of.</param>
        /// <returns>A document object, representing a patient document.</returns>
        [OperationBehavior(TransactionScopeRequired = false)]
        public IEnumerable<PatientDocument> GetPatientDocuments(Guid personId)
        {
            // An empty person id throws before any query runs.
            if (personId == Guid.Empty)
                throw new ArgumentException("PersonId is required");
            StringBuilder query = new StringBuilder();

            query.Append(@" SELECT p.enterprise_id, p.practice_id, p.person_id, p.case_id, p.enc_timestamp, p.enc_timestamp_tz, p.enc_id, p.parent_enc_id, ");
            // Unlike the single-document query, this also reads modify_timestamp and its time-zone
            // column for each document.
            query.Append(@" d.document_desc, d.document_id, d.signoff_status, d.app_created_by, s.perm_pos, d.create_timestamp, d.create_timestamp_tz, d.modify_timestamp, d.modify_timestamp_tz ");
            query.Append(@" FROM patient_documents d WITH (NOLOCK) ");
            query.Append(@" LEFT OUTER JOIN security_items s WITH (NOLOCK) ON d.document_desc = s.description AND ");
            query.Append(@" s.item_type = 'D' and s.delete_ind = 'N' ");
            query.Append(@" INNER JOIN patient_encounter p WITH (NOLOCK) on d.enc_id = p.enc_id ");
            // Matches the document and encounter on person only; the query filters on the person
            // alone.
            query.Append(@" WHERE d.person_id = p.person_id ");
            query.Append(@" AND p.person_id = @personId ");
            // Sorted by encounter time, then by description, and the array below keeps that order
            // for the caller.
            query.Append(@" ORDER BY p.enc_timestamp, d.document_desc");
            IEnumerable<PatientDocument> ret;
            using (DatabaseClient database = new DatabaseClient(GalraNo.Core.InstanceMgr.ProcessInstance, Settings.MainDbDriver, Settings.MainDbConnectionString))
            {
                using (var table = new SmartDataTable(query.ToString(), database, false, new SmartParam("@personId", personId)))
                {
                    // Materialized so the category Update below changes the returned objects.
                    ret = new EntityHelper<PatientDocument>(table).ToArray();
                }

                // Groups category descriptions by document id, as in GetPatientDocument. With no
                // DISTINCT, a repeated view_history row repeats the category.
                Dictionary<Guid, List<string>> docCategories = new Dictionary<Guid, List<string>>();
                using (var table = new SmartDataTable("select pd.document_id, pd.document_desc, vh.cat_id, vcm.cat_desc from patient_documents pd left join view_history vh on pd.enc_id = vh.enc_id and pd.document_desc = vh.[object_id] and vh.object_type = 'D' left join view_categories_mstr vcm on vh.cat_id = vcm.cat_id where pd.person_id = @personId AND vcm.delete_ind <> 'Y'", database, false, new SmartParam("@personId", personId)))
                {
                    foreach (var row in table)
                    {
                        Guid docId = row["document_id"].GetSysGuid();
                        string category = row["cat_desc"].GetString();
                        if (!string.IsNullOrEmpty(category))
                        {
                            if (docCategories.ContainsKey(docId))
                            {
                                docCategories[docId].Add(category);
                            }
                            else
                            {
                                docCategories.Add(docId, new List<string>() { category });
                            }
                        }
                    }
                }
                // Documents without categories keep their existing Categories value.
                ret.Where(d => docCategories.ContainsKey(d.DocumentId)).Update(d => d.Categories = docCategories[d.DocumentId]);
            }
            // An empty array, not null, when the person has no documents.
            return ret;
        }
        
        /// <summary>
        /// Returns a patient document list of the person.  This method will search
        /// all the encounters on entire enterprise
        /// </summary>
        /// <param name="personId">The personId to get the document of.</param>
        /// <param name="enterpriseId">The enterprise id where patient lives.</param>
        /// <param name="practiceId">The practice id where the patient lives.</param>
        /// <returns>A document object, representing a patient document.</returns>
        [OperationBehavior(TransactionScopeRequired = false)]
        public IEnumerable<PatientDocument> GetPatientDocuments(Guid personId, string enterpriseId, string practiceId)
        {
            // All three inputs are required; the first empty one throws.
            if (personId == Guid.Empty)
                throw new ArgumentException("PersonId is required");
            if (string.IsNullOrEmpty(enterpriseId))
                throw new ArgumentException("Enterprise id is required");
            if (string.IsNullOrEmpty(practiceId))
                throw new ArgumentException("Practice id is required");

            IEnumerable<PatientDocument> ret;

            using (DatabaseClient database = new DatabaseClient(GalraNo.Core.InstanceMgr.ProcessInstance, Settings.MainDbDriver, Settings.MainDbConnectionString))
            {
                // Adds the enterprise and practice conditions on both document and encounter,
                // reads the modify timestamps, and sorts by encounter time and description.
                using (var table = new SmartDataTable(@"SELECT p.enterprise_id, p.practice_id, p.person_id, p.case_id, p.enc_timestamp, p.enc_timestamp_tz, p.enc_id, p.parent_enc_id, d.document_desc, d.document_id, d.signoff_status, d.app_created_by, s.perm_pos, d.create_timestamp, d.create_timestamp_tz, d.modify_timestamp, d.modify_timestamp_tz FROM patient_documents d WITH (NOLOCK) LEFT OUTER JOIN security_items s WITH (NOLOCK) ON d.document_desc = s.description AND s.item_type = 'D' and s.delete_ind = 'N' INNER JOIN patient_encounter p WITH (NOLOCK) on d.enc_id = p.enc_id WHERE d.enterprise_id = p.enterprise_id AND d.practice_id = p.practice_id AND d.person_id = p.person_id AND p.enterprise_id = @enterpriseId AND p.practice_id = @practiceId AND p.person_id = @personId ORDER BY p.enc_timestamp, d.document_desc", database, false, new SmartParam("@personId", personId), new SmartParam("@enterpriseId", enterpriseId), new SmartParam("@practiceId", practiceId)))
                {
                    // Materialized so the category assignment below changes the returned objects.
                    ret = (new EntityHelper<PatientDocument>(table)).ToArray();
                }

                Dictionary<Guid, List<string>> docCategories = new Dictionary<Guid, List<string>>();

                // Category rows are limited to this person, enterprise and practice; rows whose
                // category is missing or deleted fall out through the delete_ind test.
                using (var table = new SmartDataTable("select pd.document_id, pd.document_desc, vh.cat_id, vcm.cat_desc from patient_documents pd left join view_history vh on pd.enc_id = vh.enc_id and pd.document_desc = vh.[object_id] and vh.object_type = 'D' left join view_categories_mstr vcm on vh.cat_id = vcm.cat_id where pd.person_id = @personId AND pd.enterprise_id = @enterpriseId AND pd.practice_id = @practiceId AND vcm.delete_ind <> 'Y'", database, false, new SmartParam("@personId", personId), new SmartParam("@enterpriseId", enterpriseId), new SmartParam("@practiceId", practiceId)))
                {
                    foreach (var row in table)
                    {
                        Guid docId = row["document_id"].GetSysGuid();
                        string category = row["cat_desc"].GetString();
                        if (!string.IsNullOrEmpty(category))
                        {
                            if (docCategories.ContainsKey(docId))
                            {
                                docCategories[docId].Add(category);
                            }
                            else
                            {
                                docCategories.Add(docId, new List<string>() { category });
                            }
                        }
                    }
                }
                // Only documents with at least one category are changed.
                ret.Where(d => docCategories.ContainsKey(d.DocumentId)).Update(d => d.Categories = docCategories[d.DocumentId]);
            }
            // An empty array when nothing matched.
            return ret;
        }

        /// <summary>
        /// Returns one scanned ICS document together with its date of service, rendering provider
        /// and document-type categories. enterpriseChart chooses between a practice-wide and an
        /// enterprise-wide scope.
        /// </summary>
        [OperationBehavior(TransactionScopeRequired = false)]
        public PatientIcsDocument GetPatientIcsDocument(Guid personId, bool enterpriseChart, Guid imageId)
        {
            #region getting the session
            // When a session exists it replaces the constructor values. Without one, the
            // constructor's ids stay in place, and with the default constructor they are empty
            // strings.
            if (Session != null)
            {
                _enterpriseId = Session.EnterpriseId;
                _practiceId = Session.PracticeId;
                _userId = Session.UserId.ToString();
            }
            #endregion

            if (personId == Guid.Empty)
                throw new ArgumentException("PersonId is required");
            if (imageId == Guid.Empty)
                throw new ArgumentException("ImageId is required");

            List<SmartParam> parameters = new List<SmartParam>() { new SmartParam("@personId", personId), new SmartParam("@imageId", imageId) };
            // Keeps only documents not flagged deleted, and only the first numbered index_value
            // row for each document (see the iv CTE below).
            string condition = " where d.delete_ind = 'N' and iv.rn = 1 ";
            // Exactly one scope parameter is added, and it matches the single condition appended.
            // false filters by the current practice id; true filters by the enterprise id.
            if (!enterpriseChart)
            {
                parameters.Add(new SmartParam("@practiceId", _practiceId));
                condition += " AND d.practice_id = @practiceId ";
            }
            else
            {
                parameters.Add(new SmartParam("@enterpriseId", _enterpriseId));
                condition += " AND d.enterprise_id = @enterpriseId ";
            }
            // The iv CTE numbers the person's index_value rows for this document from the highest
            // enc_id down, so rn = 1 picks the row with the greatest enc_id. The page join uses
            // sequence 1. page_count counts pages whose delete_ind is not 'Y', and page_one_id is
            // the id of the first page. The scope condition is placed at {0}.
            string docQuery =  string.Format(@";with iv as (
	                                select document_id, enc_id, person_id, row_number() over (partition by document_id order by enc_id desc) rn
		                                from index_value where person_id = @personId and document_id = @imageId
                                )
                                select distinct pe.enc_timestamp, pe.enc_timestamp_tz, pe.parent_enc_id, dm.description as master_description, d.doc_number, d.document_id, d.create_timestamp, d.create_timestamp_tz, d.description, pg.create_timestamp, pg.create_timestamp_tz, (select count(*) from page where document_id = d.document_id and delete_ind <> 'Y') as page_count, (select page_id from page where document_id = d.document_id and sequence_nbr = 1) as page_one_id
                                ,iv.person_id, iv.enc_id
                                from document d with (NOLOCK)
                                inner join iv with (NOLOCK) on d.document_id = iv.document_id 
                                inner join page pg with (NOLOCK) on d.document_id = pg.document_id AND pg.sequence_nbr = 1 
                                left join patient_encounter pe with (NOLOCK) on iv.enc_id = pe.enc_id 
                                inner join doc_type_mstr dm on d.doc_type_id = dm.doc_type_id {0}",condition);
            IEnumerable<PatientIcsDocument> ret;

            using (DatabaseClient database = new DatabaseClient(GalraNo.Core.InstanceMgr.ProcessInstance, Settings.MainDbDriver, Settings.MainDbConnectionString))
            {
                // The parameter array holds the person, the image and whichever scope id was
                // chosen above.
                using (var table = new SmartDataTable(docQuery, database, false, parameters.ToArray()))
                {
                    // Materialized so that the loop below fills fields on the objects that are
                    // returned.
                    ret = (new EntityHelper<PatientIcsDocument>(table)).ToArray();
                }

                // Each document costs further queries on the same connection: one for index
                // fields, one for type categories, and one more for every category row found.
                foreach (var patientDoc in ret)
                {
                    #region Get Required parameters of Documents
                    List<SmartParam> docIdSmartParam = new List<SmartParam>() { new SmartParam("@docId", patientDoc.IcsPatientDocumentId) };
                    // Reads only the two named index fields for the document; all other fields are
                    // ignored.
                    StringBuilder query = new StringBuilder("SELECT m.description, v.value FROM doc_field_mstr m JOIN index_value v on v.doc_field_id = m.doc_field_id WHERE (m.description = 'Rendering Provider' or m.description = 'Date of Service') AND v.document_id = @docId ");
                    using (var table = new SmartDataTable(query.ToString(), database, false, docIdSmartParam.ToArray()))
                    {
                        foreach (var row in table)
                        {
                            // ToUpper makes the match case-insensitive. Other descriptions fall
                            // through the switch, and if a field appears more than once, the last
                            // row read wins.
                            switch (row["description"].GetString().ToUpper())
                            {
                                case "DATE OF SERVICE":
                                    patientDoc.IcsDateOfService = row["value"].GetDateTimeSafe();
                                    break;
                                case "RENDERING PROVIDER":
                                    patientDoc.ProviderId = row["value"].GetSysGuid();
                                    break;
                             
                            }
                        }
                    }
                    #endregion

                    #region Get all Categories of Documents
                    // Categories here come from the document's type rather than from view history.
                    // view_cat_assign_mstr.object_name holds the doc_type_id as text.
                    List<SmartParam> docIdSP = new List<SmartParam>() { new SmartParam("@docId", patientDoc.IcsPatientDocumentId) };

                    StringBuilder catQuery = new StringBuilder();

                    catQuery.Append(" select c.cat_desc from document d ");
                    catQuery.Append(" JOIN page pg ");
                    catQuery.Append("    ON ( pg.document_id = d.document_id AND pg.sequence_nbr = 1 ) ");
                    catQuery.Append(" JOIN view_cat_assign_mstr cdt ");
                    // doc_type_id is converted to 36-character text so it can be compared with
                    // object_name; 36 is the length of a GUID in its hyphenated form.
                    catQuery.Append("    ON ( cdt.object_name = convert(varchar(36), d.doc_type_id ) ) ");
                    catQuery.Append(" JOIN view_categories_mstr c   ");
                    catQuery.Append("    ON ( c.cat_id = cdt.cat_id and c.delete_ind != 'Y' ) where d.document_id = @docId ");

                    using (var table = new SmartDataTable(catQuery.ToString(), database, false, docIdSP.ToArray()))
                    {
                        foreach (var row in table)
                        {
                            // The category description for this document type, which is checked
                            // against the master list below before it is added.
                            string getDocCat = row["cat_desc"].GetString();

                            StringBuilder query_1 = new StringBuilder();

                            query_1.Append(" Select distinct vm.cat_id, vm.cat_desc from view_cat_assign_mstr va ");
                            query_1.Append(" inner join view_categories_mstr vm ");
                            query_1.Append(" on vm.cat_id=va.cat_id Where va.object_type='O' and vm.delete_ind <> 'Y' ");
                            query_1.Append(" order by vm.cat_desc");

                            // Loads the undeleted categories assigned with object_type 'O'. This
                            // query runs again for each category row of the document.
                            using (var table_1 = new SmartDataTable(query_1.ToString(), database, false))
                            {
                                // When the master list is empty, no category is added to the
                                // document.
                                if (table_1.Count > 0)    // check if row is fetched from table
                                {
                                    foreach (var row1 in table)
                                    {
                                        // A category is added only if it appears in the master
                                        // list and is not already in Categories, so this step
                                        // never adds a duplicate. Categories must be non-null for
                                        // Contains and Add.
                                        var inRow = table_1.FindFirstRow("cat_desc", getDocCat);
                                        if ((inRow != null) && (!patientDoc.Categories.Contains(getDocCat)))
                                        {
                                            patientDoc.Categories.Add(getDocCat);
                                        }
                                    }
                                }
                            }
                        }
                    }
                    #endregion

                }
                // Null when the document is out of scope or deleted; throws if more than one
                // document row came back.
                return ret.SingleOrDefault();
            }
        }
      
        /// <summary>
        /// Returns one ICS document for the person, limited to the given document types. This
        /// overload does not read Session and does not validate the ids.
        /// </summary>
        public PatientIcsDocument GetPatientIcsDocument(Guid personId, IEnumerable<Guid> allowedDocTypesIds, Guid ImageId)
        {
            StringBuilder allowedDocTypes = new StringBuilder();

            // Builds a quoted, comma-separated list. Two GUIDs give "'g1','g2',", and the Trim
            // below removes the trailing comma to give "'g1','g2'".
            foreach (Guid docType in allowedDocTypesIds)
                allowedDocTypes.Append("'" + docType + "'" + ",");

            string documentTypeIDs;

            // Each GUID adds 39 characters (36 plus two quotes and a comma), so the length check
            // only fails for an empty sequence.
            if (allowedDocTypes.Length > 1)
            {
                documentTypeIDs = allowedDocTypes.ToString().Trim(new[] { ',' });
            }
            else
            {
                // For an empty type list, returns a new empty PatientIcsDocument rather than null,
                // so callers cannot use null to detect "no types allowed".
                return new PatientIcsDocument();
            }

            // iv keeps the highest-enc_id index_value row per document and must match imageId. The
            // person subquery yields the person only while the document is not deleted, so deleted
            // documents drop out. patient_ics_images is left-joined for signoff_status, and
            // doc_type_id must be in the built list.
            string docQuery =
                "select pe.enc_timestamp, pe.enc_timestamp_tz, iv.enc_id, pe.parent_enc_id, dm.description, d.doc_number, d.document_id, d.description" +
                ", i.signoff_status " +
                ",(select count(*) from page where document_id = d.document_id and delete_ind <> 'Y') as page_count, (select page_id from page where document_id = d.document_id and sequence_nbr = 1) as page_one_id" +
                " from document d with (NOLOCK) inner join (select document_id, enc_id, person_id, row_number() over (partition by document_id order by enc_id desc) rn from index_value with (NOLOCK) where person_id = @personId) iv on d.document_id = iv.document_id and iv.rn = 1 and d.document_id = @imageId left join patient_encounter pe with (NOLOCK) on iv.enc_id = pe.enc_id inner join doc_type_mstr dm on d.doc_type_id = dm.doc_type_id left outer join patient_ics_images i with (NOLOCK) on d.document_id = i.document_id where iv.person_id = (select person_id from person where person_id = @personId and d.delete_ind = 'N') and d.doc_type_id in (" + documentTypeIDs + ")order by pe.enc_timestamp, dm.description, d.doc_number DESC, d.description";

            using (DatabaseClient database = new DatabaseClient(GalraNo.Core.InstanceMgr.ProcessInstance, Settings.MainDbDriver, Settings.MainDbConnectionString))
            {
                using (var table = new SmartDataTable(docQuery, database, false, new SmartParam("@personId", personId), new SmartParam("@imageId", ImageId)))
                {
                    // The index_value join keeps one row per document (rn = 1), so
                    // SingleOrDefault returns that document or null.
                    return (new EntityHelper<PatientIcsDocument>(table)).SingleOrDefault();
                }
            }
        }
       
        /// <summary>
        /// Lists the person's scanned ICS documents in the chosen scope and fills date of service,
        /// provider and type categories for each one, just as the single-document overload does.
        /// </summary>
        [OperationBehavior(TransactionScopeRequired = false)]
        public IEnumerable<PatientIcsDocument> GetPatientIcsDocuments(Guid personId, bool enterpriseChart)
        {
            #region getting the session
            // A session, when present, replaces the constructor's ids. Otherwise the constructor
            // values are used, and they are empty with the default constructor.
            if (Session != null)
            {
                _enterpriseId = Session.EnterpriseId;
                _practiceId = Session.PracticeId;
                _userId = Session.UserId.ToString();
            }
            #endregion

            if (personId == Guid.Empty)
                throw new ArgumentException("PersonId is required");

            // Only the person is required; there is no document filter here.
            List<SmartParam> parameters = new List<SmartParam>() { new SmartParam("@personId", personId) };
            string condition = " where d.delete_ind = 'N' and iv.rn = 1 ";
            // false scopes to the current practice and true to the enterprise; only the matching
            // parameter is added.
            if (!enterpriseChart)
            {
                parameters.Add(new SmartParam("@practiceId", _practiceId));
                condition += " AND d.practice_id = @practiceId ";
            }
            else
            {
                parameters.Add(new SmartParam("@enterpriseId", _enterpriseId));
                condition += " AND d.enterprise_id = @enterpriseId ";
            }
            // Same CTE and joins as the single-document query, but without the document filter,
            // and also reading modify timestamps. The order clause is appended after the scope
            // condition, which ends in a space so the SQL stays well formed.
            string docQuery = string.Format(@";with iv as (
	                                select document_id, enc_id, person_id, row_number() over (partition by document_id order by enc_id desc) rn
		                                from index_value where person_id = @personId
                                )
                                select distinct pe.enc_timestamp, pe.enc_timestamp_tz, pe.parent_enc_id, dm.description as master_description, d.doc_number, d.document_id, d.create_timestamp, d.create_timestamp_tz, d.modify_timestamp, d.modify_timestamp_tz, d.description, pg.create_timestamp, pg.create_timestamp_tz, (select count(*) from page where document_id = d.document_id and delete_ind <> 'Y') as page_count, (select page_id from page where document_id = d.document_id and sequence_nbr = 1) as page_one_id
                                ,iv.person_id, iv.enc_id
                                from document d with (NOLOCK)
                                inner join iv with (NOLOCK) on d.document_id = iv.document_id 
                                inner join page pg with (NOLOCK) on d.document_id = pg.document_id AND pg.sequence_nbr = 1 
                                left join patient_encounter pe with (NOLOCK) on iv.enc_id = pe.enc_id 
                                inner join doc_type_mstr dm on d.doc_type_id = dm.doc_type_id {0}"
                + "order by pe.enc_timestamp, dm.description, d.doc_number DESC, d.description", condition);
            IEnumerable<PatientIcsDocument> ret;

            using (DatabaseClient database = new DatabaseClient(GalraNo.Core.InstanceMgr.ProcessInstance, Settings.MainDbDriver, Settings.MainDbConnectionString))             {
                // The parameters are the person and the chosen scope id.
                using (var table = new SmartDataTable(docQuery, database, false, parameters.ToArray()))
                {
                    // Materialized so the per-document enrichment below stays on the returned
                    // objects.
                    ret = (new EntityHelper<PatientIcsDocument>(table)).ToArray();
                }

                // Query cost grows with results. For example, 10 documents with 2 type categories
                // each run 10 index-field queries, 10 category queries and 20 master-list queries,
                // 40 in all after the main query.
                foreach (var patientDoc in ret)
                {
                    #region Get Required parameters of Documents
                    List<SmartParam> docIdSmartParam = new List<SmartParam>() { new SmartParam("@docId", patientDoc.IcsPatientDocumentId) };
                    // Looks up only the 'Rendering Provider' and 'Date of Service' index values
                    // for this document.
                    StringBuilder query = new StringBuilder("SELECT m.description, v.value FROM doc_field_mstr m JOIN index_value v on v.doc_field_id = m.doc_field_id WHERE (m.description = 'Rendering Provider' or m.description = 'Date of Service') AND v.document_id = @docId ");
                    using (var table = new SmartDataTable(query.ToString(), database, false, docIdSmartParam.ToArray()))
                    {
                        foreach (var row in table)
                        {
                            // Matched without regard to case; if a field repeats, the last value
                            // read overwrites the earlier one.
                            switch (row["description"].GetString().ToUpper())
                            {
                                case "DATE OF SERVICE":
                                    patientDoc.IcsDateOfService = row["value"].GetDateTimeSafe();
                                    break;
                                case "RENDERING PROVIDER":
                                    patientDoc.ProviderId = row["value"].GetSysGuid();
                                    break;

                            }
                        }
                    }
                    #endregion

                    #region Get all Categories of Documents
                    // Type categories are found by matching the document's doc_type_id, as text,
                    // against view_cat_assign_mstr.object_name.
                    List<SmartParam> docIdSP = new List<SmartParam>() { new SmartParam("@docId", patientDoc.IcsPatientDocumentId) };

                    StringBuilder catQuery = new StringBuilder();

                    catQuery.Append(" select c.cat_desc from document d ");
                    catQuery.Append(" JOIN page pg ");
                    catQuery.Append("    ON ( pg.document_id = d.document_id AND pg.sequence_nbr = 1 ) ");
                    catQuery.Append(" JOIN view_cat_assign_mstr cdt ");
                    catQuery.Append("    ON ( cdt.object_name = convert(varchar(36), d.doc_type_id ) ) ");
                    catQuery.Append(" JOIN view_categories_mstr c   ");
                    catQuery.Append("    ON ( c.cat_id = cdt.cat_id and c.delete_ind != 'Y' ) where d.document_id = @docId ");

                    using (var table = new SmartDataTable(catQuery.ToString(), database, false, docIdSP.ToArray()))
                    {
                        foreach (var row in table)
                        {
                            string getDocCat = row["cat_desc"].GetString();

                            StringBuilder query_1 = new StringBuilder();

                            query_1.Append(" Select distinct vm.cat_id, vm.cat_desc from view_cat_assign_mstr va ");
                            query_1.Append(" inner join view_categories_mstr vm ");
                            query_1.Append(" on vm.cat_id=va.cat_id Where va.object_type='O' and vm.delete_ind <> 'Y' ");
                            query_1.Append(" order by vm.cat_desc");

                            // The undeleted 'O' category list is queried again for every category
                            // row.
                            using (var table_1 = new SmartDataTable(query_1.ToString(), database, false))
                            {
                                if (table_1.Count > 0)    // check if row is fetched from table
                                {
                                    foreach (var row1 in table)
                                    {
                                        // A category is added only when the master list contains
                                        // it and the document does not already have it.
                                        var inRow = table_1.FindFirstRow("cat_desc", getDocCat);
                                        if ((inRow != null) && (!patientDoc.Categories.Contains(getDocCat)))
                                        {
                                            patientDoc.Categories.Add(getDocCat);
                                        }
                                    }
                                }
                            }
                        }
                    }
                    #endregion

                }
            }
            // An empty array when the person has no documents in scope.
            return ret;
        }

        /// <summary>
        /// Lists the person's ICS documents restricted to the given types. It takes no scope from
        /// Session and does not fetch provider, date of service or categories.
        /// </summary>
        public IEnumerable<PatientIcsDocument> GetPatientIcsDocuments(Guid personId, IEnumerable<Guid> allowedDocTypesIds)
        {
            StringBuilder allowedDocTypes = new StringBuilder();

            // Builds the quoted IN list, for example "'g1','g2'," before the trailing comma is
            // trimmed.
            foreach (Guid docType in allowedDocTypesIds)
                allowedDocTypes.Append("'" + docType + "'" + ",");

            string documentTypeIDs;

            // Only an empty sequence leaves the builder shorter than 2 characters.
            if (allowedDocTypes.Length > 1)
            {
                documentTypeIDs = allowedDocTypes.ToString().Trim(new[] { ',' });
            }
            else
            {
                // An empty type list returns an empty list without touching the database.
                return new List<PatientIcsDocument>();
            }

            // Same query as the single-document type-restricted overload without the imageId
            // condition. It is sorted by encounter time, type description, doc_number descending
            // and description.
            string docQuery =
                "select pe.enc_timestamp, pe.enc_timestamp_tz, iv.enc_id, pe.parent_enc_id, dm.description, d.doc_number, d.document_id, d.description" +
                ", i.signoff_status " +
                ",(select count(*) from page where document_id = d.document_id and delete_ind <> 'Y') as page_count, (select page_id from page where document_id = d.document_id and sequence_nbr = 1) as page_one_id" +
                " from document d with (NOLOCK) inner join (select document_id, enc_id, person_id, row_number() over (partition by document_id order by enc_id desc) rn from index_value with (NOLOCK) where person_id = @personId) iv on d.document_id = iv.document_id and iv.rn = 1 left join patient_encounter pe with (NOLOCK) on iv.enc_id = pe.enc_id inner join doc_type_mstr dm on d.doc_type_id = dm.doc_type_id left outer join patient_ics_images i with (NOLOCK) on d.document_id = i.document_id where iv.person_id = (select person_id from person where person_id = @personId and d.delete_ind = 'N') and d.doc_type_id in (" + documentTypeIDs + ")order by pe.enc_timestamp, dm.description, d.doc_number DESC, d.description";


            using (DatabaseClient database = new DatabaseClient(GalraNo.Core.InstanceMgr.ProcessInstance, Settings.MainDbDriver, Settings.MainDbConnectionString))
            {
                using (var table = new SmartDataTable(docQuery, database, false, new SmartParam("@personId", personId)))
                {
                    // The rows are returned as an array; categories and index fields stay unset.
                    return (new EntityHelper<PatientIcsDocument>(table)).ToArray();
                }
            }
        }
        #endregion

        #region For Patient Images
        /// <summary>
        /// Returns a patient image given a person and image id.  This method will search
        /// the single practice for patient images
        /// </summary>
        /// <param name="personId">The personId to get the image of.</param>
        /// <param name="imageId">The image to get.</param>
        /// <returns>A patient image object, representing a patient image.</returns>
        [OperationBehavior(TransactionScopeRequired = false)]
        public PatientImage GetPatientImage(Guid personId, Guid imageId)
        {
            // Both ids are required and checked before any query runs.
            if (personId == Guid.Empty)
                throw new ArgumentException("PersonId is required");
            if (imageId == Guid.Empty)
                throw new ArgumentException("ImageId is required");
            IEnumerable<PatientImage> ret;
            using (DatabaseClient database = new DatabaseClient(GalraNo.Core.InstanceMgr.ProcessInstance, Settings.MainDbDriver, Settings.MainDbConnectionString))
            {
                // Comma-joins images to encounters with the join conditions in the WHERE clause.
                // It filters on person and image only, with no enterprise or practice condition.
                using (
                    var table =
                        new SmartDataTable(
                            @"SELECT p.enterprise_id, p.practice_id, p.person_id, p.case_id, p.enc_timestamp, p.enc_timestamp_tz, p.enc_id, p.parent_enc_id, i.image_desc, i.image_id, i.signoff_status, i.create_timestamp, i.create_timestamp_tz FROM patient_images i WITH (NOLOCK), patient_encounter p WITH (NOLOCK) WHERE i.person_id = @personId AND p.person_id = i.person_id AND p.enc_id = i.enc_id AND i.image_id = @imageId"
                            , database, false, new SmartParam("@personId", personId), new SmartParam("@imageId", imageId)))
                {
                    // Materialized so the category assignment below changes the returned image
                    // objects.
                    ret = (new EntityHelper<PatientImage>(table)).ToArray();

                    Dictionary<Guid, List<string>> docCategories = new Dictionary<Guid, List<string>>();
                    // Image categories come from view_history rows of object_type 'I', matched on
                    // the image's orig_image_file rather than its description. Rows whose category
                    // is missing or deleted fall out through the delete_ind test.
                    using (var dt = new SmartDataTable("select patimg.image_id, patimg.image_desc, vh.cat_id, vcm.cat_desc from patient_images patimg left join view_history vh on patimg.enc_id = vh.enc_id and patimg.orig_image_file = vh.[object_id] and vh.object_type = 'I' left join view_categories_mstr vcm on vh.cat_id = vcm.cat_id where patimg.person_id = @personId AND vcm.delete_ind <> 'Y'", database, false, new SmartParam("@personId", personId)))
                    {
                        foreach (var row in dt)
                        {
                            // Grouped by image_id, so the keys line up with PatientImage.Id below.
                            Guid docId = row["image_id"].GetSysGuid();
                            string category = row["cat_desc"].GetString();
                            // Null or empty descriptions are skipped, so an uncategorized image
                            // keeps its existing Categories value.
                            if (!string.IsNullOrEmpty(category))
                            {
                                if (docCategories.ContainsKey(docId))
                                {
                                    docCategories[docId].Add(category);
                                }
                                else
                                {
                                    docCategories.Add(docId, new List<string>() { category });
                                }
                            }

                        }
                    }
                    // Only images with at least one category receive a list.
                    ret.Where(d => docCategories.ContainsKey(d.Id)).Update(d => d.Categories = docCategories[d.Id]);
                }
            }
            // Null when nothing matched; throws if the join returned more than one row for the
            // image.
            return ret.SingleOrDefault();
        }

        /// <summary>
        /// Returns a patient image given a person and image id.  This method will search
        /// all the encounters for an entire enterprise
        /// </summary>
        /// <param name="personId">The personId to get the image of.</param>
        /// <param name="enterpriseId"></param>
        /// <param name="practiceId"></param>
        /// <param name="imageId">The image to get.</param>
        /// <returns>A patient image object, representing a patient image.</returns>
        [OperationBehavior(TransactionScopeRequired = false)]
        public PatientImage GetPatientImage(Guid personId, string enterpriseId, string practiceId, Guid imageId)
        {
            // Every input is checked, and the first empty one throws before a connection opens.
            if (personId == Guid.Empty)
                throw new ArgumentException("PersonId is required");
            if (string.IsNullOrEmpty(enterpriseId))
                throw new ArgumentException("Enterprise ID is required");
            if (string.IsNullOrEmpty(practiceId))
                throw new ArgumentException("Practice ID is required");
            if (imageId == Guid.Empty)
                throw new ArgumentException("ImageId is required");
            IEnumerable<PatientImage> ret;
            using (DatabaseClient database = new DatabaseClient(GalraNo.Core.InstanceMgr.ProcessInstance, Settings.MainDbDriver, Settings.MainDbConnectionString))
            {
                // Image and encounter must agree on enterprise, practice and person, and the
                // encounter must belong to the given enterprise and practice.
                using (var table = new SmartDataTable(@"SELECT p.enterprise_id, p.practice_id, p.person_id, p.case_id, p.enc_timestamp, p.enc_timestamp_tz, p.enc_id, p.parent_enc_id, i.image_desc, i.image_id, i.signoff_status, i.create_timestamp, i.create_timestamp_tz FROM patient_images i WITH (NOLOCK), patient_encounter p WITH (NOLOCK) WHERE i.enterprise_id = p.enterprise_id AND i.practice_id = p.practice_id AND i.person_id = p.person_id AND p.enterprise_id = @enterpriseId AND p.practice_id = @practiceId AND p.person_id = @personId AND p.enc_id = i.enc_id AND i.image_id = @imageId"
                                                      , database, false, new SmartParam("@enterpriseId", enterpriseId), new SmartParam("@practiceId", practiceId), new SmartParam("@personId", personId), new SmartParam("@imageId", imageId)))
                {
                    ret = (new EntityHelper<PatientImage>(table)).ToArray();
                }

                // Same category lookup as the practice-free overload, limited to the given
                // enterprise and practice; there is no DISTINCT, so repeated view rows repeat a
                // category.
                String query = @"select patimg.image_id, patimg.image_desc, vh.cat_id, vcm.cat_desc from
                            patient_images patimg left join view_history vh
                            on 
                            patimg.enc_id = vh.enc_id 
                            and patimg.orig_image_file = vh.[object_id]
                            and vh.object_type = 'I'
                            left join view_categories_mstr vcm
                            on vh.cat_id = vcm.cat_id
                            where patimg.person_id = @personId AND patimg.enterprise_id = @enterpriseId AND patimg.practice_id = @practiceId AND vcm.delete_ind <> 'Y'";

                Dictionary<Guid, List<string>> docCategories = new Dictionary<Guid, List<string>>();
                // Runs on the same connection after the image rows have been read.
                using (var table = new SmartDataTable(query, database, false, new SmartParam("@personId", personId), new SmartParam("@enterpriseId", enterpriseId), new SmartParam("@practiceId", practiceId)))
                {
                    foreach (var row in table)
                    {
                        Guid docId = row["image_id"].GetSysGuid();
                        string category = row["cat_desc"].GetString();
                        if (!string.IsNullOrEmpty(category))
                        {
                            if (docCategories.ContainsKey(docId))
                            {
                                docCategories[docId].Add(category);
                            }
                            else
                            {
                                docCategories.Add(docId, new List<string>() { category });
                            }
                        }
                    }
                }
                // Assigns each image its grouped list, keyed by image id.
                ret.Where(d => docCategories.ContainsKey(d.Id)).Update(d => d.Categories = docCategories[d.Id]);
            }
            // Null when nothing matched; throws if more than one row came back.
            return ret.SingleOrDefault();
        }
        
        /// <summary>
        /// Returns a patient image list of the person.  This method will only search
        /// the encounters that belong to the current logged in practice.
        /// </summary>
        /// <param name="personId">The personId to get the image of.</param>
        /// <returns>A patient image object, representing a patient image.</returns>
        [OperationBehavior(TransactionScopeRequired = false)]
        public IEnumerable<PatientImage> GetPatientImages(Guid personId)
        {
            // The person id is required.
            if (personId == Guid.Empty)
                throw new ArgumentException("PersonId is required");
            IEnumerable<PatientImage> ret;
            using (DatabaseClient database = new DatabaseClient(GalraNo.Core.InstanceMgr.ProcessInstance, Settings.MainDbDriver, Settings.MainDbConnectionString))
            {
                // Filters by person only and sorts by encounter time, then image description;
                // modify timestamps are included.
                using (var table = new SmartDataTable(@"SELECT p.enterprise_id, p.practice_id, p.person_id, p.case_id, p.enc_timestamp, p.enc_timestamp_tz, p.enc_id, p.parent_enc_id, i.image_desc, i.image_id, i.signoff_status, i.create_timestamp, i.create_timestamp_tz, i.modify_timestamp, i.modify_timestamp_tz FROM patient_images i WITH (NOLOCK), patient_encounter p WITH (NOLOCK) WHERE i.person_id = @personId AND p.person_id = i.person_id AND p.enc_id = i.enc_id ORDER BY p.enc_timestamp, i.image_desc"
                                                      , database, false, new SmartParam("@personId", personId)))
                {
                    // Materialized so the categories can be attached to the returned objects.
                    ret = (new EntityHelper<PatientImage>(table)).ToArray();

                    Dictionary<Guid, List<string>> docCategories = new Dictionary<Guid, List<string>>();
                    // DISTINCT collapses identical rows, so a category viewed more than once for
                    // an image is listed once, unlike the single-image query.
                    using (var dt = new SmartDataTable("select distinct patimg.image_id, patimg.image_desc, vh.cat_id, vcm.cat_desc from patient_images patimg left join view_history vh on patimg.enc_id = vh.enc_id and patimg.orig_image_file = vh.[object_id] and vh.object_type = 'I' left join view_categories_mstr vcm on vh.cat_id = vcm.cat_id where patimg.person_id = @personId AND vcm.delete_ind <> 'Y'", database, false, new SmartParam("@personId", personId)))
                    {
                        foreach (var row in dt)
                        {
                            Guid docId = row["image_id"].GetSysGuid();
                            string category = row["cat_desc"].GetString();
                            // Empty descriptions are skipped, so uncategorized images have no
                            // entry.
                            if (!string.IsNullOrEmpty(category))
                            {
                                if (docCategories.ContainsKey(docId))
                                {
                                    docCategories[docId].Add(category);
                                }
                                else
                                {
                                    docCategories.Add(docId, new List<string>() { category });
                                }
                            }

                        }
                    }
                    // Only images with at least one category are updated.
                    ret.Where(d => docCategories.ContainsKey(d.Id)).Update(d => d.Categories = docCategories[d.Id]);
                }
            }
            // An empty array when the person has no images.
            return ret;
        }

        /// <summary>
        /// Returns a patient image list of the person.  This method will search
        /// all the encounters for an entire enterprise
        /// </summary>
        /// <param name="personId">The personId to get the image of.</param>
        /// <param name="enterpriseId"></param>
        /// <param name="practiceId"></param>
        /// <returns>A patient image object, representing a patient image.</returns>
        [OperationBehavior(TransactionScopeRequired = false)]
        public IEnumerable<PatientImage> GetPatientImages(Guid personId, string enterpriseId, string practiceId)
        {
            // All three inputs are required.
            if (personId == Guid.Empty)
                throw new ArgumentException("PersonId is required");
            if (string.IsNullOrEmpty(enterpriseId))
                throw new ArgumentException("Enterprise ID is required");
            if (string.IsNullOrEmpty(practiceId))
                throw new ArgumentException("Practice ID is required");
            IEnumerable<PatientImage> ret;
            using (DatabaseClient database = new DatabaseClient(GalraNo.Core.InstanceMgr.ProcessInstance, Settings.MainDbDriver, Settings.MainDbConnectionString))
            {
                // Scopes the images to the given enterprise and practice and sorts like
                // GetPatientImages(personId). Unlike that overload, it does not select the modify
                // timestamp columns.
                using (
                    var table =
                        new SmartDataTable(
                            @"SELECT p.enterprise_id, p.practice_id, p.person_id, p.case_id, p.enc_timestamp, p.enc_timestamp_tz, p.enc_id, p.parent_enc_id, i.image_desc, i.image_id, i.signoff_status, i.create_timestamp, i.create_timestamp_tz FROM patient_images i WITH (NOLOCK), patient_encounter p WITH (NOLOCK) WHERE i.enterprise_id = p.enterprise_id AND i.practice_id = p.practice_id AND i.person_id = p.person_id AND p.enterprise_id = @enterpriseId AND p.practice_id = @practiceId AND p.person_id = @personId AND p.enc_id = i.enc_id ORDER BY p.enc_timestamp, i.image_desc"
                            , database, false, new SmartParam("@enterpriseId", enterpriseId), new SmartParam("@practiceId", practiceId), new SmartParam("@personId", personId)))
                {
                    // Materialized so the later Update changes these objects.
                    ret = (new EntityHelper<PatientImage>(table)).ToArray();
                }

                // DISTINCT collapses repeated view rows, so each category appears once per image.
                String query = @"select distinct patimg.image_id, patimg.image_desc, vh.cat_id, vcm.cat_desc from
                            patient_images patimg left join view_history vh
                            on 
                            patimg.enc_id = vh.enc_id 
                            and patimg.orig_image_file = vh.[object_id]
                            and vh.object_type = 'I'
                            left join view_categories_mstr vcm
                            on vh.cat_id = vcm.cat_id
                            where patimg.person_id = @personId AND patimg.enterprise_id = @enterpriseId AND patimg.practice_id = @practiceId AND vcm.delete_ind <> 'Y'";

                Dictionary<Guid, List<string>> docCategories = new Dictionary<Guid, List<string>>();
                using (var table = new SmartDataTable(query, database, false, new SmartParam("@personId", personId), new SmartParam("@enterpriseId", enterpriseId), new SmartParam("@practiceId", practiceId)))
                {
                    foreach (var row in table)
                    {
                        Guid docId = row["image_id"].GetSysGuid();
                        string category = row["cat_desc"].GetString();
                        if (!string.IsNullOrEmpty(category))
                        {
                            if (docCategories.ContainsKey(docId))
                            {
                                docCategories[docId].Add(category);
                            }
                            else
                            {
                                docCategories.Add(docId, new List<string>() { category });
                            }
                        }
                    }
                }
                // Images with no categories keep their existing Categories value.
                ret.Where(d => docCategories.ContainsKey(d.Id)).Update(d => d.Categories = docCategories[d.Id]);
            }
            return ret;
        }
        #endregion

        /// <summary>
        /// Returns the image file name and location for a given page id.  This will not return multi-paged images.
        /// </summary>
        /// <param name="pageId">The pageId of the image to get.</param>
        /// <returns>File properties of the page</returns>
        [OperationBehavior(TransactionScopeRequired = false)]
        public FileProperty GetPage(Guid pageId)
        {
            // An empty page id throws before any query runs.
            if (pageId == Guid.Empty)
                throw new ArgumentException("PageID is required");
            using (DatabaseClient db = new DatabaseClient(GalraNo.Core.InstanceMgr.ProcessInstance, Settings.MainDbDriver, Settings.MainDbConnectionString))
            {
                // Reads the storage location, sub-location and file name for one page row.
                using (SmartDataTable table = new SmartDataTable("SELECT location, sub_location, file_name from page WHERE PAGE_ID = @pageId", db, new SmartParam("@pageId", pageId)))
                {
                    // If several rows share the id, only the first is used.
                    if (table.Count > 0)
                    {
                        SmartRow row = table[0];
                        return new FileProperty { Location = row["location"].GetString(), SubLocation = row["sub_location"].GetString(), FileName = row["file_name"].GetString() };
                    }
                    else
                    {
                        // Null, not an exception, when the page does not exist.
                        return null;
                    }
                }
            }
        }

        /// <summary>
        /// Returns the image file name and location for a given document id and sequence number.
        /// </summary>
        /// <param name="documentId">The documentId of the image to get.</param>
        /// <param name="sequence">The sequence number</param>
        /// <returns>Page</returns>
        [OperationBehavior(TransactionScopeRequired = false)]
        public FileProperty GetPage(Guid documentId, int sequence)
        {
            // The document id is required; any sequence value is accepted and simply matches no
            // row when it is absent.
            if (documentId == Guid.Empty)
                throw new ArgumentException("DocumentID is required");
            using (DatabaseClient db = new DatabaseClient(GalraNo.Core.InstanceMgr.ProcessInstance, Settings.MainDbDriver, Settings.MainDbConnectionString))
            {
                // Sequence numbers select the page within the document; 1 is the first page, the
                // same page the ICS queries report as page_one_id.
                using (SmartDataTable table = new SmartDataTable("SELECT location, sub_location, file_name from page WHERE document_id = @documentId and sequence_nbr = @sequence", db, new SmartParam("@documentId", documentId), new SmartParam("@sequence", sequence)))
                {
                    if (table.Count > 0)
                    {
                        SmartRow row = table[0];
                        return new FileProperty { Location = row["location"].GetString(), SubLocation = row["sub_location"].GetString(), FileName = row["file_name"].GetString() };
                    }
                    else
                    {
                        // Null when no page has this document and sequence.
                        return null;
                    }
                }
            }
        }

        // bug 60064. #7. If the doc is signed by the provider, then put the provider's user id and timestamp as annotation on the doc.
        [OperationBehavior(TransactionScopeRequired = false)]
        public void AddEmrImageSignatureAnnotation(Guid imageId, string preferenceString)
        {
            // Session must be non-null here, since its enterprise, practice, user and time zone
            // are read without a check.
            using (DatabaseClient db = new DatabaseClient(InstanceMgr.ProcessInstance, Settings.MainDbDriver, Settings.MainDbConnectionString))
            {
                // Builds the database server's current time in the session time zone; only its
                // ReferenceId is used below, for the time-zone columns.
                ServerDateTime dbDateTime = new ServerDateTime(db.TimeZoneDbHelper, db.TimeZoneDbHelper.ServerNow, Session.TimeZone);
                // The 1=2 condition returns no rows but still gives the table's columns, so NewRow
                // has the right shape and Update inserts only the added row.
                using (SmartDataTable table = new SmartDataTable("select * from imaging_preferences where 1=2", db))
                {
                    // Both timestamps take the application process's local clock at the same
                    // instant, so a new row has equal create and modify times.
                    DateTime createTimestamp = DateTime.Now;
                    SmartRow newRow = table.NewRow();
                    newRow["enterprise_id"] = new SmartValue(Session.EnterpriseId);
                    newRow["practice_id"] = new SmartValue(Session.PracticeId);
                    // Each call gets a new id, so repeated calls add rows;
                    // GetEHRProviderSignaturePreference reads the newest one by create_timestamp.
                    newRow["ipreference_id"] = new SmartValue(Guid.NewGuid());
                    // The image id goes into item_id, the column the reader falls back to when
                    // image_id is not accepted.
                    newRow["item_id"] = new SmartValue(imageId);
                    newRow["preference_type"] = new SmartValue(EmrSignaturePreferenceId);
                    newRow["preference"] = new SmartValue(preferenceString);
                    newRow["created_by"] = new SmartValue(Session.UserId);
                    newRow["modified_by"] = new SmartValue(Session.UserId);
                    newRow["create_timestamp"] = new SmartValue(createTimestamp);
                    newRow["modify_timestamp"] = new SmartValue(createTimestamp);
                    newRow["page_number"] = new SmartValue(0);
                    newRow["create_timestamp_tz"] = new SmartValue(dbDateTime.ReferenceId);
                    newRow["modify_timestamp_tz"] = new SmartValue(dbDateTime.ReferenceId);

                    table.Add(newRow);
                    // Sends the pending insert to the database.
                    table.Update();
                }
            }

        }

        // bug 60064. #7. If the doc is signed by the provider, then put the provider's user id and timestamp as annotation on the doc.
        [OperationBehavior(TransactionScopeRequired = false)]
        public void AddIcsImageSignatureAnnotation(Guid documentId, Guid pageId, byte[] annotationBlob)
        {
            // Session must be non-null; its time zone and user id are read without a check.
            using (DatabaseClient db = new DatabaseClient(InstanceMgr.ProcessInstance, Settings.MainDbDriver, Settings.MainDbConnectionString))
            {
                ServerDateTime dbDateTime = new ServerDateTime(db.TimeZoneDbHelper, db.TimeZoneDbHelper.ServerNow, Session.TimeZone);
                // An empty result with the ics_annotation schema, used only to build and insert
                // one new row.
                using (SmartDataTable table = new SmartDataTable("select * from ics_annotation where 1=2", db))
                {
                    DateTime createTimestamp = DateTime.Now;
                    SmartRow newRow = table.NewRow();
                    // A fresh annotation id on each call, so every call adds a separate annotation
                    // for the page.
                    newRow["annotation_id"] = new SmartValue(Guid.NewGuid());
                    newRow["document_id"] = new SmartValue(documentId);
                    newRow["page_id"] = new SmartValue(pageId);
                    newRow["page_number"] = new SmartValue(0);
                    // The annotation blob is stored exactly as given by the caller.
                    newRow["annotation_blob"] = new SmartValue(annotationBlob);
                    newRow["create_timestamp"] = new SmartValue(createTimestamp);
                    newRow["created_by"] = new SmartValue(Session.UserId);
                    newRow["modify_timestamp"] = new SmartValue(createTimestamp);
                    newRow["modified_by"] = new SmartValue(Session.UserId);
                    newRow["create_timestamp_tz"] = new SmartValue(dbDateTime.ReferenceId);
                    newRow["modify_timestamp_tz"] = new SmartValue(dbDateTime.ReferenceId);

                    table.Add(newRow);
                    // Commits the single inserted row.
                    table.Update();
                }
            }
        }

        /// <summary>
        /// Formats the database server's current time in the session's time zone with the pattern
        /// below; Session must be set.
        /// </summary>
        [OperationBehavior(TransactionScopeRequired = false)]
        public string GetServerDateTime()
        {
            string timestamp;
            // A connection is opened only to reach the server's clock and time-zone helper.
            using (DatabaseClient db = new DatabaseClient(InstanceMgr.ProcessInstance, Settings.MainDbDriver, Settings.MainDbConnectionString))
            {
                ServerDateTime dbDateTime = new ServerDateTime(db.TimeZoneDbHelper, db.TimeZoneDbHelper.ServerNow, Session.TimeZone);
                timestamp = dbDateTime.ToString("MM/dd/yyyy hh:mm:ss tt Z");
            }
            return timestamp;
        }

        /// <summary>
        /// Returns annotation preferences
        /// </summary>
        /// <returns>annotation preferences</returns>
        [OperationBehavior(TransactionScopeRequired = false)]
        public AnnotationPreferences GetAnnotationPreferences()
        {
            // Reads the current user's annotation font, color and signature and watermark
            // settings; Session must be set for the user id.
            using (DatabaseClient database = new DatabaseClient(GalraNo.Core.InstanceMgr.ProcessInstance, Settings.MainDbDriver, Settings.MainDbConnectionString))
            {
                using (var table = new SmartDataTable(@"SELECT annotation_font_size,
                                                        annotation_font,
                                                        annotation_color,
                                                        single_click_signature_ind, disable_signature_warning_ind, spool_each_page_ind, default_watermark_text_ind, default_watermark_text
                                                        FROM epm_user_pref WHERE user_id = userId"
                                                      , database, new SmartParam("userId", Session.UserId)))
                {
                    // Null when the user has no preference row; throws if more than one row comes
                    // back.
                    return new EntityHelper<AnnotationPreferences>(table).SingleOrDefault();
                }
            }
        }

        // Bug 60064 #7 annotations of the doc.
        [OperationBehavior(TransactionScopeRequired = false)]
        public string GetEHRProviderSignaturePreference(Guid imageId)
        {
            // Returns the newest EMR signature preference string stored for an image.
            string tableName = "imaging_preferences";
            string[] columns = { "image_id" };
            var schemaValidator = new DatabaseSchemaValidator();
            // When the validator accepts an image_id column on imaging_preferences, that column is
            // the key; otherwise item_id, which AddEmrImageSignatureAnnotation fills.
            string imageIdKey = schemaValidator.ValidateTableSchema(tableName, columns) ? "image_id" : "item_id";
            // TOP(1) with create_timestamp descending picks the latest row. The literal '1000' is
            // the same value as EmrSignaturePreferenceId, and the image id is formatted directly
            // into the text.
            string query = string.Format("SELECT TOP(1) preference FROM {0} WHERE {1} = '{2}' AND preference_type = '1000' ORDER BY create_timestamp DESC", tableName, imageIdKey, imageId);
            
            using (DatabaseClient database = new DatabaseClient(GalraNo.Core.InstanceMgr.ProcessInstance, Settings.MainDbDriver, Settings.MainDbConnectionString))
            {
                using (DBCommand command = database.CreateDBCommand(query))
                {
                    // Returns the single preference value, cast to string.
                    return (string)command.ExecuteScalar();
                }
            }
        }

        /// <summary>
        /// Returns the total page count for the document
        /// </summary>
        /// <param name="documentId">The documentId of the image to get.</param>
        /// <returns>PageCount</returns>
        [OperationBehavior(TransactionScopeRequired = false)]
        public int GetPageCount(Guid documentId)
        {
            // An empty document id throws before the query.
            if (documentId == Guid.Empty)
                throw new ArgumentException("DocumentID is required");
            using (DatabaseClient db = new DatabaseClient(GalraNo.Core.InstanceMgr.ProcessInstance, Settings.MainDbDriver, Settings.MainDbConnectionString))
            {
                // The parameter is declared explicitly as a GUID input.
                List<SmartParam> parameters = new List<SmartParam>
                {
                    new SmartParam("@documentId", documentId,
                         DBCommand.DbDataTypes.GuidType, ParameterDirection.Input)
                };
               
                // Takes the highest sequence number rather than counting rows. Pages numbered 1, 2
                // and 5 give 5, and deleted pages are included, unlike page_count in the ICS
                // queries.
                SmartValue pageCount = db.ExecuteSmartValue("select max(sequence_nbr) from page where document_id = @documentId", parameters.ToArray());
                // Defaults to 1 for a document with no pages, where MAX returns NULL.
                int pgcnt = 1;
                if (pageCount != null && pageCount.Value != null)
                {
                    // If the value does not parse, TryParse sets pgcnt to 0, so 0 is returned
                    // instead of the default 1.
                    int.TryParse((pageCount.Value).ToString(), out pgcnt);
                }
                return pgcnt;
            }
        }
    }
}
