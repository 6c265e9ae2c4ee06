/*
 * Declares a WCF service contract with three operations: two accept audio bytes, either for an
 * encounter or for a provider and person, and one returns an encounter's status as a
 * TranscriptionFile.
 */
#region

using System;
using System.ServiceModel;
using GalraNo.iFX.Contract;

#endregion

namespace GalraNo.Contract.Api.Transcriptions
{
	[ServiceContract(Namespace = "http://www.vendor.example")]
	public interface ITranscriptionsManager : IService
	{
		[OperationContract]
		TranscriptionFile PostAudioBytes(Guid encounterId, byte[] audioBytes, Boolean stat, String jobType, Guid providerId);
		/// <summary>
		/// Unlike PostAudioBytes, this operation returns nothing to the caller.
		/// </summary>
		[OperationContract]
		void PostGenericAudio(Guid providerId, Guid personId, byte[] audioBytes, Boolean stat, String jobType);
		[OperationContract]
		TranscriptionFile GetAppointmentStatusInfo(Guid encounterId);
	}
}
