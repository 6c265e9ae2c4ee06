using System;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Runtime.InteropServices;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Drawing;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows;
using System.Windows.Interop;

using BlipFill = DocumentFormat.OpenXml.Drawing.BlipFill;
using Point = System.Windows.Point;
using PixelFormat = System.Drawing.Imaging.PixelFormat;
using PixelFormats = System.Windows.Media.PixelFormats;

using BitmapEncoder = System.Windows.Media.Imaging.BitmapEncoder;
using BitmapFrame = System.Windows.Media.Imaging.BitmapFrame;

namespace A
{
	// DrawingML image shape.
	internal class UGD : DWC
	{
		#region member data
		// Inline text run that displays as image image
		private KTC textRun;

		// Original width and height of the image, in pixels.
		private int origWidth, origHeight;
		#endregion member data

		#region Construction
		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="bindingElement">A reference to the image shape&#39;s XML Element Node.</param>
		private UGD(JSD bindingElement) : base(bindingElement)
		{
		}
		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="bindingElement">A reference to the image shape&#39;s XML Element Node.</param>
		/// <param name="textProps">The current text properties in effect.</param>
		private UGD(JSD bindingElement, PowerPointCore textProps)
		  : base(bindingElement)
		{
			textRun = new KTC(this, textProps);
		}
		#endregion Construction

		#region Properties

		#region Overrides
		/// <summary>
		/// Override <see cref="DWC.IsFormatted"/>
		/// </summary>
		public override bool IsFormatted
		{
			get
			{
				return base.IsFormatted;
			}
			set
			{
				base.IsFormatted = value;
				textRun.IsPositioned = value;
			}
		}

		/// <summary>
		/// Override <see cref="DWC.HasFixedSize"/>
		/// </summary>
		public override bool HasFixedSize
		{
			get { return true; }
		}

		/// <summary>
		/// Override <see cref="DWC.CD"/>
		/// </summary>
		public override int CD
		{
			get { return 1; }	// inline: counts as one character
		}
		#endregion Overrides

		/// <summary>
		/// Gets or sets the original pixel width of the image, before rescaling.
		/// </summary>
		public int OrigWidth
		{
			get { return origWidth; }
			private set { origWidth = value; }
		}

		/// <summary>
		/// Gets or sets the original pixel height of the image, before rescaling.
		/// </summary>
		public int OrigHeight
		{
			get { return origHeight; }
			private set { origHeight = value; }
		}
		#endregion Properties

		#region Factory Method
		/// <summary>
		/// Add an image shape.
		/// </summary>
		/// <param name="bindingElement">The XML Element Node corresponding to the group expression in the original Drawing content.</param>
		/// <param name="imageStream">Image content.</param>
		/// <param name="boundsWidth">The width of the original bounding box which defines the display size, in Points.</param>
		/// <param name="boundsHeight">The height of the original bounding box which defines the display size, in Points.</param>
		/// <param name="textProps">The current text properties in effect.</param>
		public static UGD GE(JSD bindingElement, Stream imageStream, int boundsWidth, int boundsHeight, PowerPointCore textProps)
		{
			return GE(bindingElement, imageStream, boundsWidth, boundsHeight, null, null, textProps);
		}

		/// <summary>
		/// Add an image shape, with texture.
		/// </summary>
		/// <param name="bindingElement">The XML Element Node corresponding to the group expression in the original Drawing content.</param>
		/// <param name="imageStream">Image content.</param>
		/// <param name="boundsWidth">The width of the original bounding box which defines the display size, in Points.</param>
		/// <param name="boundsHeight">The height of the original bounding box which defines the display size, in Points.</param>
		/// <param name="blipFill">Fill blip for texture fills.</param>
		/// <param name="textProps">The current text properties in effect.</param>
		public static UGD GE(JSD bindingElement, Stream imageStream, int boundsWidth, int boundsHeight, DocumentFormat.OpenXml.Presentation.BlipFill blipFill, PowerPointCore textProps)
		{
			return GE(bindingElement, imageStream, boundsWidth, boundsHeight,
			  null != blipFill ? blipFill.SourceRectangle : null, DF(blipFill), textProps);
		}

