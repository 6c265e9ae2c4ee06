using System;
using GalraNo.Erx.Data;

namespace GalraNo.Erx
{
    /// <summary>The layouts the writers and readers know; both are the 10.6 message layout.</summary>
    public enum enumMessageSchema
    {
        topaz,
        SS10_6
    }

    /// <summary>The kind of mailbox a message is addressed to or sent from.</summary>
    public enum enumERxMailType
    {
        Unassigned,
        Practitioner,
        Physician,
        RetailPharmacy,
        Pharmacy,
        MailOrder
    }

    public class MessageHeader
    {
        public string To { get; set; } = string.Empty;
        public string From { get; set; } = string.Empty;
        public enumERxMailType ToMailType { get; set; }
        public enumERxMailType FromMailType { get; set; }
        public string MessageID { get; set; } = string.Empty;
        public string RelatesToMessageID { get; set; } = string.Empty;
        public DateTime SentTime { get; set; } = DateTime.UtcNow;
        public string RxReferenceNumber { get; set; } = string.Empty;
        public string PrescriberOrderNumber { get; set; } = string.Empty;
        public bool TestMessageInd { get; set; }
        public bool AuthenticateInd { get; set; }
    }

    /// <summary>A new prescription for a pharmacy.</summary>
    public class NewRxRequest
    {
        public MessageHeader Header { get; set; } = new MessageHeader();
        public Patient Patient { get; set; } = new Patient();
        public Prescriber Prescriber { get; set; } = new Prescriber();
        public Prescriber Supervisor { get; set; } = new Prescriber();
        public Pharmacy Pharmacy { get; set; } = new Pharmacy();
        public Medication MedicationPrescribed { get; set; } = new Medication();
    }

    /// <summary>A pharmacy's request to refill a prescription, with what it dispensed.</summary>
    public class RxRefillRequest : NewRxRequest
    {
        public Medication MedicationDispensed { get; set; } = new Medication();
    }

    /// <summary>The prescriber's answer to a refill request; it starts as a copy of the request.</summary>
    public class RxRefillResponse : RxRefillRequest
    {
        public RxRefillResponse(RxRefillRequest request)
        {
            Header = request.Header;
            Header.RelatesToMessageID = request.Header.MessageID;
            string to = Header.To;
            Header.To = Header.From;
            Header.From = to;
            Patient = request.Patient;
            Prescriber = request.Prescriber;
            Supervisor = request.Supervisor;
            Pharmacy = request.Pharmacy;
            MedicationPrescribed = request.MedicationPrescribed;
            MedicationDispensed = request.MedicationDispensed;
        }

        public ApprovalStatus ApprovalStatus { get; set; } = new ApprovalStatus();
    }

    public class NewRxRequestWriter
    {
        private readonly enumMessageSchema _schema;

        public NewRxRequestWriter(enumMessageSchema schema)
        {
            _schema = schema;
        }

        public string WriteXML(NewRxRequest request)
        {
            using (var writer = new MessageWriter(_schema))
            {
                writer.WriteHeader(request.Header);
                writer.Start("NewRx");
                writer.WriteParties(request);
                writer.WriteMedication("MedicationPrescribed", request.MedicationPrescribed);
                writer.End();
                return writer.Finish();
            }
        }
    }

    public class RxRefillResponseWriter
    {
        private readonly enumMessageSchema _schema;

        public RxRefillResponseWriter(enumMessageSchema schema)
        {
            _schema = schema;
        }

        public string WriteXML(RxRefillResponse response)
        {
            using (var writer = new MessageWriter(_schema))
            {
                writer.WriteHeader(response.Header);
                writer.Start("RefillResponse");
                writer.WriteApproval(response.ApprovalStatus);
                writer.WriteParties(response);
                writer.WriteMedication("MedicationPrescribed", response.MedicationPrescribed);
                writer.WriteMedication("MedicationDispensed", response.MedicationDispensed);
                writer.End();
                return writer.Finish();
            }
        }
    }

    public class RxRefillRequestReader
    {
        private readonly enumMessageSchema _schema;

        public RxRefillRequestReader(enumMessageSchema schema)
        {
            _schema = schema;
        }

        /// <summary>The refill request in the message, or null when the message holds none.</summary>
        public RxRefillRequest GetRxRefillRequestReader(string xml)
        {
            return new MessageReader(xml).ReadRefillRequest();
        }
    }
}
