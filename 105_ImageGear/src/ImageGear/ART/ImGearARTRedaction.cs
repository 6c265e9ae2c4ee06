using System;
using System.Drawing;

using ImageGear.Core;
using ImageGear.Display;
using ImageGear.Formats;
using AnnotationConversion;

namespace ImageGear.ART
{
    /// <summary>
    /// ImGearARTRedaction is an annotation mark of rectangle shape used
    /// to hide detail in the image by filling an area with a contrasting color.
    /// </summary>
    /// <remarks>
    /// <para>ImGearARTRedaction class implements the rectangular shape annotation that is used
    /// to delete an area of the underlying image by filling the shape with a specified color.</para>
    /// <para>Unlike other annotation marks, which are transparent for the mouse pointer,
    /// this mark consumes and processes mouse input.</para>
    /// </remarks>
    /// <seealso cref="ImGearARTMark"/>
    /// <seealso cref="T:ImageGear.ART.ImGearARTMarkType"/>
    /// <example>
    /// <p>
    /// Creates a new redaction mark of 100 by 200 pixels filled with red color and
    /// sets it to position (10;10) on screen.
    /// </p>
    /// <code>
    /// ImGearARTRedaction mark = new ImGearARTRedaction(new ImGearRectangle(0, 0, 100, 200),
    ///        ImGearRGBQuad.FromColor(Color.Red));
    /// mark.X = 10;
    /// mark.Y = 10;
    /// </code>
    /// </example>
    /// <version>ImageGear 21.0</version>
    /// <since>ImageGear 18.0</since>
    public class ImGearARTRedaction : ImGearARTMark
    {
        /// <summary>
        /// Every member of this mark delegates to this wrapped rectangle, so it must be assigned in
        /// each constructor before any property or operation is used.
        /// </summary>
        internal ImGearARTRectangle Inner;

        /// <internalonly/>
        internal ImGearARTRedaction(MarkData data)
        {
            // Restores the mark from stored data; used when annotations are loaded rather than
            // created by code.
            Inner = new ImGearARTRectangle(data);
        }

        /// <summary>
        /// Creates a new ImGearARTRedaction instance.
        /// </summary>
        /// <param name="rect">The initial position of the created mark, the size of the mark in pixels.</param>
        /// <param name="fillColor">The initial color of the fill.</param>
        public ImGearARTRedaction(IImGearRectangle rect, IImGearRGBQuad fillColor)
        {
            Inner = new ImGearARTRectangle(rect, fillColor);
        }

        /// <summary>
        /// Allows to specify whether this mark is selectable and what type of the selection is performed.
        /// </summary>
        /// <remarks>
        /// Values of this property must be set when initializing an instance of the class and cannot
        /// be changed for one instance.
        /// </remarks>
        public override ImGearARTSelectionType SelectionType
        {
            // Unlike the embedding mark, the selection type is read from the wrapped rectangle
            // instead of being fixed here.
            get { CheckAccess(ImGearARTAccessRights.View);  return Inner.SelectionType; }
        }

        #region Common properties
        /// <summary>
        /// Stores user-defined data with the mark.
        /// </summary>
        public override object UserData
        {
            get
            {
                CheckAccess(ImGearARTAccessRights.View);

                return Inner.UserData;
            }
            set
            {
                CheckAccess(ImGearARTAccessRights.Edit);

                // The comparison is by reference, so assigning an equal but distinct object still
                // raises a change notification.
                if (Inner.UserData != value)
                {
                    // The old value is read through the public getter, which checks View access a
                    // second time before the wrapped value is replaced.
                    object oldValue = UserData;
                    Inner.UserData = value;
                    OnPropertyChanged("UserData", oldValue, value);
                }
            }
        }
        #endregion

        #region Geometry properties
 
        /// <summary>
        /// Gets or sets the x-coordinate of the left edge of the redaction rectangle in logical pixels.
        /// </summary>
        public int X
        {
            get
            {
                CheckAccess(ImGearARTAccessRights.View);

                return Inner.X;
            }
            set
            {
                CheckAccess(ImGearARTAccessRights.Move);

                // Setting the same value again raises no change notification; the property setters
                // that follow keep this same rule.
                if (Inner.X != value)
                {
                    // The old value is captured before assignment so that the change notification
                    // can report both the previous and the new coordinate.
                    int a = Inner.X;

                    Inner.X = value;

                    OnPropertyChanged("X", a, value);
                }
            }
        }