		/// <summary>
		/// Add an image shape, with texture.
		/// </summary>
		/// <param name="bindingElement">The XML Element Node corresponding to the group expression in the original Drawing content.</param>
		/// <param name="imageStream">Image content.</param>
		/// <param name="boundsWidth">The width of the original bounding box which defines the display size, in Points.</param>
		/// <param name="boundsHeight">The height of the original bounding box which defines the display size, in Points.</param>
		/// <param name="blipFill">Fill blip for texture fills.</param>
		/// <param name="textProps">The current text properties in effect.</param>
		public static UGD GE(JSD bindingElement, Stream imageStream, int boundsWidth, int boundsHeight, DocumentFormat.OpenXml.Drawing.BlipFill blipFill, PowerPointCore textProps)
		{
			return GE(bindingElement, imageStream, boundsWidth, boundsHeight,
			  null != blipFill ? blipFill.SourceRectangle : null, DF(blipFill), textProps);
		}

		/// <summary>
		/// Image shape factory method, for displaying objects (pictures, textures) in DrawingML shapes.
		/// </summary>
		/// <param name="bindingElement">The XML Element Node corresponding to the group expression in the original Drawing content.</param>
		/// <param name="imageStream">Image content.</param>
		/// <param name="boundsWidth">The width of the original bounding box which defines the display size, in Points.</param>
		/// <param name="boundsHeight">The height of the original bounding box which defines the display size, in Points.</param>
		/// <param name="srcRect">Source rectangle to define a cropped region of the original image. NULL if entire image is used.</param>
		/// <param name="fillRect">Destination rectangle that defines bounds of a stretched texture fill. NULL if image does not stretch to fit shape bounds.</param>
		/// <param name="textProps">The current text properties in effect.</param>
		[SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "It is by design, any thrown exception means unsupported image type.")]
		public static UGD GE(JSD bindingElement, Stream imageStream, int boundsWidth, int boundsHeight, SourceRectangle srcRect, FillRectangle fillRect, PowerPointCore textProps)
		{
			// The frame comes from the first decoder frame, or from rendering a metafile when WPF
			// reports the format unsupported; any other exception, or a failed metafile render,
			// returns null instead of a shape.
			BitmapFrame imageFrame = null;
			BitmapDecoder decoder;

			try
			{
				decoder = BitmapDecoder.Create(imageStream, BitmapCreateOptions.PreservePixelFormat | BitmapCreateOptions.IgnoreColorProfile, BitmapCacheOption.Default);
				if (null == decoder)
					return null;

				imageFrame = decoder.Frames[0];
			}
			catch (Exception ex)
			{
				// Only NotSupportedException triggers the metafile path, since EMF and WMF streams
				// are not decodable by WPF codecs; other decode failures skip it.
				if (ex is NotSupportedException)
					imageFrame = GetMetafileBitmap(imageStream, boundsWidth, boundsHeight);

				if (null == imageFrame)
					return null;
			}

			int origWidth = imageFrame.PixelWidth;
			int origHeight = imageFrame.PixelHeight;
			double dpiX = imageFrame.DpiX;
			double dpiY = imageFrame.DpiY;

			int sizeWidth = origWidth;
			int sizeHeight = origHeight;
			double xRatio = 1.0;
			double yRatio = 1.0;

			// Only stretched fills resize to the bounding box; without a fill rectangle the output
			// keeps the pixel size of the source image. Example: a 200x100 image in a 400x100 box
			// gives xRatio 2.0 and yRatio 1.0.
			if (null != fillRect)
			{
				if (boundsWidth > 0 && boundsWidth != sizeWidth)
				{
					xRatio = (double)boundsWidth / sizeWidth;
					sizeWidth = boundsWidth;
				}

				if (boundsHeight > 0 && boundsHeight != sizeHeight)
				{
					yRatio = (double)boundsHeight / sizeHeight;
					sizeHeight = boundsHeight;
				}
			}

			byte[] imageData;

			MemoryStream encodedImageStream = null;
			try
			{
				encodedImageStream = new MemoryStream();
				BitmapEncoder imageWriter = new PngBitmapEncoder();
				imageWriter.Frames.Add(imageFrame);

				// If PNG encoding fails, the frame is written as BMP, decoded again and re-encoded
				// as PNG, so the embedded data below is always PNG.
				try
				{
					imageWriter.Save(encodedImageStream);
				}
				catch (Exception)
				{
					// PNG may not be available, fallback to BMP.
					imageWriter = new BmpBitmapEncoder();
					imageWriter.Frames.Add(imageFrame);
					imageWriter.Save(encodedImageStream);

					// Encode as PNG.
					encodedImageStream.Seek(0, SeekOrigin.Begin);
					BitmapDecoder dec = BitmapDecoder.Create(encodedImageStream, BitmapCreateOptions.IgnoreColorProfile, BitmapCacheOption.Default);
					imageFrame = dec.Frames[0];
					// The old BMP stream is disposed and replaced, so encodedImageStream always
					// holds the latest PNG for the crop and scale steps.
					MemoryStream reEncodedStream = new MemoryStream();
					imageWriter = new PngBitmapEncoder();
					imageWriter.Frames.Add(imageFrame);
					imageWriter.Save(reEncodedStream);
					encodedImageStream.Dispose();
					encodedImageStream = reEncodedStream;
				}


				// The crop rectangle is in original pixels; a null result means no srcRect was
				// given or it covers the whole image.
				Int32Rect? cropRect = GetTextureSourceRect(srcRect, origWidth, origHeight);
				if (cropRect.HasValue)
				{
					// If texture crop is used, the output should only be the size of the crop region.
					if (boundsWidth > 0 && boundsWidth != sizeWidth)
						sizeWidth = boundsWidth;
					if (boundsHeight > 0 && boundsHeight != sizeHeight)
						sizeHeight = boundsHeight;

					BitmapImage png = new BitmapImage();
					png.BeginInit();
					png.StreamSource = encodedImageStream;
					png.EndInit();
					CroppedBitmap cropped = new CroppedBitmap(png, cropRect.Value);
					imageWriter = new PngBitmapEncoder();
					imageWriter.Frames.Add(BitmapFrame.Create(cropped));
					MemoryStream cropHandler = new MemoryStream();
					try
					{
						imageWriter.Save(cropHandler);

						// Ratios are reset from the crop size, replacing the stretch ratios above.
						// Example: a 50-pixel-wide crop in a 200-point box gives xRatio 4.0.
						xRatio = (double)sizeWidth / cropRect.Value.Width;
						yRatio = (double)sizeHeight / cropRect.Value.Height;
					}
					catch
					{
						// Clean up the partially constructed stream.
						cropHandler.Dispose();
						throw;
					}
					// The crop stream replaces the encoded one only after a successful save; on
					// failure the catch above disposes it and rethrows.
					encodedImageStream.Dispose();
					encodedImageStream = cropHandler;
				}

				// Rescale output to target dimensions
				if (dpiX > 0)
					xRatio *= dpiX / 96d;
				// Pixels are scaled by DPI/96 on top of the fit ratio. Example: a 192 DPI image
				// with xRatio 1.0 becomes 2.0, doubling its pixel width.
				if (dpiY > 0)
					yRatio *= dpiY / 96d;

				// Ratios within 0.001 of 1 count as unscaled, which avoids a lossy resample for
				// rounding noise.
				if (Math.Abs(1d - xRatio) > 0.001 || Math.Abs(1d - yRatio) > 0.001)
				{
					BitmapImage png = new BitmapImage();
					png.BeginInit();
					png.StreamSource = encodedImageStream;
					png.EndInit();
					TransformedBitmap scaled = new TransformedBitmap(png, new ScaleTransform(xRatio, yRatio));
					imageWriter = new PngBitmapEncoder();
					imageWriter.Frames.Add(BitmapFrame.Create(scaled));
					using (MemoryStream resizeStream = new MemoryStream())
					{
						imageWriter.Save(resizeStream);
						imageData = resizeStream.ToArray();
					}
				}
				else
					imageData = encodedImageStream.ToArray();
			}
			finally
			{
				// The finally block disposes whichever stream is current, including the crop or
				// BMP replacement.
				if (null != encodedImageStream)
					encodedImageStream.Dispose();
			}

			string base64BlipStream = Convert.ToBase64String(imageData,Base64FormattingOptions.None);
			JSD imgElement = bindingElement.SP.CreateElement(string.Empty, WLD.B(14147), WLD.B(1738)) as JSD;
			UGD pic = new UGD(imgElement, textProps);
			// The pre-crop pixel size is kept on the shape, while the bounding box holds the
			// target display size.
			pic.OrigWidth = origWidth;
			pic.OrigHeight = origHeight;
			pic.BoundingBox.H = sizeWidth;
			pic.BoundingBox.I = sizeHeight;

			double crop_Left, crop_Top, crop_Right, crop_Bottom;
			// Fill rectangle edges are insets in fractions of the box. Example: Left 10% of a
			// 200-wide box sets QC to 20 and shrinks the width by 20.
			if (null != fillRect)
			{
				// We need to position the image/texture adequately within the bounding box.
				crop_Left = GetTableCoord(fillRect.Left, sizeWidth, 0.0);
				crop_Top = GetTableCoord(fillRect.Top, sizeHeight, 0.0);
				crop_Right = GetTableCoord(fillRect.Right, sizeWidth, 0.0);
				crop_Bottom = GetTableCoord(fillRect.Bottom, sizeHeight, 0.0);

				pic.QC = crop_Left;
				pic.RC = crop_Top;
				pic.OD<double>(WLD.B(14107), sizeWidth - crop_Left - crop_Right);
				pic.OD<double>(WLD.B(14118), sizeHeight - crop_Top - crop_Bottom);
			}
			else
			{
				pic.QC = 0.0;
				pic.RC = 0.0;
				pic.OD<int>(WLD.B(14107), sizeWidth);
				pic.OD<int>(WLD.B(14118), sizeHeight);
			}

			pic.OD<string>(WLD.B(24510), WLD.B(723));
			pic.OD<string>(WLD.B(1996), WLD.B(2017), WLD.B(14158) + base64BlipStream);
			return pic;
		}
		#endregion Factory Method

