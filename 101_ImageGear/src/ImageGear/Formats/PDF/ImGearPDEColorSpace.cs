using System;
using System.Runtime.InteropServices;

namespace ImageGear.Formats.PDF
{
    /// <summary>A colour space of page content: a device or indexed space, known by its name.</summary>
    public sealed class ImGearPDEColorSpace : ImGearPDEObject
    {
        [DllImport("igPDF21nu.dll")]
        private static extern IntPtr CPDEColorSpace_Create(IntPtr name);

        [DllImport("igPDF21nu.dll")]
        private static extern IntPtr CPDEColorSpace_CreateIndexed(IntPtr baseSpace, int hiVal, byte[] lookUp, int length);

        [DllImport("igPDF21nu.dll")]
        private static extern IntPtr CPDEColorSpace_GetName(IntPtr colorSpace);

        [DllImport("igPDF21nu.dll")]
        private static extern IntPtr CPDEColorSpace_GetBaseName(IntPtr colorSpace);

        [DllImport("igPDF21nu.dll")]
        private static extern int CPDEColorSpace_GetNumComps(IntPtr colorSpace);

        [DllImport("igPDF21nu.dll")]
        private static extern int CPDEColorSpace_GetCTable(IntPtr colorSpace, byte[] table, int length);

        [DllImport("igPDF21nu.dll")]
        private static extern void CPDEColorSpace_Release(IntPtr colorSpace);

        /// <summary>The device space of that name.</summary>
        public ImGearPDEColorSpace(ImGearPDFAtom name)
        {
            try
            {
                C = CPDEColorSpace_Create(name.C);
            }
            catch (Exception ex)
            {
                RB(ex);
            }
        }

        /// <summary>The indexed space (name Indexed) over indexed's base space and table.</summary>
        public ImGearPDEColorSpace(ImGearPDFAtom name, ImGearPDEColorDataIndexed indexed)
        {
            try
            {
                C = CPDEColorSpace_CreateIndexed(indexed.BaseColorSpace.C, indexed.HiVal, indexed.LookUp, indexed.LookUp.Length);
            }
            catch (Exception ex)
            {
                RB(ex);
            }
        }

        internal ImGearPDEColorSpace(IntPtr colorSpace)
        {
            C = colorSpace;
        }

        internal IntPtr _colorSpace
        {
            get { return C; }
        }

        public ImGearPDFAtom Name
        {
            get { return new ImGearPDFAtom(CPDEColorSpace_GetName(C)); }
        }

        /// <summary>The name of an indexed space's base space.</summary>
        public ImGearPDFAtom BaseName
        {
            get { return new ImGearPDFAtom(CPDEColorSpace_GetBaseName(C)); }
        }

        public int ColorComponents
        {
            get { return CPDEColorSpace_GetNumComps(C); }
        }

        /// <summary>The lookup table of an indexed space.</summary>
        public byte[] GetCTable()
        {
            byte[] table = new byte[CPDEColorSpace_GetCTable(C, null, 0)];
            CPDEColorSpace_GetCTable(C, table, table.Length);
            return table;
        }

        internal override void PB()
        {
            CPDEColorSpace_Release(C);
        }
    }
}
