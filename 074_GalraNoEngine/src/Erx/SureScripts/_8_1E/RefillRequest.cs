using System;               // path.change, addition of namespace
using System.Collections;
using System.Xml;

namespace GalraNo.Engine.Erx.SureScripts._8_1E
{
    public class RefillRequest : NewRxRequest
    {
        public RefillRequest()
        {
            MedicationPrescribed = new Medication();
            MedicationDispensed = new DispensedMedication();
        }

        public Medication MedicationPrescribed { get; set; }

        public DispensedMedication MedicationDispensed { get; set; }
    }

    /// <summary>
    /// Parses a refill request XML document into a RefillRequest.
    /// </summary>
    public class RefillRequestReader
    {
        private Contract.Erx.enumEnrollmentType ErxProvider { get; set; }

        public RefillRequestReader()
            : this(Contract.Erx.enumEnrollmentType.eNEW_CROP)
        {
        }

        public RefillRequestReader(Contract.Erx.enumEnrollmentType type)
        {
            ErxProvider = type;
        }

        /// <summary>
        /// Returns null on any failure; the exception message is logged and not rethrown.
        /// </summary>
        public RefillRequest GetRxRefillRequest(string xml)
        {
            RefillRequest request = null;

            try
            {
                request = new RefillRequest();

                XmlDocument Doc = new XmlDocument();
                XMLReaderBase reader = new XMLReaderBase(ErxProvider);
                XmlNamespaceManager nsmgr = null;
                Doc.LoadXml(xml);


                XmlElement root = Doc.DocumentElement;
                string nsURI = root.NamespaceURI;
                string path = string.Empty;
                string prefix = string.Empty;
                string ns_prefix = string.Empty;

                // XPath needs a prefix to match elements in a default namespace, so any root
                // namespace is bound to "def" and every path uses "def:".
                if (nsURI.Length > 0)
                {
                    ns_prefix = "def";
                    nsmgr = new XmlNamespaceManager(Doc.NameTable);
                    nsmgr.AddNamespace(ns_prefix, nsURI);
                    nsmgr.PushScope();
                }
                if (ns_prefix.Length > 0) prefix = String.Format("{0}:", ns_prefix);

                //*** header 
                path = String.Format("/{0}Message/{0}Header", prefix);
                request.Header = reader.ReadHeader(Doc.SelectSingleNode(path, nsmgr));
                //***

                //*** body
                //*** refill request
                path = String.Format("/{0}Message/{0}Body/{0}RefillRequest", prefix);
                request.RxReferenceNumber = reader.ReadSingleNode(Doc.SelectSingleNode(path, nsmgr), "RxReferenceNumber");
                //*** journal
                path = String.Format("/{0}Message/{0}Body/{0}RefillRequest", prefix);
                request.OrderId = Guid.Empty;
                string orderID = reader.ReadSingleNode(Doc.SelectSingleNode(path, nsmgr), "PrescriberOrderNumber");
                if (!string.IsNullOrEmpty(orderID))
                {
                    Guid guid = Guid.Empty;
                    // An order number that is not a GUID leaves OrderId as Guid.Empty instead of
                    // failing.
                    Guid.TryParse(orderID, out guid);
                    request.OrderId = guid;
                }
                //*** prescriber
                path = String.Format("/{0}Message/{0}Body/{0}RefillRequest/{0}Prescriber", prefix);
                request.Prescriber = reader.ReadPrescriber(Doc.SelectSingleNode(path, nsmgr), nsmgr, ns_prefix, path);
                //*** pharmacy
                path = String.Format("/{0}Message/{0}Body/{0}RefillRequest/{0}Pharmacy", prefix);
                request.Pharmacy = reader.ReadPharmacy(Doc.SelectSingleNode(path, nsmgr), nsmgr, ns_prefix, path);
                //*** patient
                path = String.Format("/{0}Message/{0}Body/{0}RefillRequest/{0}Patient", prefix);
                request.Patient = reader.ReadPatient(Doc.SelectSingleNode(path, nsmgr), nsmgr, ns_prefix, path);
                //*** medication
                path = String.Format("/{0}Message/{0}Body/{0}RefillRequest/{0}MedicationPrescribed", prefix);
                // Only the first prescribed medication is kept; with none, indexing throws and the
                // whole method returns null.
                request.MedicationPrescribed = (Medication)reader.ReadMedications(Doc.SelectNodes(path, nsmgr), nsmgr, ns_prefix, path)[0];
                path = String.Format("/{0}Message/{0}Body/{0}RefillRequest/{0}MedicationDispensed", prefix);
                ArrayList dispensed = reader.DispensedMedications(Doc.SelectNodes(path, nsmgr), nsmgr, ns_prefix, path);
                if (dispensed.Count > 0)
                {
                    request.MedicationDispensed = (DispensedMedication)dispensed[0];
                }
                //*** supervisor
                path = String.Format("/{0}Message/{0}Body/{0}RefillRequest/{0}Supervisor", prefix);
                request.Supervisor = reader.ReadPrescriber(Doc.SelectSingleNode(path, nsmgr), nsmgr, ns_prefix, path);
                //*********
            }
            catch (Exception ex)
            {
                GalraNo.Core.Logging.Logger.Error(ex.Message);
                request = null;
            }
            return request;
        }
    }
}
