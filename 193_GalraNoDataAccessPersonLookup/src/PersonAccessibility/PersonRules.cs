using System;
using System.ServiceModel;
using GalraNo.Contract.PersonLookup;
using GalraNo.Core;
using GalraNo.Data;
using GalraNo.iFX.Core;
using GalraNo.iFX.Server.Core;

namespace GalraNo.DataAccess.PersonAccessibility
{
    /// <summary>
    /// Also created with new, without a session, by the data access classes that only ask
    /// IsEnterpriseChart.
    /// </summary>
    [InProcServiceBehavior]
    public class PersonRules : InProcServiceBase, IPersonRules
    {
        [OperationBehavior(TransactionScopeRequired = false)]
        public Rules GetRules(FilterCriteria filterCriteria, bool isGaldaRelEnabled)
        {
            return new Rules
            {
                EnterpriseId = Session.EnterpriseId,
                PracticeId = Session.PracticeId,
                PatientsOnly = filterCriteria.ReturnPatientsOnly
            };
        }

        /// <summary>
        /// An enterprise that keeps enterprise charts (enterprise.enterprise_chart_ind) keeps one
        /// for each person who is a patient of one of its practices.
        /// </summary>
        [OperationBehavior(TransactionScopeRequired = false)]
        public bool IsEnterpriseChart(string enterpriseId, Guid personId)
        {
            using (var db = new DatabaseClient(InstanceMgr.ProcessInstance, Settings.MainDbDriver, Settings.MainDbConnectionString))
            {
                return db.ExecuteSmartValue("SELECT COUNT(*) FROM enterprise e, practice p, patient pt WHERE e.enterprise_id = @enterprise_id AND e.enterprise_chart_ind = 'Y' " +
                    "AND p.enterprise_id = e.enterprise_id AND pt.practice_id = p.practice_id AND pt.person_id = @person_id",
                    new SmartParam("@enterprise_id", enterpriseId), new SmartParam("@person_id", personId)).GetInt32Safe() > 0;
            }
        }

        /// <summary>
        /// A practice is enrolled in the patient portal when the portal knows it (nx_practice).
        /// </summary>
        [OperationBehavior(TransactionScopeRequired = false)]
        public bool IsGaldaRelEnabled()
        {
            using (var db = new DatabaseClient(InstanceMgr.ProcessInstance, Settings.MainDbDriver, Settings.MainDbConnectionString))
            {
                return db.ExecuteSmartValue("SELECT COUNT(*) FROM nx_practice WHERE practice_id = @practice_id",
                    new SmartParam("@practice_id", Session.PracticeId)).GetInt32Safe() > 0;
            }
        }
    }
}
