/*
 * Opens a WPF Popup holding a TextBox over a text mark or popup-note mark so its text can be
 * edited in place, then writes the typed text back when editing ends. Each constructor converts
 * the mark's image bounds to device pixels and sizes a Grid with a 5-pixel margin around that box.
 * It then positions the popup at the box's top-left and copies the mark's colors, border, font and
 * style into the TextBox before opening the popup and focusing it. Focus loss and popup close both
 * lead to FinishEditing. The first focus loss is ignored; after that, FinishEditing applies the
 * text through the stored setter, closes the popup and calls back into the view.
 */
namespace  ImageGear.Windows.Controls
{
    using System;
    using ImageGear.Core;
    using ImageGear.Display;
    using ImageGear.ART;

    using System.Windows.Controls.Primitives;
    using System.Windows.Media;
    using System.Windows;
    using System.Windows.Controls;


    internal class TextInPlaceEditor
    {
        #region Consts
        /// <summary>
        /// dpiForART (96) is the fallback page resolution and the reference in FontSizeConversion's
        /// last step; dpiForImGear (72) is the divisor that turns a point size into page units.
        /// </summary>
        private static float dpiForART = 96;
        private static float dpiForImGear = 72;
        #endregion

        #region Properties
        /// <summary>
        /// True only while a popup object exists and is open; FinishEditing releases the popup, so
        /// afterwards this is false.
        /// </summary>
        public bool IsActive
        {
            get
            {
                if (this.popup == null)
                    return false;
                else
                    return this.popup.IsOpen; 
            }
        }
        #endregion


