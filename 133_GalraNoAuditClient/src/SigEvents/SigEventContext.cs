namespace GalraNo.SigEvents
{
    using System.Linq;
    using GalraNo.Core.Logging;

    /// <summary>
    /// Raises the significant events of one session; each is written to the log with the
    /// session id and its details.
    /// </summary>
    public class SigEventContext
    {
        public SigEventContext(string sessionId)
        {
            SessionId = sessionId;
            ApplicationAccess = new SigEventApplicationAccess(this);
            Chart = new SigEventChart(this);
            ChartSummary = new SigEventChartSummary(this);
        }

        public string SessionId { get; private set; }

        public SigEventApplicationAccess ApplicationAccess { get; private set; }

        public SigEventChart Chart { get; private set; }

        public SigEventChartSummary ChartSummary { get; private set; }

        internal void Raise(string group, string name, object[] details)
        {
            Logger.Info("SigEvent " + group + "." + name + " session " + SessionId + ": " + string.Join(" | ", details.Select(d => System.Convert.ToString(d)).ToArray()));
        }
    }
}
