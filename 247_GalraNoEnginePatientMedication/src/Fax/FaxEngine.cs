using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using System.ServiceModel;
using System.Text;
using GalraNo.Contract.Erx;
using GalraNo.Contract.Fax;
using GalraNo.Contract.Pharmacies;
using GalraNo.iFX.Cache;
using GalraNo.iFX.Server.Core;
using Pharmacy = GalraNo.Contract.Pharmacies.Pharmacy;

namespace GalraNo.Engine.Fax
{
    /// <summary>
    /// Hands each fax to the fax server as a job file in its queue folder (the "FaxServerQueue"
    /// setting, from the program's folder): the number, the recipient, an optional cover page and
    /// the prescription.
    /// </summary>
    [InProcServiceBehavior]
    public class FaxEngine : InProcServiceBase, IFaxEngine
    {
        [OperationBehavior(TransactionScopeRequired = false)]
        public Result ValidForFax(Contract.ClinicalChart.PatientMedication patientMedication, Pharmacy destination, Guid providerId)
        {
            var errors = new List<string>();
            if (destination != null)
            {
                if (string.IsNullOrWhiteSpace(destination.Fax))
                    errors.Add("The pharmacy has no fax number.");
                else if (destination.RxByFaxInd == "N")
                    errors.Add("The pharmacy does not take prescriptions by fax.");
            }
            if (GetProviderDetails(patientMedication, providerId) == null)
                errors.Add("The prescriber is unknown.");
            if (string.IsNullOrWhiteSpace(patientMedication.MedicationName))
                errors.Add("The medication has no name.");
            if (string.IsNullOrWhiteSpace(patientMedication.RXQuantity))
                errors.Add("The medication has no quantity.");
            return new Result { Succeeded = errors.Count == 0, Errors = errors };
        }

        [OperationBehavior(TransactionScopeRequired = false)]
        public Result FaxToPharmacy(Contract.ClinicalChart.PatientMedication patientMedication, Pharmacy destination, FaxDetails faxDetails, Guid providerId)
        {
            var result = ValidForFax(patientMedication, destination, providerId);
            if (result.Succeeded)
                Send(destination.Fax, destination.Name, patientMedication, faxDetails, providerId);
            return result;
        }

        [OperationBehavior(TransactionScopeRequired = false)]
        public Result FaxToNumber(Contract.ClinicalChart.PatientMedication patientMedication, FaxDetails faxDetails, Guid providerId)
        {
            var result = ValidForFax(patientMedication, null, providerId);
            if (faxDetails == null || string.IsNullOrWhiteSpace(faxDetails.FaxNumber))
            {
                result.Succeeded = false;
                result.Errors.Add("No fax number was given.");
            }
            if (result.Succeeded)
                Send(faxDetails.FaxNumber, faxDetails.RecipientName, patientMedication, faxDetails, providerId);
            return result;
        }

        [OperationBehavior(TransactionScopeRequired = false)]
        public ProviderDetails GetProviderDetails(Contract.ClinicalChart.PatientMedication patientMedication, Guid providerId)
        {
            Guid id = patientMedication.ProviderId != Guid.Empty ? patientMedication.ProviderId : providerId;
            var provider = ListCache.Lists.Providers.FirstOrDefault(p => p.ProviderId == id);
            return provider == null ? null : new ProviderDetails { ProviderName = provider.Description, NationalProviderId = provider.NationalProviderId };
        }

        private void Send(string faxNumber, string recipient, Contract.ClinicalChart.PatientMedication med, FaxDetails faxDetails, Guid providerId)
        {
            var prescriber = GetProviderDetails(med, providerId);
            var job = new StringBuilder();
            job.AppendLine("To: " + faxNumber);
            job.AppendLine("Recipient: " + recipient);
            if (faxDetails != null && faxDetails.IncludeCoverPage)
            {
                job.AppendLine("Cover: " + faxDetails.Comments);
            }
            job.AppendLine();
            job.AppendLine("Prescriber: " + prescriber.ProviderName + " NPI " + prescriber.NationalProviderId);
            job.AppendLine("Medication: " + med.MedicationName + " (NDC " + med.NDC_ID + ")");
            job.AppendLine("Sig: " + med.SigDescription);
            job.AppendLine("Quantity: " + med.RXQuantity + " " + med.RxUnits);
            job.AppendLine("Refills: " + med.RXRefills);
            job.AppendLine("Dispense as written: " + (med.DispenseAsWritten ? "Yes" : "No"));
            job.AppendLine("Date: " + med.StartDate.ToShortDateString());

            string queue = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, ConfigurationManager.AppSettings["FaxServerQueue"]);
            Directory.CreateDirectory(queue);
            File.WriteAllText(Path.Combine(queue, Guid.NewGuid().ToString("N") + ".fax"), job.ToString());
        }

        public new void Dispose()
        {
        }
    }
}
