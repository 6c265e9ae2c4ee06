namespace GalraNo.SigEvents
{
    /// <summary>
    /// The significant events of one area; each takes the event's details in the caller's order.
    /// </summary>
    public abstract class SigEventGroup
    {
        private readonly SigEventContext _context;
        private readonly string _name;

        internal SigEventGroup(SigEventContext context, string name)
        {
            _context = context;
            _name = name;
        }

        protected void Raise(string name, object[] details)
        {
            _context.Raise(_name, name, details);
        }
    }

    public class SigEventApplicationAccess : SigEventGroup
    {
        internal SigEventApplicationAccess(SigEventContext context) : base(context, "ApplicationAccess") { }

        public void ValidLogin(params object[] details) { Raise("ValidLogin", details); }

        public void ValidLogoutEHR(params object[] details) { Raise("ValidLogoutEHR", details); }
    }

    public class SigEventChart : SigEventGroup
    {
        internal SigEventChart(SigEventContext context) : base(context, "Chart") { }

        public void ChartAccessed(params object[] details) { Raise("ChartAccessed", details); }
    }

    public class SigEventChartSummary : SigEventGroup
    {
        internal SigEventChartSummary(SigEventContext context) : base(context, "ChartSummary") { }

        public void AllergyDeleted(params object[] details) { Raise("AllergyDeleted", details); }

        public void AllergyResolved(params object[] details) { Raise("AllergyResolved", details); }

        public void DiagnosisResolved(params object[] details) { Raise("DiagnosisResolved", details); }

        public void MedicationRenewed(params object[] details) { Raise("MedicationRenewed", details); }

        public void MedicationStopped(params object[] details) { Raise("MedicationStopped", details); }
    }
}