        public TextInPlaceEditor(global::A.KEF ticketEditor, ImGearARTText text, global::A.LEF annotatorScrollableView, ImGearARTPage page)
        {
            this.popup = new Popup();
            this.popup.PlacementTarget = annotatorScrollableView.ScrollableView;
            this.popup.Placement = PlacementMode.Custom;
            // The callback always returns a single placement at (0,0), so the popup's position
            // comes only from HorizontalOffset and VerticalOffset set below.
            this.popup.CustomPopupPlacementCallback = (popupSize, targetSize, offset) => { return new CustomPopupPlacement[] { new System.Windows.Controls.Primitives.CustomPopupPlacement(new Point(), System.Windows.Controls.Primitives.PopupPrimaryAxis.None) }; };
            // With StaysOpen false a click outside closes the popup, which raises Closed and ends
            // editing through OnPopupClosed.
            this.popup.StaysOpen = false;
            // Starts true so the first LostFocus only restores focus instead of committing the
            // edit.
            this.isFirstLeave = true;

            this.annotatorScrollableView = annotatorScrollableView;
            this.ticketEditor = ticketEditor;

            // The setter captures this mark, so FinishEditing can commit text the same way for
            // both constructors.
            this.textSetterAction = (value) => { text.ActualText = value; };

            ImGearRectangle textBounds = text.Bounds;
            //you can create mark with negative width and height
            ImGearPoint[] points = new ImGearPoint[] {
				new ImGearPoint(Math.Min(textBounds.Left, textBounds.Right), Math.Min(textBounds.Top, textBounds.Bottom)),
				new ImGearPoint(Math.Max(textBounds.Left, textBounds.Right), Math.Max(textBounds.Top, textBounds.Bottom))
			};
            const int MARGIN_FOR_GRIP = 5;

            // The points are converted in place from image to device coordinates; the swaps after
            // it keep points[0] as the top-left even if the conversion flips an axis.
            page.ConvertCoordinates(annotatorScrollableView, annotatorScrollableView.MF, ImGearCoordConvModes.IMAGE_TO_DEVICE, points);
            if (points[0].X > points[1].X)
            {
                Int32 tmp = points[0].X;
                points[0].X = points[1].X;
                points[1].X = tmp;
            }
            if (points[0].Y > points[1].Y)
            {
                Int32 tmp = points[0].Y;
                points[0].Y = points[1].Y;
                points[1].Y = tmp;
            }
            
            // Sizes are inclusive, adding 1; e.g. device Y values 10 and 59 give a height of 50.
            double height = Math.Abs(points[1].Y - points[0].Y + 1);
            double width = Math.Abs(points[1].X - points[0].X + 1);
            
            // Protection from zero division
            if (height == 0)
            {
                height = 0.01;
            }

            // zoomFactor is image units per device pixel vertically. Example: a mark 200 units
            // high shown 100 pixels high gives 2, so a border 4 units wide becomes 2 pixels in the
            // TextBox.
            double zoomFactor = Math.Abs(textBounds.Height) / height;

            this.grid = new Grid();
            // The Grid is the mark box plus 5 pixels on each side, and the popup is shifted up and
            // left by the same 5, so the TextBox area stays over the mark.
            this.grid.Width = width + MARGIN_FOR_GRIP * 2;
            this.grid.Height = height + MARGIN_FOR_GRIP * 2;

            FrameworkElement pageControl = annotatorScrollableView.ScrollableView as FrameworkElement;
            // pageControl is the same scrollable view, so this transform maps the device corner
            // into the view's own coordinates.
            GeneralTransform tg = annotatorScrollableView.ScrollableView.TransformToVisual(pageControl);
            Point windowPointForTransform = tg.Transform(new Point((float)points[0].X, (float)points[0].Y));

            this.popup.HorizontalOffset = windowPointForTransform.X - MARGIN_FOR_GRIP;
            this.popup.VerticalOffset = windowPointForTransform.Y - MARGIN_FOR_GRIP;
            this.popup.Margin = new Thickness(-1);


            this.editControl = new TextBox();
            this.editControl.Text = text.ActualText;
            this.editControl.Foreground = BrushFromRGBQuad(text.TextColor);
            this.editControl.AcceptsReturn = true;
            this.editControl.TextWrapping = System.Windows.TextWrapping.Wrap;

            
            // With AutoSize, the starting grid size is kept in Tag as a lower bound. On each text
            // change the grid takes the measured text size plus borders and margins, never going
            // below that bound. Example: start 120x40, measured text 150x20, 1-pixel borders give
            // 162 wide; the height of 32 is raised to 40.
            if (text.AutoSize)
            {
                this.editControl.Tag = new System.Windows.Size(grid.Width, grid.Height);
                this.editControl.TextChanged += (obj, e) =>
                    {
                        Size minimal = (Size)this.editControl.Tag;
                        Size textSize = MeasureText(this.editControl);
                        textSize.Width += this.editControl.BorderThickness.Left + this.editControl.BorderThickness.Right + 2 * MARGIN_FOR_GRIP;
                        textSize.Height += this.editControl.BorderThickness.Top + this.editControl.BorderThickness.Bottom + 2 * MARGIN_FOR_GRIP;
                        textSize.Width = Math.Max(textSize.Width, minimal.Width);
                        textSize.Height = Math.Max(textSize.Height, minimal.Height);
                        this.grid.Width = textSize.Width;
                        this.grid.Height = textSize.Height;
                    };
            }
            
            if (text.Border != null)
            {
                // The mark's border width is in image units and is divided by zoomFactor to get
                // screen pixels.
                this.editControl.BorderThickness = new Thickness(text.Border.Width / zoomFactor);
                this.editControl.BorderBrush = BrushFromRGBQuad(text.Border.Color);
            }

            this.editControl.SetValue(Grid.ColumnProperty, 0);
            this.editControl.SetValue(Grid.RowProperty, 0);            
            int index = this.grid.Children.Add(this.editControl);
            this.popup.Child = this.grid;

            // LostFocus and Closed both lead to FinishEditing, which detaches both handlers before
            // closing the popup.
            this.editControl.LostFocus += new RoutedEventHandler(OnLostFocus);            
            
            this.editControl.Background = BrushFromRGBQuad(text.FillColor);
            IImGearSize fontSize = new ImGearSize();
            fontSize.cX = (int)text.FontSize;
            fontSize.cY = (int)text.FontSize;

            // Passing dpiForART makes the final divisor in FontSizeConversion equal to 1.
            float wpfFontSizeForCurrentResolution = FontSizeConversion(text.FontSize, dpiForART);

            this.editControl.FontSize = wpfFontSizeForCurrentResolution;
            
            this.editControl.FontFamily = new System.Windows.Media.FontFamily(text.FontName);

            // Only the Bold and Italic flags are mapped; other bits of FontStyleART do not change
            // the TextBox.
            if ((text.FontStyleART & ImGearARTFontStyles.Bold) == ImGearARTFontStyles.Bold)
                this.editControl.FontWeight = System.Windows.FontWeights.Bold;

            if ((text.FontStyleART & ImGearARTFontStyles.Italic) == ImGearARTFontStyles.Italic)
                this.editControl.FontStyle = FontStyles.Italic;

            this.popup.Closed += new EventHandler(OnPopupClosed);
            this.popup.IsOpen = true;

            // Focus must be AFTER assigning the parent.
            this.editControl.Focus();
        }

