namespace A
{
    internal struct FilterMask
    {
        public double[] MaskPixels; // mask pixel array  
        /// <summary>
        /// One field serves for both the minimum and maximum frequency along each axis.
        /// </summary>
        public double XFreq; // xMinFreq, xMaxFreq, 
        public double YFreq; // yMinFreq, yMaxFreq
        public double VariableWidthFactor; // variableWidthFactor
        public double Sigma; // sigmaU, sigmaV
        /// <summary>
        /// Epsilon is used only by the Chebyshev shapes.
        /// </summary>
        public double Epsilon; // epsilon, for Chebyshev filter
    }
}
