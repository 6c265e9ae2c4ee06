namespace GalraNo.Audit.Client
{
    /// <summary>
    /// The audit events of one area; each takes the event's details in the caller's order.
    /// </summary>
    public abstract class AuditGroup
    {
        private readonly AuditContext _context;
        private readonly string _name;

        internal AuditGroup(AuditContext context, string name)
        {
            _context = context;
            _name = name;
        }

        protected void Write(string name, object[] details)
        {
            _context.Write(_name, name, details);
        }
    }

    public class AuditApplicationAccess : AuditGroup
    {
        internal AuditApplicationAccess(AuditContext context) : base(context, "ApplicationAccess") { }

        public void SuccessfulLogOn(params object[] details) { Write("SuccessfulLogOn", details); }

        public void UserLogOff(params object[] details) { Write("UserLogOff", details); }

        public void LogOnAttemptInvalidLoginIdOrPassword(params object[] details) { Write("LogOnAttemptInvalidLoginIdOrPassword", details); }
    }

    public class AuditChart : AuditGroup
    {
        internal AuditChart(AuditContext context) : base(context, "Chart") { }

        public void ChartAccessed(params object[] details) { Write("ChartAccessed", details); }

        public void ChartCreated(params object[] details) { Write("ChartCreated", details); }
    }

    public class AuditOrder : AuditGroup
    {
        internal AuditOrder(AuditContext context) : base(context, "Order") { }

        public void OrdersViewed(params object[] details) { Write("OrdersViewed", details); }
    }

    public class AuditChartSummary : AuditGroup
    {
        internal AuditChartSummary(AuditContext context) : base(context, "ChartSummary") { }

        public void AllergyAdded(params object[] details) { Write("AllergyAdded", details); }

        public void AllergyModified(params object[] details) { Write("AllergyModified", details); }

        public void AllergyRemoved(params object[] details) { Write("AllergyRemoved", details); }

        public void AllergyResolved(params object[] details) { Write("AllergyResolved", details); }

        public void AllergyResolvedAdded(params object[] details) { Write("AllergyResolvedAdded", details); }

        public void AllergyViewAll(params object[] details) { Write("AllergyViewAll", details); }

        public void DocumentCreated(params object[] details) { Write("DocumentCreated", details); }

        public void DiagnosisAdded(params object[] details) { Write("DiagnosisAdded", details); }

        public void DiagnosisModified(params object[] details) { Write("DiagnosisModified", details); }

        public void DiagnosisRemoved(params object[] details) { Write("DiagnosisRemoved", details); }

        public void DiagnosisResolved(params object[] details) { Write("DiagnosisResolved", details); }

        public void DiagnosisViewAll(params object[] details) { Write("DiagnosisViewAll", details); }

        public void MedicationAdded(params object[] details) { Write("MedicationAdded", details); }

        public void MedicationModified(params object[] details) { Write("MedicationModified", details); }

        public void MedicationPrinted(params object[] details) { Write("MedicationPrinted", details); }

        public void MedicationRenewed(params object[] details) { Write("MedicationRenewed", details); }

        public void MedicationStopped(params object[] details) { Write("MedicationStopped", details); }

        public void MedicationViewAll(params object[] details) { Write("MedicationViewAll", details); }

        public void ProblemAdded(params object[] details) { Write("ProblemAdded", details); }

        public void ProblemModified(params object[] details) { Write("ProblemModified", details); }

        public void ProblemRemoved(params object[] details) { Write("ProblemRemoved", details); }

        public void ProblemViewAll(params object[] details) { Write("ProblemViewAll", details); }

        public void ProcedureAdded(params object[] details) { Write("ProcedureAdded", details); }

        public void ProcedureModified(params object[] details) { Write("ProcedureModified", details); }

        public void ProcedureRemoved(params object[] details) { Write("ProcedureRemoved", details); }

        public void ProcedureViewAll(params object[] details) { Write("ProcedureViewAll", details); }
    }

    public class AuditPaq : AuditGroup
    {
        internal AuditPaq(AuditContext context) : base(context, "Paq") { }

        public void DocumentAccepted(params object[] details) { Write("DocumentAccepted", details); }

        public void DocumentReassigned(params object[] details) { Write("DocumentReassigned", details); }

        public void DocumentRejected(params object[] details) { Write("DocumentRejected", details); }

        public void ICSImageAccepted(params object[] details) { Write("ICSImageAccepted", details); }

        public void ICSImageReassigned(params object[] details) { Write("ICSImageReassigned", details); }

        public void ICSImageRejected(params object[] details) { Write("ICSImageRejected", details); }

        public void ImageAccepted(params object[] details) { Write("ImageAccepted", details); }

        public void ImageReassigned(params object[] details) { Write("ImageReassigned", details); }

        public void ImageRejected(params object[] details) { Write("ImageRejected", details); }

        public void OrderAccepted(params object[] details) { Write("OrderAccepted", details); }

        public void QueueViewed(params object[] details) { Write("QueueViewed", details); }
    }

    public class AuditPerson : AuditGroup
    {
        internal AuditPerson(AuditContext context) : base(context, "Person") { }

        public void PHIFieldAccessed(params object[] details) { Write("PHIFieldAccessed", details); }

        public void DupePersonIgnoreClicked(params object[] details) { Write("DupePersonIgnoreClicked", details); }
    }

    public class AuditSystemAudit : AuditGroup
    {
        internal AuditSystemAudit(AuditContext context) : base(context, "SystemAudit") { }

        public void PersonLookupSearchCriteria(params object[] details) { Write("PersonLookupSearchCriteria", details); }
    }
}
