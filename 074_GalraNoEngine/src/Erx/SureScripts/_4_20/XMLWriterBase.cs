using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using GalraNo.Contract.Erx;
using GalraNo.DataAccess.Erx;

namespace GalraNo.Engine.Erx.SureScripts._4_20
{
    /// <summary>
    /// Writes the segments of one outbound message, in the element names XMLReaderBase reads.
    /// Call StartScript, WriteHeader, StartBody, the segments, EndBody and EndScript, then read
    /// XmlString.
    /// </summary>
    public class XMLWriterBase : IDisposable
    {
        internal const string Namespace = "http://www.surescripts.com/messaging";

        private static readonly string[] NumberQualifiers = { "", "TE", "WP", "HP", "CP", "FX", "BN", "NP", "EM", "TE" };

        private static readonly Dictionary<enumSureScriptsIDType, string> IdNames = new Dictionary<enumSureScriptsIDType, string>
        {
            { enumSureScriptsIDType.eSPI, "SPI" }, { enumSureScriptsIDType.eFILE_ID, "FileID" }, { enumSureScriptsIDType.eSTATE_LICENSE_NUMBER, "StateLicenseNumber" },
            { enumSureScriptsIDType.eMEDICARE_NUMBER, "MedicareNumber" }, { enumSureScriptsIDType.eMEDICAID_NUMBER, "MedicaidNumber" },
            { enumSureScriptsIDType.eDENTIST_LICENSE_NUMBER, "DentistLicenseNumber" }, { enumSureScriptsIDType.eUPIN, "UPIN" }, { enumSureScriptsIDType.ePPO_NUMBER, "PPONumber" },
            { enumSureScriptsIDType.eDEA_NUMBER, "DEANumber" }, { enumSureScriptsIDType.eSOCIAL_SECURITY, "SocialSecurity" }, { enumSureScriptsIDType.eNPI, "NPI" },
            { enumSureScriptsIDType.ePRIOR_AUTHORIZATION, "PriorAuthorization" }, { enumSureScriptsIDType.eNCPDP, "NCPDPID" }, { enumSureScriptsIDType.ePAYER_ID, "PayerID" },
            { enumSureScriptsIDType.eBIN_LOCATION_NUMBER, "BINLocationNumber" }, { enumSureScriptsIDType.eHIN, "HIN" }, { enumSureScriptsIDType.eSECONDARY_COVERAGE, "SecondaryCoverage" },
            { enumSureScriptsIDType.eNAIC_CODE, "NAICCode" }, { enumSureScriptsIDType.ePROMOTION_NUMBER, "PromotionNumber" }, { enumSureScriptsIDType.ePlanNumber, "PlanNumber" },
            { enumSureScriptsIDType.eCardHolderID, "CardHolderID" }, { enumSureScriptsIDType.eGroupNumber, "GroupNumber" }, { enumSureScriptsIDType.eMutuallyDefined, "MutuallyDefined" },
            { enumSureScriptsIDType.ePersonCode, "PersonCode" }, { enumSureScriptsIDType.eFormularyList, "FormularyList" }, { enumSureScriptsIDType.eCoverageListID, "CoverageListID" },
            { enumSureScriptsIDType.eCoPayID, "CoPayID" }, { enumSureScriptsIDType.ePersonalIDNumber, "PersonalIDNumber" }, { enumSureScriptsIDType.eFacilityNumber, "FacilityNumber" },
            { enumSureScriptsIDType.eContractNumber, "ContractNumber" }, { enumSureScriptsIDType.eElectronicDevicePin, "ElectronicDevicePin" }, { enumSureScriptsIDType.eHCFA, "HCFA" },
            { enumSureScriptsIDType.eUserID, "UserID" }, { enumSureScriptsIDType.eFacilityNetworkNumber, "FacilityNetworkNumber" }, { enumSureScriptsIDType.eTIN, "TIN" },
            { enumSureScriptsIDType.eSubmitterNumber, "SubmitterNumber" }, { enumSureScriptsIDType.eProviderUID, "ProviderUID" }
        };

        private readonly StringWriter _text = new StringWriter();
        private readonly XmlWriter _xml;
        private readonly enumSureScriptsMessageType _messageType;
        private readonly enumEnrollmentType _provider;

