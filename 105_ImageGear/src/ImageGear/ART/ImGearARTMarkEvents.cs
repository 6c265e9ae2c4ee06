using System;
using ImageGear.Core;

namespace ImageGear.ART
{
    /// <summary>
    /// Provides data for an ImGearARTMark PropertyChanged event.
    /// </summary>
    public class ImGearARTPropertyChangedEventArgs : System.ComponentModel.PropertyChangedEventArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ImGearARTPropertyChangedEventArgs"/> class.
        /// </summary>
        /// <param name="propertyName">The name of the property that changed.</param>
        /// <param name="oldPropertyValue">The previous property value.</param>
        /// <param name="newPropertyValue">The current property value.</param>
        public ImGearARTPropertyChangedEventArgs( string propertyName, object oldPropertyValue, object newPropertyValue )
            : base( propertyName )
        {
            // Either value may be null, for example when UserData is first set or cleared.
            OldPropertyValue = oldPropertyValue;
            NewPropertyValue = newPropertyValue;
        }

        /// <summary>
        /// Gets or sets the previous value of the changed property.
        /// </summary>
        /// <value>
        /// The previous value of the changed property.
        /// </value>
        public object OldPropertyValue { get; private set; }
        /// <summary>
        /// Gets or sets the current value of the changed property.
        /// </summary>
        /// <value>
        /// The current value of the changed property.
        /// </value>
        public object NewPropertyValue { get; private set; }
    }

    /// <summary>
    /// Provides data for an ART Mark Move event.
    /// </summary>
    public class ImGearARTMarkMoveEventArgs : EventArgs
    {
        /// <summary>
        /// Internal, so move event data is created only inside the library.
        /// </summary>
        internal ImGearARTMarkMoveEventArgs( int offsetX, int offsetY )
        {
            OffsetX = offsetX;
            OffsetY = offsetY;
        }

        /// <summary>
        /// Gets or sets the horizontal offset.
        /// </summary>
        /// <value>
        /// The horizontal offset.
        /// </value>
        public int OffsetX { get; private set; }
        /// <summary>
        /// Gets or sets the vertical offset.
        /// </summary>
        /// <value>
        /// The vertical offset.
        /// </value>
        public int OffsetY { get; private set; }
    }

    /// <summary>
    /// Provides data for an ART Mark Rotate event.
    /// </summary>
    public class ImGearARTMarkRotateEventArgs : EventArgs
    {
        /// <summary>
        /// Internal, so rotate event data is created only inside the library; the values cannot be
        /// changed after construction.
        /// </summary>
        internal ImGearARTMarkRotateEventArgs( ImGearPoint center, ImGearRotationValues rotationAngle )
        {
            Center = center;
            RotationAngle = rotationAngle;
        }

        /// <summary>
        /// Gets or sets the center of rotation.
        /// </summary>
        /// <value>
        /// The center point of rotation.
        /// </value>
        public ImGearPoint Center { get; private set; }
        /// <summary>
        /// Gets or sets the rotation angle in clockwise degrees.
        /// </summary>
        /// <value>
        /// The clockwise degrees in which to rotate.
        /// </value>
        public ImGearRotationValues RotationAngle { get; private set; }
    }

    /// <summary>
    /// Provides data for an ART Mark Flip event.
    /// </summary>
    public class ImGearARTMarkFlipEventArgs : EventArgs
    {
        internal ImGearARTMarkFlipEventArgs( ImGearPoint center, ImGearFlipModes flipMode )
        {
            Center = center;
            FlipMode = flipMode;
        }

        /// <summary>
        /// Gets or sets the center of the flip.
        /// </summary>
        /// <value>
        /// The center of the flip.
        /// </value>
        public ImGearPoint Center { get; private set; }
        /// <summary>
        /// Gets or sets the mode in which to flip the mark.
        /// </summary>
        /// <value>
        /// The mode in which to flip the mark.
        /// </value>
        public ImGearFlipModes FlipMode { get; private set; }
    }

    /// <summary>
    /// Provides data for an ART Mark Scale event.
    /// </summary>
    public class ImGearARTMarkScaleEventArgs : EventArgs
    {
        internal ImGearARTMarkScaleEventArgs( double scaleX, double scaleY )
        {
            ScaleX = scaleX;
            ScaleY = scaleY;
        }

        /// <summary>
        /// Gets or sets the scale X coordinate.
        /// </summary>
        /// <value>
        /// The scale X coordinate.
        /// </value>
        public double ScaleX { get; private set; }
        /// <summary>
        /// Gets or sets the scale Y coordinate.
        /// </summary>
        /// <value>
        /// The scale Y coordinate.
        /// </value>
        public double ScaleY { get; private set; }
    }
}
