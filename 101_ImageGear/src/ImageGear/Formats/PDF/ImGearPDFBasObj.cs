using System;
using System.Runtime.InteropServices;

namespace ImageGear.Formats.PDF
{
    /// <summary>An object of a document's object layer (a dictionary, array, string or stream); the document owns it.</summary>
    public class ImGearPDFBasObj : ImGearPDFObject
    {
        internal ImGearPDFBasObj(IntPtr obj)
        {
            C = obj;
        }

        internal ImGearPDFBasObj()
        {
        }

        [DllImport("igPDF21nu.dll")]
        private static extern ImGearPDFBasicType CPDFBasObj_GetType(IntPtr obj);

        /// <summary>The wrapper of obj's kind: a dictionary, a stream or another object; null for none.</summary>
        internal static ImGearPDFBasObj Wrap(IntPtr obj)
        {
            if (obj == IntPtr.Zero)
            {
                return null;
            }
            switch (CPDFBasObj_GetType(obj))
            {
                case ImGearPDFBasicType.DICTIONARY:
                    return new ImGearPDFBasDict(obj);
                case ImGearPDFBasicType.STREAM:
                    return new ImGearPDFBasStream(obj);
                case ImGearPDFBasicType.ARRAY:
                    return new ImGearPDFBasArray(obj);
                case ImGearPDFBasicType.INTEGER:
                    return new ImGearPDFBasInt(obj);
                case ImGearPDFBasicType.NAME:
                    return new ImGearPDFBasName(obj);
                default:
                    return new ImGearPDFBasObj(obj);
            }
        }

        internal static ImGearPDFBasObj GetWrapper(IntPtr obj)
        {
            return Wrap(obj);
        }

        internal static ImGearPDFBasObj EE(IntPtr obj)
        {
            return Wrap(obj);
        }

        internal static ImGearPDFBasObj FromHandle(IntPtr obj)
        {
            return obj == IntPtr.Zero ? null : new ImGearPDFBasObj(obj);
        }

        internal static ImGearPDFBasObj CookObject(IntPtr obj)
        {
            return FromHandle(obj);
        }
    }
}
