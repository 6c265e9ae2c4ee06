/*
 * Declares the service contract for transcription operations: storing dictated audio for an
 * encounter, or for a provider and person, and looking up encounter and appointment identifiers.
 */
using System;
using System.ServiceModel;
using GalraNo.Contract.Api.Transcriptions;

namespace GalraNo.DataAccess.Api.Transcriptions
{
	[ServiceContract(Namespace = "http://www.galrano.com")]
	public interface ITranscriptionsDataAccess : GalraNo.iFX.Contract.IService
	{
		[OperationContract]
        TranscriptionFile PostAudioBytes(Guid encounterId, byte[] audioBytes, bool stat, string jobType, Guid providerId);
        [OperationContract]
        void PostGenericAudio(Guid providerId, Guid personId, byte[] audioBytes, bool stat, string jobType);
	    [OperationContract]
        TranscriptionFile GetAppointmentStatusInfo(Guid encounterId);
	}
}
