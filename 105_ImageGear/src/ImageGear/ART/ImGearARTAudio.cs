#region Using directives
using System;
using ImageGear.Core;
using ImageGear.ART.XML;
using System.Drawing.Imaging;
using ImageGear.Display;
#endregion

namespace ImageGear.ART
{
    /// <summary>
    /// An audio-clip mark whose state lives entirely in an ImGearARTAudioXML object; every property
    /// reads and writes through that object, so replacing it replaces the whole mark state.
    /// </summary>
    public class ImGearARTAudio : ImGearARTMark
    {
        /// <summary>
        /// Field initializer runs before every constructor body, so the two constructors that do
        /// not take an XML object still have one to write Bounds and FileName into.
        /// </summary>
        ImGearARTAudioXML xmlAudio = AnnotationConversion.ArtPageConverter.CreateXmlAudio();

        #region Constructors
        internal ImGearARTAudio( ImGearARTAudioXML xmlAudio )
            : base( ImGearARTMarkType.AUDIO )
        {
            // Adopts the caller's XML object as the backing store, discarding the one created by
            // the field initializer; later edits change the caller's object too.
            this.xmlAudio = xmlAudio;
        }
        /// <summary>
        /// Builds the mark from converted mark data: bounds come straight across, and the file name
        /// comes from whichever ByteBlockText value appears last.
        /// </summary>
        internal ImGearARTAudio( AnnotationConversion.MarkData fromAudio )
            : base( ImGearARTMarkType.AUDIO )
        {
            this.xmlAudio.Bounds = AnnotationConversion.ArtPageConverter.XmlRectFromRectangle( (IImGearRectangle)fromAudio.Bounds );

            foreach ( AnnotationConversion.NamedValue markData in fromAudio.Values )
            {
                // Values of any other type are ignored, so a source without a ByteBlockText leaves
                // FileName at whatever the fresh XML object holds.
                if ( markData.Value is AnnotationConversion.ByteBlockText )
                {
                    AnnotationConversion.ByteBlockText fileName = (AnnotationConversion.ByteBlockText)markData.Value;
                    // Goes through the FileName setter, so the Edit access check and a
                    // property-changed notification both run during construction.
                    this.FileName = fileName.Text;
                }
            }
        }

        /// <summary>
        /// Constructor for the ImageGear for .NET ImGearARTAudio class.
        /// </summary>
        /// <param name="rect">Define the bounds of the ImGearARTAudio object.</param>
        /// <param name="fileName">Path and name of the folder where the file is to reside.</param>
        public ImGearARTAudio( IImGearRectangle rect, string fileName )
            : base( ImGearARTMarkType.AUDIO )
        {
            this.xmlAudio.Bounds = AnnotationConversion.ArtPageConverter.XmlRectFromRectangle( rect );
            this.xmlAudio.FileName = fileName;
        }
        #endregion // Constructors

        #region Copy, Save, and Load Member Functions

        /// <summary>
        /// Writes the file name under the "CUE" key; the loading constructor accepts any
        /// ByteBlockText value regardless of its key.
        /// </summary>
        internal override void SaveData( AnnotationConversion.MarkData toAudio )
        {
            toAudio.Bounds = AnnotationConversion.ArtPageConverter.RectangleFromXml( this.xmlAudio.Bounds );
            AnnotationConversion.ByteBlockText fileName = new AnnotationConversion.ByteBlockText();
            fileName.Text = this.FileName;
            toAudio.AddValue( "CUE", fileName );
        }
        internal ImGearARTAudioXML GetXml()
        {
            return this.xmlAudio;
        }
        #endregion Copy, Save, and Load Member Functions

        #region ImGearARTMark Overridden Members

        internal override object GetStorageValue()
        {
            return GetXml();
        }
        /// <summary>
        /// If the ImGearARTMark object is not associated with a graphic object, the image is used instead. 
        /// The visible selection types are IMAGE_GEAR_SELECTION_RECTANGLE and IMAGE_GEAR_SELECTION_BLINKING_RECTANGLE.
        /// </summary>
        public override ImGearARTSelectionType SelectionType
        {
            get
            {
                // Access is checked before the constant is returned, so reading this property can
                // fail for a caller without View rights.
                CheckAccess( ImGearARTAccessRights.View ); return ImGearARTSelectionType.Rectangle;
            }
        }

