namespace ImageGear.Windows.Controls
{
    /// <summary>
    /// Represents state and other potentially useful info about the mark creation.
    /// </summary>
    public class ImGearAnnotatorCreateMarkData
    {
        private bool mIsDoubleClick;
        private object mCustomData;

        /// <summary>
        /// Only code inside this assembly can create these objects. Callers can still change both
        /// properties afterward.
        /// </summary>
        internal ImGearAnnotatorCreateMarkData(bool isDoubleClick) {
            IsDoubleClick = isDoubleClick;
        }

        /// <summary>
        /// Gets whether the double-click has been completed thus creating the mark.
        /// </summary>
        public bool IsDoubleClick
        {
            get { return mIsDoubleClick; }
            set { mIsDoubleClick = value; }
        }

        /// <summary>
        /// Gets or sets a custom data specific to any viewer._
        /// </summary>
        public object CustomData {
            get {return mCustomData;}
            set {mCustomData = value;}
        }
    }
}
