/*
 * Declares a WCF contract for telephone call records that are tied to a person and an encounter.
 * Four call kinds (medical question, medication management, outgoing and other) each have a detail
 * read keyed by person and encounter id, and an update that returns TelephoneCallResult. Add
 * creates a call, and GetContactDetails lists contacts for a reason string. No operation declares
 * a fault contract.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using GalraNo.Contract.ClinicalChart;
using GalraNo.iFX.Contract;

namespace GalraNo.Contract.Api.ClinicalChart
{
     [ServiceContract(Namespace = "http://www.galrano.com")]
     public interface ITelephoneCallManager : IService
     {
          [OperationContract]
          TelephoneCallSummary GetSummary(Guid personId);

          [OperationContract]
          TelephoneCallSettings GetTelephoneCallSettings();

          #region Medical Question

          /// <summary>
          /// Detail reads are keyed by encounterId and have no separate call id parameter.
          /// </summary>
          [OperationContract]
          MedicalQuestion GetMedicalQuestionDetail(Guid personId, Guid encounterId);

          /// <summary>
          /// Updates send the whole detail object back and receive a TelephoneCallResult, not a
          /// bool.
          /// </summary>
          [OperationContract]
          TelephoneCallResult UpdateMedicalQuestion(MedicalQuestion medicalQuestion);

          #endregion Medical Question

          #region Medication Management

          /// <summary>
          /// Medication management is the only call kind with its own settings operation in
          /// addition to GetTelephoneCallSettings.
          /// </summary>
          [OperationContract]
          MedicationManagementSettings GetMedicationManagementSettings();

          [OperationContract]
          MedicationManagement GetMedicationManagementDetail(Guid personId, Guid encounterId);

          [OperationContract]
          TelephoneCallResult UpdateMedicationManagement(MedicationManagement medicationManagement);

          #endregion Medication Management

          #region Outgoing Call

          [OperationContract]
          OutgoingCall GetOutgoingCallDetail(Guid personId, Guid encounterId);

          [OperationContract]
          TelephoneCallResult UpdateOutgoingCall(OutgoingCall outgoingCall);

          #endregion Outgoing Call

          #region Other Call

          [OperationContract]
          OtherCall GetOtherCallDetail(Guid personId, Guid encounterId);

          [OperationContract]
          TelephoneCallResult UpdateOtherCall(OtherCall otherCall);

          #endregion Other Call

          #region New TelephoneCall

          [OperationContract]
          TelephoneCallResult Add(TelephoneCall telephoneCall);

          /// <summary>
          /// The signature puts no format or range on strReason; it is free-form text.
          /// </summary>
          [OperationContract]
          IEnumerable<ContactDetail> GetContactDetails(Guid personId, Guid encounterId, string strReason);

          #endregion New TelephoneCall
     }
}