        /// <summary>
        /// ImGear for .NET uses this method to render a visible ImGearARTMark object. You typically do not call this method.
        /// </summary>
        /// <param name="renderer">A IImGearARTRenderer object.</param>
        /// <param name="graphics">A System.Drawing.Graphics object.</param>
        internal override void Draw( AnnotationConversion.ViewState renderer, System.Drawing.Graphics graphics )
        {
            // Bounds is copied into a new rectangle before conversion, so the converter gets a
            // separate object rather than the mark's own.
            ImGearRectangle bounds = new ImGearRectangle( Bounds );
            // Converts image coordinates to screen coordinates, taking page orientation, display
            // zoom and the view origin into account; the icon is stretched to fill this rectangle.
            System.Drawing.Rectangle toRect = renderer.Owner.ToScreenRectangle( bounds );

            // The icon is loaded from the assembly resources on every draw; the resource name must
            // match the embedded resource exactly.
            using ( System.IO.Stream redStream = System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream("ImageGear21.Art.Resources.redIcon.bmp") )
            using ( System.Drawing.Image image = System.Drawing.Image.FromStream(redStream) )
            {
            // Green is used as the transparent color of the icon.
            System.Drawing.Color transColor = System.Drawing.Color.FromArgb(0, 255, 0);
            // SetColorKey takes a low and a high color; passing the same color for both makes only
            // pure green (0,255,0) transparent.
            System.Drawing.Color dummy = System.Drawing.Color.FromArgb(0, 255, 0);
            using ( System.Drawing.Imaging.ImageAttributes imageAttribs = new ImageAttributes() )
            {
            imageAttribs.SetColorKey(transColor, dummy);
            // Draws the whole source bitmap into toRect, so the icon scales to the mark's bounds
            // at every zoom level.
            graphics.DrawImage( image, toRect, 0, 0, image.Width, image.Height, System.Drawing.GraphicsUnit.Pixel, imageAttribs );
            }
            }
        }

        /// <summary>
        /// This routine returns a list of ImGearARTMarkHitTest values indicating whether the specified point hits a mark.
        /// </summary>
        /// <param name="pt">An ImGearPoint object on the image</param>
        /// <param name="renderer">A IImGearARTRenderer object.</param>
        /// <param name="fineTune">Determines how accurate the calculation should be. true for high accuracy.</param>
        /// <returns>A enum denoting the hit test results.</returns>
        internal override ImGearARTMarkHitTest HitTestByRendering( ImGearPoint pt, AnnotationConversion.ViewState renderer, bool fineTune )
        {
            // The hit point is mapped into the same space as Bounds before testing; skipping this
            // would compare screen pixels with image coordinates.
            ImGearPoint point = renderer.Owner.ToPagePoint( pt );
            // Only the rectangle is tested, so fineTune has no effect for this mark.
            if ( Bounds.Contains( point ) )
                return ImGearARTMarkHitTest.ONMARK;

            return ImGearARTMarkHitTest.OUTSIDE;
        }

        /// <summary>
        /// Sets the mark type. Internal use only.
        /// </summary>
        /// <param name="type">An enum such as ImGearARTMarkType.TEXT denoting the mark type.</param>
        internal override void InitializeType( ImGearARTMarkType type )
        {
            this.xmlAudio.Mark.Type = (int)type;
        }

        /// <summary>
        /// This routine moves the audio annotation's bounds a relative amount.
        /// </summary>
        /// <param name="offsetX">Horizontal offset distance in client coordinates.</param>
        /// <param name="offsetY">Vertical offset distance in client coordinates.</param>
        public override void Move( int offsetX, int offsetY )
        {
            CheckAccess(ImGearARTAccessRights.Move);

            // CanUndo and CanRedo bracket the coordinate changes; they must stay on either side of
            // the X/Y writes or the undo step will not capture the move.
            bool saved = CanUndo();

            // Each setter raises its own property-changed event, so one move produces X and Y
            // notifications followed by OnMarkMoved.
            X = X + offsetX;
            Y = Y + offsetY;

            CanRedo();
            OnMarkMoved( offsetX, offsetY );
        }

