namespace GalraNo.DataAccess.MedicationMaster
{
    /// <summary>
    /// The usual daily dose of a GCN for an age (fdb_dose_range), per kilogram when PerKg.
    /// </summary>
    public class DoseRange
    {
        public double DoseLow { get; set; }

        public double DoseHigh { get; set; }

        public string DoseUnit { get; set; }

        public bool PerKg { get; set; }
    }
}
