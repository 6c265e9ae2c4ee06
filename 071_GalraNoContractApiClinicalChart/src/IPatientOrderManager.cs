/*
 * Declares a stateless WCF contract with three operations: a person's lab order summary, one
 * order's detail and the order settings.
 */
using System;
using System.ServiceModel;
using GalraNo.Contract.ClinicalChart;
using GalraNo.iFX.Contract;

namespace GalraNo.Contract.Api.ClinicalChart
{
     [ServiceContract(Namespace = "http://www.galrano.com")]
     public interface IPatientOrderManager : IService
     {
          #region SummaryRegion

          /// <summary>
          /// The default of true applies only to callers compiled against this interface, because
          /// C# fills in default values at the call site.
          /// </summary>
          [OperationContract]
          LabOrdersSummary GetSummary(Guid personId, bool converDateTime = true);

          #endregion SummaryRegion

          #region DetailRegion

          /// <summary>
          /// The order is identified by a Guid, not by a numeric order number.
          /// </summary>
          [OperationContract]
          PatientOrder GetDetail(Guid personId, Guid orderNumber, bool convertDateTime = true);

          #endregion DetailRegion

          #region SettingsRegion

          [OperationContract]
          PatientOrderSettings GetSettings();

         #endregion SettingsRegion

     }
}
