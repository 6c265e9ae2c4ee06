/*
 * Serves medication operations to API callers: turning a mobile search result into a medication
 * record, checking a custom dose against a patient's age, building the option lists for custom
 * dosage orders, and loading provider orders and favorite medications. Each method opens its
 * engine or data-access service with CreateService inside a using block, so every service is
 * disposed before the method returns. ValidateDosing takes the provider from the session's
 * ApiContext and the patient's age from the demographics engine before handing both to the
 * medication engine. GetProviderFavoriteMedications chains a favorites search into one order
 * lookup per result.
 */
using System;
using System.Collections.Generic;
using GalraNo.Contract.Api;
using GalraNo.Contract.Api.MedicationMaster;
using GalraNo.Contract.ClinicalChart;
using GalraNo.Contract.MedicationMaster;
using GalraNo.DataAccess.MedicationMaster;
using GalraNo.Engine.Api.FavoriteMedicationSearch;
using GalraNo.Engine.MedicationMaster;
using GalraNo.Engine.PatientDemographics;
using GalraNo.iFX.Cache;
using GalraNo.iFX.Core;
using GalraNo.iFX.Server.Core;
using System.ServiceModel;


namespace GalraNo.Manager.Api.MedicationMaster
{
    [IntranetServiceBehavior]
    public class MedicationMasterManager : ServiceBase, IMedicationMasterManager
    {
        [OperationBehavior(TransactionScopeRequired = false)]
        public override void Dispose()
        {
            // The Disposed check makes a repeated Dispose call do nothing instead of running the
            // base disposal twice.
            if (!Disposed)
                base.Dispose();
        }
        [OperationBehavior(TransactionScopeRequired = false)]
        public MedicationMasterMobile GetMedicationFromSearchResult(SearchResultMobile msd)
        {
            MedicationMasterMobile mm = null;
            using (IMedicationMasterEngine iMedicationMasterEngine = CreateService<IMedicationMasterEngine>())
            {
                // The mobile result is mapped up to the engine's search-result type, resolved by
                // the engine, and the returned MedicationMaster is mapped back down to the mobile
                // shape.
                mm = iMedicationMasterEngine.GetMedicationFromSearchResult(msd.MapUp<SearchResultMobile, MedicationMasterSearchResult>()).MapDown<GalraNo.Contract.MedicationMaster.MedicationMaster, MedicationMasterMobile>();

                // The name from the search result replaces whatever name the mapping produced, so
                // the caller gets back the same description it picked.
                mm.MedicationName = msd.MedIdDesc;
            }
            return mm;
        }
        [OperationBehavior(TransactionScopeRequired = false)]
        public string ValidateDosing(Guid personId, CustomDosageOrderIntervalUnit intervalUnit, Interval intervalType, string interval, double dosage, string dosageUnit, int gcnSeqNo)
        {
            var invalidDosingMessage = string.Empty;
            // With an empty person id no service is called and the method returns the empty string
            // it started with.
            if (personId != Guid.Empty)
            {
                var dosingCriteria = new DosingCriteria();
                using (IPatientDemographicsEngine patientDemographicsEngineClient = CreateService<IPatientDemographicsEngine>())
                {
                    var patientDemographics = patientDemographicsEngineClient.Get(personId);
                    dosingCriteria.PatientAgeInDays = patientDemographics.AgeInDays;
                    dosingCriteria.PatientAgeInYears = patientDemographics.AgeInYears;
                }
                // The geriatric threshold comes from a universal preference read with 65 passed
                // alongside the key, while the pediatric threshold is fixed at 18 years.
                dosingCriteria.GeriatricAgeInYears = PreferenceHelper.GetUniversalPreference<int>(65, UniversalPreferenceKey.MedicationGeriatricAgeInYears);
                dosingCriteria.PediatricAgeInYears = 18;
                dosingCriteria.GcnSeqNo = gcnSeqNo;
                var customDosageOrder = new CustomDosageOrder
                {
                    IntervalUnit = intervalUnit,
                    IntervalType = intervalType,
                    Interval = interval,
                    Dosage = dosage,
                    DosageUnit = dosageUnit,
                };
                // The provider comes from the current session's ApiContext, so this call needs a
                // session that carries one.
                var providerId = Session.GetContext<ApiContext>().ProviderId;

                using (IMedicationMasterEngine iMedicationMasterEngine = CreateService<IMedicationMasterEngine>())
                {
                    // Whatever message the engine builds from the provider, the patient's ages and
                    // the dose is returned unchanged.
                    invalidDosingMessage = iMedicationMasterEngine.ValidateDosing(providerId, dosingCriteria, customDosageOrder);
                }
            }
            return invalidDosingMessage;
        }

