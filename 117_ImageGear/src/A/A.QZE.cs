using ImageGear.Core;

namespace A
{
    /// <summary>
    /// Holds an item with its rectangle and orientation.
    /// </summary>
    internal class QZE
    {
        /// <summary>
        /// This is an immutable record: all fields are set once in the constructor and exposed
        /// read-only.
        /// </summary>
        private IP _ii;
        private ImGearRectangle _rect;
        private ImGearOrientationModes _o;

        /// <summary>
        /// Constructor
        /// </summary>
        public QZE(IP item, ImGearRectangle r, ImGearOrientationModes orientation)
        {
            this._ii = item;
            this._rect = r;
            this._o = orientation;
        }

        /// <summary>
        /// The item
        /// </summary>
        public IP Item
        {
            get
            {
                return this._ii;
            }

        }
        /// <summary>
        /// The rectangle
        /// </summary>
        public ImGearRectangle Rectangle
        {
            get
            {
                return this._rect;
            }
        }
        /// <summary>
        /// The orientation
        /// </summary>
        public ImGearOrientationModes Orientation
        {
            get
            {
                return this._o;
            }
        }

    }
}
