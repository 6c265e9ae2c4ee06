using System;

namespace ImageGear.Core
{
    /// <summary>
    /// A look-up table that holds an output value for every input value: a byte table for outputs of
    /// up to 8 bits, a 16-bit table up to 16 bits, else a 32-bit table.
    /// </summary>
    [Serializable]
    public class ImGearFullLUT : ImGearLUT
    {
        private readonly Array table;

        public ImGearFullLUT(int inputDepth, bool inputIsSigned, int outputDepth, bool outputIsSigned)
            : base(inputDepth, inputIsSigned, outputDepth, outputIsSigned)
        {
            int size = 1 << inputDepth;
            switch (global::A.OP.G(outputDepth))
            {
                case 8:
                    table = new byte[size];
                    break;
                case 16:
                    table = new short[size];
                    break;
                default:
                    table = new int[size];
                    break;
            }
        }

        public override Array Table
        {
            get { return table; }
        }

        /// <summary>The table entry of an input value: its low InputDepth bits.</summary>
        public long GetTableIndex(long input)
        {
            return input & (table.Length - 1);
        }

        public override int this[int input]
        {
            get { return Convert.ToInt32(table.GetValue(GetTableIndex(input))); }
            set
            {
                long index = GetTableIndex(input);
                if (table is byte[])
                {
                    ((byte[])table)[index] = (byte)value;
                }
                else if (table is short[])
                {
                    ((short[])table)[index] = (short)value;
                }
                else
                {
                    ((int[])table)[index] = value;
                }
                OnPropertyChanged("Item[]");
            }
        }

        public override ImGearLUT Clone()
        {
            ImGearFullLUT copy = new ImGearFullLUT(InputDepth, InputIsSigned, OutputDepth, OutputIsSigned);
            Array.Copy(table, copy.table, table.Length);
            return copy;
        }
    }
}
