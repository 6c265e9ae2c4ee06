/*
 * Answers image requests by drawing a generated caption image and writing either a text header
 * describing it or its PNG bytes to the request's destination stream. PerformUnlicensedTask picks
 * a handler from the request action. Each handler builds a bitmap through CreateBitmapObject and
 * passes it to WriteHeader or WriteBuffer. PNG output goes through a temporary file that is read
 * back in chunks and then deleted. Version strings from the executing assembly are cached in
 * static fields on first use, and derived classes supply the request data and the PerformTask and
 * Shutdown work.
 */
using System;
using System.Web;
using System.Text;
using System.IO;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.Reflection;

namespace A
{
	/// <summary>
	/// The constructor takes a string and stores nothing, so the attribute holds no data beyond its
	/// presence.
	/// </summary>
	public class AssemblyInfoAttribute : Attribute
	{
		public AssemblyInfoAttribute(String str)
		{
		}

	}
}

namespace ImageGear.Web
{
	/// <summary>
	/// Abstract base whose subclasses provide the request data, PerformTask and Shutdown; the
	/// shared drawing and output code below works only on the ImageComponentData passed to
	/// PerformUnlicensedTask.
	/// </summary>
	public abstract class PegasusComponent
	{
		/// <summary>
		/// Static caches shared by every instance; they stay null until ProductVersion or
		/// MajorProductVersion first fills them.
		/// </summary>
		private static String _strVersion = null;
		private static String _strMajorVersion = null;

		private bool _bControlIsLicensed;

		/// <summary>
		/// Data of the image request being processed.
		/// </summary>
		public abstract PegasusComponentData ImageDataRequest
		{
			get;
			set;
		}

		public bool IsControlLicensed
		{
			get { return _bControlIsLicensed; }
			set { _bControlIsLicensed = value; }
		}
		public static String ProductVersion()
		{
			if (String.IsNullOrEmpty(_strVersion))
			{
				_strVersion = Assembly.GetExecutingAssembly().GetName().Version.ToString();
			}
			return _strVersion;
		}

		public static String MajorProductVersion()
		{
			if (String.IsNullOrEmpty(_strMajorVersion))
			{
				String strProductVersion = ProductVersion();
				if (!String.IsNullOrEmpty(strProductVersion))
				{
					_strMajorVersion = strProductVersion.Remove(strProductVersion.IndexOf('.'));
				}
			}
			return _strMajorVersion;
		}

		/// <summary>
		/// Provide a hook to start a derived class task. The derived class is provided the requested context and should be
		/// programmed to completion -- that is, the derived class should fully populate the context to be returned to the
		/// image component.
		/// </summary>
		public abstract int PerformTask();

		/// <summary>
		/// Provide a hook to return instantiated thread back to thread pool.
		/// </summary>
		public abstract void Shutdown();

		/// <summary>
		/// Each recognised action returns its handler's code, which is 0 in every handler here;
		/// DoNothing and any other value return -1 without writing output.
		/// </summary>
		public int PerformUnlicensedTask(ImageComponentData imageComponentData)
		{
			switch (imageComponentData.Action)
			{
				case ImageAction.QueryAttribute: { return PerformQueryAttribute(imageComponentData); }
				case ImageAction.Full: { return PerformFull(imageComponentData); }
				case ImageAction.Scale: { return PerformScale(imageComponentData); }
				case ImageAction.ScaleCrop: { return PerformScaleCrop(imageComponentData); }
				case ImageAction.Thumbnail: { return PerformThumbnail(imageComponentData); }
				case ImageAction.DoNothing:
				default: { return -1; }
			}
		}