		#region Overrides
		/// <summary>
		/// Overrides <see cref="DWC.TC()"/>.
		/// </summary>
		public override void TC()
		{
			// Decorations apply only when a style is present; strikethrough and underline are the
			// only locations handled.
			if (null == Style)
				return;
			TextDecorationCollection decorations = null;
			if (Style.Z<TextDecorationCollection>(DWC.U, ref decorations))
			{
				foreach (TextDecoration decoration in decorations)
				{
					if (decoration.Location == TextDecorationLocation.Strikethrough)
						XVC.C(this);
					else if (decoration.Location == TextDecorationLocation.Underline)
						XVC.B(this, decoration);
				}
			}
		}

		/// <summary>
		/// Override <see cref="DWC.SC"/>
		/// </summary>
		public override KRC SC(OIE xmlDoc)
		{
			JSD bindingElement = xmlDoc.CreateElement(string.Empty, WLD.B(14147), WLD.B(1738)) as JSD;
			UGD clone = new UGD(bindingElement);
			// The text run is copied for the clone so the inline run refers to the clone, not to
			// this shape.
			clone.textRun = textRun.ForInline(clone);
			clone.Position = this.Position;
			clone.Metrics = Metrics;
			clone.IsFormatted = IsFormatted;
			clone.ZC(this);

			if (null != base.Decorations)
			{
				foreach (KRC deco in Decorations)
					clone.IE(deco.SC(xmlDoc));
			}

			return clone;
		}