        /// <summary>
        /// Follows the same steps as the text-mark constructor for a popup note, except that
        /// placement is Relative and there is no AutoSize handler, so the container keeps its
        /// initial size.
        /// </summary>
        public TextInPlaceEditor(global::A.KEF ticketEditor, ImGearARTPopupText popupText, global::A.LEF annotatorScrollableView, ImGearARTPage page)
        {
            this.popup = new Popup();
            this.popup.PlacementTarget = annotatorScrollableView.ScrollableView;
            // Relative placement offsets the popup from the placement target's top-left by
            // HorizontalOffset and VerticalOffset.
            this.popup.Placement = PlacementMode.Relative;
            this.popup.StaysOpen = false;
            this.isFirstLeave = true;

            this.annotatorScrollableView = annotatorScrollableView;
            this.ticketEditor = ticketEditor;

            this.textSetterAction = (value) => { popupText.ActualText = value; };

            ImGearRectangle noteBounds = popupText.Bounds;
            const int MARGIN_FOR_GRIP = 5;
            ImGearPoint[] corners = new ImGearPoint[] {
                new ImGearPoint(Math.Min(noteBounds.Left, noteBounds.Right), Math.Min(noteBounds.Top, noteBounds.Bottom)),
                new ImGearPoint(Math.Max(noteBounds.Left, noteBounds.Right), Math.Max(noteBounds.Top, noteBounds.Bottom))
            };

            page.ConvertCoordinates(annotatorScrollableView, annotatorScrollableView.MF, ImGearCoordConvModes.IMAGE_TO_DEVICE, corners);
            if (corners[0].X > corners[1].X)
            {
                Int32 swap = corners[0].X;
                corners[0].X = corners[1].X;
                corners[1].X = swap;
            }
            if (corners[0].Y > corners[1].Y)
            {
                Int32 swap = corners[0].Y;
                corners[0].Y = corners[1].Y;
                corners[1].Y = swap;
            }

            double viewHeight = Math.Abs(corners[1].Y - corners[0].Y + 1);
            double viewWidth = Math.Abs(corners[1].X - corners[0].X + 1);

            // Protection from zero division
            if (viewHeight == 0)
            {
                viewHeight = 0.01;
            }

            double zoomFactor = Math.Abs(noteBounds.Height) / viewHeight;

            Grid container = new Grid();
            container.Width = viewWidth + MARGIN_FOR_GRIP * 2;
            container.Height = viewHeight + MARGIN_FOR_GRIP * 2;

            FrameworkElement pageControl = annotatorScrollableView.ScrollableView as FrameworkElement;
            GeneralTransform toPage = annotatorScrollableView.ScrollableView.TransformToVisual(pageControl);
            Point origin = toPage.Transform(new Point(corners[0].X, corners[0].Y));

            this.popup.HorizontalOffset = origin.X - MARGIN_FOR_GRIP;
            this.popup.VerticalOffset = origin.Y - MARGIN_FOR_GRIP;
            this.popup.Margin = new Thickness(-1);

            this.editControl = new TextBox();
            this.editControl.Text = popupText.ActualText;
            this.editControl.Foreground = BrushFromRGBQuad(popupText.TextColor);
            this.editControl.AcceptsReturn = true;
            this.editControl.TextWrapping = System.Windows.TextWrapping.Wrap;

            if (popupText.Border != null)
            {
                this.editControl.BorderThickness = new Thickness(popupText.Border.Width / zoomFactor);
                this.editControl.BorderBrush = BrushFromRGBQuad(popupText.Border.Color);
            }

            this.editControl.SetValue(Grid.ColumnProperty, 0);
            this.editControl.SetValue(Grid.RowProperty, 0);
            container.Children.Add(this.editControl);
            this.popup.Child = container;

            this.editControl.LostFocus += new RoutedEventHandler(OnLostFocus);

            this.editControl.Background = BrushFromRGBQuad(popupText.FillColor);
            this.editControl.FontSize = FontSizeConversion(popupText.FontSize, dpiForART);
            this.editControl.FontFamily = new System.Windows.Media.FontFamily(popupText.FontName);

            if ((popupText.FontStyleART & ImGearARTFontStyles.Bold) == ImGearARTFontStyles.Bold)
                this.editControl.FontWeight = System.Windows.FontWeights.Bold;

            if ((popupText.FontStyleART & ImGearARTFontStyles.Italic) == ImGearARTFontStyles.Italic)
                this.editControl.FontStyle = FontStyles.Italic;

            this.popup.Closed += new EventHandler(OnPopupClosed);
            this.popup.IsOpen = true;

            // Focus must be AFTER assigning the parent.
            this.editControl.Focus();
        }

