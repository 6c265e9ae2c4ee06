using System;
using System.Collections.Generic;
using System.Globalization;
using System.ServiceModel;
using GalraNo.Contract.MedicationMaster;
using GalraNo.Core;
using GalraNo.Data;
using GalraNo.iFX.Core;
using GalraNo.iFX.Data;
using GalraNo.iFX.Server.Core;

namespace GalraNo.DataAccess.MedicationMaster
{
    /// <summary>
    /// The medication catalogue (fdb_medication), its dosage orders (fdb_dosage_order, one a
    /// POEOStrId), its dose ranges (fdb_dose_range), the providers' saved orders (provider_order)
    /// and custom dosage orders (custom_dosage_order).
    /// </summary>
    [InProcServiceBehavior]
    public class MedicationMasterDataAccess : InProcServiceBase, IMedicationMasterDataAccess
    {
        private const string DosageOrderColumns = "SELECT gcn_seqno, dosage_low, dosage_unit_low, quantity, interval_type, " +
                                                  "interval_value, interval_unit, duration, duration_unit FROM fdb_dosage_order ";

        private const string CustomDosageOrderColumns = "SELECT uniq_id, provider_id, location_id, gcn_seqno, dosage, dosage_unit, quantity, interval_type, " +
                                                        "interval_value, interval_unit, duration, duration_unit FROM custom_dosage_order ";

        [OperationBehavior(TransactionScopeRequired = false)]
        public Contract.MedicationMaster.MedicationMaster GetMedicationByNdcId(string ndcId)
        {
            using (var client = NewClient())
            using (var table = new SmartDataTable("SELECT ndc_id, medid, med_name, brand_name, generic_name, generic_indicator, dose, gcn_seqno, hicl_seqno, " +
                                                  "dea_class_code, dosage_form_desc FROM fdb_medication WHERE ndc_id = @ndcId", client,
                                                  new SmartParam("@ndcId", ndcId)))
            {
                foreach (SmartRow row in table)
                {
                    return new Contract.MedicationMaster.MedicationMaster
                    {
                        NdcId = row["ndc_id"].GetString(),
                        MedId = row["medid"].GetInt32Safe(),
                        BrandName = row["brand_name"].IsNullOrEmpty ? row["med_name"].GetString() : row["brand_name"].GetString(),
                        GenericName = row["generic_name"].GetString(),
                        GenericIndicator = row["generic_indicator"].GetString(),
                        Dose = row["dose"].GetString(),
                        Form = row["dosage_form_desc"].GetString(),
                        GcnSeqno = row["gcn_seqno"].GetInt32Safe(),
                        HICLSeqno = row["hicl_seqno"].GetInt32Safe(),
                        DeaId = row["dea_class_code"].GetString()
                    };
                }
            }
            return null;
        }

        [OperationBehavior(TransactionScopeRequired = false)]
        public string GetDeaId(int medId, int gcnSeqNo)
        {
            using (var client = NewClient())
            {
                return client.ExecuteSmartValue("SELECT MAX(dea_class_code) FROM fdb_medication WHERE medid = @medId AND gcn_seqno = @gcnSeqNo",
                    new SmartParam("@medId", medId.ToString(CultureInfo.InvariantCulture)), new SmartParam("@gcnSeqNo", gcnSeqNo)).GetString();
            }
        }

        [OperationBehavior(TransactionScopeRequired = false)]
        public string GetMedicationName(int medId, int gcnSeqNo)
        {
            using (var client = NewClient())
            {
                return client.ExecuteSmartValue("SELECT MAX(medid_desc) FROM fdb_medication WHERE medid = @medId AND gcn_seqno = @gcnSeqNo",
                    new SmartParam("@medId", medId.ToString(CultureInfo.InvariantCulture)), new SmartParam("@gcnSeqNo", gcnSeqNo)).GetString();
            }
        }

        /// <summary>
        /// A medication may be sent electronically unless the catalogue excludes it (erx_excluded_ind Y).
        /// </summary>
        [OperationBehavior(TransactionScopeRequired = false)]
        public bool IsErxAllowed(int medId)
        {
            using (var client = NewClient())
            {
                return client.ExecuteScalar("SELECT COUNT(*) FROM fdb_medication WHERE medid = @medId AND erx_excluded_ind = 'Y'",
                    new SmartParam("@medId", medId.ToString(CultureInfo.InvariantCulture))) == 0;
            }
        }

        [OperationBehavior(TransactionScopeRequired = false)]
        public ProviderOrder GetProviderOrderForId(Guid providerOrderId)
        {
            return ReadOrder("SELECT dosage_low, dosage_unit_low FROM provider_order WHERE provider_order_id = @id", new SmartParam("@id", providerOrderId));
        }

