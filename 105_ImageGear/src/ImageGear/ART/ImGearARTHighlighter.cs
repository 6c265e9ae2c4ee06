/*
 * Wraps an ImGearARTRectangle held in Shape as a highlighter mark. Each property, drawing, storage
 * and geometry call is forwarded to Shape, while this class adds an access-right check and raises
 * change or geometry events afterward. Every public getter requires View. X, Y, Move, Rotate and
 * Flip require Move; Width and Height require Resize; Scale requires both; the UserData, Visible
 * and FillColor setters require Edit. Setters compare before writing, so assigning the current
 * value raises no OnPropertyChanged. Both constructors flag Shape as a highlighter when legacy
 * appearance mode is enabled, and SaveData sets that flag again.
 */
namespace ImageGear.ART
{
    using System;
    using AnnotationConversion;

    /// <summary>
    /// Adds no geometry of its own. Position, size, colour, visibility and user data all live in
    /// Shape, so a change made directly to Shape bypasses the access checks and change events
    /// below.
    /// </summary>
    public class ImGearARTHighlighter : ImGearARTMark
    {
        /// <summary>
        /// The single store for this mark's state. It is created in each constructor and never
        /// replaced, so every member can use it without a null check.
        /// </summary>
        internal ImGearARTRectangle Shape;

        /// <summary>
        /// Initializes a highlighter from stored mark data.
        /// </summary>
        /// <exclude />
        internal ImGearARTHighlighter(MarkData data) {
            // Unlike the public constructor, this one does not assign MarkData.HighlighterOpacity,
            // so the opacity is whatever Shape takes from data.
            Shape = new ImGearARTRectangle(data);

            if (IsLegacyAppearanceModeEnabled)
            {
                Shape.IsHighlighter = true;
            }
        }

        public ImGearARTHighlighter(ImageGear.Core.IImGearRectangle rect, ImageGear.Core.IImGearRGBQuad fillColor) {
            Shape = new ImGearARTRectangle(rect, fillColor);
            // A newly drawn highlighter always starts with the fixed opacity from MarkData,
            // whatever alpha fillColor carries.
            Shape.Opacity = MarkData.HighlighterOpacity;

            if (IsLegacyAppearanceModeEnabled) {
                Shape.IsHighlighter = true;
            }
        }

        public override ImGearARTSelectionType SelectionType {
            get {
                CheckAccess(ImGearARTAccessRights.View);

                return this.Shape.SelectionType;
            }
        }

        public override object UserData {
            get {
                CheckAccess(ImGearARTAccessRights.View);

                return this.Shape.UserData;
            }

            set {
                CheckAccess(ImGearARTAccessRights.Edit);

                // Both sides are typed object, so this is a reference comparison: a boxed value
                // equal to the current one but held in a different instance still counts as a
                // change.
                if (this.Shape.UserData != value) {
                    // The old value is read through the UserData getter, so setting UserData also
                    // has to pass a View check on top of the Edit check above.
                    object old = this.UserData;
                    this.Shape.UserData = value;

                    this.OnPropertyChanged("UserData", old, value);
                }
            }
        }

        public int X {
            get {
                CheckAccess(ImGearARTAccessRights.View);

                return this.Shape.X;
            }

            set {
                CheckAccess(ImGearARTAccessRights.Move);

                // A real change writes Shape.X and then raises OnPropertyChanged with the old and
                // new values. For example, setting X from 10 to 15 reports ("X", 10, 15), and
                // setting it to 10 again reports nothing.
                if (this.Shape.X != value) {
                    int old = this.Shape.X;
                    this.Shape.X = value;
                    this.OnPropertyChanged("X", old, value);
                }
            }
        }

        public int Y {
            get {
                CheckAccess(ImGearARTAccessRights.View);

                return this.Shape.Y;
            }

            set {
                CheckAccess(ImGearARTAccessRights.Move);

                if (this.Shape.Y != value) {
                    int old = this.Shape.Y;
                    this.Shape.Y = value;
                    this.OnPropertyChanged("Y", old, value);
                }
            }
        }

        public int Width {
            get {
                CheckAccess(ImGearARTAccessRights.View);

                return this.Shape.Width;
            }

            set {
                // Size changes are guarded by Resize, separate from the Move right used for X and
                // Y, so the two rights can be granted independently.
                CheckAccess(ImGearARTAccessRights.Resize);

                if (this.Shape.Width != value) {
                    int old = this.Shape.Width;
                    this.Shape.Width = value;
                    this.OnPropertyChanged("Width", old, value);
                }
            }
        }

        public int Height {
            get {
                CheckAccess(ImGearARTAccessRights.View);

                return this.Shape.Height;
            }

            set {
                CheckAccess(ImGearARTAccessRights.Resize);

                if (this.Shape.Height != value) {
                    int old = this.Shape.Height;
                    this.Shape.Height = value;
                    this.OnPropertyChanged("Height", old, value);
                }
            }
        }

        public override bool Visible {
            get {
                CheckAccess(ImGearARTAccessRights.View);

                return this.Shape.Visible;
            }

            set {
                CheckAccess(ImGearARTAccessRights.Edit);
                
                if (this.Shape.Visible != value) {
                    bool old = this.Shape.Visible;
                    this.Shape.Visible = value;
                    this.OnPropertyChanged("Visible", old, value);
                }
            }
        }

