using System;

namespace GalraNo.Engine.Erx.SureScripts._8_1E
{
    /// <summary>
    /// The 4.20 conversions, but for the message id, which 8.1E holds as text.
    /// </summary>
    public class Utility : _4_20.Utility
    {
        /// <summary>A message id as the network writes it: a GUID as 32 hex digits, any other id as it is.</summary>
        public static string ToSSGuid(string id)
        {
            Guid guid;
            return Guid.TryParse(id, out guid) ? guid.ToString("N") : id;
        }
    }

    /// <summary>
    /// Tells the type of a message from the first element of its body.
    /// </summary>
    public class MessageIdentifier : _4_20.MessageIdentifier
    {
        public MessageIdentifier(string xml)
            : base(xml)
        {
        }
    }
}
