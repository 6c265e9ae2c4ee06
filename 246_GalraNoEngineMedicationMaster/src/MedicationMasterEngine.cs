using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.ServiceModel;
using GalraNo.Contract.MedicationMaster;
using GalraNo.DataAccess.MedicationMaster;
using GalraNo.iFX.Cache;
using GalraNo.iFX.Server.Core;

namespace GalraNo.Engine.MedicationMaster
{
    [InProcServiceBehavior]
    public class MedicationMasterEngine : InProcServiceBase, IMedicationMasterEngine
    {
        [OperationBehavior(TransactionScopeRequired = false)]
        public Contract.MedicationMaster.MedicationMaster GetMedicationFromSearchResult(MedicationMasterSearchResult searchResult)
        {
            using (var dataAccess = CreateService<IMedicationMasterDataAccess>())
            {
                return dataAccess.GetMedicationByNdcId(searchResult.NdcId);
            }
        }

        [OperationBehavior(TransactionScopeRequired = false)]
        public string ValidateDosing(Guid providerId, DosingCriteria criteria, CustomDosageOrder customDosageOrder)
        {
            var order = customDosageOrder;
            if (order == null && criteria.CustomSigId != Guid.Empty)
                order = GetCustomDosageOrderForId(criteria.CustomSigId, Guid.Empty);
            if (order == null && criteria.PoeostrId > 0)
                order = GetCustomDosageOrderFromDosageOrder(criteria.PoeostrId);

            double dosesPerDay = DosesPerDay(order);
            var range = GetDoseRange(criteria);
            if (order == null || dosesPerDay <= 0 || range == null)
                return string.Empty;

            double dailyDose = order.Dosage * dosesPerDay;
            if (dailyDose < range.DoseLow || dailyDose > range.DoseHigh)
            {
                return string.Format(CultureInfo.CurrentCulture, "The daily dose of {0} {1} is outside the usual range of {2} to {3} {4}.",
                    dailyDose, order.DosageUnit, range.DoseLow, range.DoseHigh, range.DoseUnit);
            }
            return string.Empty;
        }

        [OperationBehavior(TransactionScopeRequired = false)]
        public string GetDosingInformation(DosingCriteria criteria)
        {
            var range = GetDoseRange(criteria);
            if (range == null)
                return string.Empty;
            return string.Format(CultureInfo.CurrentCulture, "Usual daily dose: {0} to {1} {2}", range.DoseLow, range.DoseHigh, range.DoseUnit);
        }

        [OperationBehavior(TransactionScopeRequired = false)]
        public string GetDeaId(int medId, int gcnSeqNo)
        {
            using (var dataAccess = CreateService<IMedicationMasterDataAccess>())
            {
                return dataAccess.GetDeaId(medId, gcnSeqNo);
            }
        }

        [OperationBehavior(TransactionScopeRequired = false)]
        public IEnumerable<SigUnit> GetSigUnitList()
        {
            return Codes(CodeTables.CodeTypes.SigUnit).Select(c => new SigUnit { Code = c.Code, Description = c.Description }).ToList();
        }

        [OperationBehavior(TransactionScopeRequired = false)]
        public IEnumerable<LocationInformation> GetLocationList()
        {
            return ListCache.Lists.Locations.Select(l => new LocationInformation { LocationId = l.LocationId, LocationName = l.LocationName }).ToList();
        }

        [OperationBehavior(TransactionScopeRequired = false)]
        public IEnumerable<ProviderInformation> GetProviderList()
        {
            return ListCache.Lists.Providers.Where(p => !p.DeleteInd).Select(p => new ProviderInformation { ProviderId = p.ProviderId, ProviderName = p.Description }).ToList();
        }

        [OperationBehavior(TransactionScopeRequired = false)]
        public IEnumerable<string> GetPrnReasonList()
        {
            return Codes(CodeTables.CodeTypes.PrnReason).Select(c => c.Description).ToList();
        }

        [OperationBehavior(TransactionScopeRequired = false)]
        public IEnumerable<Sig> GetSimpleSigList(int medId, Guid providerId)
        {
            using (var dataAccess = CreateService<IMedicationMasterDataAccess>())
            {
                return dataAccess.GetSigsForMedId(medId).ToList();
            }
        }

        [OperationBehavior(TransactionScopeRequired = false)]
        public IEnumerable<Sig> GetFullSigList(int gcnSeqNo, Guid providerId, Guid userProviderId)
        {
            using (var dataAccess = CreateService<IMedicationMasterDataAccess>())
            {
                var sigs = dataAccess.GetSigs(gcnSeqNo).ToList();
                // The custom orders of the medication's provider, then the user's own.
                foreach (var id in new[] { providerId, userProviderId }.Where(id => id != Guid.Empty).Distinct())
                {
                    sigs.AddRange(dataAccess.GetCustomDosageOrders(gcnSeqNo, id).Select(o => new Sig { CustomSigId = o.UniqueId, SigDescription = SigText(o) }));
                }
                return sigs;
            }
        }

        [OperationBehavior(TransactionScopeRequired = false)]
        public CustomDosageOrder GetCustomDosageOrderForId(Guid customDosageOrderId, Guid smartTransactionId)
        {
            using (var dataAccess = CreateService<IMedicationMasterDataAccess>())
            {
                return dataAccess.GetCustomDosageOrderForId(customDosageOrderId, smartTransactionId);
            }
        }

