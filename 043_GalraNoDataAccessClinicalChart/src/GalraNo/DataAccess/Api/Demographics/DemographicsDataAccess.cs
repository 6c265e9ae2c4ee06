/*
 * Reads one person's demographic record and their insurance coverage from the main database. Each
 * method builds a parameter list around the person id, opens a DatabaseClient from the process
 * instance and the main-database settings, and runs its SQL into a SmartDataTable. EntityHelper
 * then maps the result rows onto the contract types, matching them to the selected columns.
 * GetDemographics keeps only the first mapped row, while the two insurance methods return the
 * mapped rows as a sequence. GetActiveInsurance also reads the practice from the session, so it
 * depends on a session being present.
 */
using System;
using System.Collections.Generic;
using GalraNo.Contract.Api.Demographics;
using GalraNo.Core;
using GalraNo.Data;
using GalraNo.iFX.Core;
using GalraNo.iFX.Data.Entity;
using GalraNo.iFX.Server.Core;
using System.Data;
using System.Linq;
using System.ServiceModel;
using System.Text;

namespace GalraNo.DataAccess.Api.Demographics
{
    [InProcServiceBehavior]
    public class DemographicsDataAccess : InProcServiceBase, IDemographicsDataAccess
    {
        /// <summary>
        /// Runs without requiring a transaction scope. The result is one Demographics object built
        /// from the single row that the person id selects.
        /// </summary>
        [OperationBehavior(TransactionScopeRequired = false)]
        public Contract.Api.Demographics.Demographics GetDemographics(Guid personId)
        {
            // The same parameter is used in the main WHERE clause and again inside the race
            // subquery.
            var parameters = new List<SmartParam>();                
            parameters.Add(new SmartParam("@person_id", personId, ParameterDirection.Input));     
       
            // Person is the driving table and both patient tables are left joined, so a person
            // with no patient rows still yields one row with those columns null. The race subquery
            // joins every race row into one comma-separated list, and STUFF drops both
            // characters of the leading ", " separator.
            var query = @"select home_phone,day_phone,alt_phone,p.cell_phone,email_address, address_line_1,address_line_2,city,state,zip,sex," +
            "ssn,p.Marital_status,p_.blood_type, p_.emer_phone,p_.emer_relation,p_.emer_addr1,p_.emer_addr2,p_.emer_city,p_.emer_state," +
            "p_.emer_zip,p_.emer_altphone,p_.emer_first,p_.emer_last,p_.emer_mi," +
            "pharmacy_code_1_id,pharmacy_code_2_id,p.primarycare_prov_name," +
            "pp.med_rec_nbr," +
             "(SELECT  top 1 STUFF((SELECT ', ' + race FROM person_race_xref b WHERE b.person_id = a.person_id FOR XML PATH('')), 1, 2, '') FROM person_race_xref a where a.person_id  = @person_id) as race from person p " +
            "left join patient_  p_ on p_.person_id = p.person_id " +
            "left join patient pp on pp.person_id = p.person_id " +
            "where p.person_id = @person_id";

            // This placeholder is always replaced below. When the person id matches no person row,
            // FirstOrDefault gives the type's default value, so the caller receives null rather
            // than an empty object.
            var demographics = new Contract.Api.Demographics.Demographics();
            using (var client = new DatabaseClient(InstanceMgr.ProcessInstance, Settings.MainDbDriver, Settings.MainDbConnectionString))
            {
                // The query is already a string, so calling ToString on it returns the same text.
                using (var d = new SmartDataTable(query.ToString(), client, parameters.ToArray()))
                {
                    demographics = new EntityHelper<Contract.Api.Demographics.Demographics>(d).FirstOrDefault();
                }
            }

            return demographics;
        }