		/// <summary>
		/// Override <see cref="DWC.WC"/>
		/// </summary>
		public override void WC(double dx, double dy)
		{
			base.WC(dx, dy);
			// After the move, the position follows the bounding box corner rather than adding dx
			// and dy a second time.
			QC = BoundingBox.F;
			RC = BoundingBox.G;

			if (null != Decorations)
			{
				foreach (KRC deco in Decorations)
					deco.WC(dx, dy);
			}
		}
		#endregion Overrides

		#region Others
		/// <summary>
		/// Mimics the run list of a text shape in order to integrate images/textures as inline elements in flow.
		/// </summary>
		/// <param name="props">The current text properties in effect.</param>
		/// <returns>An inline text run. The contents of the run are this image.</returns>
		public override System.Windows.Media.TextFormatting.TextRun DD(PowerPointCore props)
		{
			// The same run instance is always returned, whatever properties are passed, so the
			// image flows as a single inline element.
			return textRun;
		}
		#endregion Others

		#region Helpers
		/// <summary>
		/// Convert a fractional scale to pixels, with respect to total extent in pixel dimensions, using an <see cref="Int32Value"/>.
		/// </summary>
		/// <param name="val">The valued to convert.</param>
		/// <param name="total">The total.</param>
		/// <param name="def">The default value to return if <paramref name="val"/> is missing.</param>
		private static double GetTableCoord(Int32Value val, int total, double def)
		{
			// A missing value gives def; otherwise the converted fraction of total is returned in
			// the same units as total.
			return (null != val) ? total * TSC.Pct((int)val) : def;
		}

