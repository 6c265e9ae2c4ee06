using System;
using System.Drawing;

using ImageGear.Core;
using ImageGear.Display;
using AnnotationConversion;

namespace ImageGear.ART
{
    /// <summary>
    /// ImGearARTImageEmb is an annotation mark that embeds an image into one or more pages
    /// of a document.
    /// </summary>
    /// <remarks>
    /// <para>ImGearARTImageEmb class allows to embed the image data into one or more pages of the image file.
    /// This data is passed to an annotation mark by means of an instance of the ImGearPage class.
    /// A clone of this page instance is placed into an annotation mark that is appended to the specified pages.
    /// This approach allows optimization of embedded image processing.</para>
    /// 
    /// <para>If the image displayed on the top of this annotation mark has the same size as an embedded
    /// image, the image displayed will be exactly the same as an embedded one. If an image displayed has
    /// any other size than an embedded one, the embedded image will be resigzed using the parameters specified
    /// by <see cref="ImageGear.Display.ImGearPageDisplay.InterpolationMethod"/> and <see cref="ImageGear.Display.ImGearPageDisplay.InterpolationHintMethod"/>
    /// parameters of the display instance. If these properties are not specified, then the values of
    /// <see cref="ImageGear.Display.ImGearPageDisplay.ImageInterpolationMethod"/> and <see cref="ImageGear.Display.ImGearPageDisplay.ImageInterpolationHintMethod"/>
    /// will be used.
    /// </para>
    /// </remarks>
    /// <example>
    /// <p>
    /// Creates a new image embedding mark of 100 by 200 pixels and sets it to position (10;10) on screen.
    /// </p>
    /// <code>
    /// ImGearARTImageEmb mark = new ImGearARTImageEmb(new ImGearRectangle(0, 0, 100, 200), <font color="blue">null</font>);
    /// mark.X = 10;
    /// mark.Y = 10;
    /// </code>
    /// <p>
    /// Opens another image and embeds it into current image.
    /// </p>
    /// <code>
    /// ImGearFile file = new ImGearFile();
    ///         
    /// file.Open("sample.png");//set data file name
    /// file.LoadPage();//load first image
    /// 
    /// this.mark.Page = file.CurrentPage;
    /// </code>
    /// </example>
    /// <seealso cref="ImGearARTMark"/>
    /// <seealso cref="T:ImageGear.ART.ImGearARTMarkType"/>
    /// <version>ImageGear 21.0</version>
    /// <since>ImageGear 18.0</since>
    public class ImGearARTImageEmb : ImGearARTMark
    {
        /// <summary>
        /// Every member of this mark delegates to this wrapped image mark, so each constructor must
        /// assign it.
        /// </summary>
        internal ImGearARTImage Inner;

        /// <internalonly/>
        internal ImGearARTImageEmb(MarkData data)
        {
            Inner = new ImGearARTImage(data);
        }

        /// <summary>
        /// Creates a new ImGearARTImageEmb instance.
        /// </summary>
        /// <param name="rect">The initial position of the created mark, the size of the mark in pixels.</param>
        public ImGearARTImageEmb(IImGearRectangle rect)
        {
            // Creates the mark without an embedded page; a page can be set later through the Page
            // property.
            Inner = new ImGearARTImage(rect);
        }

        /// <summary>
        /// Creates a new ImGearARTImageEmb instance.
        /// </summary>
        /// <param name="rect">The initial position of the created mark, the size of the mark in pixels.</param>
        /// <param name="page">The page of embedded image.</param>
        public ImGearARTImageEmb(IImGearRectangle rect, ImGearPage page)
        {
            Inner = new ImGearARTImage(rect, page);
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
            // The selection type is always Rectangle for this mark, regardless of the wrapped
            // image mark.
            get { CheckAccess(ImGearARTAccessRights.View);  return ImGearARTSelectionType.Rectangle; }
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

                // Reference comparison: only a different object instance is treated as a change.
                if (Inner.UserData != value)
                {
                    // The old value is read through the public getter, which checks View access
                    // again before the wrapped value is replaced.
                    object oldValue = UserData;
                    Inner.UserData = value;
                    OnPropertyChanged("UserData", oldValue, value);
                }
            }
        }
        #endregion

        #region Geometry properties
 
        /// <summary>
        /// Gets or sets the x-coordinate of the left edge of the embedding rectangle in logical pixels.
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