        [OperationBehavior(TransactionScopeRequired = false)]
        public ProviderOrder GetDosageOrderFromPoeostrid(int poeostrId)
        {
            return ReadOrder("SELECT dosage_low, dosage_unit_low FROM fdb_dosage_order WHERE poeostrid = @id", new SmartParam("@id", poeostrId));
        }

        [OperationBehavior(TransactionScopeRequired = false)]
        public ProviderOrder GetCustomDosageOrder(Guid customDosageId, Guid providerId)
        {
            return ReadOrder("SELECT dosage AS dosage_low, dosage_unit AS dosage_unit_low FROM custom_dosage_order WHERE uniq_id = @id " +
                             "AND (@providerId = @emptyId OR provider_id = @providerId)",
                             new SmartParam("@id", customDosageId), new SmartParam("@providerId", providerId), new SmartParam("@emptyId", Guid.Empty));
        }

        [OperationBehavior(TransactionScopeRequired = false)]
        public ProviderOrder GetDefaultOrder(int gcnSeqNo)
        {
            return ReadOrder("SELECT dosage_low, dosage_unit_low FROM fdb_dosage_order WHERE gcn_seqno = @gcnSeqNo AND default_ind = 'Y'", new SmartParam("@gcnSeqNo", gcnSeqNo));
        }

        [OperationBehavior(TransactionScopeRequired = false)]
        public IEnumerable<Sig> GetSigs(int gcnSeqNo)
        {
            return ReadSigs("SELECT poeostrid, sig_desc FROM fdb_dosage_order WHERE gcn_seqno = @gcnSeqNo ORDER BY poeostrid", new SmartParam("@gcnSeqNo", gcnSeqNo));
        }

        [OperationBehavior(TransactionScopeRequired = false)]
        public IEnumerable<Sig> GetSigsForMedId(int medId)
        {
            return ReadSigs("SELECT poeostrid, sig_desc FROM fdb_dosage_order WHERE gcn_seqno IN (SELECT gcn_seqno FROM fdb_medication WHERE medid = @medId) ORDER BY poeostrid",
                new SmartParam("@medId", medId.ToString(CultureInfo.InvariantCulture)));
        }

        [OperationBehavior(TransactionScopeRequired = false)]
        public CustomDosageOrder GetDosageOrder(int poeostrId)
        {
            using (var client = NewClient())
            using (var table = new SmartDataTable(DosageOrderColumns + "WHERE poeostrid = @id", client, new SmartParam("@id", poeostrId)))
            {
                foreach (SmartRow row in table)
                {
                    var order = ReadOrderFields(row);
                    order.Dosage = ToDouble(row["dosage_low"]);
                    order.DosageUnit = row["dosage_unit_low"].GetString();
                    return order;
                }
            }
            return null;
        }

        [OperationBehavior(TransactionScopeRequired = false)]
        public IEnumerable<CustomDosageOrder> GetCustomDosageOrders(int gcnSeqNo, Guid providerId)
        {
            return ReadCustomDosageOrders(Guid.Empty, CustomDosageOrderColumns + "WHERE gcn_seqno = @gcnSeqNo AND provider_id = @providerId",
                new SmartParam("@gcnSeqNo", gcnSeqNo.ToString(CultureInfo.InvariantCulture)), new SmartParam("@providerId", providerId));
        }

        [OperationBehavior(TransactionScopeRequired = false)]
        public CustomDosageOrder GetCustomDosageOrderForId(Guid customDosageOrderId, Guid smartTransactionId)
        {
            foreach (var order in ReadCustomDosageOrders(smartTransactionId, CustomDosageOrderColumns + "WHERE uniq_id = @id", new SmartParam("@id", customDosageOrderId)))
                return order;
            return null;
        }

        [OperationBehavior(TransactionScopeRequired = false)]
        public void AddCustomDosageOrder(CustomDosageOrder order, Guid smartTransactionId)
        {
            DatabaseClient client = SmartTransactionManager.GetDatabaseClient(smartTransactionId);
            client.ExecuteNonQuery("INSERT INTO custom_dosage_order (uniq_id, provider_id, location_id, gcn_seqno, dosage, dosage_unit, quantity, interval_type, " +
                                   "interval_value, interval_unit, duration, duration_unit) VALUES (@id, @providerId, @locationId, @gcnSeqNo, @dosage, @dosageUnit, " +
                                   "@quantity, @intervalType, @interval, @intervalUnit, @duration, @durationUnit)",
                new SmartParam("@id", order.UniqueId), new SmartParam("@providerId", order.ProviderId), new SmartParam("@locationId", order.LocationId),
                new SmartParam("@gcnSeqNo", order.GcnSeqNo), new SmartParam("@dosage", order.Dosage), new SmartParam("@dosageUnit", order.DosageUnit),
                new SmartParam("@quantity", order.Quantity), new SmartParam("@intervalType", (int)order.IntervalType), new SmartParam("@interval", order.Interval),
                new SmartParam("@intervalUnit", (int)order.IntervalUnit), new SmartParam("@duration", order.Duration), new SmartParam("@durationUnit", order.DurationUnit));
        }

