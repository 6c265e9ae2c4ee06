namespace A
{
    internal struct FrequencyValues
    {
        /// <summary>
        /// Channel stays unmodified, while Frequency is the scaled copy.
        /// </summary>
        public double Channel; // Frequency Channel, Without modification, accepts: -PI -> PI 
        public double Frequency; // Frequency, modified with mask extent & draw factor 
        public double Coordinate; // fC, fU, fV vars 
        public double FilterValue; // filterVal 
    }
}