        /// <summary>
        /// This method rotates the audio mark.
        /// </summary>
        /// <param name="center">A ImGearPoint object.</param>
        /// <param name="rotationAngle">Specifies a rotation angle from 0 to 360 degrees.</param>
        public override void Rotate( ImGearPoint center, ImGearRotationValues rotationAngle )
        {
            // Works on a copy of the stored bounds; the X/Y/Width/Height setters below write the
            // result back field by field.
            ImGearRectangle bounds = AnnotationConversion.ArtPageConverter.RectangleFromXml( this.xmlAudio.Bounds );
            // Rotating by 90 or 270 degrees can swap width and height, so all four values are
            // rewritten, not just the position.
            bounds = ImGearARTMark.RotateRectangle( center, bounds, rotationAngle );

            CanUndo();

            X = bounds.Left;
            Y = bounds.Top;
            Width = bounds.Width;
            Height = bounds.Height;

            CanRedo();
            OnMarkRotated( center, rotationAngle );
        }
        /// <summary>
        /// This routine allows you to flip the audio mark.
        /// </summary>
        /// <param name="center">A ImGearPoint object.</param>
        /// <param name="flipMode">Specifies the flip mode, either horizontal, vertical, or both.</param>
        public override void Flip( ImGearPoint center, ImGearFlipModes flipMode )
        {
            ImGearRectangle bounds = AnnotationConversion.ArtPageConverter.RectangleFromXml( this.xmlAudio.Bounds );
            bounds = ImGearARTMark.FlipRectangle( center, bounds, flipMode );

            CanUndo();

            X = bounds.Left;
            Y = bounds.Top;
            Width = bounds.Width;
            Height = bounds.Height;

            CanRedo();
            OnMarkFlipped( center, flipMode );
        }
        /// <summary>
        /// This routine allows you to scale an audio mark. 
        /// </summary>
        /// <param name="scaleX">Scaling factor used to increase or decrease the width of a mark.</param>
        /// <param name="scaleY">Scaling factor used to increase or decrease the height of a mark.</param>
        public override void Scale( double scaleX, double scaleY )
        {
            // Groups the four setter changes into one history entry; the group is closed only when
            // this call opened it, so nested groups are left alone.
            bool redraw = TryBeginGroupingHistory();

            ImGearRectangle bounds = AnnotationConversion.ArtPageConverter.RectangleFromXml( this.xmlAudio.Bounds );
            bounds = ImGearARTMark.ScaleRectangle( bounds, scaleX, scaleY );

            X = bounds.Left;
            Y = bounds.Top;
            Width = bounds.Width;
            Height = bounds.Height;

            if ( redraw )
                TryEndGroupingHistory();
            OnMarkScaled( scaleX, scaleY );
        }
        /// <summary>
        /// This routine returns an ImGearRectangle object holding the client coordinate bounds that you need to update when marks are either visible or selected.
        /// In some cases, a mark is associated with a selection handle that is drawn outside of the mark's Bounds rectangle. In addition
        /// to caring about the Bounds of a visible mark, we need to care about the extra bit of space its selection  handles require.
        /// </summary>
        /// <param name="pageDisplay">Image to be displayed.</param>
        /// <returns>A ImGearRectangle holding the actual invalidation bounds.</returns>
        public override ImGearRectangle GetRenderBounds(IImGearPageDisplay pageDisplay)
        {
            // Collects the mark corners and the selection outline, then returns the union of both,
            // so invalidation also covers handles drawn outside Bounds.
            AnnotationConversion.AnnotationGeometry region = new AnnotationConversion.AnnotationGeometry(pageDisplay);

            region.AddPoint(new ImGearPoint(X, Y));
            region.AddPoint(new ImGearPoint(X + Width, Y + Height));

            // The two values of 4 are the handle and outline margins passed to
            // AddSelectionOutline.
            region.AddSelectionOutline(SelectionType, SelectionPoints, 4, Bounds, 4);
            return region.GetBounds();
        }

        /// <summary>
        /// Packs the info of this ImGearArtAudio into its XML data. Internal use.
        /// </summary>
        internal override void Refresh()
        {
            // Skips packing when the XML or its Mark part is absent, so Refresh on a partly built
            // mark does nothing.
            if ((xmlAudio != null) && (xmlAudio.Mark != null))
            {
                xmlAudio.Mark.UserData = SerializeUserData();
                SaveAttributes(xmlAudio.Mark);
            }
        }

        /// <summary>
        /// Unpacks the info of the XML data into this ImGearArtAudio. Internal use.
        /// </summary>
        /// <param name="page">An ImGearARTPage object. Internal use.</param>
        internal override void Attach(AnnotationConversion.LoadEventsHolder page)
        {
            // User data is cleared first, so a mark with no stored user data attaches with none
            // instead of keeping stale values.
            userDataValue = null;
            // User data is read only when non-empty; the saved attributes are loaded either way, as
            // Refresh saves them either way.
            if ((xmlAudio != null) && (xmlAudio.Mark != null) && (xmlAudio.Mark.UserData != null) && (xmlAudio.Mark.UserData.Length > 0))
            {
                SetUserDataText(xmlAudio.Mark.UserData);
            }
            if ((xmlAudio != null) && (xmlAudio.Mark != null))
                LoadAttributes(xmlAudio.Mark);
        }
        #endregion // ImGearARTMark Overridden Members

        #region ImGearARTAudio Members

