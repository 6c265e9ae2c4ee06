using System;               // path.change, addition of namespace
using GalraNo.DataAccess.Erx;

namespace GalraNo.Engine.Erx.SureScripts._8_1E
{
    /// <summary>
    /// Writes a new-prescription request as XML into Xml.
    /// </summary>
    public class NewRxRequestWriter

    {
        public string Xml { get; private set; }
        public SureScriptsSettings Settings { get; set; }

        public NewRxRequestWriter()
            : this(Contract.Erx.enumEnrollmentType.eNEW_CROP)
        { }

        //C#2010/VS 2010 Code Translation -28763-23:26:8 -- ERxProvider is having a default parameter value - - providerScope
        public NewRxRequestWriter(Contract.Erx.enumEnrollmentType ERxProvider)
        {
            Xml = string.Empty;
            m_ERxProvider = ERxProvider;
        }

        //C#2010/VS 2010 Code Translation -28763-23:26:8 -- ERxProvider is having a default parameter value - - providerScope
        private Contract.Erx.enumEnrollmentType m_ERxProvider = Contract.Erx.enumEnrollmentType.eNEW_CROP;
        /// <summary>
        /// Always returns true; errors surface as exceptions from the writer.
        /// </summary>
        public Boolean WriteXML(NewRxRequest request)
        {
            using (XMLWriterBase writer = new XMLWriterBase(enumSureScriptsMessageType.NewRx, m_ERxProvider))
            {
                writer.StartScript();
                //Header
                writer.WriteHeader(request.Header, true);
                //Body
                writer.StartBody(enumSureScriptsMessageType.NewRx);
                //####
                writer.WriteRxRefNumber(request.RxReferenceNumber);
                writer.WriteRxOrderNumber(request.OrderId);
                //####
                writer.WritePharmacy(request.Pharmacy);
                //####
                writer.WritePrescriber(request.Prescriber, Settings);
                //####
                writer.WriteSupervisor(request.Supervisor, Settings);
                //####
                writer.WritePatient(request.Patient);
                //####
                writer.WriteMedication(request.Medication);
                //####
                // Oct 26, 2012 - Common write BenefitsCoordination function
                writer.WriteBenefitsCoordination(request.BenefitsCoordination,false);
                //Terminate
                writer.EndBody();
                writer.EndScript();
                Xml = writer.XmlString;
            }
            return true;
        }
    }
}
