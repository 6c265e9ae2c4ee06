namespace A {
    /// <summary>
    /// Holds a numeric value together with a rule of type RowHeightRule; a new instance starts at zero with
    /// RowHeightRule.Auto.
    /// </summary>
    internal class RuledValue {
        //---------------------------------------------------------------------
        #region Fields

        private double value;
        private RowHeightRule rule;

        #endregion // Fields

        //---------------------------------------------------------------------
        #region Construction

        public RuledValue() {
            Reset();
        }

        /// <summary>
        /// Only the value is taken from the caller; the rule is always set to RowHeightRule.Auto, the same rule
        /// Reset uses.
        /// </summary>
        public RuledValue(double value) {
            Value = value;
            Rule = RowHeightRule.Auto;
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

        public RowHeightRule Rule {
            get {
                return rule;
            }
            set {
                rule = value;
            }
        }

        /// <summary>
        /// Restores the state of a new instance, zero and RowHeightRule.Auto, so a reused instance keeps nothing
        /// from before.
        /// </summary>
        public void Reset() {
            Value = 0;
            Rule = RowHeightRule.Auto;
        }

        #endregion // Properties
    }
}