        /// <summary>
        /// The dose range of a GCN for a patient of this age: the low and high dose a day, its unit
        /// and whether the range is per kilogram of weight; null when the catalogue has none.
        /// </summary>
        [OperationBehavior(TransactionScopeRequired = false)]
        public DoseRange GetDoseRange(int gcnSeqNo, int ageInDays)
        {
            using (var client = NewClient())
            using (var table = new SmartDataTable("SELECT dose_low, dose_high, dose_unit, per_kg_ind FROM fdb_dose_range WHERE gcn_seqno = @gcnSeqNo " +
                                                  "AND min_age_days <= @age AND max_age_days >= @age", client,
                                                  new SmartParam("@gcnSeqNo", gcnSeqNo), new SmartParam("@age", ageInDays)))
            {
                foreach (SmartRow row in table)
                {
                    return new DoseRange
                    {
                        DoseLow = Convert.ToDouble(row["dose_low"].Value, CultureInfo.InvariantCulture),
                        DoseHigh = Convert.ToDouble(row["dose_high"].Value, CultureInfo.InvariantCulture),
                        DoseUnit = row["dose_unit"].GetString(),
                        PerKg = row["per_kg_ind"].GetString() == "Y"
                    };
                }
            }
            return null;
        }

        private static DatabaseClient NewClient()
        {
            return new DatabaseClient(InstanceMgr.ProcessInstance, Settings.MainDbDriver, Settings.MainDbConnectionString);
        }

        private static ProviderOrder ReadOrder(string sql, params SmartParam[] parameters)
        {
            using (var client = NewClient())
            using (var table = new SmartDataTable(sql, client, parameters))
            {
                foreach (SmartRow row in table)
                {
                    return new ProviderOrder { DosageLow = row["dosage_low"].GetString(), DosageUnitLow = row["dosage_unit_low"].GetString() };
                }
            }
            return null;
        }

        private static List<Sig> ReadSigs(string sql, params SmartParam[] parameters)
        {
            var sigs = new List<Sig>();
            using (var client = NewClient())
            using (var table = new SmartDataTable(sql, client, parameters))
            {
                foreach (SmartRow row in table)
                {
                    sigs.Add(new Sig { SigKey = row["poeostrid"].GetString(), SigDescription = row["sig_desc"].GetString() });
                }
            }
            return sigs;
        }

        private static List<CustomDosageOrder> ReadCustomDosageOrders(Guid smartTransactionId, string sql, params SmartParam[] parameters)
        {
            var orders = new List<CustomDosageOrder>();
            DatabaseClient client = smartTransactionId == Guid.Empty ? NewClient() : SmartTransactionManager.GetDatabaseClient(smartTransactionId);
            try
            {
                using (var table = new SmartDataTable(sql, client, parameters))
                {
                    foreach (SmartRow row in table)
                    {
                        var order = ReadOrderFields(row);
                        order.UniqueId = row["uniq_id"].GetSysGuidSafe();
                        order.ProviderId = row["provider_id"].GetSysGuidSafe();
                        order.LocationId = row["location_id"].GetSysGuidSafe();
                        order.Dosage = ToDouble(row["dosage"]);
                        order.DosageUnit = row["dosage_unit"].GetString();
                        orders.Add(order);
                    }
                }
            }
            finally
            {
                if (smartTransactionId == Guid.Empty)
                    client.Dispose();
            }
            return orders;
        }

        private static CustomDosageOrder ReadOrderFields(SmartRow row)
        {
            return new CustomDosageOrder
            {
                GcnSeqNo = row["gcn_seqno"].GetString(),
                Quantity = row["quantity"].GetString(),
                IntervalType = (Interval)row["interval_type"].GetInt32Safe(),
                Interval = row["interval_value"].GetString(),
                IntervalUnit = (CustomDosageOrderIntervalUnit)row["interval_unit"].GetInt32Safe(),
                Duration = row["duration"].GetString(),
                DurationUnit = row["duration_unit"].GetString()
            };
        }

        private static double ToDouble(SmartValue value)
        {
            return value.IsNullOrEmpty ? 0 : Convert.ToDouble(value.Value, CultureInfo.InvariantCulture);
        }

        public new void Dispose()
        {
        }
    }
}