                // Setting an unchanged coordinate raises no notification.
                if (Inner.X != value)
                {
                    // The old value is captured before assignment so that the notification can
                    // carry both the old and the new value.
                    int a = Inner.X;

                    Inner.X = value;

                    OnPropertyChanged("X", a, value);
                }
            }
        }

        /// <summary>
        /// Gets or sets the y-coordinate of the top edge of the embedding rectangle in logical pixels.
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
        /// Gets or sets the width of the embedding rectangle in logical pixels.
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
                // Resizing needs Resize rights, separate from the Move rights needed for X and Y.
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
        /// Gets or sets the height of the embedding rectangle in logical pixels.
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
            get { CheckAccess(ImGearARTAccessRights.View); return ImGearARTMarkType.IMAGE_EMBEDDED; }
        }

        /// <summary>
        /// Gets the bounds of this mark in the logical pixels.
        /// </summary>
        public override ImGearRectangle Bounds
        {
            get { CheckAccess(ImGearARTAccessRights.View); return Inner.Bounds; }
        }

        /// <summary>
        /// Gets or sets the embedded page.
        /// </summary>
        public ImGearPage Page
        {
            get 
            { 
                CheckAccess(ImGearARTAccessRights.View); 
                return Inner.Page; 
            }
            set 
            { 
                CheckAccess(ImGearARTAccessRights.Edit);

                // The comparison is by reference, so assigning another page object counts as a
                // change even if its contents are the same.
                if (Inner.Page != value)
                {
                    Inner.Page = value;

                    // Unlike the other properties, no old value is passed with this notification;
                    // listeners receive only the property name.
                    OnPropertyChanged("Page");
                }
            }
        }

        /// <summary>
        /// Gets or sets the orientation of the embedded image.
        /// </summary>
        public ImGearOrientationModes Orientation
        {
            get 
            {
                CheckAccess(ImGearARTAccessRights.View);
                return Inner.Orientation; 
            }
            set 
            {
                CheckAccess(ImGearARTAccessRights.Edit);

                if (Inner.Orientation != value)
                {
                    ImGearOrientationModes a = Inner.Orientation;

                    Inner.Orientation = value;

                    OnPropertyChanged("Orientation", a, value);
                }
            }
        }
        
        /// <summary>
        /// Gets or sets the resizing mode of the embedded image.
        /// </summary>
        public ImGearFitModes FitMode
        {
            get
            {
                CheckAccess(ImGearARTAccessRights.View);
                return Inner.FitMode;
            }
            set
            {
                CheckAccess(ImGearARTAccessRights.Edit);

                if (Inner.FitMode != value)
                {
                    ImGearFitModes a = Inner.FitMode;

                    Inner.FitMode = value;

                    OnPropertyChanged("FitMode", a, value);
                }
            }
        }
        
        /// <summary>
        /// Gets or sets the horisontal alignment of the embedded image.
        /// </summary>
        public ImGearAlignmentHModes AlignmentH
        {
            get
            {
                CheckAccess(ImGearARTAccessRights.View);
                return Inner.AlignmentH;
            }
            set
            {
                CheckAccess(ImGearARTAccessRights.Edit);

                if (Inner.AlignmentH != value)
                {
                    ImGearAlignmentHModes a = Inner.AlignmentH;

                    Inner.AlignmentH = value;

                    OnPropertyChanged("AlignmentH", a, value);
                }
            }
        }

        /// <summary>
        /// Gets or sets the vertical alignment of the embedded image.
        /// </summary>
        public ImGearAlignmentVModes AlignmentV
        {
            get
            {
                CheckAccess(ImGearARTAccessRights.View);
                return Inner.AlignmentV;
            }
            set
            {
                CheckAccess(ImGearARTAccessRights.Edit);

                if (Inner.AlignmentV != value)
                {
                    ImGearAlignmentVModes a = Inner.AlignmentV;

                    Inner.AlignmentV = value;

                    OnPropertyChanged("AlignmentV", a, value);
                }
            }
        }

        /// <summary>
        /// Gets or sets the resizing property of the embedded image.
        /// </summary>
        public double AspectRatio
        {
            get
            {
                CheckAccess(ImGearARTAccessRights.View);
                return Inner.AspectRatio;
            }
            set
            {
                CheckAccess(ImGearARTAccessRights.Edit);

                // Exact double comparison: any tiny difference in the value counts as a change and
                // raises a notification.
                if (Inner.AspectRatio != value)
                {
                    double a = Inner.AspectRatio;

                    Inner.AspectRatio = value;

                    OnPropertyChanged("AspectRatio", a, value);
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
        /// Hit testing is delegated to the wrapped image mark, which tests against its rendered
        /// output; the redaction mark does not override this.
        /// </summary>
        internal override ImGearARTMarkHitTest HitTestByRendering(ImGearPoint devicePoint, ViewState state, bool isInteractive)
        {
            return Inner.HitTestByRendering(devicePoint, state, isInteractive);
        }


        /// <summary>
        /// Intentionally empty: the type is fixed as IMAGE_EMBEDDED by the Type property.
        /// </summary>
        internal override void InitializeType(ImGearARTMarkType type)
        {
        }

        #endregion

        #region Operation
        /// <summary>
        /// Offsets the embedding rectangle by the requested values.
        /// </summary>
        /// <param name="offsetX">Horizontal offset.</param>
        /// <param name="offsetY">Vertical offset.</param>
        /// <example>
        /// <p>
        /// Moves the embedding rectangle to the right and bottom by 10 pixels.
        /// </p>
        /// <code>
        /// mark.Move(10, 10);
        /// </code>
        /// </example>
        /// <seealso cref="ImGearARTMark.RotationCenter"/>
        public override void Move(int offsetX, int offsetY)
        {
            CheckAccess(ImGearARTAccessRights.Move);

            // The move is applied before notifying, so that handlers see the updated position.
            // Only the axes with a nonzero offset are reported, but OnMarkMoved is always raised.
            Inner.Move(offsetX, offsetY);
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
        /// Rotates the embedding rectangle using the particular center of rotation.
        /// </summary>
        /// <param name="center">The center of rotation.</param>
        /// <param name="rotationAngle">The angle of rotation.</param>
        /// <example>
        /// <p>
        /// Rotates the embedding rectangle by 90 degrees about the center of the mark.
        /// </p>
        /// <code>
        /// mark.Rotate(mark.RotationCenter, ImGearRotationValues.Degrees090);
        /// </code>
        /// </example>
        public override void Rotate(ImGearPoint center, ImGearRotationValues rotationAngle)
        {
            CheckAccess(ImGearARTAccessRights.Move);

            Inner.Rotate(center, rotationAngle);
            OnMarkRotated(center, rotationAngle);
        }

        /// <summary>
        /// Flips the embedding rectangle using the particular center of flipping.
        /// </summary>
        /// <param name="center">The center of flipping.</param>
        /// <param name="flipMode">The direction of flipping.</param>
        public override void Flip(ImGearPoint center, ImGearFlipModes flipMode)
        {
            Inner.Flip(center, flipMode);
            OnMarkFlipped(center, flipMode);
        }

        /// <summary>
        /// Resize the embedding rectangle by the given factors.
        /// </summary>
        /// <param name="scaleX">Horizontal resizing factor.</param>
        /// <param name="scaleY">Vertical resizing factor.</param>
        public override void Scale(double scaleX, double scaleY)
        {
            // The property writes below form one history step when this call starts the group. The
            // group is ended only if this call began it, so a surrounding group stays open.
            bool grouping = TryBeginGroupingHistory();
            ImGearRectangle newBounds = Inner.Bounds;

            newBounds = ImGearARTMark.ScaleRectangle(newBounds, scaleX, scaleY);
            // The setters are used rather than Inner so that each applies its own access check and
            // raises its own change notification.
            X = newBounds.Left;
            Y = newBounds.Top;
            Width = newBounds.Width;
            Height = newBounds.Height;

            if (grouping)
            {
                TryEndGroupingHistory();
            }
            OnMarkScaled(scaleX, scaleY);

        }

        /// <summary>
        /// Returns the bounding rectangle of this embedding rectangle in logical pixels on <see cref="T:ImageGear.Display.ImGearPageDisplay"/> instance.
        /// </summary>
        public override ImGearRectangle GetRenderBounds(IImGearPageDisplay pageDisplay)
        {
            return Inner.GetRenderBounds(pageDisplay);
        }
        #endregion
        #region ARTMark Implementation
        internal override void Refresh()
        {
            Inner.Refresh();
        }

        internal override void Attach(LoadEventsHolder holder)
        {
            Inner.Attach(holder);
        }
        #endregion
    }
}