		/// <summary>
		/// Convert texture fill source rectangle to an explicit rectangular region in pixels for cropping.
		/// </summary>
		/// <param name="srcRect">XML source rectangle containing relative values.</param>
		/// <param name="origWidth">Original image width in pixels.</param>
		/// <param name="origHeight">Original image height in pixels.</param>
		/// <returns>The cropping rectangle <see cref="Int32Rect"/> or NULL if no cropping rectangle needed.</returns>
		private static Int32Rect? GetTextureSourceRect(RelativeRectangleType srcRect, int origWidth, int origHeight)
		{
			if (null == srcRect)
				return null;

			int clipLeft = 0;
			int clipTop = 0;
			int clipRight = origWidth;
			int clipBottom = origHeight;

			// Left and top insets are clamped to at least 0; right and bottom are turned into edge
			// positions clamped within the image. Example: 25% right inset on 200 pixels gives
			// clipRight 150.
			if (null != srcRect.Left)
				clipLeft = Math.Max(0,(int)(origWidth * TSC.Pct((int)srcRect.Left)));
			if (null != srcRect.Top)
				clipTop = Math.Max(0,(int)(origHeight * TSC.Pct((int)srcRect.Top)));
			if (null != srcRect.Right)
			{
				clipRight = Math.Max(0, origWidth - (int)(origWidth * TSC.Pct((int)srcRect.Right)));
				clipRight = Math.Min(origWidth, clipRight);
			}
			if (null != srcRect.Bottom)
			{
				clipBottom = Math.Max(0, origHeight - (int)(origHeight * TSC.Pct((int)srcRect.Bottom)));
				clipBottom = Math.Min(origHeight, clipBottom);
			}

			// Is the clip area the entire image?
			if (0 == clipLeft && 0 == clipTop && origWidth == clipRight && origHeight == clipBottom)
				return null;
			else
				return new Int32Rect(clipLeft, clipTop, clipRight - clipLeft, clipBottom - clipTop);
		}