		/// <summary>
		/// Splits on commas or semicolons and parses at most four parts; missing or unparsable
		/// parts stay 0, and null or empty input gives four zeros.
		/// </summary>
		internal int[] ParseString(String value)
		{
			int[] colors = new int[4];
			char[] separators = new char[] { ',', ';' };
			if (value != null)
			{
				if (value.Length > 0)
				{
					// Lowercasing lets an upper-case X in "0XFF" also match the hex test below.
					value = value.ToLower(CultureInfo.InvariantCulture);
					String[] rgbValues = value.Split(separators);
					int validValues = Math.Min(rgbValues.Length, 4);
					for (int valueIndex = 0; valueIndex < validValues; valueIndex++)
					{
						if (rgbValues[valueIndex].Contains("x"))
						{
							// Every x is removed and the rest is read as hex, so "0xff" becomes
							// "0ff" and parses to 255; "0xFF,10" yields 255, 10, 0, 0.
							rgbValues[valueIndex] = rgbValues[valueIndex].Replace("x", String.Empty);
							int.TryParse(rgbValues[valueIndex], NumberStyles.HexNumber, CultureInfo.InvariantCulture, out colors[valueIndex]);
						}
						else
						{
							int.TryParse(rgbValues[valueIndex], out colors[valueIndex]);
						}
					}
				}
			}
			return colors;
		}

		/// <summary>
		/// Draws a 1024 by 1280 canvas scaled by the factor and rounded to the nearest pixel, so a
		/// scale of 0.5 gives 512 by 640.
		/// </summary>
		private Bitmap CreateBitmapObject(double scale, Rectangle cropBox)
		{
			double width = 1024.0 * scale;
			double height = 1280.0 * scale;

			float resolution = 300.0f;
			string s = "IMAGE GEAR.NET SDK";
			int widthInt = (int)(width + 0.5);
			int heightInt = (int)(height + 0.5);
			Bitmap bitmap = new Bitmap(widthInt, heightInt, PixelFormat.Format24bppRgb);
			bitmap.SetResolution(resolution, resolution);
			Font font = new Font("Arial", 12, FontStyle.Bold);
			Brush brush = new SolidBrush(Color.Black);
			Graphics graphics = Graphics.FromImage(bitmap);
			graphics.FillRectangle(Brushes.AntiqueWhite, 0, 0, (float)width, (float)height);

			// The transform is applied only for scales other than 0 and 1, and scale is then set
			// to 1. Either way, height / scale below is 1280 in the unscaled coordinates where the
			// text is placed.
			if (scale != 0 && scale != 1)
			{
				graphics.ScaleTransform((float)scale, (float)scale);
			}
			else
			{
				scale = 1;
			}

			// Three captions go near the top, at the middle and about two line heights above the
			// bottom, measured in unscaled coordinates and then shrunk or grown by the transform.
			graphics.DrawString(s, font, brush, 1, (int)font.GetHeight(resolution));
			graphics.DrawString(s, font, brush, 1, (int)(height / scale / 2.0));
			graphics.DrawString(s, font, brush, 1, (int)(height / scale - (2.0 * font.GetHeight(resolution))));

			// A crop happens only when the box has both positive width and height; the box is in
			// pixels of the scaled bitmap, and the full bitmap is disposed once copied.
			if (cropBox.Width > 0)
			{
				if (cropBox.Height > 0)
				{
					Bitmap croppedBitmap = new Bitmap(cropBox.Width, cropBox.Height, PixelFormat.Format24bppRgb);
					croppedBitmap.SetResolution(resolution, resolution);
					graphics.ResetTransform();
					Graphics croppedgraphics = Graphics.FromImage(croppedBitmap);
					croppedgraphics.DrawImage(bitmap,
							new Rectangle(0, 0, cropBox.Width, cropBox.Height),
							cropBox, GraphicsUnit.Pixel);
					bitmap.Dispose();
					return croppedBitmap;
				}
			}
			graphics.ResetTransform();

			return bitmap;
		}

		/// <summary>
		/// Writes only the text header describing a full-size bitmap, with no pixel data.
		/// </summary>
		private int PerformQueryAttribute(ImageComponentData imageComponentData)
		{
			int errorCode = 0;
			Bitmap bitmap = CreateBitmapObject(1.0, Rectangle.Empty);
			WriteHeader(imageComponentData, bitmap);
			bitmap.Dispose();

			return errorCode;
		}

