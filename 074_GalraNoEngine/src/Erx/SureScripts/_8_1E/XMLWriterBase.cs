using GalraNo.Contract.Erx;

namespace GalraNo.Engine.Erx.SureScripts._8_1E
{
    /// <summary>
    /// The 4.20 writer, but for the version the message names and the header's message id, which
    /// 8.1E holds as text.
    /// </summary>
    public class XMLWriterBase : _4_20.XMLWriterBase
    {
        public XMLWriterBase(enumSureScriptsMessageType messageType, enumEnrollmentType provider)
            : base((_4_20.enumSureScriptsMessageType)messageType, provider)
        {
        }

        protected override string Version
        {
            get { return "8.1E"; }
        }

        protected override string MessageId(_4_20.RoutingInfo header)
        {
            return Utility.ToSSGuid(((RoutingInfo)header).MessageId);
        }

        public void StartBody(enumSureScriptsMessageType messageType)
        {
            StartBody((_4_20.enumSureScriptsMessageType)messageType);
        }
    }
}
