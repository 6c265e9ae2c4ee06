namespace A
{
	using System;
	using System.IO;
	using System.Collections.Generic;
	using System.Windows;
	using System.Windows.Media;
	using System.Windows.Media.Imaging;
	using System.Windows.Shapes;
	using System.Windows.Controls;
	using System.Collections.ObjectModel;
	using ImageGear.ART;
	using ImageGear.Core;
	using ImageGear.Display;

	internal class EPE : NB
	{
		/// <summary>
		/// TextBlock reused by the text hit test for measuring. It is created on first use and
		/// locked while a YOE tester uses it, so concurrent hit tests never share it at the same
		/// time.
		/// </summary>
		private TextBlock textMeasureBlock;

		/// <summary>
		/// Side length, in canvas pixels, of one square selection handle. It starts at 8 and G
		/// replaces it with its rounded D argument; AddHandle, CreatePointHandles, K and every hit
		/// test that looks for handles read it.
		/// </summary>
		private double handleSize = 8.0;

		public EPE()
		{
		}

		/// <summary>
		/// Shared look of selection handles: A is the fill colour, B the outline colour, C the
		/// outline thickness, and D the value assigned to each handle's Opacity.
		/// </summary>
		public struct CPE
		{
			public static readonly Color A = Colors.White;

			public static readonly Color B = Colors.Blue;

			public static readonly int C = 1;

			public static readonly int D = 255;
		}

		/// <summary>
		/// Returns a stream for the first embedded resource of this assembly whose name ends with
		/// A. The match is a suffix test, so A can be a bare file name without the namespace
		/// prefix. If no resource matches, null is returned.
		/// </summary>
		public static Stream J(string A)
		{
			System.Reflection.Assembly executingAssembly = System.Reflection.Assembly.GetExecutingAssembly();
			string[] manifestResourceNames = executingAssembly.GetManifestResourceNames();
			string[] array = manifestResourceNames;

			foreach (string value in array)
			{
				if (value.EndsWith(A))
				{
					return executingAssembly.GetManifestResourceStream(value);
				}
			}

			return null;
		}

		/// <summary>
		/// Builds the square a handle covers, centred on A and handleSize wide, with each
		/// coordinate rounded to an integer. Example: handleSize 8 and A at (100, 50) give Left 96,
		/// Top 46, Width 8 and Height 8. The text hit test uses it to check whether a click lands
		/// on the callout handle.
		/// </summary>
		public IImGearRectangle K(IImGearPoint A)
		{
			return new ImGearRectangle((int)Math.Round(A.X - (handleSize / 2.0)), (int)Math.Round(A.Y - (handleSize / 2.0)), (int)Math.Round(handleSize), (int)Math.Round(handleSize));
		}

		/// <summary>
		/// Adds one handle square centred on center to elements. Canvas.SetLeft and SetTop take the
		/// top-left corner, so half of handleSize is subtracted from each coordinate.
		/// </summary>
		private void AddHandle(ref List<UIElement> elements, ImGearPoint center)
		{
			Rectangle rectangle = new Rectangle();
			rectangle.Opacity = (double)CPE.D;
			rectangle.Fill = new SolidColorBrush(Color.FromArgb(CPE.A.A, CPE.A.R, CPE.A.G, CPE.A.B));
			rectangle.Stroke = new SolidColorBrush(Color.FromArgb(CPE.B.A, CPE.B.R, CPE.B.G, CPE.B.B));
			rectangle.StrokeThickness = (double)CPE.C;
			rectangle.Width = handleSize;
			rectangle.Height = handleSize;
			Canvas.SetLeft(rectangle, (double)center.X - (handleSize / 2.0));
			Canvas.SetTop(rectangle, (double)center.Y - (handleSize / 2.0));
			elements.Add(rectangle);
		}

		/// <summary>
		/// Returns the selection visuals for a rectangular mark. With handles, it returns eight
		/// squares and writes a thin black outline straight into the presentation's canvas. Without
		/// handles, it returns one rectangle whose stroke is a tiled pattern image.
		/// </summary>
		private IList<UIElement> CreateBoundsHandles(IImGearRectangle bounds, ref KPE presentation, bool showHandles)
		{
			List<UIElement> list = new List<UIElement>();

			if (showHandles)
			{
				// Midpoints of the edges, rounded with Math.Round's default to-even rule. Example:
				// Left 10 and Width 21 give 10 + Round(10.5) = 10 + 10 = 20.
				int num = bounds.Left + (int)Math.Round((double)bounds.Width / 2.0);
				int num2 = bounds.Top + (int)Math.Round((double)bounds.Height / 2.0);
				// Handles go around the box from the middle of the left edge, down through the
				// bottom corners, up the right edge and across the top, ending at the top-left
				// corner.
				AddHandle(ref list, new ImGearPoint(bounds.Left, num2));
				AddHandle(ref list, new ImGearPoint(bounds.Left, bounds.Bottom));
				AddHandle(ref list, new ImGearPoint(num, bounds.Bottom));
				AddHandle(ref list, new ImGearPoint(bounds.Right, bounds.Bottom));
				AddHandle(ref list, new ImGearPoint(bounds.Right, num2));
				AddHandle(ref list, new ImGearPoint(bounds.Right, bounds.Top));
				AddHandle(ref list, new ImGearPoint(num, bounds.Top));
				AddHandle(ref list, new ImGearPoint(bounds.Left, bounds.Top));
				Rectangle rectangle = new Rectangle();
				rectangle.Stroke = new SolidColorBrush(Colors.Black);
				rectangle.StrokeThickness = 1.0;
				rectangle.Width = bounds.Width;
				rectangle.Height = bounds.Height;
				Canvas.SetLeft(rectangle, bounds.Left);
				Canvas.SetTop(rectangle, bounds.Top);
				// The outline is added to the canvas here, before G adds the returned handles, so
				// the handles are drawn on top of it.
				presentation.K.Children.Add(rectangle);
			}
			else
			{
				Rectangle rectangle2 = new Rectangle();
				Canvas.SetLeft(rectangle2, bounds.Left);
				Canvas.SetTop(rectangle2, bounds.Top);
				// An odd width or height is raised by one, so 21 becomes 22, while 20 stays 20.
				rectangle2.Width = ((bounds.Width % 2 == 0) ? bounds.Width : (bounds.Width + 1));
				rectangle2.Height = ((bounds.Height % 2 == 0) ? bounds.Height : (bounds.Height + 1));
				BitmapImage bitmapImage = new BitmapImage();
				// The pattern image comes from an embedded resource found through J by its name
				// suffix.
				Stream s = J(KRE.B(132));
				bitmapImage.BeginInit();
				bitmapImage.StreamSource = s;
				bitmapImage.EndInit();
				ImageBrush imageBrush = new ImageBrush();
				imageBrush.ImageSource = bitmapImage;
				imageBrush.TileMode = TileMode.Tile;
				// The image is tiled in 4 by 4 pixel cells in absolute canvas units, the same as
				// the 4 pixel stroke, so the pattern does not change scale with the size of the
				// rectangle.
				imageBrush.Viewport = new Rect(0.0, 0.0, 4.0, 4.0);
				imageBrush.ViewportUnits = BrushMappingMode.Absolute;
				imageBrush.Stretch = Stretch.None;
				rectangle2.Stroke = imageBrush;
				rectangle2.StrokeThickness = 4.0;
				list.Add(rectangle2);
			}

			return list;
		}

		/// <summary>
		/// Builds one handle square, styled like AddHandle's, for each point, which must already be
		/// in canvas coordinates. An empty array gives an empty list.
		/// </summary>
		private IList<UIElement> CreatePointHandles(ImGearPoint[] points)
		{
			List<UIElement> list = new List<UIElement>();
			foreach (ImGearPoint imGearPoint in points)
			{
				Rectangle rectangle = new Rectangle();
				rectangle.Opacity = (double)CPE.D;
				rectangle.Fill = new SolidColorBrush(Color.FromArgb(CPE.A.A, CPE.A.R, CPE.A.G, CPE.A.B));
				rectangle.Stroke = new SolidColorBrush(Color.FromArgb(CPE.B.A, CPE.B.R, CPE.B.G, CPE.B.B));
				rectangle.StrokeThickness = (double)CPE.C;
				rectangle.Width = handleSize;
				rectangle.Height = handleSize;
				Canvas.SetLeft(rectangle, (double)imGearPoint.X - (handleSize / 2.0));
				Canvas.SetTop(rectangle, (double)imGearPoint.Y - (handleSize / 2.0));
				list.Add(rectangle);
			}

			return list;
		}

		/// <summary>
		/// Removes earlier mark output from the presentation's canvas. On a layout-only WPF update
		/// it removes selectively; otherwise it clears every child.
		/// </summary>
		public void E(ZC A)
		{
			KPE kPE = A as KPE;
			ImGearDisplayScaleSettings l = kPE.L;
			if (l is ImGearWpfDisplayScaleSettings && (l as ImGearWpfDisplayScaleSettings).UpdateLayoutOnly)
			{
				Canvas k = kPE.K;
				// Walks backwards so that removing a child does not shift the indices still to be
				// visited.
				for (int num = k.Children.Count - 1; num >= 0; num--)
				{
					UIElement uIElement = k.Children[num];
					// Every child whose exact type is not Canvas is removed. Child Canvases are
					// kept unless their Tag holds the type name of a line, polyline, protractor,
					// ruler or poly-ruler mark; a Canvas with no Tag is kept.
					if (uIElement.GetType() != typeof(Canvas))
					{
						k.Children.Remove(uIElement);
						continue;
					}

					Canvas canvas = uIElement as Canvas;
					if (canvas == null)
					{
						continue;
					}

					string text = canvas.Tag as string;
					if (string.IsNullOrEmpty(text))
					{
						continue;
					}

					if (!(text == typeof(ImGearARTLine).Name) && !(text == typeof(ImGearARTPolyline).Name) && !(text == typeof(ImGearARTProtractor).Name) && !(text == typeof(ImGearARTRuler).Name) && !(text == typeof(ImGearARTPolyRuler).Name))
					{
						continue;
					}

					k.Children.Remove(uIElement);
				}

				return;
			}

			kPE.K.Children.Clear();
		}

		/// <summary>
		/// Switches off WPF hit testing for everything now on the presentation's canvas, so pointer
		/// input passes through the drawn marks.
		/// </summary>
		public void F(ZC A)
		{
			Canvas k = ((KPE)A).K;
			foreach (UIElement child in k.Children)
			{
				child.IsHitTestVisible = false;
			}
		}

		/// <summary>
		/// Draws selection visuals for mark A. D becomes the new handle size and E chooses handles
		/// or the patterned outline for box-shaped selections. A has to be an ImGearARTSelection,
		/// since the cast is not checked. Any selection type other than points or rectangle draws
		/// nothing.
		/// </summary>
		public void G(ImGearARTMark A, ZC B, QC C, double D, bool E)
		{
			// Rounds D before storing it, which also changes the handle size that later hit tests
			// use.
			handleSize = (int)Math.Round(D);
			KPE kPE = B as KPE;
			Canvas k = kPE.K;
			if (k == null)
			{
				return;
			}

			switch (((ImGearARTSelection)A).SelectionType)
			{
				default:
					return;
				case ImGearARTSelectionType.ARTST_POINTS:
				{
					// A point selection with no points draws nothing.
					if (((ImGearARTSelection)A).SelectionPoints == null)
					{
						break;
					}

					ReadOnlyCollection<ImGearPoint> selectionPoints2 = ((ImGearARTSelection)A).SelectionPoints;
					ImGearPoint[] array2 = new ImGearPoint[selectionPoints2.Count];
					for (int j = 0; j < selectionPoints2.Count; j++)
					{
						// Each selection point is mapped to canvas coordinates before its handle
						// is built around it.
						IImGearPoint imGearPoint2 = C.K(selectionPoints2[j]);
						array2[j].X = imGearPoint2.X;
						array2[j].Y = imGearPoint2.Y;
					}

					{
						foreach (UIElement item2 in CreatePointHandles(array2))
						{
							k.Children.Add(item2);
						}

						break;
					}
				}
				case ImGearARTSelectionType.ARTST_RECTANGLE:
				{
					// A popup text that is closed gets no selection visuals.
					if (A is ImGearARTPopupText imGearARTPopupText && !imGearARTPopupText.IsOpen)
					{
						return;
					}

					IImGearRectangle iImGearRectangle = C.K(A.Bounds);
					IList<UIElement> list = CreateBoundsHandles(iImGearRectangle, ref kPE, E);
					foreach (UIElement item3 in list)
					{
						k.Children.Add(item3);
					}

					if (!(A is ImGearARTText))
					{
						break;
					}

					// A text mark with a callout also gets a handle at the callout tip. The
					// callout is stored relative to the mark's top-left corner, so Bounds.Left and
					// Bounds.Top are added before mapping to canvas coordinates. Example: callout
					// (5, 7) and bounds at (100, 200) give the mark point (105, 207).
					ImGearARTText imGearARTText = (ImGearARTText)A;
					if (imGearARTText.Callout != null)
					{
						IImGearPoint imGearPoint = new ImGearPoint
						{
							X = imGearARTText.Callout.X + A.Bounds.Left,
							Y = imGearARTText.Callout.Y + A.Bounds.Top
						};
						imGearPoint = C.K(imGearPoint);
						ImGearPoint[] selectionPoints = new ImGearPoint[1]
						{
							new ImGearPoint(imGearPoint)
						};
						IList<UIElement> list2 = CreatePointHandles(selectionPoints);
						k.Children.Add(list2[0]);
					}

					break;
				}
			}
		}

		/// <summary>
		/// Draws a rectangle mark as one WPF Rectangle built by BRE.UB from the mark's bounds in
		/// canvas coordinates. When the mark has no border, its width, colour and style are passed
		/// as null.
		/// </summary>
		public void H(ImGearARTRectangle A, ZC B, QC C)
		{
			KPE kPE = B as KPE;
			Canvas k = kPE.K;
			if (k == null)
			{
				return;
			}

			IImGearRectangle iImGearRectangle = C.K(A.Bounds);
			int? num = null;
			IImGearRGBQuad iImGearRGBQuad = null;
			ImGearARTPenStyle? iMGAP_Style = null;
			if (A.Border != null)
			{
				num = C.K(A.Border.Width);
				iImGearRGBQuad = A.Border.Color;
				iMGAP_Style = A.Border.Style;
			}

			// Highlighter rectangles always use opacity 255, whatever Opacity the mark holds.
			int iMG_Opacity = (A.IsHighlighter ? 255 : A.Opacity);
			Rectangle element = BRE.UB(iImGearRectangle, iMG_Opacity, A.FillColor, num, iImGearRGBQuad, iMGAP_Style);
			k.Children.Add(element);
		}

		public void H(ImGearARTText A, ZC B, QC C)
		{
			new XOE(A, (KPE)B, C).I();
		}

		/// <summary>
		/// Draws an image mark by rendering its page through a presentation page display into the
		/// canvas. With no display or no page, it draws a hatched placeholder, and only for a
		/// visible mark. A plain page display is wrapped in a presentation display and written back
		/// through D, so later calls reuse the wrapper.
		/// </summary>
		public void H(ImGearARTImage A, ZC B, QC C, ref IImGearPageDisplay D)
		{
			KPE kPE = B as KPE;
			IImGearRectangle iImGearRectangle = C.K(A.Bounds);
			if (D == null || D.Page == null)
			{
				if (A.Visible)
				{
					MissingImageRenderer renderer = new MissingImageRenderer(A, B, C);
					renderer.Render();
				}

				return;
			}

			ImGearPresentationPageDisplay imGearPresentationPageDisplay;
			if (D is ImGearPresentationPageDisplay)
			{
				imGearPresentationPageDisplay = D as ImGearPresentationPageDisplay;
			}
			else
			{
				imGearPresentationPageDisplay = new ImGearPresentationPageDisplay((ImGearPageDisplay)D);
				D = imGearPresentationPageDisplay;
			}

			// Device and clip rectangles are both set to the mark's canvas bounds, so the page is
			// laid out inside the mark and nothing is drawn outside it.
			imGearPresentationPageDisplay.Layout.DeviceRect.Left = iImGearRectangle.Left;
			imGearPresentationPageDisplay.Layout.DeviceRect.Top = iImGearRectangle.Top;
			imGearPresentationPageDisplay.Layout.DeviceRect.Right = iImGearRectangle.Right;
			imGearPresentationPageDisplay.Layout.DeviceRect.Bottom = iImGearRectangle.Bottom;
			imGearPresentationPageDisplay.Layout.ClipRect.Left = iImGearRectangle.Left;
			imGearPresentationPageDisplay.Layout.ClipRect.Top = iImGearRectangle.Top;
			imGearPresentationPageDisplay.Layout.ClipRect.Right = iImGearRectangle.Right;
			imGearPresentationPageDisplay.Layout.ClipRect.Bottom = iImGearRectangle.Bottom;
			AnnotationConversion.AlignmentSettings mB = new AnnotationConversion.AlignmentSettings();
			// Fit mode and alignment are adjusted for the converter's orientation setting (C.P)
			// before they are copied into the layout.
			mB.ApplyOrientation(C.P, A.FitMode, A.AlignmentH, A.AlignmentV);
			imGearPresentationPageDisplay.Layout.Alignment.Horizontal = mB.HorizontalAlignment;
			imGearPresentationPageDisplay.Layout.Alignment.Vertical = mB.VerticalAlignment;
			imGearPresentationPageDisplay.Layout.FitMode = mB.FitMode;
			// No background is painted, so only the page image covers the marks underneath.
			imGearPresentationPageDisplay.Background.Mode = ImGearBackgroundModes.BM_NONE;
			ImGearOrientation imGearOrientation = ImGearOrientation.L(C.P, A.Orientation);
			ImGearRenderSettings imGearRenderSettings = new ImGearRenderSettings();
			// Raster pages use the presentation's own scale settings; any other page type uses
			// native display scaling.
			imGearRenderSettings.ImageScaleSettings = ((!(D.Page is ImGearRasterPage)) ? new ImGearNativeDisplayScaleSettings() : kPE.L);
			imGearRenderSettings.DrawImage = true;
			// The canvas is sized to the scrollable view's client area when there is one, or else
			// to its parent Canvas. If neither exists, its size is left as it was.
			if (kPE.ScrollableView != null)
			{
				kPE.K.Width = kPE.ScrollableView.ClientRectangle.Width;
				kPE.K.Height = kPE.ScrollableView.ClientRectangle.Height;
			}
			else if (kPE.K.Parent is Canvas)
			{
				Canvas canvas = kPE.K.Parent as Canvas;
				kPE.K.Width = canvas.Width;
				kPE.K.Height = canvas.Height;
			}

			imGearPresentationPageDisplay.Orientation.Value = imGearOrientation.Value;
			// Moves the page's named child canvas to the end of the children before drawing, so it
			// is drawn on top of the marks added earlier.
			BringCanvasToFront(kPE.K, ((ImGearPageDisplay)imGearPresentationPageDisplay.InternalUseOnly()).Name);
			imGearPresentationPageDisplay.DrawToCanvas(kPE.K, imGearRenderSettings);
			Canvas containerCanvas = (B as KPE).K;
			// Finds the child canvas the page was drawn into, looked up by the display's name, so
			// its visibility and background can be set below.
			Canvas canvasWithDisplayedPage = O(containerCanvas, ((ImGearPageDisplay)imGearPresentationPageDisplay.InternalUseOnly()).Name);
			if (A.Border != null && A.Border.Width > 0 && A.Border.Color != null)
			{
				// The border is added after the page image, so it is drawn over the image's edge.
				Rectangle rectangle = BuildBorder(iImGearRectangle, A.Border, C);
				kPE.K.Children.Add(rectangle);
			}

			if (canvasWithDisplayedPage != null)
			{
				ImGearWpfDisplayScaleSettings imGearWpfDisplayScaleSettings = imGearRenderSettings.ImageScaleSettings as ImGearWpfDisplayScaleSettings;
				// Background removal is skipped on layout-only updates. It runs only when the page
				// has transparency and the first child of the page canvas is a WPF Image; the
				// transparency display colour is then removed from that image.
				if (imGearWpfDisplayScaleSettings == null || !imGearWpfDisplayScaleSettings.UpdateLayoutOnly)
				{
					if (imGearPresentationPageDisplay.Page.Transparency != null && canvasWithDisplayedPage.Children.Count > 0 && canvasWithDisplayedPage.Children[0] is System.Windows.Controls.Image)
					{
						System.Windows.Controls.Image image = canvasWithDisplayedPage.Children[0] as System.Windows.Controls.Image;
						Color whiteColor = new Color
						{
							R = D.Page.Transparency.DisplayColor.Red,
							G = D.Page.Transparency.DisplayColor.Green,
							B = D.Page.Transparency.DisplayColor.Blue
						};
						new ARE(image, whiteColor).RemoveBackground();
					}
				}

				// Hiding the mark collapses the page canvas instead of removing it, so the
				// rendered content stays in the canvas.
				canvasWithDisplayedPage.Visibility = ((!A.Visible) ? Visibility.Collapsed : Visibility.Visible);
			}
		}

		/// <summary>
		/// Builds the border rectangle for an image mark. The border width is converted with the
		/// converter's K, and a converted width of exactly 1 becomes 0.5. The colour is built by
		/// DQE.A with 255 as the first argument, and the dash pattern follows the border style.
		/// </summary>
		private Rectangle BuildBorder(IImGearRectangle bounds, ImGearARTBorder border, QC converter)
		{
			Rectangle rectangle = new Rectangle();
			double num = converter.K(border.Width);
			if (num == 1.0)
			{
				num = 0.5;
			}

			rectangle.Width = bounds.Width;
			rectangle.Height = bounds.Height;
			Canvas.SetLeft(rectangle, bounds.Left);
			Canvas.SetTop(rectangle, bounds.Top);
			rectangle.StrokeThickness = num;
			rectangle.Stroke = new SolidColorBrush(DQE.A(255, border.Color));
			SetDashPattern(rectangle.StrokeDashArray, border.Style);
			return rectangle;
		}

		/// <summary>
		/// Uses DQE.F's dash values for style. When it returns null, the dash array is cleared,
		/// which gives a solid line; otherwise the values are appended in the order returned.
		/// </summary>
		private static void SetDashPattern(DoubleCollection dashArray, ImGearARTPenStyle style)
		{
			double[] array = DQE.F(style);
			if (array == null)
			{
				dashArray.Clear();
				return;
			}

			for (int i = 0; i < array.Length; i++)
			{
				dashArray.Add(array[i]);
			}
		}

		/// <summary>
		/// Returns the first child of A whose exact type is Canvas and which matches B, or null if
		/// none does. A non-null B must equal the canvas Name in an ordinal comparison. A null B
		/// picks the first such canvas whose first child is a WPF Image.
		/// </summary>
		public static Canvas O(Canvas A, string B)
		{
			Canvas result = null;
			Canvas canvas = null;
			foreach (UIElement child in A.Children)
			{
				if (!(child.GetType() == typeof(Canvas)))
				{
					continue;
				}

				canvas = child as Canvas;
				if (B == null)
				{
					if (canvas.Children[0] is System.Windows.Controls.Image)
					{
						canvas = (result = canvas);
						break;
					}

					continue;
				}

				if (string.CompareOrdinal(canvas.Name, B) == 0)
				{
					canvas = (result = canvas);
					break;
				}
			}

			return result;
		}

		public void H(ImGearARTPolygon A, ZC B, QC C)
		{
			new ImageGear.Display.Wpf.XAMLPolygonVisual(A, (ImageGear.Display.Wpf.Parameters)B, new ImageGear.Display.Wpf.RenderShapeConverter(C)).I();
		}

		public void H(ImGearARTPolyline A, ZC B, QC C)
		{
			new PolylineMarkRenderer(A, (KPE)B, C).I();
		}

		public void H(ImGearARTLine A, ZC B, QC C)
		{
			new RQE(A, (KPE)B, C).I();
		}

		public void H(ImGearARTEllipse A, ZC B, QC C)
		{
			new IQE(A, (KPE)B, C).I();
		}

		public void H(ImGearARTRuler A, ZC B, QC C)
		{
			new TQE(A, (KPE)B, C).I();
		}

		public void H(ImGearARTPolyRuler A, ZC B, QC C)
		{
			new ImageGear.Display.Wpf.XAMLPolyRulerVisual(A, (ImageGear.Display.Wpf.Parameters)B, new ImageGear.Display.Wpf.RenderShapeConverter(C)).I();
		}

		public void H(ImGearARTProtractor A, ZC B, QC C)
		{
			new ZOE(A, (KPE)B, C).I();
		}

		public void H(ImGearARTPoint A, ZC B, QC C)
		{
			new ImageGear.Display.Wpf.XAMLPointVisual(A, (ImageGear.Display.Wpf.Parameters)B, new ImageGear.Display.Wpf.RenderShapeConverter(C)).I();
		}

		public void H(ImGearARTCurve A, ZC B, QC C)
		{
			new VQE(A, (KPE)B, C).I();
		}

		/// <summary>
		/// Custom marks are drawn by the controller registered for their UserType. If no controller
		/// is registered, nothing is drawn.
		/// </summary>
		public void H(ImGearARTCustomMark A, ZC B, QC C)
		{
			ImGearARTCustomPresentationController customController = ImGearARTCustomPresentationController.GetCustomController(A.UserType);
			if (customController != null)
			{
				customController.C(A, B, C);
			}
		}

		/// <summary>
		/// Draws a popup text mark, passing on a presentation display of the popup icon page when
		/// the presentation has an icon. A plain display is wrapped and written back through D.
		/// With no display, a new one is made for the icon page, and an existing display is
		/// switched to the icon page if it shows another.
		/// </summary>
		public void H(ImGearARTPopupText A, ZC B, QC C, ref IImGearPageDisplay D)
		{
			ImGearPresentationPageDisplay imGearPresentationPageDisplay = null;
			if (D is ImGearPresentationPageDisplay)
			{
				imGearPresentationPageDisplay = (ImGearPresentationPageDisplay)D;
			}
			else if (D != null)
			{
				imGearPresentationPageDisplay = new ImGearPresentationPageDisplay((ImGearPageDisplay)D);
				D = imGearPresentationPageDisplay;
			}

			if (B.PopupTextIcon != null)
			{
				if (D == null)
				{
					imGearPresentationPageDisplay = new ImGearPresentationPageDisplay((ImGearPage)B.PopupTextIcon, ImGearPageDisplay.HB());
					D = imGearPresentationPageDisplay;
				}

				if (imGearPresentationPageDisplay.Page != B.PopupTextIcon)
				{
					imGearPresentationPageDisplay.Page = B.PopupTextIcon;
				}
			}
			else
			{
				// With no icon configured, D is cleared as well, and the renderer gets a null
				// display.
				D = null;
				imGearPresentationPageDisplay = null;
			}

			new PopupTextMarkRenderer(A, (KPE)B, C, imGearPresentationPageDisplay).I();
		}

		/// <summary>
		/// Hit-tests a line. With E false the tester's result is returned as is. With E true, a
		/// selected line whose result is inside is checked against handles at its two end points,
		/// so a click on an end reports a marker.
		/// </summary>
		public ImGearARTMarkHitTest I(ImGearARTLine A, ImGearDoublePoint B, ZC C, QC D, bool E)
		{
			ImGearARTMarkHitTest result = new SQE(B, A, (KPE)C, D).E();
			if (!E)
			{
				return result;
			}

			if (C.IsMarkSelected && result == ImGearARTMarkHitTest.AMHT_INSIDE)
			{
				return HitTestHandles(A.StartPoint, A.EndPoint, B, D);
			}

			return result;
		}

		/// <summary>
		/// Hit-tests a text mark. A click on the callout handle of a selected mark wins first.
		/// Otherwise the YOE tester decides, and for a selected mark that result is refined: with E
		/// false, inside becomes marker near the bounds outline; with E true, any result other than
		/// marker becomes marker on one of the eight bounds handles.
		/// </summary>
		public ImGearARTMarkHitTest I(ImGearARTText A, ImGearDoublePoint B, ZC C, QC D, bool E)
		{
			if (textMeasureBlock == null)
			{
				textMeasureBlock = new TextBlock();
			}

			if (C.IsMarkSelected)
			{
				// The raw hit point is truncated to integers and compared with the callout handle
				// square in canvas coordinates.
				ImGearPoint imGearPoint = new ImGearPoint((int)B.X, (int)B.Y);
				if (A.Callout != null)
				{
					ImGearPoint point = default(ImGearPoint);
					point.X = A.Callout.X + A.Bounds.Left;
					point.Y = A.Callout.Y + A.Bounds.Top;
					IImGearPoint iImGearPoint = point;
					iImGearPoint = D.K(iImGearPoint);
					IImGearRectangle iImGearRectangle = K(iImGearPoint);
					if (iImGearRectangle.Contains(imGearPoint))
					{
						return ImGearARTMarkHitTest.AMHT_MARKER;
					}
				}
			}

			ImGearARTMarkHitTest result = ImGearARTMarkHitTest.AMHT_INSIDE;
			lock (textMeasureBlock)
			{
				result = new YOE(B, A, textMeasureBlock, C, D).F();
			}

			if (!E)
			{
				if (C.IsMarkSelected && result == ImGearARTMarkHitTest.AMHT_INSIDE)
				{
					// The hit point is mapped back to mark coordinates to compare it with
					// A.Bounds. The tolerance is handleSize in canvas pixels, not converted.
					IImGearDoublePoint iImGearDoublePoint = D.L(B);
					ImGearPoint imGearPoint2 = new ImGearPoint((int)iImGearDoublePoint.X, (int)iImGearDoublePoint.Y);
					return HitTestOutline(A.Bounds, imGearPoint2, (int)Math.Round(handleSize));
				}
			}
			else if (C.IsMarkSelected && result != ImGearARTMarkHitTest.AMHT_MARKER)
			{
				if (HitTestHandles(A.Bounds, B, D) == ImGearARTMarkHitTest.AMHT_MARKER)
				{
					return ImGearARTMarkHitTest.AMHT_MARKER;
				}
			}

			return result;
		}

		/// <summary>
		/// Hit-tests an ellipse. When it is selected and the point is inside, E true checks the
		/// eight bounds handles; E false checks nearness to the bounds outline, with handleSize as
		/// tolerance, on the point mapped back to mark coordinates.
		/// </summary>
		public ImGearARTMarkHitTest I(ImGearARTEllipse A, ImGearDoublePoint B, ZC C, QC D, bool E)
		{
			ImGearARTMarkHitTest iMGAMHT_HitCode = new JQE(B, A, (KPE)C, D).E();
			if (C.IsMarkSelected && iMGAMHT_HitCode == ImGearARTMarkHitTest.AMHT_INSIDE)
			{
				if (E)
				{
					return HitTestHandles(A.Bounds, B, D);
				}

				IImGearDoublePoint iImGearDoublePoint = D.L(B);
				ImGearPoint imGearPoint = new ImGearPoint((int)iImGearDoublePoint.X, (int)iImGearDoublePoint.Y);
				iMGAMHT_HitCode = HitTestOutline(A.Bounds, imGearPoint, (int)Math.Round(handleSize));
			}

			return iMGAMHT_HitCode;
		}

		/// <summary>
		/// The polygon, polyline, rectangle, ruler, poly-ruler, protractor, point and curve tests
		/// below follow one pattern: run the shape's tester; with E true and a selected mark whose
		/// result is inside, return marker if the point lies on a handle and inside otherwise.
		/// </summary>
		public ImGearARTMarkHitTest I(ImGearARTPolygon A, ImGearDoublePoint B, ZC C, QC D, bool E)
		{
			ImGearARTMarkHitTest result = new ShapePolygon(B, A, (ImageGear.Display.Wpf.Parameters)C, new ImageGear.Display.Wpf.RenderShapeConverter(D)).Eval();
			if (!E)
			{
				return result;
			}

			if (C.IsMarkSelected && result == ImGearARTMarkHitTest.AMHT_INSIDE)
			{
				return HitTestHandles(A.SelectionPoints, B, D);
			}

			return result;
		}

		public ImGearARTMarkHitTest I(ImGearARTPolyline A, ImGearDoublePoint B, ZC C, QC D, bool E)
		{
			ImGearARTMarkHitTest result = new PolylineMarkHitTester(B, A, C, D).HitTest();
			if (!E)
			{
				return result;
			}

			if (C.IsMarkSelected && result == ImGearARTMarkHitTest.AMHT_INSIDE)
			{
				return HitTestHandles(A.SelectionPoints, B, D);
			}

			return result;
		}

		public ImGearARTMarkHitTest I(ImGearARTRectangle A, ImGearDoublePoint B, ZC C, QC D, bool E)
		{
			ImGearARTMarkHitTest result = new CRE(B, A, (KPE)C, D).HitTest();
			if (!E)
			{
				return result;
			}

			if (C.IsMarkSelected && result == ImGearARTMarkHitTest.AMHT_INSIDE)
			{
				return HitTestHandles(A.Bounds, B, D);
			}

			return result;
		}

		public ImGearARTMarkHitTest I(ImGearARTRuler A, ImGearDoublePoint B, ZC C, QC D, bool E)
		{
			ImGearARTMarkHitTest result = new UQE(B, A, (KPE)C, D).E();
			if (!E)
			{
				return result;
			}

			if (C.IsMarkSelected && result == ImGearARTMarkHitTest.AMHT_INSIDE)
			{
				return HitTestHandles(A.StartPoint, A.EndPoint, B, D);
			}

			return result;
		}

		public ImGearARTMarkHitTest I(ImGearARTPolyRuler A, ImGearDoublePoint B, ZC C, QC D, bool E)
		{
			ImGearARTMarkHitTest result = new ShapePolyRuler(B, A, (ImageGear.Display.Wpf.Parameters)C, new ImageGear.Display.Wpf.RenderShapeConverter(D)).Eval();
			if (!E)
			{
				return result;
			}

			if (C.IsMarkSelected && result == ImGearARTMarkHitTest.AMHT_INSIDE)
			{
				return HitTestHandles(A.SelectionPoints, B, D);
			}

			return result;
		}

		public ImGearARTMarkHitTest I(ImGearARTProtractor A, ImGearDoublePoint B, ZC C, QC D, bool E)
		{
			ImGearARTMarkHitTest result = new BPE(B, A, (KPE)C, D).F();
			if (!E)
			{
				return result;
			}

			if (C.IsMarkSelected && result == ImGearARTMarkHitTest.AMHT_INSIDE)
			{
				return HitTestHandles(A.StartPoint, A.EndPoint, B, D);
			}

			return result;
		}

		public ImGearARTMarkHitTest I(ImGearARTPoint A, ImGearDoublePoint B, ZC C, QC D, bool E)
		{
			ImGearARTMarkHitTest result = new ShapePoint(B, A, (ImageGear.Display.Wpf.Parameters)C, new ImageGear.Display.Wpf.RenderShapeConverter(D)).Eval();
			if (!E)
			{
				return result;
			}

			if (C.IsMarkSelected && result == ImGearARTMarkHitTest.AMHT_INSIDE)
			{
				return HitTestHandles(A.Bounds, B, D);
			}

			return result;
		}

		public ImGearARTMarkHitTest I(ImGearARTCurve A, ImGearDoublePoint B, ZC C, QC D, bool E)
		{
			ImGearARTMarkHitTest result = new WQE(B, A, (KPE)C, D).HitTest();
			if (!E)
			{
				return result;
			}

			if (C.IsMarkSelected && result == ImGearARTMarkHitTest.AMHT_INSIDE)
			{
				return HitTestHandles(A.SelectionPoints, B, D);
			}

			return result;
		}

		/// <summary>
		/// Fallback for any other mark type: it ignores selection and E and only checks the eight
		/// bounds handles, so it returns marker on a handle and inside everywhere else.
		/// </summary>
		public ImGearARTMarkHitTest I(ImGearARTMark A, ImGearDoublePoint B, ZC C, QC D, bool E)
		{
			return HitTestHandles(A.Bounds, B, D);
		}

		/// <summary>
		/// Returns marker if the hit point, mapped to mark coordinates and truncated, lies in the
		/// square around any handle point, and inside otherwise, including for an empty array. The
		/// handle half-size is also mapped with L and rounded, so handles keep their screen size at
		/// any zoom. Example: handleSize 8 and a 1:1 mapping give a half-size of 4 and a square 8
		/// units wide.
		/// </summary>
		private ImGearARTMarkHitTest HitTestHandles(ImGearPoint[] handlePoints, ImGearDoublePoint hitPoint, QC converter)
		{
			foreach (ImGearPoint imGearPoint in handlePoints)
			{
				IImGearDoublePoint iImGearDoublePoint = converter.L(hitPoint);
				ImGearPoint point = new ImGearPoint((int)iImGearDoublePoint.X, (int)iImGearDoublePoint.Y);
				int num = (int)Math.Round(converter.L(handleSize / 2.0));
				int num2 = num * 2;
				ImGearRectangle rectangle = new ImGearRectangle(imGearPoint.X - num, imGearPoint.Y - num, num2, num2);
				if (rectangle.Contains(point))
				{
					return ImGearARTMarkHitTest.AMHT_MARKER;
				}
			}

			return ImGearARTMarkHitTest.AMHT_INSIDE;
		}

		/// <summary>
		/// Same test as the array overload, for mark point collections such as selection points.
		/// </summary>
		private ImGearARTMarkHitTest HitTestHandles(IList<ImGearPoint> handlePoints, ImGearDoublePoint hitPoint, QC converter)
		{
			foreach (ImGearPoint item in handlePoints)
			{
				IImGearDoublePoint iImGearDoublePoint = converter.L(hitPoint);
				ImGearPoint point = new ImGearPoint((int)iImGearDoublePoint.X, (int)iImGearDoublePoint.Y);
				int num = (int)Math.Round(converter.L(handleSize / 2.0));
				int num2 = num * 2;
				ImGearRectangle rectangle = new ImGearRectangle(item.X - num, item.Y - num, num2, num2);
				if (rectangle.Contains(point))
				{
					return ImGearARTMarkHitTest.AMHT_MARKER;
				}
			}

			return ImGearARTMarkHitTest.AMHT_INSIDE;
		}

		/// <summary>
		/// Tests the two end points of a line-shaped mark as handles.
		/// </summary>
		private ImGearARTMarkHitTest HitTestHandles(ImGearPoint startPoint, ImGearPoint endPoint, ImGearDoublePoint hitPoint, QC converter)
		{
			ImGearPoint[] array = new ImGearPoint[2]
			{
				startPoint,
				endPoint
			};
			return HitTestHandles(array, hitPoint, converter);
		}

		/// <summary>
		/// Tests the eight handles of a box, listed clockwise from the top-left corner. Width and
		/// height are halved with integer division before rounding. Example: Left 10 and Width 21
		/// give 21 / 2 = 10, so the middle handle is at 20.
		/// </summary>
		private ImGearARTMarkHitTest HitTestHandles(IImGearRectangle bounds, ImGearDoublePoint hitPoint, QC converter)
		{
			int num = (int)Math.Round((double)bounds.Left + (double)(bounds.Width / 2));
			int num2 = (int)Math.Round((double)bounds.Top + (double)(bounds.Height / 2));
			ImGearPoint[] handlePoints = new ImGearPoint[8]
			{
				new ImGearPoint(bounds.Left, bounds.Top),
				new ImGearPoint(num, bounds.Top),
				new ImGearPoint(bounds.Right, bounds.Top),
				new ImGearPoint(bounds.Right, num2),
				new ImGearPoint(bounds.Right, bounds.Bottom),
				new ImGearPoint(num, bounds.Bottom),
				new ImGearPoint(bounds.Left, bounds.Bottom),
				new ImGearPoint(bounds.Left, num2)
			};
			return HitTestHandles(handlePoints, hitPoint, converter);
		}

		/// <summary>
		/// Custom marks are hit-tested by their registered controller. Without a controller, the
		/// result is always inside.
		/// </summary>
		public ImGearARTMarkHitTest I(ImGearARTCustomMark A, ImGearDoublePoint B, ZC C, QC D, bool E)
		{
			ImGearARTCustomPresentationController customController = ImGearARTCustomPresentationController.GetCustomController(A.UserType);
			if (customController != null)
			{
				return customController.D(A, C, D, B);
			}

			return ImGearARTMarkHitTest.AMHT_INSIDE;
		}

		public ImGearARTMarkHitTest I(ImGearARTPopupText A, ImGearDoublePoint B, ZC C, QC D, bool E)
		{
			ImGearARTMarkHitTest result = new PopupTextMarkHitTester(B, A, C, D).HitTest();
			if (!E)
			{
				return result;
			}

			// The popup's box starts at its X and Y mapped to canvas coordinates, with the display
			// size added there. The whole box is then mapped back with L, so its handles are
			// tested in the same mark coordinates as the hit point.
			IImGearPoint iImGearPoint = D.K(new ImGearPoint(A.X, A.Y));
			IImGearSize iImGearSize = A.GetDisplaySize();
			IImGearRectangle iImGearRectangle = D.L(new ImGearRectangle(iImGearPoint.X, iImGearPoint.Y, iImGearSize.cX, iImGearSize.cY));
			if (C.IsMarkSelected && result == ImGearARTMarkHitTest.AMHT_INSIDE)
			{
				return HitTestHandles(iImGearRectangle, B, D);
			}

			return result;
		}

		/// <summary>
		/// Moves the first child Canvas named name, or the first child Canvas at all when name is
		/// null, to the end of container's children so it is drawn above its siblings. Only one
		/// child is moved, and the loop stops at once, so the collection is not enumerated again
		/// after it changes.
		/// </summary>
		private static void BringCanvasToFront(Canvas container, string name)
		{
			Canvas canvas = null;
			foreach (UIElement child in container.Children)
			{
				if (!(child.GetType() == typeof(Canvas)))
				{
					continue;
				}

				canvas = (Canvas)child;
				if (name != null && string.CompareOrdinal(canvas.Name, name) != 0)
				{
					continue;
				}

				container.Children.Remove(child);
				container.Children.Add(child);
				break;
			}
		}

		/// <summary>
		/// Reports marker when point is within tolerance of the rectangle's outline, and inside
		/// otherwise. The first corner is repeated at the end so the path is closed and the left
		/// edge is tested too.
		/// </summary>
		private static ImGearARTMarkHitTest HitTestOutline(ImGearRectangle bounds, ImGearPoint point, int tolerance)
		{
			DQE.AQE aQE = new DQE.AQE
			{
				G = tolerance,
				E = new Point(point.X, point.Y),
				F = new Point[5]
				{
					new Point(bounds.Left, bounds.Top),
					new Point(bounds.Right, bounds.Top),
					new Point(bounds.Right, bounds.Bottom),
					new Point(bounds.Left, bounds.Bottom),
					new Point(bounds.Left, bounds.Top)
				}
			};
			return aQE.I() ? ImGearARTMarkHitTest.AMHT_MARKER : ImGearARTMarkHitTest.AMHT_INSIDE;
		}

		/// <summary>
		/// Draws a placeholder for an image mark whose page cannot be shown: red diagonal hatching
		/// clipped to the mark's canvas area, plus a text caption over the mark. Render draws the
		/// hatching first, so the caption is drawn on top of it.
		/// </summary>
		private class MissingImageRenderer
		{
			private Canvas canvas;

			private QC converter;

			private ZC presentation;

			/// <summary>
			/// bounds stays in mark coordinates for the caption, which XOE maps itself;
			/// deviceBounds is already in canvas coordinates for the hatching.
			/// </summary>
			private IImGearRectangle bounds;

			private IImGearRectangle deviceBounds;

			private ImGearOrientationModes orientation;

			private double hatchSpacing = 8.0;

			private Color hatchColor = Colors.Red;

			public MissingImageRenderer(ImGearARTImage image, ZC presentation, QC converter)
			{
				canvas = (presentation as KPE).K;
				this.converter = converter;
				this.presentation = presentation;
				bounds = image.Bounds;
				deviceBounds = this.converter.K(image.Bounds);
				orientation = image.Orientation;
			}

			public void Render()
			{
				DrawHatch();
				DrawCaption();
			}

			/// <summary>
			/// Builds two families of lines at slope one across the canvas rectangle, spaced
			/// hatchSpacing apart vertically, and clips each line to the rectangle. Example: top 0,
			/// bottom 16 and width 16 give start heights -16, -8, 0 and 8 for the falling lines,
			/// and 0, 8, 16 and 24 for the rising ones.
			/// </summary>
			private void DrawHatch()
			{
				List<KeyValuePair<Point, Point>> list = new List<KeyValuePair<Point, Point>>();
				double left = deviceBounds.Left;
				double top = deviceBounds.Top;
				double right = deviceBounds.Right;
				double bottom = deviceBounds.Bottom;
				double width = deviceBounds.Width;
				double height = deviceBounds.Height;
				// Starting one width above the top makes the first falling lines enter through the
				// top edge, so the upper-left corner is covered as well.
				double num = top - width;
				double num2 = bottom;
				while (num < num2)
				{
					KeyValuePair<Point, Point> item = new KeyValuePair<Point, Point>(new Point(left, num), new Point(right, num + width));
					list.Add(item);
					num += hatchSpacing;
				}

				num = top;
				// Rising lines end one width higher than they start, so the start heights run to
				// one width below the bottom to cover the lower-right corner.
				num2 = bottom + width;
				while (num < num2)
				{
					KeyValuePair<Point, Point> item2 = new KeyValuePair<Point, Point>(new Point(left, num), new Point(right, num - width));
					list.Add(item2);
					num += hatchSpacing;
				}

				foreach (KeyValuePair<Point, Point> item3 in list)
				{
					Line line = new Line();
					line.Stroke = new SolidColorBrush(hatchColor);
					line.StrokeThickness = 1.0;
					line.X1 = item3.Key.X;
					line.Y1 = item3.Key.Y;
					line.X2 = item3.Value.X;
					line.Y2 = item3.Value.Y;
					Line element = line;
					RectangleGeometry rectangleGeometry = new RectangleGeometry();
					rectangleGeometry.Rect = new Rect(left, top, width, height);
					element.Clip = rectangleGeometry;
					canvas.Children.Add(element);
				}
			}

			private void DrawCaption()
			{
				// The caption is a text mark over the image's bounds in mark coordinates. It keeps
				// the image's orientation and is drawn by the same XOE renderer as ordinary text
				// marks.
				ImGearARTText imGearARTText = new ImGearARTText(bounds, KRE.B(171), new ImGearRGBQuad(200));
				imGearARTText.FontDisablePPM = true;
				imGearARTText.FontName = KRE.B(188);
				imGearARTText.FontSize = 16f;
				imGearARTText.AlignmentH = ImGearAlignmentHModes.AMAH_LEFT;
				imGearARTText.AlignmentV = ImGearAlignmentVModes.AMAV_BASELINE;
				imGearARTText.Orientation = orientation;
				new XOE(imGearARTText, (KPE)presentation, converter).I();
			}
		}
	}
}