        /// <summary>
        /// Gets/sets the x-coordinate of the upper-left corner of the rectangular bounds of the object. 
        /// The default is 0 for the base class. This value is in client coordinates.
        /// </summary>
        public int X
        {
            get { CheckAccess(ImGearARTAccessRights.View); return this.xmlAudio.Bounds.X; }
            set
            {
                CheckAccess(ImGearARTAccessRights.Move);
                // The event fires only on a real change; setting the same value raises no
                // notification and no undo entry.
                if (this.xmlAudio.Bounds.X != value)
                {
                    // Reads the old value through the getter, so the View check also runs; a
                    // caller with Move but no View rights fails here.
                    int old = X;
                    this.xmlAudio.Bounds.X = value;
                    OnPropertyChanged( "X", old, value );
                }
            }
        }

        /// <summary>
        /// Gets/sets the y-coordinate of the upper-left corner of the rectangular bounds of the object. 
        /// The default is 0 for the base class. This value is in client coordinates.
        /// </summary>
        public int Y
        {
            get { CheckAccess(ImGearARTAccessRights.View); return this.xmlAudio.Bounds.Y; }
            set
            {
                CheckAccess(ImGearARTAccessRights.Move);
                if (this.xmlAudio.Bounds.Y != value)
                {
                    int old = Y;
                    this.xmlAudio.Bounds.Y = value;
                    OnPropertyChanged( "Y", old, value );
                }
            }
        }
        /// <summary>
        /// Gets/sets the width of the object. The default width is the width of the image.
        /// </summary>
        public int Width
        {
            get { CheckAccess(ImGearARTAccessRights.View); return this.xmlAudio.Bounds.Width; }
            set
            {
                // Width and Height require Resize rights, while X and Y require Move; Rotate, Flip
                // and Scale set all four, so they need both.
                CheckAccess(ImGearARTAccessRights.Resize);
                if (this.xmlAudio.Bounds.Width != value)
                {
                    int old = Width;
                    this.xmlAudio.Bounds.Width = value;
                    OnPropertyChanged( "Width", old, value );
                }
            }
        }
        /// <summary>
        /// Gets/sets the height of the object. The default height is the height of the image.
        /// </summary>
        public int Height
        {
            get { CheckAccess(ImGearARTAccessRights.View); return this.xmlAudio.Bounds.Height; }
            set
            {
                CheckAccess(ImGearARTAccessRights.Resize);
                if (this.xmlAudio.Bounds.Height != value)
                {
                    int old = Height;
                    this.xmlAudio.Bounds.Height = value;
                    OnPropertyChanged( "Height", old, value );
                }
            }
        }
        #endregion ImGearARTAudio Members

        #region ImGearARTMark Overridden Properties
        /// <summary>
        /// Allows you to hide a mark without deleting it. Returns true if visible, false if not.
        /// </summary>
        public override bool Visible
        {
            get
            {
                CheckAccess(ImGearARTAccessRights.View);
                return this.xmlAudio.Mark.Visible;
            }
            set
            {
                CheckAccess(ImGearARTAccessRights.Edit);
                if (this.xmlAudio.Mark.Visible != value)
                {
                    bool old = Visible;
                    this.xmlAudio.Mark.Visible = value;
                    OnPropertyChanged( "Visible", old, value );
                }
            }
        }
        /// <summary>
        /// Gets the type of mark.
        /// </summary>
        public override ImGearARTMarkType Type
        {
            get
            {
                CheckAccess(ImGearARTAccessRights.View);
                return (ImGearARTMarkType)this.xmlAudio.Mark.Type;
            }
        }
        /// <summary>
        /// The client coordinate bounds of the object. This value is in PageDisplay coordinates, so to get bounds in image coordinates,
        /// this value needs to be converted using ImGearPageDisplay.ConvertCoordinates.
        /// </summary>
        public override ImGearRectangle Bounds
        {
            // A new rectangle is built on every read, so changing the returned object does not
            // move the mark.
            get { CheckAccess(ImGearARTAccessRights.View); return new ImGearRectangle(X, Y, Width, Height); }
        }
        #endregion // ImGearARTMark Overridden Properties

        #region ImGearARTAudio Overridden Properties
        /// <summary>
        /// Gets/sets the path and name of the folder where the file is to reside.
        /// </summary>
        public string FileName
        {
            get
            {
                CheckAccess(ImGearARTAccessRights.View);
                return this.xmlAudio.FileName;
            }
            set
            {
                CheckAccess(ImGearARTAccessRights.Edit);
                // The comparison is string equality, so assigning an equal string raises no change
                // event.
                if (this.xmlAudio.FileName != value)
                {
                    string old = FileName;
                    this.xmlAudio.FileName = value;
                    OnPropertyChanged( "FileName", old, value );
                }
            }
        }
        #endregion ImGearARTAudio Overridden Properties
    }
}
