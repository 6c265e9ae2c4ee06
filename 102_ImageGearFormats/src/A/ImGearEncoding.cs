using System;

namespace ImageGear.Formats.XMP
{
    /// <summary>
    /// The accessor of the names this assembly keeps encoded (the Dynamic Media schema's property
    /// and namespace names). The encoding is not part of this build, so a name is known only by
    /// its encoded bytes: Decode gives them as hexadecimal text, one key for each encoded name.
    /// </summary>
    internal class ImGearEncoding
    {
        internal static readonly ImGearEncoding ASCII = new ImGearEncoding();

        internal string Decode(byte[] data)
        {
            return BitConverter.ToString(data);
        }
    }
}