		private int PerformFull(ImageComponentData imageComponentData)
		{
			int errorCode = 0;
			Bitmap bitmap = CreateBitmapObject(1.0, Rectangle.Empty);
			WriteBuffer(imageComponentData, bitmap);
			bitmap.Dispose();

			return errorCode;
		}

		private int PerformScale(ImageComponentData imageComponentData)
		{
			int errorCode = 0;
			Bitmap bitmap = CreateBitmapObject(imageComponentData.ImageScale, System.Drawing.Rectangle.Empty);
			WriteBuffer(imageComponentData, bitmap);
			bitmap.Dispose();

			return errorCode;
		}

		private int PerformScaleCrop(ImageComponentData imageComponentData)
		{
			int errorCode = 0;
			Rectangle rectTemp;
			Bitmap bitmap;

			RectangleF cropBox = imageComponentData.ImageCropBox;
			// Float crop values are truncated, so a left of 10.7 becomes 10.
			rectTemp = new Rectangle((int)cropBox.Left, (int)imageComponentData.ImageCropBox.Top, (int)imageComponentData.ImageCropBox.Width, (int)imageComponentData.ImageCropBox.Height);
			bitmap = CreateBitmapObject(imageComponentData.ImageScale, rectTemp);

			WriteBuffer(imageComponentData, bitmap);
			bitmap.Dispose();

			return errorCode;
		}

		/// <summary>
		/// The first full-size bitmap is drawn only to read its size. The smaller of the two ratios
		/// keeps the aspect ratio inside the thumbnail: a 200 by 200 thumbnail gives min(0.195,
		/// 0.156) = 0.156, so the result is 160 by 200.
		/// </summary>
		private int PerformThumbnail(ImageComponentData imageComponentData)
		{
			int errorCode = 0;
			Rectangle rectTemp;

			rectTemp = System.Drawing.Rectangle.Empty;
			Bitmap bitmap = CreateBitmapObject(1.0, rectTemp);
			double scale = Math.Min((double)imageComponentData.ImageThumbnail.Width / (double)bitmap.Width,
											(double)imageComponentData.ImageThumbnail.Height / (double)bitmap.Height);
			bitmap.Dispose();
			bitmap = CreateBitmapObject(scale, rectTemp);

			WriteBuffer(imageComponentData, bitmap);
			bitmap.Dispose();

			return errorCode;
		}

		/// <summary>
		/// Bits per pixel come from the bitmap's pixel format, and unknown formats count as 24;
		/// bitmaps from CreateBitmapObject are 24-bit RGB. The header and content type are written
		/// only when a destination stream exists.
		/// </summary>
		private void WriteHeader(ImageComponentData imageComponentData, Bitmap bitmap)
		{
			int bitsPerPixel = 24;
			switch (bitmap.PixelFormat)
			{
				case PixelFormat.Format1bppIndexed:
					{
						bitsPerPixel = 1;
						break;
					}
				case PixelFormat.Format4bppIndexed:
					{
						bitsPerPixel = 4;
						break;
					}
				case PixelFormat.Format8bppIndexed:
					{
						bitsPerPixel = 8;
						break;
					}
				case PixelFormat.Format16bppRgb555:
				case PixelFormat.Format16bppRgb565:
					{
						bitsPerPixel = 16;
						break;
					}
				case PixelFormat.Format24bppRgb:
					{
						bitsPerPixel = 24;
						break;
					}
				case PixelFormat.Format32bppArgb:
				case PixelFormat.Format32bppRgb:
					{
						bitsPerPixel = 32;
						break;
					}
				default:
					{
						bitsPerPixel = 24;
						break;
					}
			}

			if (imageComponentData.ImageDestinationStream != null)
			{
				WriteImageData(imageComponentData, "#FORMAT BMP\n");
				WriteImageData(imageComponentData, "#WIDTH " + bitmap.Width.ToString(CultureInfo.InvariantCulture) + "\n");
				WriteImageData(imageComponentData, "#HEIGHT " + bitmap.Height.ToString(CultureInfo.InvariantCulture) + "\n");
				WriteImageData(imageComponentData, "#HORZRESOLUTION " + bitmap.HorizontalResolution.ToString(CultureInfo.InvariantCulture) + "\n");
				WriteImageData(imageComponentData, "#VERTRESOLUTION " + bitmap.VerticalResolution.ToString(CultureInfo.InvariantCulture) + "\n");
				WriteImageData(imageComponentData, "#BITSPERPIXEL " + bitsPerPixel.ToString(CultureInfo.InvariantCulture) + "\n");
				WriteImageData(imageComponentData, "#COMPRESSION NONE\n");
				WriteImageData(imageComponentData, "#COLORIMETRIC " + 0.ToString(CultureInfo.InvariantCulture) + " { }\n");
				WriteImageData(imageComponentData, "#ERRORCODE 0\n");
				WriteImageData(imageComponentData, "#VERSION " + 1.ToString(CultureInfo.InvariantCulture) + "\n");
				WriteImageData(imageComponentData, String.Empty);
				imageComponentData.HttpContentType = "text/vnd.pegasus-bitmap";
			}
		}