        public override ImGearARTMarkType Type {
            get {
                CheckAccess(ImGearARTAccessRights.View);
                // The type is a constant and is never read from Shape, although the View check
                // still runs first.
                return ImGearARTMarkType.HIGHLIGHTER;
            }
        }

        public override ImageGear.Core.ImGearRectangle Bounds {
            get {
                CheckAccess(ImGearARTAccessRights.View);

                return this.Shape.Bounds;
            }
        }

        public ImageGear.Core.IImGearRGBQuad FillColor {
            get {
                CheckAccess(ImGearARTAccessRights.View);

                return this.Shape.FillColor;
            }

            set {
                CheckAccess(ImGearARTAccessRights.Edit);

                // FillColor is an interface type, so != compares references. Assigning a different
                // object with the same colour still raises a change event.
                if (this.Shape.FillColor != value) {
                    ImageGear.Core.IImGearRGBQuad old = this.Shape.FillColor;
                    this.Shape.FillColor = value;
                    this.OnPropertyChanged("FillColor", old, value);
                }
            }
        }

        internal override void SaveData(MarkData data) {
            // Shape writes the stored data first, and the highlighter flag is set again afterwards
            // when legacy appearance mode is on.
            this.Shape.SaveData(data);
            if (IsLegacyAppearanceModeEnabled) {
                Shape.IsHighlighter = true;
            }
        }

        internal override object GetStorageValue() {
            return this.Shape.GetStorageValue();
        }

        internal override void Draw(ViewState view, System.Drawing.Graphics graphics) {
            this.Shape.Draw(view, graphics);
        }

        /// <summary>
        /// The mark type is fixed as HIGHLIGHTER by the Type getter, so there is nothing to
        /// initialise here.
        /// </summary>
        internal override void InitializeType(ImGearARTMarkType type) { }

        public override void Move(int offsetX, int offsetY) {
            CheckAccess(ImGearARTAccessRights.Move);

            this.Shape.Move(offsetX, offsetY);

            // For example, Move(5, 0) moves Shape, raises a property change for X only, and then
            // calls OnMarkMoved(5, 0). Move(0, 0) raises no property change but still calls
            // OnMarkMoved.
            if (offsetX != 0) {
                this.OnPropertyChanged("X");
            }
            if (offsetY != 0) {
                this.OnPropertyChanged("Y");
            }

            this.OnMarkMoved(offsetX, offsetY);
        }

        /// <summary>
        /// Rotate and Flip check Move rights, like Move.
        /// </summary>
        public override void Rotate(ImageGear.Core.ImGearPoint center,
                                    ImageGear.Core.ImGearRotationValues rotationAngle) {
            CheckAccess(ImGearARTAccessRights.Move);
            this.Shape.Rotate(center, rotationAngle);
            // Only OnMarkRotated is raised. Unlike Move, no per-property change for X, Y, Width or
            // Height is reported; the same applies to Flip below.
            this.OnMarkRotated(center, rotationAngle);
        }

        public override void Flip(ImageGear.Core.ImGearPoint center, ImageGear.Core.ImGearFlipModes flipMode) {
            CheckAccess(ImGearARTAccessRights.Move);
            this.Shape.Flip(center, flipMode);
            this.OnMarkFlipped(center, flipMode);
        }

        public override void Scale(double scaleX, double scaleY) {
            CheckAccess(ImGearARTAccessRights.Move);
            // Both rights are checked before anything changes, so a caller missing either one
            // fails with the mark untouched.
            CheckAccess(ImGearARTAccessRights.Resize);
            // The return value tells whether this call opened a history group.
            // TryEndGroupingHistory below is called only in that case, pairing the two calls.
            bool mark = TryBeginGroupingHistory();
            ImageGear.Core.ImGearRectangle rect = this.Shape.Bounds;

            // The new rectangle is computed from Shape.Bounds, then written back through the
            // public X, Y, Width and Height setters. Each setter checks its right again and raises
            // its own change event, and only the values that actually changed are reported.
            rect = ImGearARTMark.ScaleRectangle(rect, scaleX, scaleY);

            // Move and Resize rights are checked above, before any setter runs, so the
            // rectangle is not left partly updated.
            this.X = rect.Left;
            this.Y = rect.Top;
            this.Width = rect.Width;
            this.Height = rect.Height;

            if (mark) {
                this.TryEndGroupingHistory();
            }

            // The scale event fires after any history group opened here has been closed.
            this.OnMarkScaled(scaleX, scaleY);
        }

        /// <summary>
        /// GetRenderBounds, Refresh and Attach forward straight to Shape with no access check, as
        /// Draw and the storage methods above do.
        /// </summary>
        public override ImageGear.Core.ImGearRectangle GetRenderBounds(ImageGear.Display.IImGearPageDisplay pageDisplay) {
            return this.Shape.GetRenderBounds(pageDisplay);
        }

        internal override void Refresh() {
            this.Shape.Refresh();
        }

        internal override void Attach(LoadEventsHolder holder) {
            this.Shape.Attach(holder);
        }
    }
}