        #region Final Edit

        /// <summary>
        /// Ends in place editing text and applies changes
        /// </summary>
        public void FinishEditing()
        {
            // The first call only puts focus back and clears the flag, so the edit survives one
            // early focus loss; OnPopupClosed clears the flag itself so that a close always
            // commits.
            if (isFirstLeave)
            {
                this.editControl.Focus();
                isFirstLeave = false;
                return;
            }

            // popup is set to null after the first commit, so any later call does nothing.
            if (this.popup != null)
            {
                // The handlers are detached before IsOpen is set to false, because closing would
                // otherwise raise Closed and enter this method again.
                this.editControl.LostFocus -= OnLostFocus;
                this.popup.Closed -= this.OnPopupClosed;

                // The text is written into the mark before the view is called below.
                this.textSetterAction(this.editControl.Text);

                this.popup.IsOpen = false;
                this.popup = null;
                this.editControl = null;
                this.annotatorScrollableView.JF(false);
                this.annotatorScrollableView.OF();
            }
        }

        /// <summary>
        /// Measure the actual size of the passed text box instance using its formatting.
        /// </summary>
        /// <param name="textBox">TextBox instance to measure</param>
        /// <returns>Actual rendered size</returns>
        static System.Windows.Size MeasureText(TextBox textBox)
        {
            System.Windows.Size textSize = new System.Windows.Size();

            // Measures the whole text as one FormattedText with the box's typeface and size and no
            // maximum width, so lines break only at typed returns. The width includes trailing
            // spaces, so the box also grows while spaces are typed.
            System.Windows.Media.FormattedText formattedText = new System.Windows.Media.FormattedText(
                textBox.Text,
                System.Globalization.CultureInfo.CurrentUICulture,
                System.Windows.FlowDirection.LeftToRight,
                new System.Windows.Media.Typeface(textBox.FontFamily, textBox.FontStyle, textBox.FontWeight, textBox.FontStretch),
                textBox.FontSize,
                textBox.Foreground);

            textSize.Width = formattedText.WidthIncludingTrailingWhitespace;
            textSize.Height = formattedText.Height;

            return textSize;
        }
        #endregion

        /// <summary>
        /// Clears isFirstLeave so the FinishEditing call that follows commits at once instead of
        /// restoring focus.
        /// </summary>
        private void OnPopupClosed(object sender, EventArgs e)
        {
            this.isFirstLeave = false;
            this.FinishEditing();
        }

        
        #region Helpers

        /// <summary>
        /// A null color gives a fully transparent brush. Otherwise alpha is 255 minus Reserved, so
        /// Reserved 0 is opaque and 255 is invisible; e.g. Reserved 64 gives alpha 191.
        /// </summary>
        static SolidColorBrush BrushFromRGBQuad(IImGearRGBQuad color)
        {
            if (color == null)
                return new SolidColorBrush(System.Windows.Media.Color.FromArgb(0, 0, 0, 0));
            else
                return new SolidColorBrush(System.Windows.Media.Color.FromArgb((byte)(255 - color.Reserved), color.Red, color.Green, color.Blue));
        }

        /// <summary>
		/// converts the distance from image coordinate into view
		/// return a length of diagonal
		/// </summary>
		public double ImageDistanceToView(double length)
		{
			// Converts a square with sides of length (at least 1) from image to device units and
			// returns the larger device side, at least 1. The result is truncated to a whole
			// number. Example: length 12 shown at twice the image size gives corners 24 apart, so
			// 24.
			ImGearDoublePoint[] points = new ImGearDoublePoint[2];
			points[0] = new ImGearDoublePoint { X = 0, Y = 0 };
			points[1] = new ImGearDoublePoint { X = Math.Max(length, 1), Y = Math.Max(length, 1) };

			ConvertCoordFromImageToView(points);
            //For negatives apply absolute value
			return (int)Math.Max(Math.Max(Math.Abs(points[1].X - points[0].X), Math.Abs(points[1].Y - points[0].Y)), 1);
		}

