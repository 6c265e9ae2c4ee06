using System;
using System.Globalization;
using System.Linq;
using System.Xml;
using GalraNo.Erx.Data;

namespace GalraNo.Erx
{
    /// <summary>
    /// Reads the segments of a network message (NCPDP SCRIPT 10.6 layout); elements are matched by
    /// local name, so a message with or without the SCRIPT namespace reads alike.
    /// </summary>
    internal sealed class MessageReader
    {
        private static readonly string[] NumberQualifiers = { "", "WP", "CP", "FX", "HP", "TE", "WP", "BN", "EM" };

        private readonly XmlDocument _document = new XmlDocument();

        internal MessageReader(string xml)
        {
            _document.LoadXml(xml);
        }

        private static XmlElement Child(XmlNode node, string name)
        {
            return node == null ? null : node.ChildNodes.OfType<XmlElement>().FirstOrDefault(e => e.LocalName == name);
        }

        private static string Text(XmlNode node, string name)
        {
            XmlElement child = Child(node, name);
            return child == null ? string.Empty : child.InnerText.Trim();
        }

        private static DateTime Date(XmlNode node, string name)
        {
            string text = Text(Child(node, name), "Date");
            DateTime date;
            return DateTime.TryParse(text, CultureInfo.InvariantCulture, DateTimeStyles.None, out date) ? date : Utility.DefaultDate;
        }

        internal RxRefillRequest ReadRefillRequest()
        {
            XmlElement message = _document.DocumentElement;
            XmlElement body = Child(Child(message, "Body"), "RefillRequest");
            if (body == null)
            {
                return null;
            }

            var request = new RxRefillRequest();
            XmlElement header = Child(message, "Header");
            request.Header.To = Text(header, "To");
            request.Header.From = Text(header, "From");
            request.Header.MessageID = Text(header, "MessageID");
            request.Header.RelatesToMessageID = Text(header, "RelatesToMessageID");
            request.Header.RxReferenceNumber = Text(header, "RxReferenceNumber");
            request.Header.PrescriberOrderNumber = Text(header, "PrescriberOrderNumber");
            request.Header.TestMessageInd = Text(header, "TestMessage") == "1";
            DateTime sent;
            if (DateTime.TryParse(Text(header, "SentTime"), CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal, out sent))
            {
                request.Header.SentTime = sent;
            }

            XmlElement pharmacy = Child(body, "Pharmacy");
            request.Pharmacy.StoreName = Text(pharmacy, "StoreName");
            ReadIds(pharmacy, request.Pharmacy.PharmacyIDs);
            ReadName(Child(pharmacy, "Pharmacist"), request.Pharmacy.Pharmacist);
            ReadAddress(pharmacy, request.Pharmacy.Address);
            ReadNumbers(pharmacy, request.Pharmacy.ContactNumbers);

            ReadPrescriber(Child(body, "Prescriber"), request.Prescriber);
            ReadPrescriber(Child(body, "Supervisor"), request.Supervisor);

            XmlElement patient = Child(body, "Patient");
            ReadIds(patient, request.Patient.PatientIds);
            ReadName(Child(patient, "Name"), request.Patient.Name);
            string gender = Text(patient, "Gender");
            request.Patient.Gender = gender == "M" ? enumSureScriptsGender.Male : gender == "F" ? enumSureScriptsGender.Female : enumSureScriptsGender.Unknown;
            request.Patient.DateOfBirth = Date(patient, "DateOfBirth");
            ReadAddress(patient, request.Patient.Address);
            ReadNumbers(patient, request.Patient.ContactNumbers);

            ReadMedication(Child(body, "MedicationPrescribed"), request.MedicationPrescribed);
            ReadMedication(Child(body, "MedicationDispensed"), request.MedicationDispensed);
            return request;
        }

