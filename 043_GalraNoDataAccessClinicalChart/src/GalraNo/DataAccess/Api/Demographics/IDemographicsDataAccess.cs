/*
 * Declares a WCF service contract for reading a person's demographics and insurance by person id:
 * demographics come back as a single contract object, while both insurance operations return
 * sequences.
 */
using GalraNo.Contract.Api.Demographics;
using System.Collections.Generic;
using System.ServiceModel;
using System;

namespace GalraNo.DataAccess.Api.Demographics
{
    [ServiceContract(Namespace = "http://www.clinicalservices.example")]
    public interface IDemographicsDataAccess
    {
        [OperationContract]
        GalraNo.Contract.Api.Demographics.Demographics GetDemographics(Guid personId);

        [OperationContract]
        IEnumerable<Insurance> GetInsurance(Guid personId);

        [OperationContract]
        IEnumerable<Insurance> GetActiveInsurance(Guid personId);
    }
}