        /// <summary>
        /// Convert the points from image coordinates into view
        /// </summary>
        /// <param name="points">array of ImGearDoublePoint</param>
        private void ConvertCoordFromImageToView(ImGearDoublePoint[] points)
        {
            // The points array is converted in place through MF's conversion, with the scrollable
            // view as target.
            this.annotatorScrollableView.MF.ConvertCoordinates(
                this.annotatorScrollableView, ImGearCoordConvModes.IMAGE_TO_DEVICE, points);
        }

        /// <summary>
        /// Translate ART text size to RichTextBox font size
        /// </summary>
        /// <param name="size">Resource size</param>
        /// <returns>Size in RichTestBox UOM</returns>
        public float FontSizeConversion(float size, float dpiFromText)
        {
            // When ImGearART.DisablePPM is set, the size is returned unchanged.
            float realFontForCurrentResolution = size;
            if (!ImGearART.DisablePPM)
            {
                int dpiFromResource = this.GetResolutionFromResource();
                // Scales the size by page dpi over 72, rounding by adding 0.5, then maps that
                // image length to device pixels. Example: size 12 on a 300 dpi page gives 50.5
                // image units, which is about 12 pixels in a view at quarter scale.
                realFontForCurrentResolution = (float)(dpiFromResource * size / dpiForImGear + 0.5);
                realFontForCurrentResolution = (float)ImageDistanceToView(realFontForCurrentResolution);

                //convert font size by measure text in differen resolution for screen of document
                //to text font size for comparing sizes

                float zoomPositive = dpiFromText / dpiForART;
                // The divisor is dpiFromText over 96; the zero check skips the division when
                // dpiFromText is 0.
                if (zoomPositive != 0)
                {
                    realFontForCurrentResolution /= zoomPositive;
                }
            }

            return realFontForCurrentResolution;
        }


        /// <summary>
        /// Get resolution from DIB of page
        /// </summary>
        /// <returns>Resolution from DIB of page</returns>
        internal int GetResolutionFromResource()
        {
            // Returns 96 when there is no MF or no page, or when the page's resolution rounds to 0
            // or less.
            if (this.annotatorScrollableView.MF != null)
            {
                if (this.annotatorScrollableView.MF.Page != null)
                {
                    int dpi = GetDpiFromDIB(this.annotatorScrollableView.MF.Page.DIB);
                    if (dpi > 0)
                        return dpi;
                    else 
                        return (int)dpiForART;
                }
            }
            return (int)dpiForART;
        }

        /// <summary>
        /// Get DPI from DIB
        /// </summary>
        /// <param name="Resource">DIB 
        /// Return DPI of DIB</param>
        internal static int GetDpiFromDIB(ImGearDIB resource)
        {
            // After conversion to inches, Y numerator over Y denominator is read as dots per inch,
            // rounded by adding 0.5 before truncating; e.g. 600 over 2 gives 300. Only the
            // vertical resolution is used.
            ImGearResolution resolution = (ImGearResolution)resource.ImageResolution;
            resolution.ConvertUnits(ImGearResolutionUnits.INCHES);
            return (int)(((double)resolution.YNumerator / (double)resolution.YDenominator) + 0.5);
        }


        #endregion



        #region EventHandlers
        /// <summary>
        /// Every focus loss goes through FinishEditing, whose first-call check decides whether the
        /// edit is committed.
        /// </summary>
        void OnLostFocus(object sender, RoutedEventArgs e)
        {
            FinishEditing();
        }
        #endregion
    
        global::A.KEF ticketEditor;
        global::A.LEF annotatorScrollableView;
        Popup popup;
        /// <summary>
        /// Only the text-mark constructor stores its Grid here, for the AutoSize handler; the
        /// popup-note constructor uses a local Grid.
        /// </summary>
        Grid grid;
        TextBox editControl;
        /// <summary>
        /// True from construction until the first FinishEditing call or the popup's close.
        /// </summary>
        bool isFirstLeave;

        /// <summary>
        /// Each constructor sets this to write into its own mark, so FinishEditing does not need to
        /// know the mark's type.
        /// </summary>
        Action<string> textSetterAction;
    }
}
