using System;
using System.Runtime.Serialization;

namespace GalraNo.iFX.Core
{
    /// <summary>
    /// A change to a patient's chart did not come out as the user made it; the operation is
    /// undone and reported.
    /// </summary>
    [Serializable]
    public class PatientSafetyException : Exception
    {
        public PatientSafetyException(string message)
            : base(message)
        {
        }

        protected PatientSafetyException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
