namespace A {
    /// <summary>
    /// Holds a numeric value together with a rule of type HKD; a new instance starts at zero with
    /// HKD.A.
    /// </summary>
    internal class RuledValue {
        //---------------------------------------------------------------------
        #region Fields

        private double value;
        private HKD rule;

        #endregion // Fields

        //---------------------------------------------------------------------
        #region Construction

        public RuledValue() {
            Reset();
        }

        /// <summary>
        /// Only the value is taken from the caller; the rule is always set to HKD.A, the same rule
        /// Reset uses.
        /// </summary>
        public RuledValue(double value) {
            Value = value;
            Rule = HKD.A;
        }

        #endregion // Construction

        //---------------------------------------------------------------------
        #region Properties

        public double Value {
            get {
                return this.value;
            }
            set {
                this.value = value;
            }
        }

        public HKD Rule {
            get {
                return rule;
            }
            set {
                rule = value;
            }
        }

        /// <summary>
        /// Restores the state of a new instance, zero and HKD.A, so a reused instance keeps nothing
        /// from before.
        /// </summary>
        public void Reset() {
            Value = 0;
            Rule = HKD.A;
        }

        #endregion // Properties
    }
}