		/// <summary>
		/// Text is written as UTF-8. A failed write is logged and swallowed, so the remaining
		/// header lines are still attempted.
		/// </summary>
		private void WriteImageData(ImageComponentData imageComponentData, String data)
		{
			try
			{
				if (imageComponentData.ImageDestinationStream != null)
				{
					byte[] outputBytes = UTF8Encoding.UTF8.GetBytes(data);
					imageComponentData.ImageDestinationStream.Write(outputBytes, 0, outputBytes.Length);
				}
			}
			catch (Exception exception)
			{
				String strTemp;
				strTemp = String.Format(CultureInfo.InvariantCulture, "Exception generated in WriteImageData(); {0}", exception.Message);
				PegasusIO.GetInstance().WriteLogFile(PegasusIO.LogFileEntryLevel.Off, strTemp);
			}
		}

		/// <summary>
		/// The file name is appended directly to ApplicationTempPath, so that path must end with a
		/// directory separator.
		/// </summary>
		private void WriteBuffer(ImageComponentData imageComponentData, Bitmap bitmap)
		{
			String temporaryPath = imageComponentData.ApplicationTempPath();
			temporaryPath += "image.png";

			using (Stream streamTemporary = new FileStream(temporaryPath, FileMode.Create, FileAccess.ReadWrite))
			{
				bitmap.Save(streamTemporary, System.Drawing.Imaging.ImageFormat.Png);
				streamTemporary.Flush();
				// Save leaves the position at the end of the file; rewinding is needed before the
				// stored bytes can be read back.
				streamTemporary.Seek(0, SeekOrigin.Begin);
				const int sizeOfBuffer = 64000;
				byte[] buffer = new byte[sizeOfBuffer];
				long fileLength = streamTemporary.Length;
				// Copies in chunks of up to 64000 bytes, so a 150000-byte PNG goes out as 64000,
				// 64000 and 22000 bytes.
				while (fileLength != 0)
				{
					int numberBytesRead;
					if (fileLength > sizeOfBuffer)
					{
						numberBytesRead = sizeOfBuffer;
						fileLength -= sizeOfBuffer;
					}
					else
					{
						numberBytesRead = (int)fileLength;
						fileLength = 0;
					}

					int numberBytesDone = streamTemporary.Read(buffer, 0, numberBytesRead);
					imageComponentData.ImageDestinationStream.Write(buffer, 0, numberBytesRead);
				}
				streamTemporary.Close();
			}
			// The content type is set only after the whole PNG has been copied, and the temporary
			// file is deleted after its stream has been disposed.
			imageComponentData.HttpContentType = "image/png";

			// Once done with work, delete temporary file.
			File.Delete(temporaryPath);
		}
	}
}
