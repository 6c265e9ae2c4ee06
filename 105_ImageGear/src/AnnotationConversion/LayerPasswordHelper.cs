using System;

namespace AnnotationConversion
{
    /// <summary>
    /// The password protection of NotateXpress layers. Its scheme is the other product's and is
    /// not known here, so a protected layer is never opened: it shows no title of its own, no
    /// password checks against it (the layer is skipped as with a wrong one), and its protected
    /// text and image data cannot be read.
    /// </summary>
    internal static class LayerPasswordHelper
    {
        public static string GetLayerTitle(string storedPassword)
        {
            return null;
        }

        public static bool CheckPassword(string storedPassword, string password)
        {
            return false;
        }

        /// <summary>
        /// Text of a layer without a password is returned as it is.
        /// </summary>
        public static string Decrypt(string text, string password)
        {
            if (string.IsNullOrEmpty(password))
            {
                return text;
            }
            throw new NotSupportedException("Password-protected NotateXpress layers cannot be read.");
        }

        /// <summary>
        /// Data of a layer without a password is left as it is.
        /// </summary>
        public static void Decrypt(byte[] data, string password)
        {
            if (string.IsNullOrEmpty(password))
            {
                return;
            }
            throw new NotSupportedException("Password-protected NotateXpress layers cannot be read.");
        }
    }
}