        [OperationBehavior(TransactionScopeRequired = false)]
        public CustomDosageOrderOptions GetCustomDosageOrderOptions()
        {
            var dosageOrderOptions = new CustomDosageOrderOptions();
            // The administration verbs are a fixed list; copying them into a new List keeps the
            // caller's list apart from this local array.
            var adminLookup = new string[] { "Apply", "Chew", "Infuse", "Inhale", "Inject", "Insert", "Instill", "Place", "Spray", "Take", "Wash" };
            dosageOrderOptions.AdminOptions = new List<string>(adminLookup);
            // The route names are fixed here and reach the caller in exactly this order.
            var routeOptions = new string[] { 
             "Buccal"
            ,"Combination"
            ,"Dental"
            ,"Epidural"
            ,"Topical"
            ,"Intra-arterial"
            ,"Intracavernosal"
            ,"Intradermal"
            ,"Injection"
            ,"Implant"
            ,"Intramuscular"
            ,"Inhalation"
            ,"Intraocular"
            ,"Intraperitoneal"
            ,"Irrigation"
            ,"Intravesical"
            ,"Intrathecal"
            ,"Intrauterine"
            ,"Intravenous"
            ,"Intra-articular"
            ,"Mucous Membrane"
            ,"Nasal"
            ,"Ophthalmic"
            ,"Oral"
            ,"Otic"
            ,"Perfusion"
            ,"Rectal"
            ,"Subcutaneous"
            ,"Sublingual"
            ,"Transdermal"
            ,"Translingual"
            ,"Urethral"
            ,"Vaginal"
            ,"In Vitro"
            ,"Misc.(Non-Drug; Combo Route)"
            ,"Intrapleural"
            ,"Intratracheal"
            ,"Hemodialysis"
            ,"Subdermal"
            ,"Periodontal"
            ,"Percutaneous"
            };
            dosageOrderOptions.RouteOptions = new List<string>(routeOptions);
            using (IMedicationMasterEngine iMedicationMasterEngine = CreateService<IMedicationMasterEngine>())
            {
                // Quantity options are the only list in the result that is loaded from the engine.
                dosageOrderOptions.QuantityOptions = iMedicationMasterEngine.GetSigUnitList();
            }
            return dosageOrderOptions;
        }
        public ProviderOrder GetProviderOrderForId(Guid providerOrderId)
        {
            ProviderOrder providerOrder = null;
            using (IMedicationMasterDataAccess iMedicationMasterDataAccess = CreateService<IMedicationMasterDataAccess>())
            {
                providerOrder = iMedicationMasterDataAccess.GetProviderOrderForId(providerOrderId);
            }
            return providerOrder;
        }

        public IEnumerable<ProviderFavoriteMedication> GetProviderFavoriteMedications(Guid providerId)
        {
            var providerFavoriteMedications = new List<ProviderFavoriteMedication>();

            IEnumerable<SearchResultMobile> response = null;
            using (IFavoriteMedicationSearchEngine iFavoriteMedicationSearchEngine = CreateService<IFavoriteMedicationSearchEngine>())
            {
                // An empty search string is passed with the provider id to ask for all of that
                // provider's favorites.
                response = iFavoriteMedicationSearchEngine.SearchAllFavorites(string.Empty, providerId);
            }
            // One data-access service is opened for the whole loop rather than one per favorite.
            using (IMedicationMasterDataAccess iMedicationMasterDataAccess = CreateService<IMedicationMasterDataAccess>())
            {
                foreach (var med in response)
                {
                    ProviderOrder providerOrder = null;
                    // A favorite with an empty order id gets no lookup and ends up with a null
                    // MedicationOrder.
                    if (med.ProviderOrderId != Guid.Empty)
                    {
                        providerOrder = iMedicationMasterDataAccess.GetProviderOrderForId(med.ProviderOrderId);
                    }
                    var providerFavoriteMedication = new ProviderFavoriteMedication()
                    {
                        Medication = med,
                        MedicationOrder = providerOrder
                    };
                    // The output has one entry per search result, in the same order, whether or
                    // not an order was found.
                    providerFavoriteMedications.Add(providerFavoriteMedication);
                }
            }
            return providerFavoriteMedications;

        }
    }
}
