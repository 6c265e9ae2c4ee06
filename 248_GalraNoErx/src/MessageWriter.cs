using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using GalraNo.Erx.Data;

namespace GalraNo.Erx
{
    /// <summary>
    /// Writes the segments of a network message (NCPDP SCRIPT 10.6 layout) into a string.
    /// </summary>
    internal sealed class MessageWriter : IDisposable
    {
        internal const string Namespace = "http://www.ncpdp.org/schema/SCRIPT";

        internal static readonly string[] DenyReasonCodes = { "AA", "AB", "AC", "AD", "AE", "AF", "AG", "AH", "", "AJ" };

        private static readonly string[] NumberQualifiers = { "", "WP", "CP", "FX", "HP", "TE", "WP", "BN", "EM" };

        private readonly StringWriter _text = new StringWriter();
        private readonly XmlWriter _xml;

        internal MessageWriter(enumMessageSchema schema)
        {
            _xml = XmlWriter.Create(_text, new XmlWriterSettings { OmitXmlDeclaration = true, Encoding = Encoding.UTF8 });
            _xml.WriteStartElement("Message", Namespace);
            _xml.WriteAttributeString("version", "010");
            _xml.WriteAttributeString("release", "006");
        }

        internal void Start(string name)
        {
            _xml.WriteStartElement(name, Namespace);
        }

        internal void End()
        {
            _xml.WriteEndElement();
        }

        private void Element(string name, string value)
        {
            if (!string.IsNullOrEmpty(value))
            {
                _xml.WriteElementString(name, Namespace, value);
            }
        }

        private void Date(string name, DateTime value)
        {
            if (value != Utility.DefaultDate && value != DateTime.MinValue)
            {
                Start(name);
                Element("Date", value.ToString("yyyy-MM-dd"));
                End();
            }
        }

        internal void WriteHeader(MessageHeader header)
        {
            Start("Header");
            Start("To");
            _xml.WriteAttributeString("Qualifier", header.ToMailType.ToString());
            _xml.WriteString(header.To);
            End();
            Start("From");
            _xml.WriteAttributeString("Qualifier", header.FromMailType.ToString());
            _xml.WriteString(header.From);
            End();
            Element("MessageID", header.MessageID);
            Element("RelatesToMessageID", header.RelatesToMessageID);
            Element("SentTime", header.SentTime.ToUniversalTime().ToString("yyyy-MM-ddTHH:mm:ss.fZ"));
            Element("TestMessage", header.TestMessageInd ? "1" : null);
            Element("RxReferenceNumber", header.RxReferenceNumber);
            Element("PrescriberOrderNumber", header.PrescriberOrderNumber);
            End();
            Start("Body");
        }

        internal void WriteApproval(ApprovalStatus status)
        {
            Start("Response");
            switch (status.Response)
            {
                case enumSureScriptsRefillStatus.APPROVED:
                case enumSureScriptsRefillStatus.APPROVEDWITHCHANGES:
                    Start(status.Response == enumSureScriptsRefillStatus.APPROVED ? "Approved" : "ApprovedWithChanges");
                    Element("Note", status.Note);
                    End();
                    break;
                default:
                    Start(status.Response == enumSureScriptsRefillStatus.DENIED ? "Denied" : "DeniedNewPrescriptionToFollow");
                    Element("ReasonCode", DenyReasonCodes[(int)status.DenyReason]);
                    Element("DenialReason", status.Note);
                    End();
                    break;
            }
            End();
        }

        internal void WriteParties(NewRxRequest request)
        {
            Start("Pharmacy");
            WriteIds(request.Pharmacy.PharmacyIDs);
            Element("StoreName", request.Pharmacy.StoreName);
            WriteName("Pharmacist", request.Pharmacy.Pharmacist);
            WriteAddress(request.Pharmacy.Address);
            WriteNumbers(request.Pharmacy.ContactNumbers);
            End();
            WritePrescriber("Prescriber", request.Prescriber);
            if (request.Supervisor.PrescriberIDs.Any())
            {
                WritePrescriber("Supervisor", request.Supervisor);
            }
            Start("Patient");
            WriteIds(request.Patient.PatientIds);
            WriteName("Name", request.Patient.Name);
            Element("Gender", request.Patient.Gender == enumSureScriptsGender.Male ? "M" : request.Patient.Gender == enumSureScriptsGender.Female ? "F" : "U");
            Date("DateOfBirth", request.Patient.DateOfBirth);
            WriteAddress(request.Patient.Address);
            WriteNumbers(request.Patient.ContactNumbers);
            End();
        }