        public XMLWriterBase(enumSureScriptsMessageType messageType, enumEnrollmentType provider)
        {
            _messageType = messageType;
            _provider = provider;
            _xml = XmlWriter.Create(_text, new XmlWriterSettings { OmitXmlDeclaration = true });
        }

        public string XmlString { get; private set; }

        private void Start(string name)
        {
            _xml.WriteStartElement(name, Namespace);
        }

        private void End()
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
            if (value != Utility.DefaultDate() && value != DateTime.MinValue)
            {
                Element(name, value.ToString("yyyyMMdd"));
            }
        }

        public void StartScript()
        {
            Start("Message");
        }

        public void EndScript()
        {
            End();
            _xml.Flush();
            XmlString = _text.ToString();
        }

        /// <summary>
        /// Writes the version the message names, then the header. An 8.1E header names that version
        /// and holds its message id as text.
        /// </summary>
        public void WriteHeader(RoutingInfo header, bool writeSentTime)
        {
            _8_1E.RoutingInfo header81E = header as _8_1E.RoutingInfo;
            _xml.WriteAttributeString("version", header81E == null ? "4.2" : "8.1E");
            Start("Header");
            Element("To", header.To);
            Element("From", header.From);
            Element("MessageID", header81E == null ? Utility.ToSSGuid(header.MessageId) : _8_1E.Utility.ToSSGuid(header81E.MessageId));
            Element("RelatesToMessageID", header.RelatesToMessageId);
            Element("SentTime", writeSentTime ? DateTime.UtcNow.ToString("yyyy-MM-ddTHH:mm:ss.fZ") : null);
            if (_provider == enumEnrollmentType.SureScripts || _provider == enumEnrollmentType.ERxNet)
            {
                Element("SMSVersion", header.SMSVersion);
            }
            Element("TestMessage", header.TestMessageInd ? "1" : null);
            End();
        }

        public void StartBody(enumSureScriptsMessageType messageType)
        {
            Start("Body");
            Start(messageType.ToString());
        }

        public void EndBody()
        {
            End();
            End();
        }

        public void WriteRxRefNumber(string rxReferenceNumber)
        {
            Element("RxReferenceNumber", rxReferenceNumber);
        }

        public void WriteRxOrderNumber(Guid orderId)
        {
            Element("PrescriberOrderNumber", orderId == Guid.Empty ? null : orderId.ToString());
        }

        /// <summary>Writes the refill answer; a denial carries the reason code AA to AJ and the note.</summary>
        public void WriteResponseStatus(ApprovalStatus status)
        {
            Start("Response");
            switch (status.Response)
            {
                case enumSureScriptsRefillStatus.eAPPROVED:
                case enumSureScriptsRefillStatus.eAPPROVED_WITH_CHANGES:
                    Start(status.Response == enumSureScriptsRefillStatus.eAPPROVED ? "Approved" : "ApprovedWithChanges");
                    Element("Note", status.Note);
                    End();
                    break;
                default:
                    Start(status.Response == enumSureScriptsRefillStatus.eDENIED ? "Denied" : "DeniedNewPrescriptionToFollow");
                    Element("ReasonCode", string.IsNullOrEmpty(status.ReasonCode) && status.DenyReason != GalraNo.Contract.ErxRefills.DenyReason.eNONE ? "A" + "ABCDEFGH"[(int)status.DenyReason] : status.ReasonCode);
                    Element("DenialReason", status.Note);
                    End();
                    break;
            }
            End();
        }

        public void WritePharmacy(Pharmacy pharmacy)
        {
            Start("Pharmacy");
            WriteIds(pharmacy.PharmacyIDs);
            Element("StoreName", pharmacy.StoreName);
            WriteName("Pharmacist", pharmacy.Pharmacist);
            WriteAddress(pharmacy.Address);
            Element("Email", pharmacy.EmailAddress);
            WriteNumbers(pharmacy.ContactNumbers);
            End();
        }

        public void WritePrescriber(Prescriber prescriber, SureScriptsSettings settings)
        {
            WritePrescriber("Prescriber", prescriber, settings);
        }

        /// <summary>A supervisor is written only when one is set.</summary>
        public void WriteSupervisor(Prescriber supervisor, SureScriptsSettings settings)
        {
            if (supervisor.PrescriberIDs.Count > 0)
            {
                WritePrescriber("Supervisor", supervisor, settings);
            }
        }