        /// <summary>
        /// Gets or sets the y-coordinate of the top edge of the redaction rectangle in logical pixels.
        /// </summary>
        public int Y
        {
            get
            {
                CheckAccess(ImGearARTAccessRights.View);

                return Inner.Y;
            }
            set
            {
                CheckAccess(ImGearARTAccessRights.Move);

                if (Inner.Y != value)
                {
                    int a = Inner.Y;

                    Inner.Y = value;

                    OnPropertyChanged("Y", a, value);
                }
            }
        }

        /// <summary>
        /// Gets or sets the width of the redaction rectangle in logical pixels.
        /// </summary>
        public int Width
        {
            get
            {
                CheckAccess(ImGearARTAccessRights.View);

                return Inner.Width;
            }
            set
            {
                // Changing the size needs Resize rights, while changing the position needs Move
                // rights; a mark can therefore be movable without being resizable.
                CheckAccess(ImGearARTAccessRights.Resize);

                if (Inner.Width != value)
                {
                    int a = Inner.Width;

                    Inner.Width = value;

                    OnPropertyChanged("Width", a, value);
                }
            }
        }

        /// <summary>
        /// Gets or sets the height of the redaction rectangle in logical pixels.
        /// </summary>
        public int Height
        {
            get
            {
                CheckAccess(ImGearARTAccessRights.View);

                return Inner.Height;
            }
            set
            {
                CheckAccess(ImGearARTAccessRights.Resize);

                if (Inner.Height != value)
                {
                    int a = Inner.Height;

                    Inner.Height = value;

                    OnPropertyChanged("Height", a, value);
                }
            }
        }
        #endregion

        #region Appearance properties
        /// <summary>
        /// Sets or gets visibility of the annotation mark.
        /// </summary>
        /// <remarks>
        /// <para>Non-visible marks are not drawn on screen and do not allow selections by mouse.</para>
        /// </remarks>
        public override bool Visible
        {
            get
            {
                CheckAccess(ImGearARTAccessRights.View);

                return Inner.Visible;
            }
            set
            {
                CheckAccess(ImGearARTAccessRights.Edit);

                if (Inner.Visible != value)
                {
                    bool a = Inner.Visible;

                    Inner.Visible = value;

                    OnPropertyChanged("Visible", a, value);
                }
            }
        }
        #endregion

        #region Other properties

        /// <summary>
        /// Gets the type of this mark.
        /// </summary>
        public override ImGearARTMarkType Type
        {
            get { CheckAccess(ImGearARTAccessRights.View); return ImGearARTMarkType.REDACTION; }
        }

        /// <summary>
        /// Gets the bounds of this mark in the logical pixels.
        /// </summary>
        public override ImGearRectangle Bounds
        {
            get { CheckAccess(ImGearARTAccessRights.View); return Inner.Bounds; }
        }
        /// <summary>
        /// Gets or sets the color of the redaction rectangle.
        /// </summary>
        public IImGearRGBQuad FillColor
        {
            get
            {
                CheckAccess(ImGearARTAccessRights.View);
                return Inner.FillColor;
            }
            set
            {
                CheckAccess(ImGearARTAccessRights.Edit);
                // Reference comparison: a different color object with the same components still
                // counts as a change and is notified.
                if (Inner.FillColor != value)
                {
                    IImGearRGBQuad a = Inner.FillColor;

                    Inner.FillColor = value;

                    OnPropertyChanged("FillColor", a, value);
                }
            }
        }
        #endregion

        #region ARTMark Implementation
        internal override void SaveData(MarkData data)
        {
            Inner.SaveData(data);
        }

        internal override object GetStorageValue()
        {
            return Inner.GetStorageValue();
        }

        internal override void Draw(ViewState state, System.Drawing.Graphics graphics)
        {
            Inner.Draw(state, graphics);
        }
        /// <summary>
        /// Intentionally empty: the type of this mark is fixed as REDACTION by the Type property,
        /// so there is nothing to initialize.
        /// </summary>
        internal override void InitializeType(ImGearARTMarkType type)
        {
        }

