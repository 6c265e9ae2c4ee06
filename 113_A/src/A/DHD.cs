namespace A
{
    /// <summary>
    /// Represents the cell spacing. Provides spacing value and spacing type.
    /// </summary>
    internal class DHD
    {
        private double spacingValue;
        private CHD spacingType;

        /// <summary>
        /// Defaults to zero spacing of the first spacing type.
        /// </summary>
        public DHD()
        {
            Value = 0;
            SpacingType = CHD.A;
        }

        public double Value
        {
            get { return spacingValue; }
            set { spacingValue = value; }
        }

        public CHD SpacingType
        {
            get { return spacingType; }
            set { spacingType = value; }
        }
    }
}
