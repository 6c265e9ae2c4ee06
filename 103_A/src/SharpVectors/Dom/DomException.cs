using System;

using A;

namespace SharpVectors.Dom
{
    /// <summary>
    /// Thrown by the DOM when a value or an operation is refused; Code tells which kind.
    /// </summary>
    [Serializable]
    internal class DomException : Exception
    {
        private CBE _code;

        public DomException(CBE code)
            : this(code, string.Empty)
        {
        }

        public DomException(CBE code, string message)
            : base(message)
        {
            _code = code;
        }

        public DomException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        protected DomException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {
        }

        public CBE Code
        {
            get { return _code; }
        }
    }
}
