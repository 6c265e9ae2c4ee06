using GalraNo.DataAccess.Erx;

namespace GalraNo.Engine.Erx.SureScripts._8_1E
{
    /// <summary>
    /// Writes a refill response as XML; read the result from Xml after WriteXML.
    /// </summary>
    public class RefillResponseWriter
    {
        public string Xml { get; private set; }
        public SureScriptsSettings Settings { get; set; }

        public RefillResponseWriter()
            : this(Contract.Erx.enumEnrollmentType.eNEW_CROP)
        { }

        //C#2010/VS 2010 Code Translation -28763-23:26:8 -- ERxProvider is having a default parameter value - - providerScope
        public RefillResponseWriter(Contract.Erx.enumEnrollmentType ERxProvider)
        {
            Xml = string.Empty;
            m_ERxProvider = ERxProvider;
        }

        //C#2010/VS 2010 Code Translation -28763-23:26:8 -- ERxProvider is having a default parameter value - - providerScope
        private Contract.Erx.enumEnrollmentType m_ERxProvider = Contract.Erx.enumEnrollmentType.eNEW_CROP;
        /// <summary>
        /// Element order follows the message layout: reference and order numbers, approval status,
        /// then pharmacy, prescriber, supervisor, patient and medication.
        /// </summary>
        public void WriteXML(RefillResponse response)
        {
            // The writer is disposed after the XML string is copied out, so Xml must be read
            // inside the using block.
            using (XMLWriterBase writer = new XMLWriterBase(enumSureScriptsMessageType.RefillResponse, m_ERxProvider))
            {
                writer.StartScript();
                //Header
                writer.WriteHeader(response.Header, true);
                //Body
                writer.StartBody(enumSureScriptsMessageType.RefillResponse);
                //####
                writer.WriteRxRefNumber(response.RxReferenceNumber);
                writer.WriteRxOrderNumber(response.OrderId);
                //####
                writer.WriteResponseStatus(response.ApprovalStatus);
                //####
                writer.WritePharmacy(response.Pharmacy);
                //####
                writer.WritePrescriber(response.Prescriber, Settings);
                //####
                writer.WriteSupervisor(response.Supervisor,Settings);
                //####
                writer.WritePatient(response.Patient);
                //####
                writer.WriteMedication("MedicationPrescribed", response.MedicationPrescribed);
                writer.WriteMedication("MedicationDispensed", response.MedicationDispensed);
                //Terminate
                writer.EndBody();
                writer.EndScript();
                Xml = writer.XmlString;
            }
        }
    }
}