		/// <summary>
		/// Convert stretch tile fill rectangle to an explicit rectangle.
		/// </summary>
		/// <param name="blipFill">XML blip fill of texture fill.</param>
		/// <returns><see cref="FillRectangle"/> for stretched textures, NULL otherwise.</returns>
		public static FillRectangle DF(OpenXmlCompositeElement blipFill)
		{
			FillRectangle textureFillRect = null;
			if (null != blipFill)
			{
				// Only the first Stretch child is used; a missing stretch or fill rectangle yields
				// null, meaning no stretch.
				foreach (OpenXmlElement e in blipFill.Elements())
				{
					DocumentFormat.OpenXml.Drawing.Stretch stretchFill = e as DocumentFormat.OpenXml.Drawing.Stretch;
					if (null != stretchFill)
					{
						textureFillRect = stretchFill.FillRectangle;
						break;
					}
				}
			}

			return textureFillRect;
		}

		/// <summary>
		/// Get tile properties for tiled textures, NULL for non-tiled textures.
		/// </summary>
		/// <param name="blipFill">XML blip fill of texture fill.</param>
		/// <returns><see cref="Tile"/> for tiled textures, NULL otherwise.</returns>
		public static Tile EF(OpenXmlCompositeElement blipFill)
		{
			// Tiled textures.
			Tile tileProp = null;

			if (null != blipFill)
			{
				// Only the first Tile child is returned; a null fill or no tile returns null.
				foreach (OpenXmlElement e in blipFill.Elements())
				{
					Tile tileFill = e as Tile;
					if (null != tileFill)
					{
						tileProp = tileFill;
						break;
					}
				}
			}

			return tileProp;
		}

		/// <summary>
		/// Convert EMF & WMF streams to a bitmap/image for the texture fill.
		/// </summary>
		/// <param name="stream">The Metafile stream.</param>
		/// <param name="width">Boundary width in pixels, to ensure sufficient image resolution.</param>
		/// <param name="height">Boundary height in pixels, to ensure sufficient image resolution.</param>
		/// <returns><see cref="BitmapFrame"/> of the Metafile, NULL if conversion is unsuccessful.</returns>
		[SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "It is by design, any thrown exception means unsupported image type.")]
		private static BitmapFrame GetMetafileBitmap(Stream stream, int width, int height)
		{
			try
			{
				// The stream was already read by the failed WPF decoder, so it is rewound before
				// the metafile reads it.
				stream.Seek(0, SeekOrigin.Begin);
				using (System.Drawing.Imaging.Metafile metafile = new System.Drawing.Imaging.Metafile(stream))
				{
					// The bitmap is at least the box size, so a small metafile is rendered large
					// enough not to blur when shown in the box.
					using (System.Drawing.Bitmap renderedBitmap = new System.Drawing.Bitmap(Math.Max(width, metafile.Size.Width), Math.Max(height, metafile.Size.Height)))
					{
						renderedBitmap.SetResolution(metafile.HorizontalResolution, metafile.VerticalResolution);
						using (System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(renderedBitmap))
						{
							g.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.HighQuality;
							g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
							g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
							g.DrawImage(metafile, 0, 0, renderedBitmap.Width, renderedBitmap.Height);
						}
						return FrameFromBitmap(renderedBitmap);
					}
				}
			}
			catch
			{
				// Any render failure gives null, which the caller treats as an unsupported image.
				return null;
			}
		}

		/// <summary>
		/// Copies a GDI+ bitmap into a WPF frame through an HBITMAP, which is deleted once copied.
		/// </summary>
		internal static BitmapFrame FrameFromBitmap(System.Drawing.Bitmap bitmap)
		{
			IntPtr hBitmap = bitmap.GetHbitmap();
			try
			{
				return BitmapFrame.Create(Imaging.CreateBitmapSourceFromHBitmap(hBitmap, IntPtr.Zero, Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions()));
			}
			finally
			{
				DeleteObject(hBitmap);
			}
		}

		[DllImport("gdi32.dll")]
		[return: MarshalAs(UnmanagedType.Bool)]
		private static extern bool DeleteObject(IntPtr hObject);
		#endregion Helpers
	}
}
