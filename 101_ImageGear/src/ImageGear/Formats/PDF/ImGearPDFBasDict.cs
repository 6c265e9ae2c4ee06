using System;
using System.Runtime.InteropServices;

namespace ImageGear.Formats.PDF
{
    /// <summary>A dictionary of a document's object layer.</summary>
    public sealed class ImGearPDFBasDict : ImGearPDFBasObj
    {
        [DllImport("igPDF21nu.dll")]
        private static extern IntPtr CPDFBasDict_Create(IntPtr document, bool indirect, uint size);

        [DllImport("igPDF21nu.dll")]
        private static extern void CPDFBasDict_PutInt(IntPtr dict, IntPtr key, bool indirect, int value);

        [DllImport("igPDF21nu.dll")]
        private static extern void CPDFBasDict_PutFixed(IntPtr dict, IntPtr key, bool indirect, int value);

        [DllImport("igPDF21nu.dll")]
        private static extern void CPDFBasDict_Put(IntPtr dict, IntPtr key, IntPtr value);

        [DllImport("igPDF21nu.dll")]
        private static extern void CPDFBasDict_Remove(IntPtr dict, IntPtr key);

        [DllImport("igPDF21nu.dll")]
        private static extern bool CPDFBasDict_Known(IntPtr dict, IntPtr key);

        [DllImport("igPDF21nu.dll")]
        private static extern IntPtr CPDFBasDict_Get(IntPtr dict, IntPtr key);

        [DllImport("igPDF21nu.dll")]
        private static extern void CPDFBasDict_PutName(IntPtr dict, IntPtr key, bool indirect, IntPtr value);

        [DllImport("igPDF21nu.dll")]
        private static extern void CPDFBasDict_PutBool(IntPtr dict, IntPtr key, bool indirect, bool value);

        internal ImGearPDFBasDict(IntPtr dict)
            : base(dict)
        {
        }

        public ImGearPDFBasDict(ImGearPDFDocument document, bool indirect, uint size)
            : this(document.FB, indirect, size)
        {
        }

        internal ImGearPDFBasDict(ImGearPDFObject document, bool indirect, uint size)
        {
            try
            {
                C = CPDFBasDict_Create(document.C, indirect, size);
            }
            catch (Exception ex)
            {
                RB(ex);
            }
        }

        public void PutInt(ImGearPDFAtom key, bool indirect, int value)
        {
            try
            {
                CPDFBasDict_PutInt(C, key.C, indirect, value);
            }
            catch (Exception ex)
            {
                RB(ex);
            }
        }

        public void PutFixed(ImGearPDFAtom key, bool indirect, int value)
        {
            try
            {
                CPDFBasDict_PutFixed(C, key.C, indirect, value);
            }
            catch (Exception ex)
            {
                RB(ex);
            }
        }

        public void PutName(ImGearPDFAtom key, bool indirect, ImGearPDFAtom value)
        {
            try
            {
                CPDFBasDict_PutName(C, key.C, indirect, value.C);
            }
            catch (Exception ex)
            {
                RB(ex);
            }
        }

        public void PutBool(ImGearPDFAtom key, bool indirect, bool value)
        {
            try
            {
                CPDFBasDict_PutBool(C, key.C, indirect, value);
            }
            catch (Exception ex)
            {
                RB(ex);
            }
        }

        public void Put(ImGearPDFAtom key, ImGearPDFBasObj value)
        {
            try
            {
                CPDFBasDict_Put(C, key.C, value.C);
            }
            catch (Exception ex)
            {
                RB(ex);
            }
        }

        public bool Known(ImGearPDFAtom key)
        {
            bool known = false;
            try
            {
                known = CPDFBasDict_Known(C, key.C);
            }
            catch (Exception ex)
            {
                RB(ex);
            }
            return known;
        }

        /// <summary>The value of key, as the wrapper of its kind; null when the dictionary has none.</summary>
        public ImGearPDFBasObj Get(ImGearPDFAtom key)
        {
            ImGearPDFBasObj value = null;
            try
            {
                value = Wrap(CPDFBasDict_Get(C, key.C));
            }
            catch (Exception ex)
            {
                RB(ex);
            }
            return value;
        }

        public void Remove(ImGearPDFAtom key)
        {
            try
            {
                CPDFBasDict_Remove(C, key.C);
            }
            catch (Exception ex)
            {
                RB(ex);
            }
        }
    }
}