        private static void ReadPrescriber(XmlElement node, Prescriber prescriber)
        {
            ReadIds(node, prescriber.PrescriberIDs);
            prescriber.ClinicName = Text(node, "ClinicName");
            ReadName(Child(node, "Name"), prescriber.Name);
            prescriber.SpecialtyCode = Text(node, "SpecialtyCode");
            ReadName(Child(node, "PrescriberAgent"), prescriber.AgentName);
            ReadAddress(node, prescriber.Address);
            prescriber.EmailAddress = Text(node, "Email");
            ReadNumbers(node, prescriber.ContactNumbers);
        }

        private static void ReadIds(XmlElement node, IdentificationCollection ids)
        {
            XmlElement identification = Child(node, "Identification");
            if (identification == null)
            {
                return;
            }
            foreach (XmlElement id in identification.ChildNodes.OfType<XmlElement>())
            {
                enumSureScriptsIDType type;
                if (Enum.TryParse(id.LocalName, out type))
                {
                    ids.Add(new Identification(id.InnerText.Trim(), type));
                }
            }
        }

        private static void ReadName(XmlElement node, Name name)
        {
            name.LastName = Text(node, "LastName");
            name.FirstName = Text(node, "FirstName");
            name.MiddleName = Text(node, "MiddleName");
            name.SuffixName = Text(node, "Suffix");
            name.PrefixName = Text(node, "Prefix");
        }

        private static void ReadAddress(XmlElement node, Address address)
        {
            XmlElement element = Child(node, "Address");
            address.AddressLine1 = Text(element, "AddressLine1");
            address.AddressLine2 = Text(element, "AddressLine2");
            address.City = Text(element, "City");
            address.State = Text(element, "State");
            address.Zip = Text(element, "ZipCode");
        }

        private static void ReadNumbers(XmlElement node, ContactNumberCollection numbers)
        {
            XmlElement list = Child(node, "CommunicationNumbers");
            if (list == null)
            {
                return;
            }
            foreach (XmlElement communication in list.ChildNodes.OfType<XmlElement>().Where(e => e.LocalName == "Communication"))
            {
                int type = Array.IndexOf(NumberQualifiers, Text(communication, "Qualifier"));
                numbers.Add(new ContactNumber(Text(communication, "Number"), type < 0 ? enumSureScriptsCNType.Unassigned : (enumSureScriptsCNType)type));
            }
        }

        private static void ReadMedication(XmlElement node, Medication medication)
        {
            medication.DrugDescription = Text(node, "DrugDescription");
            XmlElement coded = Child(node, "DrugCoded");
            medication.DrugCoded.ProductCode = Text(coded, "ProductCode");
            medication.DrugCoded.ProductCodeQualifier = Text(coded, "ProductCodeQualifier");
            medication.DrugCoded.Strength = Text(coded, "Strength");
            medication.DrugCoded.StrengthUnits = Text(coded, "StrengthUnits");
            medication.DrugCoded.DosageForm = Text(coded, "DosageForm");
            medication.MedName = Text(node, "MedName");
            medication.FormText = Text(node, "FormText");
            XmlElement quantity = Child(node, "Quantity");
            medication.Quantity.Value = Text(quantity, "Value");
            medication.Quantity.Qualifier = Text(quantity, "CodeListQualifier");
            medication.Quantity.PotencyUnitCode = Text(quantity, "PotencyUnitCode");
            medication.DaysSupplied = Text(node, "DaysSupply");
            medication.Directions = Text(node, "Directions");
            medication.Note = Text(node, "Note");
            XmlElement refills = Child(node, "Refills");
            medication.Refills.Quantity = Text(refills, "Value");
            string qualifier = Text(refills, "Qualifier");
            medication.Refills.RefillType = qualifier == "PRN" ? enumSureScriptRefillType.PRN : qualifier == "R" ? enumSureScriptRefillType.NUMBEROFREFILLS : enumSureScriptRefillType.None;
            medication.SubstitutionAllowed = Text(node, "Substitutions") == "0";
            medication.WrittenDate = Date(node, "WrittenDate");
            medication.LastFillDate = Date(node, "LastFillDate");
        }
    }
}