        [OperationBehavior(TransactionScopeRequired = false)]
        public CustomDosageOrder GetCustomDosageOrderFromDosageOrder(int poeostrId)
        {
            using (var dataAccess = CreateService<IMedicationMasterDataAccess>())
            {
                return dataAccess.GetDosageOrder(poeostrId);
            }
        }

        [OperationBehavior(TransactionScopeRequired = false)]
        public CustomDosageOrder GetCustomDosageOrderFromDosageOrder(string sigKey)
        {
            int poeostrId;
            return int.TryParse(sigKey, out poeostrId) ? GetCustomDosageOrderFromDosageOrder(poeostrId) : null;
        }

        [OperationBehavior(TransactionScopeRequired = false)]
        public SigFromCustomDosageOrderResult GetSigFromCustomDosageOrder(CustomDosageOrder customDosageOrder)
        {
            return new SigFromCustomDosageOrderResult { SigDescription = SigText(customDosageOrder) };
        }

        /// <summary>
        /// The quantity to dispense (the quantity a dose, times the doses a day, times the days) and
        /// the days; not calculated when the interval, quantity or duration is not a number.
        /// </summary>
        [OperationBehavior(TransactionScopeRequired = false)]
        public DosingQuantityAndDuration CalculateDosingQuantityAndDurationFromCustomDosageOrder(CustomDosageOrder customDosageOrder)
        {
            var result = new DosingQuantityAndDuration();
            double quantity, duration;
            double dosesPerDay = DosesPerDay(customDosageOrder);
            if (dosesPerDay <= 0 || !double.TryParse(customDosageOrder.Quantity, NumberStyles.Float, CultureInfo.InvariantCulture, out quantity)
                || !double.TryParse(customDosageOrder.Duration, NumberStyles.Float, CultureInfo.InvariantCulture, out duration))
                return result;

            result.Duration = (int)Math.Ceiling(duration * DaysOf(customDosageOrder.DurationUnit));
            result.Quantity = Math.Ceiling(quantity * dosesPerDay * result.Duration).ToString(CultureInfo.InvariantCulture);
            result.IsCalculated = true;
            return result;
        }

        [OperationBehavior(TransactionScopeRequired = false)]
        public DosingQuantityAndDuration CalculateDosingQuantityAndDurationFromDosageOrder(int poeostrId)
        {
            var order = GetCustomDosageOrderFromDosageOrder(poeostrId);
            return order == null ? new DosingQuantityAndDuration() : CalculateDosingQuantityAndDurationFromCustomDosageOrder(order);
        }

        private DoseRange GetDoseRange(DosingCriteria criteria)
        {
            DoseRange range;
            using (var dataAccess = CreateService<IMedicationMasterDataAccess>())
            {
                range = dataAccess.GetDoseRange(criteria.GcnSeqNo, criteria.PatientAgeInDays);
            }
            if (range != null && range.PerKg && criteria.PatientWeightInKg > 0)
            {
                range.DoseLow *= criteria.PatientWeightInKg;
                range.DoseHigh *= criteria.PatientWeightInKg;
            }
            return range;
        }

        private static IEnumerable<CodeTable> Codes(CodeTables.CodeTypes codeType)
        {
            return ListCache.Lists.CodeTables.Where(c => c.CodeType == codeType.ToString() && c.DeleteIndicator != 'Y');
        }

        /// <summary>
        /// Doses a day of an order: "every 8 hours" is 3, "2 times a day" is 2; 0 when the interval
        /// is not a number.
        /// </summary>
        private static double DosesPerDay(CustomDosageOrder order)
        {
            double interval;
            if (order == null || !double.TryParse(order.Interval, NumberStyles.Float, CultureInfo.InvariantCulture, out interval) || interval <= 0)
                return 0;
            double unitDays = order.IntervalUnit == CustomDosageOrderIntervalUnit.Hour ? 1.0 / 24 : DaysOf(order.IntervalUnit.ToString());
            return order.IntervalType == Interval.Every ? 1 / (interval * unitDays) : interval / unitDays;
        }

        private static double DaysOf(string unit)
        {
            switch ((unit ?? string.Empty).ToLowerInvariant().TrimEnd('s'))
            {
                case "week":
                    return 7;
                case "month":
                    return 30;
                default:
                    return 1;
            }
        }

        private static string SigText(CustomDosageOrder order)
        {
            string unit = order.IntervalUnit.ToString().ToLowerInvariant();
            string interval = order.IntervalType == Interval.Every
                ? string.Format(CultureInfo.InvariantCulture, "every {0} {1}(s)", order.Interval, unit)
                : string.Format(CultureInfo.InvariantCulture, "{0} time(s) a {1}", order.Interval, unit);
            string sig = string.Format(CultureInfo.InvariantCulture, "{0} {1} {2}", order.Dosage, order.DosageUnit, interval);
            if (!string.IsNullOrEmpty(order.Duration))
                sig += string.Format(CultureInfo.InvariantCulture, " for {0} {1}", order.Duration, order.DurationUnit);
            return sig;
        }

        public new void Dispose()
        {
        }
    }
}
