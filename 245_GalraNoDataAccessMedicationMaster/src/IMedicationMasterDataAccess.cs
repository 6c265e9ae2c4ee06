using System;
using System.Collections.Generic;
using System.ServiceModel;
using GalraNo.Contract.MedicationMaster;

namespace GalraNo.DataAccess.MedicationMaster
{
    /// <summary>
    /// Reads the medication master (fdb_medication) and the providers' saved orders.
    /// </summary>
    [ServiceContract(Namespace = "http://www.galrano.com")]
    public interface IMedicationMasterDataAccess : GalraNo.iFX.Contract.IService
    {
        /// <summary>
        /// The medication of an NDC, or null when the master has none.
        /// </summary>
        [OperationContract]
        Contract.MedicationMaster.MedicationMaster GetMedicationByNdcId(string ndcId);

        [OperationContract]
        ProviderOrder GetProviderOrderForId(Guid providerOrderId);

        /// <summary>
        /// The catalogue's dosage order of a POEOStrId, or null.
        /// </summary>
        [OperationContract]
        ProviderOrder GetDosageOrderFromPoeostrid(int poeostrId);

        /// <summary>
        /// A provider's custom dosage order (any provider's for an empty provider id), or null.
        /// </summary>
        [OperationContract]
        ProviderOrder GetCustomDosageOrder(Guid customDosageId, Guid providerId);

        /// <summary>
        /// The default dosage order of a GCN, or null.
        /// </summary>
        [OperationContract]
        ProviderOrder GetDefaultOrder(int gcnSeqNo);

        /// <summary>
        /// The DEA class code of a medication (empty when it is not controlled).
        /// </summary>
        [OperationContract]
        string GetDeaId(int medId, int gcnSeqNo);

        /// <summary>
        /// The catalogue's dosage orders of a GCN as sigs (the key is the POEOStrId).
        /// </summary>
        [OperationContract]
        IEnumerable<Sig> GetSigs(int gcnSeqNo);

        [OperationContract]
        IEnumerable<Sig> GetSigsForMedId(int medId);

        /// <summary>
        /// The catalogue's dosage order of a POEOStrId in the form of a custom dosage order, or null.
        /// </summary>
        [OperationContract]
        CustomDosageOrder GetDosageOrder(int poeostrId);

        /// <summary>
        /// A provider's custom dosage orders of a GCN.
        /// </summary>
        [OperationContract]
        IEnumerable<CustomDosageOrder> GetCustomDosageOrders(int gcnSeqNo, Guid providerId);

        [OperationContract]
        CustomDosageOrder GetCustomDosageOrderForId(Guid customDosageOrderId, Guid smartTransactionId);

        [OperationContract]
        void AddCustomDosageOrder(CustomDosageOrder order, Guid smartTransactionId);

        [OperationContract]
        DoseRange GetDoseRange(int gcnSeqNo, int ageInDays);

        [OperationContract]
        string GetMedicationName(int medId, int gcnSeqNo);

        /// <summary>
        /// Whether a medication may be sent electronically.
        /// </summary>
        [OperationContract]
        bool IsErxAllowed(int medId);
    }
}