        private void WritePrescriber(string element, Prescriber prescriber)
        {
            Start(element);
            WriteIds(prescriber.PrescriberIDs);
            Element("ClinicName", prescriber.ClinicName);
            WriteName("Name", prescriber.Name);
            Element("SpecialtyCode", prescriber.SpecialtyCode);
            if (!string.IsNullOrEmpty(prescriber.AgentName.LastName))
            {
                WriteName("PrescriberAgent", prescriber.AgentName);
            }
            WriteAddress(prescriber.Address);
            Element("Email", prescriber.EmailAddress);
            WriteNumbers(prescriber.ContactNumbers);
            End();
        }

        private void WriteIds(IdentificationCollection ids)
        {
            Start("Identification");
            foreach (Identification id in ids.Where(i => !string.IsNullOrEmpty(i.Value)))
            {
                Element(id.Type.ToString(), id.Value);
            }
            End();
        }

        private void WriteName(string element, Name name)
        {
            Start(element);
            Element("LastName", name.LastName);
            Element("FirstName", name.FirstName);
            Element("MiddleName", name.MiddleName);
            Element("Suffix", name.SuffixName);
            Element("Prefix", name.PrefixName);
            End();
        }

        private void WriteAddress(Address address)
        {
            Start("Address");
            Element("AddressLine1", address.AddressLine1);
            Element("AddressLine2", address.AddressLine2);
            Element("City", address.City);
            Element("State", address.State);
            Element("ZipCode", address.Zip);
            End();
        }

        private void WriteNumbers(ContactNumberCollection numbers)
        {
            Start("CommunicationNumbers");
            foreach (ContactNumber number in numbers.Where(n => !string.IsNullOrEmpty(n.Number)))
            {
                Start("Communication");
                Element("Number", number.Number + (string.IsNullOrEmpty(number.Extension) ? string.Empty : "x" + number.Extension));
                Element("Qualifier", NumberQualifiers[(int)number.Type]);
                End();
            }
            End();
        }

        internal void WriteMedication(string element, Medication medication)
        {
            Start(element);
            Element("DrugDescription", medication.DrugDescription);
            Start("DrugCoded");
            Element("ProductCode", medication.DrugCoded.ProductCode);
            Element("ProductCodeQualifier", medication.DrugCoded.ProductCodeQualifier);
            Element("Strength", medication.DrugCoded.Strength);
            Element("StrengthUnits", medication.DrugCoded.StrengthUnits);
            Element("DosageForm", medication.DrugCoded.DosageForm);
            End();
            Element("MedName", medication.MedName);
            Element("FormText", medication.FormText);
            Start("Quantity");
            Element("Value", medication.Quantity.Value);
            Element("CodeListQualifier", medication.Quantity.Qualifier);
            Element("PotencyUnitCode", medication.Quantity.PotencyUnitCode);
            End();
            Element("DaysSupply", medication.DaysSupplied);
            Element("Directions", medication.Directions);
            Element("Note", medication.Note);
            Start("Refills");
            Element("Qualifier", medication.Refills.RefillType == enumSureScriptRefillType.PRN ? "PRN" : medication.Refills.RefillType == enumSureScriptRefillType.None ? null : "R");
            Element("Value", medication.Refills.Quantity);
            End();
            Element("Substitutions", medication.SubstitutionAllowed ? "0" : "1");
            Date("WrittenDate", medication.WrittenDate);
            Date("LastFillDate", medication.LastFillDate);
            End();
        }

        internal string Finish()
        {
            _xml.WriteEndElement();
            _xml.WriteEndElement();
            _xml.Flush();
            return _text.ToString();
        }

        public void Dispose()
        {
            ((IDisposable)_xml).Dispose();
            _text.Dispose();
        }
    }
}