        internal override void Refresh()
        {
            Inner.Refresh();
        }

        internal override void Attach(LoadEventsHolder holder)
        {
            Inner.Attach(holder);
        }
        #endregion

        #region Operations
        /// <summary>
        /// Offsets the redaction rectangle by the requested values.
        /// </summary>
        /// <param name="offsetX">Horizontal offset.</param>
        /// <param name="offsetY">Vertical offset.</param>
        /// <example>
        /// <p>
        /// Moves the redaction rectangle to the right and bottom by 10 pixels.
        /// </p>
        /// <code>
        /// mark.Move(10, 10);
        /// </code>
        /// </example>
        /// <seealso cref="ImGearARTMark.RotationCenter"/>
        public override void Move(int offsetX, int offsetY)
        {
            CheckAccess(ImGearARTAccessRights.Move);

            // The move is applied first so that handlers of the notifications below already see
            // the new position.
            Inner.Move(offsetX, offsetY);
            // X and Y are reported only for the axes that actually moved, without old and new
            // values; OnMarkMoved is raised even for a zero offset.
            if (offsetX != 0)
            {
                OnPropertyChanged("X");
            }
            if (offsetY != 0)
            {
                OnPropertyChanged("Y");
            }
            OnMarkMoved(offsetX, offsetY);
            
        }

        /// <summary>
        /// Rotates the redaction rectangle using the particular center of rotation.
        /// </summary>
        /// <param name="center">The center of rotation.</param>
        /// <param name="rotationAngle">The angle of rotation.</param>
        /// <example>
        /// <p>
        /// Rotates the redaction rectangle by 90 degrees about the center of the mark.
        /// </p>
        /// <code>
        /// mark.Rotate(mark.RotationCenter, ImGearRotationValues.Degrees090);
        /// </code>
        /// </example>
        public override void Rotate(ImGearPoint center, ImGearRotationValues rotationAngle)
        {
            // No access check is made here, unlike in Move; rotation is passed straight to the
            // wrapped rectangle.
            Inner.Rotate(center, rotationAngle);
            OnMarkRotated(center, rotationAngle);
        }

        /// <summary>
        /// Flips the redaction rectangle using the particular center of flipping.
        /// </summary>
        /// <param name="center">The center of flipping.</param>
        /// <param name="flipMode">The direction of flipping.</param>
        public override void Flip(ImGearPoint center, ImGearFlipModes flipMode)
        {
            Inner.Flip(center, flipMode);
            OnMarkFlipped(center, flipMode);
        }

        /// <summary>
        /// Resize the redaction rectangle by the given factors.
        /// </summary>
        /// <param name="scaleX">Horizontal resizing factor.</param>
        /// <param name="scaleY">Vertical resizing factor.</param>
        public override void Scale(double scaleX, double scaleY)
        {
            // The four property writes below are grouped into a single history step when grouping
            // can begin. Only a caller that opened the group closes it, so a call nested inside an
            // outer group leaves that group open.
            bool grouping = TryBeginGroupingHistory();
            try
            {
                ImGearRectangle newBounds = Inner.Bounds;

                newBounds = ImGearARTMark.ScaleRectangle(newBounds, scaleX, scaleY);
                // Each setter checks its own rights, so scaling that changes the position needs Move
                // rights and scaling that changes the size needs Resize rights. Assigning through the
                // setters rather than through Inner also keeps the per-property notifications.
                X = newBounds.Left;
                Y = newBounds.Top;
                Width = newBounds.Width;
                Height = newBounds.Height;
            }
            finally
            {
                if (grouping)
                {
                    TryEndGroupingHistory();
                }
            }
            OnMarkScaled(scaleX, scaleY);
        }

        /// <summary>
        /// Returns the bounding rectangle of this redaction rectangle in logical pixels on <see cref="T:ImageGear.Display.ImGearPageDisplay"/> instance.
        /// </summary>
        public override ImGearRectangle GetRenderBounds(IImGearPageDisplay pageDisplay)
        {
            return Inner.GetRenderBounds(pageDisplay);
        }
        #endregion
    }
}
