using System;

namespace ImageGear.Core
{
    /// <summary>
    /// The exception the library throws, with the error code that tells what failed.
    /// </summary>
    [Serializable]
    public class ImGearException : Exception
    {
        private ImGearErrorCodes errorCode;

        public ImGearException(ImGearErrorCodes errorCode, string message)
            : this(errorCode, message, null)
        {
        }

        public ImGearException(ImGearErrorCodes errorCode, string message, Exception innerException)
            : base(message, innerException)
        {
            this.errorCode = errorCode;
        }

        public ImGearErrorCodes ErrorCode
        {
            get { return errorCode; }
        }

        public static void ThrowError(ImGearErrorCodes errorCode)
        {
            throw new ImGearException(errorCode, errorCode.ToString());
        }

        /// <summary>Throws an ImGearException; args, if any, fill the message's placeholders.</summary>
        public static void ThrowError(ImGearErrorCodes errorCode, string message, params object[] args)
        {
            if (args != null && args.Length != 0)
            {
                message = string.Format(message, args);
            }
            throw new ImGearException(errorCode, message);
        }

        /// <summary>Throws an ImGearException that wraps the exception that caused it.</summary>
        public static void H(ImGearErrorCodes errorCode, string message, Exception innerException)
        {
            throw new ImGearException(errorCode, message, innerException);
        }
    }
}