        /// <summary>
        /// Returns the union of two sets. The first is the person's own person_payer rows, marked
        /// 'true' in patient_insurance. The second is the payers of people who list this person as
        /// their related person, marked 'false'. Neither half filters on active status or policy
        /// dates. Because the halves are joined with UNION rather than UNION ALL, identical rows
        /// are returned only once.
        /// </summary>
        public IEnumerable<Contract.Api.Demographics.Insurance> GetInsurance(Guid personId)
        {
            var query = new StringBuilder();
            var parameters = new List<SmartParam>();
            parameters.Add(new SmartParam("@person_id", personId, ParameterDirection.Input));
     
            // The payer name is aliased PN, so any mapping to the contract type has to match that
            // alias rather than payer_name.
            query.Append(" SELECT pp.payer_id,pp.payer_name PN, policy_exp_date, active_ind,pp.policy_eff_date,def_cob,'true' as patient_insurance");
            query.Append(" from person per, person_payer pp WHERE (per.person_id = @person_id) and");
            query.Append("(per.person_id = pp.person_id) UNION  (SELECT pp.payer_id, pp.payer_name PN, pp.policy_exp_date,active_ind,");
            query.Append("pp.policy_eff_date,def_cob,'false' as patient_insurance from person_relationship pr,person per, code_tables ct, person_payer pp  ");
            query.Append("WHERE (pr.related_person_id = @person_id) and (per.person_id = pr.person_id) ");
            // A relationship row counts when its relation code exists in code_tables with type
            // 'relation' and delete_ind is anything other than 'Y', including null.
            query.Append("and (ct.code = pr.relation_code and ct.code_type = 'relation') and (pp.person_id = pr.person_id) and (pr.delete_ind <> 'Y' or pr.delete_ind is null) ");
            // AND binds tighter than OR. The test therefore reads: the code is neither '21' nor
            // 'G8', or the related person is this patient's guarantor. Either condition is enough
            // to include the row.
            query.Append("and ((pr.relation_code <> '21') and (pr.relation_code <> 'G8') or exists (select pt.guar_id from patient pt where ");
            query.Append("pt.person_id = @person_id and pt.guar_id = per.person_id)))");

            using (var client = new DatabaseClient(InstanceMgr.ProcessInstance, Settings.MainDbDriver, Settings.MainDbConnectionString))
            {
                using (var d = new SmartDataTable(query.ToString(), client, parameters.ToArray()))
                {
                    return new EntityHelper<Contract.Api.Demographics.Insurance>(d).AsEnumerable();                    
                }
            }
        }
        /// <summary>
        /// Unions four branches, each tagged by a literal in the eleventh column. Branch 0 is the
        /// person's own active payers. Branch 1 is payers offered through the person's employers.
        /// Branch 2 is active payers of related persons. Branch 3 is employer payers of related
        /// persons. Every branch requires the payer to be listed in practice_mstr_files as type
        /// 'PY' for the session's practice, and skips rows listed in person_payers_rel_exclud.
        /// Columns line up by position, so all four SELECT lists must keep the same count and
        /// order.
        /// </summary>
        public IEnumerable<Contract.Api.Demographics.Insurance> GetActiveInsurance(Guid personId)
        {
         
            // The date is formatted as yyyyMMdd from the server's local clock. Policy dates are
            // compared to it as strings, which orders correctly only while both sides use that
            // fixed-width digit form. Expiry must be strictly after today and the effective date
            // strictly before it, and an empty or null date counts as open-ended.
            var parameters = new List<SmartParam>
            {
                new SmartParam("@person_id", personId, ParameterDirection.Input),
                new SmartParam("@practice_id", this.Session.PracticeId, ParameterDirection.Input),
                new SmartParam("@todayDate", DateTime.Now.ToString("yyyyMMdd"), ParameterDirection.Input)
            };

            using (var client = new DatabaseClient(InstanceMgr.ProcessInstance, Settings.MainDbDriver, Settings.MainDbConnectionString))
            {
                // In branch 2 the payer join is a left outer join, but the WHERE clause still
                // requires pp.active_ind = 'Y'. Relationships with no qualifying payer row are
                // therefore dropped rather than returned with null payer columns.
                using (var d = new SmartDataTable(@"SELECT pp.payer_id, pp.person_id, pp.person_payer_id, pp.employer_id, 0, '', pp.payer_name PN, per.first_name, per.last_name, 'true' as patient_insurance, 0, 'Y' as active_ind, pp.def_cob, ISNULL(pp.default_payer_date,''), pp.policy_eff_date, pp.policy_exp_date FROM person per, person_payer pp, practice_mstr_files pmf WHERE (per.person_id = @person_id) AND (per.person_id = pp.person_id) AND (pp.active_ind = 'Y') AND pp.delete_ind <> 'Y' AND (pmf.practice_id = @practice_id) AND (pp.payer_id = pmf.mstr_file_id) AND (pmf.mstr_file_type = 'PY') AND NOT EXISTS (SELECT person_id FROM person_payers_rel_exclud ppre WHERE ppre.person_id = pp.person_id AND pp.person_payer_id = ppre.person_payer_id) AND (pp.policy_exp_date > @todayDate OR pp.policy_exp_date = '' OR pp.policy_exp_date IS NULL) AND (pp.policy_eff_date < @todayDate OR pp.policy_eff_date = '' OR pp.policy_eff_date IS NULL) AND (pp.active_ind = 'Y') UNION SELECT ep.payer_id, per.person_id, ep.employer_payer_id, ep.employer_id, 0, '', pm.payer_name, per.first_name, per.last_name, '', 1, 'N', NULL, '', '', '' FROM person per, employer_payers ep, person_employers pe, payer_mstr pm, employer_mstr em, practice_mstr_files pmf WHERE (per.person_id = @person_id) AND (per.person_id = pe.person_id) AND (ep.employer_id = pe.employer_id) AND (ep.employer_id = EM.employer_id) AND (ep.payer_id = pm.payer_id) AND (ep.delete_ind <> 'Y' OR ep.delete_ind is NULL) AND (pmf.practice_id = @practice_id) AND (ep.payer_id = pmf.mstr_file_id) AND (pmf.mstr_file_type = 'PY') AND NOT EXISTS (SELECT person_id FROM person_payers_rel_exclud ppre WHERE person_id = @person_id AND pe.employer_id = ppre.employer_id AND ppre.relation_person_id = pe.person_id AND ep.employer_payer_id = ppre.person_payer_id) UNION SELECT pp.payer_id, pp.person_id, pp.person_payer_id, pp.employer_id, 0, '', pp.payer_name PN, per.first_name, per.last_name, 'false', 2, 'Y', pp.def_cob, ISNULL(pp.default_payer_date,''), pp.policy_eff_date, pp.policy_exp_date FROM person_relationship pr LEFT OUTER JOIN person per ON pr.person_id = per.person_id LEFT OUTER JOIN code_tables ct ON (ct.code = pr.relation_code AND ct.code_type = 'relation') left outer join person_payer pp on (pr.person_id = pp.person_id) AND (pp.active_ind = 'Y') AND pp.delete_ind <> 'Y' AND EXISTS (SELECT mstr_file_id FROM practice_mstr_files pmf WHERE pp.payer_id = pmf.mstr_file_id AND pmf.practice_id = @practice_id AND pmf.mstr_file_type = 'PY') WHERE (pr.related_person_id = @person_id) AND ((pr.relation_code <> '21') AND (pr.relation_code <> 'G8') OR EXISTS (SELECT pt.guar_id FROM patient pt WHERE pt.person_id = @person_id AND pt.guar_id = per.person_id)) AND NOT EXISTS (SELECT person_id FROM person_payers_rel_exclud ppre WHERE person_id = @person_id AND relation_person_id = pp.person_id AND pp.person_payer_id = ppre.person_payer_id) AND (pr.delete_ind <> 'Y' OR pr.delete_ind is NULL)  AND (pp.policy_exp_date > @todayDate OR pp.policy_exp_date = '' OR pp.policy_exp_date IS NULL) AND (pp.policy_eff_date < @todayDate OR pp.policy_eff_date = '' OR pp.policy_eff_date IS NULL) AND (pp.active_ind = 'Y') UNION SELECT ep.payer_id, per.person_id, ep.employer_payer_id, ep.employer_id, 0, 'N', pm.payer_name PN, per.first_name, per.last_name, 'false', 3, 'N', NULL, NULL, '', '' FROM person_relationship pr, person per, employer_payers ep, person_employers pe, payer_mstr pm, employer_mstr em, code_tables ct, practice_mstr_files pmf WHERE (pr.related_person_id = @person_id) AND (per.person_id = pr.person_id) AND (per.person_id = pe.person_id) AND ((pr.relation_code <> '21') AND (pr.relation_code <> 'G8') OR EXISTS (SELECT pt.guar_id FROM patient pt WHERE pt.person_id = @person_id AND pt.guar_id = per.person_id)) AND (pr.delete_ind <> 'Y' OR pr.delete_ind is NULL) AND (ep.employer_id = pe.employer_id) AND (em.employer_id = ep.employer_id) AND (ep.payer_id = pm.payer_id) AND (ct.code = pr.relation_code AND ct.code_type = 'relation') AND (ep.delete_ind <> 'Y' OR ep.delete_ind is NULL) AND (pmf.practice_id = @practice_id) AND (ep.payer_id = pmf.mstr_file_id) AND (pmf.mstr_file_type = 'PY') AND NOT EXISTS (SELECT person_id FROM person_payers_rel_exclud ppre WHERE person_id = @person_id AND pe.employer_id = ppre.employer_id AND relation_person_id = pe.person_id )", client, parameters.ToArray()))
                {
                    return new EntityHelper<Contract.Api.Demographics.Insurance>(d).AsEnumerable();
                }
            }            
        }     
    }
}
