/*
 * Builds the same medication SELECT as Query, with one more LEFT OUTER JOIN, to
 * fdb_tall_man_name_mstr on medid. In that result, medication_name prefers TM_alt_medid_desc and
 * falls back to fms.medid_desc. Like Query, it implements Istrategy, so a Builder can be given
 * either one, and the column list stays identical apart from that one expression.
 */
namespace GalraNo.DataAccess.ClinicalChart
{
    public class TallManQuery : Istrategy
    {
        public TallManQuery()
        {
        }
        /// <summary>
        /// Returns identical text on every call, with no WHERE or ORDER BY, ending in a space so
        /// appended text stays separated.
        /// </summary>
        public string BuidSQL()
        {
            string sql = "";
            sql = "SELECT pm.uniq_id, pm.created_by, pm.create_timestamp, pm.create_timestamp_tz, ";
            sql += "pm.modified_by, pm.modify_timestamp, pm.modify_timestamp_tz, ";
            sql += "pm.person_id, pm.enc_id, pm.enterprise_id, pm.practice_id, pm.location_id, ";
            // ISNULL returns TM_alt_medid_desc unless it is NULL and otherwise fms.medid_desc, so
            // a NULL there gives the same medication_name that Query produces.
            sql += "pm.provider_id, ISNULL(TM_alt_medid_desc,fms.medid_desc) as medication_name, pm.medication_name as patient_medication_name, pm.ndc_id, pm.gcn_seqno, pm.start_date, pm.date_stopped, pm.sig_codes, ";
            sql += "pm.rx_quanity AS rx_quantity, pm.rx_refills, pm.generic_ok_ind, pm.samples_ind, pm.dispense_as_writtn_ind AS dispense_as_written_ind, pm.org_refills, ";
            sql += "pm.date_last_refilled, pm.sig_desc, pm.prescribed_else_ind, pm.rx_units, pm.rx_comment, pm.rx_special_instruction, ";
            sql += "pm.print_spanish_ind, pm.selected_generic_ind, pm.diagnosis_code_id, pm.diagnosis_code_id2, pm.diagnosis_code_id3, ";
            sql += "pm.reprndc_ind, pm.prn_ind, pm.prn_reason, pm.formulary_id, pm.Formu_Override_code, pm.Formu_Override_text, ";
            sql += "pm.original_rx_ndc, pm.formu_status, pm.dur_audit_mask, pm.dur_audit_id, pm.send_audit_id, pm.last_audit_type, ";
            sql += "pm.lot_number, pm.expiration_date, pm.renew_parent_id, pm.ng_med_rx_unit_code, pm.old_uniq_id, pm.rx_renew_note, ";
            sql += "pm.poeostrid, pm.refill_limit, pm.refill_limit_date, pm.prescribed_else_location, pm.prior_auth_ind, pm.prior_auth_id, ";
            sql += "pm.prior_auth_date, pm.privacy_ind, pm.refills_left, pm.custom_dosage_order_id, pm.auto_calc_ind, pm.pbm_id, ";
            sql += "pm.formu_data, pm.formu_summ_data, pm.source_product_id, pm.medid, ";
            sql += "med.hicl_seqno, med.brand_name, med.generic_name, med.generic_indicator, med.dose, ";
            sql += "pa.create_timestamp AS pa_create_timestamp, pa.operation_type, pa.destination ";
            sql += "FROM patient_medication pm ";
            sql += "LEFT JOIN prescription_audit pa ON pm.send_audit_id = pa.uniq_id ";
            sql += "LEFT JOIN fdb_medication med ON pm.ndc_id = med.ndc_id ";
            // Being an outer join, it keeps medication rows whose medid has no match in
            // fdb_tall_man_name_mstr.
            sql += "LEFT OUTER JOIN fdb_tall_man_name_mstr tm ON tm.Medid = pm.medid ";
            sql += "left OUTER join fdb_med_name_search_mstr fms  on fms.medid = pm.medid ";
            return sql;
        }
    }
}
