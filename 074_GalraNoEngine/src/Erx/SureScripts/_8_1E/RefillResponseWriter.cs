namespace GalraNo.Engine.Erx.SureScripts._8_1E
{
    /// <summary>
    /// Writes a refill response as XML; read the result from Xml after WriteXML. The 4.20 writer
    /// writes it, handed the 8.1E header and the prescribed and dispensed medications as one.
    /// </summary>
    public class RefillResponseWriter : _4_20.RefillResponseWriter
    {
        public RefillResponseWriter()
        { }

        public RefillResponseWriter(Contract.Erx.enumEnrollmentType ERxProvider)
            : base(ERxProvider)
        { }

        public void WriteXML(RefillResponse response)
        {
            base.WriteXML(new _4_20.RefillResponse
            {
                Header = response.Header, RxReferenceNumber = response.RxReferenceNumber, OrderId = response.OrderId,
                ApprovalStatus = response.ApprovalStatus, Pharmacy = response.Pharmacy, Prescriber = response.Prescriber,
                Supervisor = response.Supervisor, Patient = response.Patient,
                Medication = new RefillMedications { Prescribed = response.MedicationPrescribed, Dispensed = response.MedicationDispensed }
            });
        }
    }

    /// <summary>The prescribed and the dispensed medication of a refill response, written one after the other.</summary>
    public class RefillMedications : _4_20.Medication
    {
        public Medication Prescribed { get; set; }
        public Medication Dispensed { get; set; }
    }
}
