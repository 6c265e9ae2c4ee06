using System.Runtime.InteropServices;
using ImageGear.Recognition;

namespace A
{
    /// <summary>
    /// A recognised letter as the engine lays it out: its box, metrics, code, confidence, the
    /// index of its alternatives (or, for a space, the count and kind of spaces), font, colour and
    /// languages. A class, so that Marshal.PtrToStructure fills it in place.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Unicode)]
    internal class MAF
    {
        public ushort ltrLeft;
        public ushort ltrTop;
        public ushort ltrWidth;
        public ushort ltrHeight;
        public float ltrLineThickness;
        public ushort ltrCapitalLetterHeight;
        public ushort ltrBaseline;
        public ushort ltrZoneIndex;
        public char ltrCode;
        public byte ltrConfidenceInfo;
        public byte ltrMinOrMax;
        public byte ltrAlternativesCount;
        public uint ltrSuggestionIndex;
        public LetterIndexes ltrIndexes;
        public ImGearRecFontFlags ltrFontAttribute;
        public ushort ltrFontSize;
        public uint ltrColorIndex;
        public ushort ltrCustomData;
        public byte ltrPrintInverse;
        public byte ltrReserved;
        public ushort ltrMakeupInfo;
        public byte ltrUnderlineDotWeight;
        public byte ltrUnderlineSpaceWeight;
        public short ltrLanguage;
        public short ltrAltLang;

        /// <summary>The alternatives' index, or for a space its count and kind.</summary>
        [StructLayout(LayoutKind.Explicit, Pack = 1)]
        internal struct LetterIndexes
        {
            [FieldOffset(0)]
            public uint dword;
            [FieldOffset(0)]
            public ushort spacesCount;
            [FieldOffset(2)]
            public byte spaceType;
        }
    }
}
