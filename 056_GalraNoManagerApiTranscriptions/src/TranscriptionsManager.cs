/*
 * Passes transcription requests straight through to a data-access service. Each operation creates
 * its own ITranscriptionsDataAccess accessor through CreateService, hands it the arguments
 * unchanged and disposes it once the call returns. The class has no fields of its own.
 */
using System;
using System.ServiceModel;
using GalraNo.Contract.Api.Transcriptions;
using GalraNo.Core.Logging;
using GalraNo.iFX.Server.Core;
using GalraNo.DataAccess.Api.Transcriptions;

namespace GalraNo.Manager.Api.Transcriptions
{
	/// <summary>
	/// Mid Tier Class for calling the Business Logic and Data Access methods for Transcriptions.
	/// </summary>
    public class TranscriptionsManager : ServiceBase, ITranscriptionsManager
    {
        [OperationBehavior(TransactionScopeRequired = false)]
        public override void Dispose()
        {
            // The Disposed check stops a repeated Dispose call from reaching base.Dispose a second
            // time.
            if (!base.Disposed)
            {
                base.Dispose();
            }
        }

        public TranscriptionFile PostAudioBytes(Guid encounterId, byte[] audioBytes, bool stat, string jobType,Guid providerId)
        {
            Logger.Trace("#TRANSCRIPTIONS Debug - Entered Manager");

            // The accessor lives only for this one call. The using block disposes it after the
            // result is returned, so every request gets a fresh accessor.
            using (ITranscriptionsDataAccess accessor = CreateService<ITranscriptionsDataAccess>())
                return accessor.PostAudioBytes(encounterId, audioBytes, stat, jobType,providerId);
        }

        /// <summary>
        /// Unlike PostAudioBytes, this returns nothing and writes no trace entry.
        /// </summary>
        public void PostGenericAudio(Guid providerId, Guid personId, byte[] audioBytes, bool stat, string jobType)
        {
            using (ITranscriptionsDataAccess accessor = CreateService<ITranscriptionsDataAccess>())
                accessor.PostGenericAudio(providerId, personId, audioBytes, stat, jobType);
        }
        public TranscriptionFile GetAppointmentStatusInfo(Guid id)
        {
            using (ITranscriptionsDataAccess accessor = CreateService<ITranscriptionsDataAccess>())
                return accessor.GetAppointmentStatusInfo(id);
        }
	}
}
