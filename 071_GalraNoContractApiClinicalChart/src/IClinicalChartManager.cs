/*
 * WCF service contract for reading a patient's clinical chart: a summary, present-illness
 * listings, edit-mode and read-only-mode checks, and demographics. Every operation is keyed by the
 * person's Guid. Each method name is also the operation's wire name, so renaming a method changes
 * the contract.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;

using GalraNo.Contract.Api.Demographics;
using GalraNo.Contract.ClinicalChart;
using GalraNo.iFX.Contract;
using GalraNo.iFX.Data;
using GalraNo.iFX.Data.Entity;

namespace GalraNo.Contract.Api.ClinicalChart
{
    [ServiceContract(Namespace = "http://www.galrano.com")]
    public interface IClinicalChartManager : IService
    {
        [OperationContract]
        ClinicalChartSummary GetSummary(Guid personId);

        [OperationContract]
        IEnumerable<HPIListing> GetHistoryOfPresentIllness(Guid personId);

        [OperationContract]
        bool EditMode(Guid personId);

        [OperationContract]
        bool ReadOnlyMode(Guid personId);

        /// <summary>
        /// From inside this namespace, the bare name Demographics finds the sibling Demographics
        /// namespace first, so the type has to be written as Demographics.Demographics.
        /// </summary>
        [OperationContract]
        Demographics.Demographics GetDemographics(Guid PersonId);

    }
}
