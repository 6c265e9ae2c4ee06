using System;
using System.ComponentModel;

namespace ImageGear.Core
{
    /// <summary>
    /// A look-up table: it maps each input value of InputDepth bits to an output value of
    /// OutputDepth bits. Signed inputs index the table in two's complement, so -1 is the last entry.
    /// It tells when an entry of its table changes.
    /// </summary>
    [Serializable]
    public abstract class ImGearLUT : INotifyPropertyChanged
    {
        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        private readonly int inputDepth;
        private readonly bool inputIsSigned;
        private readonly int outputDepth;
        private readonly bool outputIsSigned;

        protected ImGearLUT(int inputDepth, bool inputIsSigned, int outputDepth, bool outputIsSigned)
        {
            this.inputDepth = inputDepth;
            this.inputIsSigned = inputIsSigned;
            this.outputDepth = outputDepth;
            this.outputIsSigned = outputIsSigned;
        }

        public int InputDepth
        {
            get { return inputDepth; }
        }

        public bool InputIsSigned
        {
            get { return inputIsSigned; }
        }

        public int OutputDepth
        {
            get { return outputDepth; }
        }

        public bool OutputIsSigned
        {
            get { return outputIsSigned; }
        }

        protected void OnPropertyChanged(string name)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(name));
            }
        }

        /// <summary>The output values, one an input value.</summary>
        public abstract Array Table { get; }

        /// <summary>The output value of an input value.</summary>
        public abstract int this[int input] { get; set; }

        /// <summary>A deep copy of the table.</summary>
        public abstract ImGearLUT Clone();

        /// <summary>The table that passes each input through this table, then through next.</summary>
        public ImGearLUT Concatenate(ImGearLUT next)
        {
            ImGearFullLUT result = new ImGearFullLUT(InputDepth, InputIsSigned, next.OutputDepth, next.OutputIsSigned);
            for (int input = 0; input < (1 << InputDepth); input++)
            {
                result[input] = next[this[input]];
            }
            return result;
        }
    }
}
