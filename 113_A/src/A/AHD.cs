namespace A
{
    /// <summary>
    /// Represents the cell padding. Provides padding value and padding spacing type.
    /// </summary>
    internal class AHD
    {
        private double paddingValue;
        private ZGD spacingType;

        /// <summary>
        /// Defaults to zero padding of the first spacing type.
        /// </summary>
        public AHD()
        {
            Value = 0;
            SpacingType = ZGD.A;
        }

        public double Value
        {
            get { return paddingValue; }
            set { paddingValue = value; }
        }

        public ZGD SpacingType
        {
            get { return spacingType; }
            set { spacingType = value; }
        }
    }
}
