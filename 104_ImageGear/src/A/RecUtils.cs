using System;
using System.Text;
using ImageGear.Recognition;
using ImageGear.Core;

namespace A
{
	internal class RecUtils
	{
		public RecUtils()
		{
		}

        public static void Log( string message )
        {
        }

        /// <summary>
        /// A code of 0 means success. The listed warning codes are raised as warnings. Every other
        /// nonzero code throws an OCR exception carrying the engine's own message text.
        /// </summary>
        internal static void CheckError( int errorCode )
        {
            // If the OPS output is ok, just return
            if( errorCode == 0 )
            {
                return;
            }

            // Get the text for the error code
            int error = 0;
            int length = 0;
            // The first call passes no buffer and only asks for the text length. The second call
            // fills a buffer of that capacity. A failure of the length query is passed back
            // through CheckError recursively.
            error = NativeMethods.kRecGetErrorUIText( errorCode, 0, "", System.IntPtr.Zero, out length );
            CheckError( error );
            System.Text.StringBuilder text = new System.Text.StringBuilder( length );
            error = NativeMethods.kRecGetErrorUIText( errorCode, 0, "", text, out length );

            // Only texts longer than two characters are trimmed, so a message made up of just the
            // two-character ending is kept.
            if( text.Length > 2 )
            {
                // remove crlf characters
                if( text.ToString().EndsWith( ABF.B(1222) ) )
                {
                    text.Length -= 2;
                }
            }

            ImGearRecErrorCodes Code = (ImGearRecErrorCodes)errorCode;
            string message = string.Format( ABF.B(1227), Code.ToString(), errorCode, text );

            // In some cases the warning is returned but the output is not finished.
            //  Return a warning in these cases
            try
            {
                // The listed codes fall through to a warning and return. Any other code leaves the
                // switch and throws. If raising the warning itself fails, the catch swallows it
                // and the code still throws.
                switch( Code )
                {
                    case ImGearRecErrorCodes.API_INIT_WARN:
                    case ImGearRecErrorCodes.CHR_NOMORE_WARN:
                    case ImGearRecErrorCodes.FILE_NOMORE_WARN:
                    case ImGearRecErrorCodes.IMG_NOMORE_WARN:
                    case ImGearRecErrorCodes.NO_TXT_WARN:
                    case ImGearRecErrorCodes.OCR_NO_MODULE_WARN:
                    case ImGearRecErrorCodes.SPL_NOMORE_WARN:
                    case ImGearRecErrorCodes.ZONE_NOTFOUND_WARN:
                        ImGearWarning.D(ImGearErrorCodes.OCR, message);
                        return;
                }
            }
            catch
            {
            }

            // Throw the exception
            ImGearException.ThrowError(ImGearErrorCodes.OCR, message);
        }
        
        // Converts from an ImageGear rectangle to an OmniPage rectangle
        internal static void ToNativeRectangle(IImGearRectangle rectangle, ref NativeRect native)
        {
            // Edges are copied one to one with no width or height conversion. For example, Left 10
            // and Right 110 stay 10 and 110, so both sides must use the same edge convention.
            native.Left = rectangle.Left;
            native.Top = rectangle.Top;
            native.Right = rectangle.Right;
            native.Bottom = rectangle.Bottom;
        }

        // Convert from an OmniPage rectangle to an ImageGear rectangle
        internal static void FromNativeRectangle(ref NativeRect native, IImGearRectangle rectangle)
        {
            // This is the exact inverse of ToNativeRectangle. The field-to-edge mapping in both
            // methods must be kept in step.
            rectangle.Left = native.Left;
            rectangle.Top = native.Top;
            rectangle.Right = native.Right;
            rectangle.Bottom = native.Bottom;
        }
        
    }
}
