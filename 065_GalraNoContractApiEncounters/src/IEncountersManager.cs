/*
 * Declares the encounters service's single WCF operation. It takes a provider id, two flags, a
 * start date and a set of encounter ids, and returns transcription encounters built from the data
 * contracts below.
 */
using System;

namespace GalraNo.Contract.Api.Encounters
{
    /// <summary>
    /// service interface definition
    /// </summary>
    [System.ServiceModel.ServiceContractAttribute(Namespace = "http://www.healthvendor.example")]
    public interface IEncountersManager : GalraNo.iFX.Contract.IService
    {
        [System.ServiceModel.OperationContract]
        System.Collections.Generic.IEnumerable<TranscriptionEncounter> GetProviderEncounters(System.Guid providerId, bool fromAppt, System.DateTime startDate, bool expandAppt, System.Collections.Generic.IEnumerable<System.Guid> encounterIds);
    }
}
