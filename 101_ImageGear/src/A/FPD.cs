/*
 * Wraps a native annotation handle, kept in C, and exposes its subtype, rectangle, flags and
 * underlying basic object through exports of igPDF21nu.dll. Every accessor catches exceptions and
 * hands them to RB, then returns the value it held before the call: null, a fresh rectangle or the
 * default flags. PB deletes the native annotation and, unlike the accessors, lets exceptions
 * propagate.
 */
using ImageGear.Formats.PDF;
using System;
using System.Runtime.InteropServices;

namespace A
{
    sealed class FPD : ImGearPDFObject
    {
        [DllImport("igPDF21nu.dll", EntryPoint = "CPDAnnotation_GetSubtype")]
        private static extern IntPtr GetSubtype(IntPtr handle);

        /// <summary>
        /// The rectangle is marshaled in and out as a pointer to the structure, so the native call
        /// fills the managed object passed to it.
        /// </summary>
        [DllImport("igPDF21nu.dll", EntryPoint = "CPDAnnotation_GetRect")]
        private static extern void GetRect(IntPtr handle, [In, Out, MarshalAs(UnmanagedType.LPStruct)] ImGearPDFFixedRect rect);

        [DllImport("igPDF21nu.dll", EntryPoint = "CPDAnnotation_GetFlags")]
        private static extern KMD GetFlags(IntPtr handle);

        [DllImport("igPDF21nu.dll", EntryPoint = "CPDAnnotation_SetFlags")]
        private static extern void SetFlags(IntPtr handle, KMD flags);

        [DllImport("igPDF21nu.dll", EntryPoint = "CPDAnnotation_Delete")]
        private static extern void Delete(IntPtr handle);

        [DllImport("igPDF21nu.dll", EntryPoint = "CPDAnnotation_GetCosObj")]
        private static extern IntPtr GetCosObj(IntPtr handle);

        /// <summary>
        /// The handle is stored as given, with no check, and every member passes it straight to the
        /// native calls.
        /// </summary>
        internal FPD(IntPtr handle)
        {
            this.C = handle;
        }
        public ImGearPDFAtom YZ
        {
            get
            {
                ImGearPDFAtom result = null;
                try
                {
                    IntPtr ptr = FPD.GetSubtype(this.C);
                    // The native pointer is wrapped as an atom; if the call throws, the getter
                    // returns null.
                    result = new ImGearPDFAtom(ptr);
                }
                catch (Exception ex)
                {
                    RB(ex);
                }
                return result;
            }
        }
        public ImGearPDFFixedRect AAB
        {
            get
            {
                // A fresh rectangle is filled in place; on failure it is returned with the values
                // its constructor gave it.
                ImGearPDFFixedRect imGearPDFFixedRect = new ImGearPDFFixedRect();
                try
                {
                    FPD.GetRect(this.C, imGearPDFFixedRect);
                }
                catch (Exception ex)
                {
                    RB(ex);
                }
                return imGearPDFFixedRect;
            }
        }
        public KMD CAB
        {
            get
            {
                KMD result = default(KMD);
                try
                {
                    result = FPD.GetFlags(this.C);
                }
                catch (Exception ex)
                {
                    RB(ex);
                }
                return result;
            }
            set
            {
                try
                {
                    FPD.SetFlags(this.C, value);
                }
                catch (Exception ex)
                {
                    RB(ex);
                }
            }
        }
        internal override void PB()
        {
            FPD.Delete(this.C);
        }
        public ImGearPDFBasObj GAB()
        {
            ImGearPDFBasObj result = null;
            try
            {
                // EE wraps the returned pointer as a basic object; null is returned when the
                // native call throws.
                result = ImGearPDFBasObj.EE(FPD.GetCosObj(this.C));
            }
            catch (Exception ex)
            {
                RB(ex);
            }
            return result;
        }
    }
}