        private void WritePrescriber(string element, Prescriber prescriber, SureScriptsSettings settings)
        {
            Start(element);
            WriteIds(prescriber.PrescriberIDs);
            if (settings != null)
            {
                Element("AccountID", settings.AccountId);
                Element("PortalID", settings.PortalId);
            }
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

        public void WritePatient(erxPatient patient)
        {
            Start("Patient");
            WriteIds(patient.PatientIds);
            WriteName("Name", patient.Name);
            Element("Gender", patient.Gender == enumSureScriptsGender.eMALE ? "M" : patient.Gender == enumSureScriptsGender.eFEMALE ? "F" : "U");
            Date("DateOfBirth", patient.DateOfBirth);
            WriteAddress(patient.Address);
            Element("Email", patient.EMailAddress);
            WriteNumbers(patient.ContactNumbers);
            End();
        }

        /// <summary>Writes the prescribed medication; handed both of an 8.1E refill response, the dispensed after it.</summary>
        public void WriteMedication(Medication medication)
        {
            _8_1E.RefillMedications both = medication as _8_1E.RefillMedications;
            if (both == null)
            {
                WriteMedication("MedicationPrescribed", medication);
                return;
            }
            WriteMedication("MedicationPrescribed", both.Prescribed);
            WriteMedication("MedicationDispensed", both.Dispensed);
        }

        private void WriteMedication(string element, Medication medication)
        {
            Start(element);
            Element("DrugDescription", medication.DrugDescription);
            Start("DrugCoded");
            Element("ProductCode", medication.DrugCoded.ProductCode);
            Element("ProductCodeQualifier", medication.DrugCoded.ProductCodeQualifier);
            Element("Strength", medication.DrugCoded.Strength);
            Element("StrengthUnits", medication.DrugCoded.StrengthUnits);
            Element("DosageForm", medication.DrugCoded.DosageForm);
            Element("DrugDBCode", medication.DrugCoded.DrugDBCode);
            Element("DrugDBCodeQualifier", medication.DrugCoded.DrugDBCodeQualifier);
            End();
            Start("Quantity");
            Element("Qualifier", medication.QuantityQualifier);
            Element("Value", medication.Quantity);
            Element("CodeListQualifier", medication.CodeListQualifier);
            End();
            Element("DaysSupply", medication.DaysSupplied);
            Element("Directions", medication.Directions);
            Element("Note", medication.Note);
            Start("Refills");
            Element("Qualifier", medication.Refills.RefillType == enumSureScriptRefillType.eAS_NEEDED ? "PRN" : "R");
            Element("Quantity", medication.Refills.Quantity);
            End();
            Element("Substitutions", medication.SubstitutionAllowed ? "1" : "0");
            Date("WrittenDate", medication.WrittenDate);
            Date("LastFillDate", medication.LastFillDate);
            End();
        }

        /// <summary>Written only when a payer is known, or always when required is set.</summary>
        public void WriteBenefitsCoordination(BenefitsCoordination benefits, bool required)
        {
            if (!required && benefits.PayerIDs.Count == 0 && string.IsNullOrEmpty(benefits.PayerName))
            {
                return;
            }
            Start("BenefitsCoordination");
            WriteIds(benefits.PayerIDs);
            Element("PayerName", benefits.PayerName);
            Element("CardholderID", benefits.CardholderID);
            Element("CardholderName", benefits.CardholderName);
            Element("GroupID", benefits.GroupID);
            Element("PBMMemberID", benefits.PBMMemberID);
            Element("Consent", benefits.Consent);
            End();
        }

        private void WriteIds(IdentificationCollection ids)
        {
            Start("Identification");
            foreach (Identification id in ids)
            {
                string name;
                if (!string.IsNullOrEmpty(id.Id) && IdNames.TryGetValue(id.IdType, out name))
                {
                    Element(name, id.Id);
                }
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
            Start("PhoneNumbers");
            foreach (ContactNumber number in numbers)
            {
                if (!string.IsNullOrEmpty(number.Number))
                {
                    Start("Phone");
                    Element("Number", number.Number);
                    Element("Qualifier", NumberQualifiers[(int)number.Type]);
                    End();
                }
            }
            End();
        }

        public void Dispose()
        {
            ((IDisposable)_xml).Dispose();
            _text.Dispose();
        }
    }
}
