using A;

namespace ImageGear.Evaluation
{
    /// <summary>
    ///   <para>
    ///     <b>ImGearEvaluationManager</b> class defines ImageGear Evaluation.
    ///     It determines how ImageGear component running in Evaluation.
    ///   </para>
    /// </summary>
    /// <seealso cref="ImGearEvaluationMode"/>
    public class ImGearEvaluationManager
    {
        /// <summary>
        /// One instance is shared by every caller, so Mode and Initialize always act on the same
        /// state.
        /// </summary>
        private static TrialEvaluation _evaluationManager;

        static ImGearEvaluationManager()
        {
            // This construction starts in trial-dialog mode, so that is the mode until Mode is
            // set.
            _evaluationManager = new TrialEvaluation();
        }

        internal ImGearEvaluationManager()
        {
        }

        /// <summary>
        ///   <para>
        ///     Gets or sets the type of Evaluation
        ///   </para>
        /// </summary>
        public static ImGearEvaluationMode Mode
        {
            get { return _evaluationManager.Mode; }
            set { _evaluationManager.Mode = value; }
        }

        /// <summary>
        ///   <para>
        ///     This method initializes ImageGear Evaluation
        ///     environment.
        ///   </para>
        /// </summary>
        public static void Initialize()
        {
            // Passes the shared instance, so Mode changes made after this call still reach what
            // was registered.
            Core.ImGearLicense.D(_evaluationManager);
        }

        /// <summary>
        /// This method is used internally and should not be called directly!
        /// </summary>
        internal static ImGearEvaluationMode GetMode()
        {
            return Mode;
        }

        /// <summary>
        /// This method is used internally and should not be called directly!
        /// </summary>
        internal static void SetMode(ImGearEvaluationMode mode)
        {
            Mode = mode;
        }
  }
}
