namespace A
{
    /// <summary>
    /// Represents a double that contains a flag indicating whether
    /// or not is it direct formatting.
    /// </summary>
    internal class HDD
    {
        /// <summary>
		/// Backing field for Value.
		/// </summary>
		private double value;
        /// <summary>
		/// Backing field for IsDirectFormatting.
		/// </summary>
		private bool isDirectFormatting;

        /// <summary>
        /// Initialize a new instance of the <see cref="HDD"/> class
        /// </summary>
        /// <param name="value"></param>
        /// <param name="isDirectFormatting"></param>
        public HDD(double value, bool isDirectFormatting)
        {
            Value = value;
            IsDirectFormatting = isDirectFormatting;
        }

        #region Public Properties
        /// <summary>
		/// Gets/sets the Value.
		/// </summary>
		public double Value
        {
            get
            {
                return this.value;
            }
            set
            {
                this.value = value;
            }
		}

		/// <summary>
		/// Gets/sets the IsDirectFormatting.
		/// </summary>
		public bool IsDirectFormatting
        {
            get
            {
                return isDirectFormatting;
            }
            set
            {
                isDirectFormatting = value;
            }
        }
        #endregion //Public Properties

        #region Static Methods
        /// <summary>
        /// Returns the value from first by default, however if the first is NOT derived from direct
        /// formatting than second
        /// </summary>
        /// <param name="first"></param>
        /// <param name="second"></param>
        /// <returns></returns>
        internal static HDD ComputeResult(HDD first, HDD second)
        {
            // A null argument means there is no candidate, so the other one is returned unchanged,
            // even if it is null too.
            if (first == null)
                return second;
            if (second == null)
                return first;

            //check to see if both are set to true.
            if (first.IsDirectFormatting && second.IsDirectFormatting)
                return second;

            // When first is not direct, second is returned whatever its flag, so first survives
            // only when it is direct and second is not.
            if (!first.IsDirectFormatting)
                return second;

            return first;
        }
        #endregion //Static Methods
    }
}
