/*
 * Base class for web image components, providing version lookup, key-string parsing and a fallback
 * that answers requests without a real image. PerformUnlicensedTask picks a handler from the
 * request's Action. Each handler draws a placeholder page carrying an evaluation-edition banner
 * with GenerateGraphicAsBitmap, writes a reply to the request's destination stream, disposes the
 * bitmap and returns 0. QueryAttribute sends only a text header describing the bitmap, while the
 * other actions save it as PNG to a file on disk, copy that file into the stream and delete it.
 * Subclasses supply the request data, the main task and shutdown.
 */
using System;
using System.Reflection;
using System.Drawing;
using System.Drawing.Imaging;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Resources;
using System.Globalization;
using A;
using ADF = ImageGear.Web.Tracing;

namespace ImageGear.Web
{
   public abstract class PegasusComponent
   {
      /// <summary>
      /// Cached on first use by ProductVersion and MajorProductVersion and shared by every
      /// instance.
      /// </summary>
      private static string productVersion;
      private static string majorProductVersion;
      private bool isControlLicensed;

      #region abstract members

      public abstract PegasusComponentData ImageDataRequest
      {
         get;
         set;
      }

      public abstract int PerformTask();

      public abstract void Shutdown();
      #endregion

      protected PegasusComponent()
      {
      }

      #region public properties

      public bool IsControlLicensed
      {
         get
         {
            return this.isControlLicensed;
         }
         set
         {
            this.isControlLicensed = value;
         }
      }
      #endregion

      #region public static methods

      /// <summary>
      /// Reads the version of the assembly holding this class on the first call and returns the
      /// cached string afterwards, for example 21.4.1027.399.
      /// </summary>
      public static string ProductVersion()
      {
         if (string.IsNullOrEmpty(PegasusComponent.productVersion))
         {
            Assembly assembly = Assembly.GetExecutingAssembly();
            PegasusComponent.productVersion = assembly.GetName().Version.ToString();
         }

         return PegasusComponent.productVersion;
      }

      /// <summary>
      /// Keeps the text before the first dot of ProductVersion, so 21.4.1027.399 gives 21.
      /// Version.ToString includes at least major and minor, so a dot is present.
      /// </summary>
      public static string MajorProductVersion()
      {
         if (string.IsNullOrEmpty(PegasusComponent.majorProductVersion))
         {
            string productVersion = PegasusComponent.ProductVersion();

            if (!string.IsNullOrEmpty(productVersion))
               PegasusComponent.majorProductVersion = productVersion.Remove(productVersion.IndexOf('.'));
         }

         return PegasusComponent.majorProductVersion;
      }
      #endregion

      #region public methods

      /// <summary>
      /// Handled actions return 0 after writing their reply. DoNothing and any unlisted action
      /// write nothing and return -1.
      /// </summary>
      public int PerformUnlicensedTask(ImageComponentData imageComponentData)
      {
         switch (imageComponentData.Action)
         {
            case ImageAction.QueryAttribute:
               return this.QueryAttributeUnlicensed(imageComponentData);

            case ImageAction.Full:
               return this.FullImageUnlicensed(imageComponentData);

            case ImageAction.Scale:
               return this.ScaledImageUnlicensed(imageComponentData);

            case ImageAction.ScaleCrop:
               return this.ScaledAndCroppedImageUnlicensed(imageComponentData);

            case ImageAction.Thumbnail:
               return this.ThumbnailImageUnlicensed(imageComponentData);

            case ImageAction.DoNothing:
            default:
               return -1;
         }
      }
      #endregion

      #region protected methods

      /// <summary>
      /// Splits on commas or semicolons and reads at most four parts into a fixed array of four.
      /// The text is lowercased so "0X" also counts as a hex prefix. Hex parts drop "0x" and are
      /// parsed as hex, others as decimal, and a part TryParse rejects becomes 0. Null or empty
      /// text, or fewer parts, leave zeros: "0x10;7" gives 16, 7, 0, 0.
      /// </summary>
      internal int[] StringToInts(string text)
      {
        int[] intArray = new int[4];

        char[] separator = new char[2] { ',', ';' };

        if (text != null)
        {
          if (text.Length > 0)
          {
            text = text.ToLower(CultureInfo.InvariantCulture);

            string[] textArray = text.Split(separator);
            int arrayPart1Items = Math.Min(textArray.Length, 4);

            for (int item = 0; item < arrayPart1Items; item++)
            {
              if (textArray[item].Contains("0x"))
              {
                textArray[item] = textArray[item].Replace("0x", string.Empty);
                Int32.TryParse(textArray[item], NumberStyles.HexNumber, CultureInfo.InvariantCulture, out intArray[item]);
              }
              else
              {
                Int32.TryParse(textArray[item], out intArray[item]);
              }
            }
          }
        }

        return intArray;
      }
      #endregion

      #region private methods

      /// <summary>
      /// Draws a useless "image" as a Bitmap. During unlicensed requests, this
      /// bitmap, or the specified part of it when cropping is requested, is
      /// outputted, regardles if it's in the specified image format or not.
      /// </summary>
      /// <param name="imageScale">
      /// Amount to scale the generated bitmap.
      /// </param>
      /// <param name="cropArea">
      /// If the area is of zero size on either dimension, then the full size
      /// of the "image" will be set. Otherwise, only a rectangle specified by
      /// this value will be the returned "image".
      /// </param>
      /// <returns>
      /// Resulting Bitmap "image".
      /// </returns>
      private Bitmap GenerateGraphicAsBitmap(double imageScale, Rectangle cropArea)
      {
         // The original size if this image without any scaling
         double originalWidthInPixels = 1024 * imageScale;
         double originalHeightInPixels = 1280 * imageScale;
         // The same 300 DPI is set on every bitmap here, and GetHeight uses it to turn the
         // 12-point font into a pixel line height.
         float resolutionInDPI = 300;

         string text = "ImageGear for .NET Evaluation Edition";

         // The size is 1024 by 1280 pixels times the scale, rounded to nearest by adding 0.5
         // before truncating: scale 0.5 gives 512 by 640, and scale 0.1 gives 102 by 128.
         Bitmap graphicToOutput =
            new Bitmap((int)(originalWidthInPixels + 0.5),
                       (int)(originalHeightInPixels + 0.5),
                       System.Drawing.Imaging.PixelFormat.Format24bppRgb);

         graphicToOutput.SetResolution(resolutionInDPI, resolutionInDPI);

         Font theFont = new Font("Tahoma", 12, FontStyle.Bold);
         Brush theBrush = new SolidBrush(Color.Black);

         // generate some graphics on a Bitmap
         Graphics g = Graphics.FromImage(graphicToOutput);
         // The background is filled in pixel units before any transform, so it covers the whole
         // scaled bitmap.
         g.FillRectangle(Brushes.AntiqueWhite, 0, 0, (float)originalWidthInPixels, (float)originalHeightInPixels);

         // Text is drawn in unscaled page coordinates and the transform scales it. A scale of 0 or
         // 1 gets no transform and is set to 1, which also keeps the divisions below from dividing
         // by zero.
         if ((imageScale != 0) && (imageScale != 1))
            g.ScaleTransform((float)imageScale, (float)imageScale);
         else
            imageScale = 1;

         // Three banner lines are drawn: one font height from the top, at mid-height, and two font
         // heights above the bottom. Each y is given in unscaled units by dividing the pixel
         // height by the scale. With scale 0.5, originalHeightInPixels is 640, so the middle line
         // is at 640 / 0.5 / 2 = 640 unscaled, which the transform places at pixel 320.
         g.DrawString(text, theFont, theBrush, 1, (int)theFont.GetHeight(resolutionInDPI));
         g.DrawString(text, theFont, theBrush, 1, (int)(originalHeightInPixels / imageScale / 2));
         g.DrawString(text, theFont, theBrush, 1, (int)((originalHeightInPixels / imageScale) - (2 * theFont.GetHeight(resolutionInDPI))));

         // crop it, only if the cropping box has positive dimensions
         // width is positive if it's wider than a thin single column of pixels
         // height is positive if it's taller than a thin single row of pixels
         if (cropArea.Width > 0 && cropArea.Height > 0)
         {
            // The crop rectangle is in pixels of the scaled bitmap, and the result is exactly its
            // width by height. The full bitmap is disposed here, so the caller owns and must
            // dispose whichever bitmap is returned.
            Bitmap croppedBitmap =
               new Bitmap(cropArea.Width, cropArea.Height, System.Drawing.Imaging.PixelFormat.Format24bppRgb);

            croppedBitmap.SetResolution(resolutionInDPI, resolutionInDPI);

            // need to reset the transform matrix before cropping!
            g.ResetTransform();
            Graphics gCropped = Graphics.FromImage(croppedBitmap);

            // draw the cropped image
            gCropped.DrawImage(graphicToOutput,
             new Rectangle(0, 0, cropArea.Width, cropArea.Height),
             cropArea, GraphicsUnit.Pixel);

            // release memory
            graphicToOutput.Dispose();

            return croppedBitmap;
         }

         g.ResetTransform();

         return graphicToOutput;
      }

      /// <summary>
      /// Sends only the text reply describing a full-size placeholder; no image bytes are written.
      /// </summary>
      private int QueryAttributeUnlicensed(ImageComponentData imageComponentData)
      {
         int returnStatus = 0;

         Bitmap bitmapToOutput = GenerateGraphicAsBitmap(1.0, new Rectangle());
         OutputInUnlicensedMode(imageComponentData, bitmapToOutput);

         bitmapToOutput.Dispose();

         return returnStatus;
      }

      private int FullImageUnlicensed(ImageComponentData imageComponentData)
      {
         int returnStatus = 0;

         Bitmap bitmapToOutput = GenerateGraphicAsBitmap(1.0, new Rectangle());
         OutputImageFromBitmap(imageComponentData, bitmapToOutput);

         bitmapToOutput.Dispose();

         return returnStatus;
      }

      private int ScaledImageUnlicensed(ImageComponentData imageComponentData)
      {
         int returnStatus = 0;

         // The request's ImageScale sets the bitmap size, for example 2.0 gives 2048 by 2560.
         Bitmap bitmapToOutput = GenerateGraphicAsBitmap(imageComponentData.ImageScale, new Rectangle());
         OutputImageFromBitmap(imageComponentData, bitmapToOutput);

         bitmapToOutput.Dispose();

         return returnStatus;
      }

      private int ScaledAndCroppedImageUnlicensed(ImageComponentData imageComponentData)
      {
         int returnStatus = 0;

         RectangleF cropBox = imageComponentData.ImageCropBox;
         // The float crop box is truncated to whole pixels, so (10.7, 20.2, 100.9, 50.5) becomes
         // (10, 20, 100, 50). A width below 1 truncates to 0 and turns cropping off.
         Rectangle newCropBox = new Rectangle((int)cropBox.Left, (int)imageComponentData.ImageCropBox.Top, (int)imageComponentData.ImageCropBox.Width, (int)imageComponentData.ImageCropBox.Height);

         Bitmap bitmapToOutput = GenerateGraphicAsBitmap(imageComponentData.ImageScale, newCropBox);
         OutputImageFromBitmap(imageComponentData, bitmapToOutput);

         bitmapToOutput.Dispose();

         return returnStatus;
      }

      private int ThumbnailImageUnlicensed(ImageComponentData imageComponentData)
      {
         int returnStatus = 0;

         // This first bitmap is drawn only to measure the unscaled 1024 by 1280 size and is then
         // disposed.
         Bitmap bitmapToOutput = GenerateGraphicAsBitmap(1.0, new Rectangle());

         // A thumbnail has a maximum resultant dimensions specified by the web designer. Take the
         // original size of the image, the maximum size specified, and compute the resulting
         // reduction ratio that will satisfy the maximum size requirement. If you do not include the
         // condition where width and height ratios are equal, the computed scaled reduction ratio
         // is one of them. The other dimension will not be equal to the maximum required.
         double imageScaleRequired = Math.Min((double)imageComponentData.ImageThumbnail.Width / bitmapToOutput.Width, (double)imageComponentData.ImageThumbnail.Height / bitmapToOutput.Height);
         bitmapToOutput.Dispose();
         // With a 128 by 128 thumbnail limit the ratios are 0.125 and 0.1, so the scale is 0.1 and
         // the output is 102 by 128 pixels, inside the limit on both sides.
         bitmapToOutput = GenerateGraphicAsBitmap(imageScaleRequired, new Rectangle());

         OutputImageFromBitmap(imageComponentData, bitmapToOutput);

         bitmapToOutput.Dispose();

         return returnStatus;
      }

      private void OutputInUnlicensedMode(ImageComponentData imageComponentData, Bitmap bitmapToOutput)
      {
         // Maps the bitmap's pixel format to the bit count reported in the reply, and unknown
         // formats report 24. Bitmaps from GenerateGraphicAsBitmap are 24bpp.
         int bitDepth = 24;

         switch (bitmapToOutput.PixelFormat)
         {
            case PixelFormat.Format16bppRgb555:
               bitDepth = 16;
               break;
            case PixelFormat.Format16bppRgb565:
               bitDepth = 16;
               break;
            case PixelFormat.Format24bppRgb:
               bitDepth = 24;
               break;
            case PixelFormat.Format32bppRgb:
               bitDepth = 32;
               break;
            case PixelFormat.Format1bppIndexed:
               bitDepth = 1;
               break;
            case PixelFormat.Format4bppIndexed:
               bitDepth = 4;
               break;
            case PixelFormat.Format8bppIndexed:
               bitDepth = 8;
               break;
            case PixelFormat.Format32bppArgb:
               bitDepth = 32;
               break;
            default:
               bitDepth = 24;
               break;
         }

         // The reply is a block of "Name: value" lines, each ending in \n and closed by an empty
         // line. Factor and AlphaFactor carry the horizontal and vertical DPI, 300 here. Nothing
         // is written when the destination stream is null.
         if (imageComponentData.ImageDestinationStream != null)
         {
            this.WriteLineCReply(imageComponentData, "Content-type: image/GIF; name=some.gif\n");

            this.WriteLineCReply(imageComponentData, $"Width: {bitmapToOutput.Width.ToString(CultureInfo.InvariantCulture)}\n");

            this.WriteLineCReply(imageComponentData, $"Height: {bitmapToOutput.Height.ToString(CultureInfo.InvariantCulture)}\n");

            this.WriteLineCReply(imageComponentData, $"Factor: {bitmapToOutput.HorizontalResolution.ToString(CultureInfo.InvariantCulture)}\n");

            this.WriteLineCReply(imageComponentData, $"AlphaFactor: {bitmapToOutput.VerticalResolution.ToString(CultureInfo.InvariantCulture)}\n");

            this.WriteLineCReply(imageComponentData, $"BitCount: {bitDepth.ToString(CultureInfo.InvariantCulture)}\n");

            this.WriteLineCReply(imageComponentData, "Complete: 1\n");

            int pageInDocument = 0;
            this.WriteLineCReply(imageComponentData, $"Pages: {pageInDocument.ToString(CultureInfo.InvariantCulture)}\n");

            this.WriteLineCReply(imageComponentData, "Success: 1\n");

            int replyStatus = 1;
            this.WriteLineCReply(imageComponentData, $"Status: {replyStatus.ToString(CultureInfo.InvariantCulture)}\n");

            // End of the reply string.
            this.WriteLineCReply(imageComponentData, "\n");

            imageComponentData.HttpContentType = "image/jpeg";
         }
      }

      /// <summary>
      /// Encodes the text as UTF-8 and writes it to the destination stream. A failed write is
      /// passed to ADF.D().F and swallowed, so the caller's following lines are still attempted.
      /// </summary>
      private void WriteLineCReply(ImageComponentData imageComponentData, string text)
      {
         try
         {
            if (imageComponentData.ImageDestinationStream != null)
            {
               Encoding utf8 = Encoding.UTF8;
               byte[] textEncodedInUtf8 = utf8.GetBytes(text);

               imageComponentData.ImageDestinationStream.Write(textEncodedInUtf8, 0, textEncodedInUtf8.Length);
            }
         }
         catch (Exception e)
         {
            string entry = string.Format(CultureInfo.InvariantCulture, "Exception caught writing the reply;  In current thread, request failed. Exception:  {0}", e.Message);
            ADF.D().F(-1, entry);
         }
      }


      /// <summary>
      /// The file name is the request's X() value with ".png" added; FileMode.Create replaces any
      /// existing file of that name.
      /// </summary>
      private void OutputImageFromBitmap(ImageComponentData imageComponentData, Bitmap bitmapToOutput)
      {
         string fileName = imageComponentData.X();
         fileName += ".png";

         using (Stream fileStream = new FileStream(fileName, FileMode.Create, FileAccess.ReadWrite))
         {

            bitmapToOutput.Save(fileStream, ImageFormat.Png);

            fileStream.Flush();

            // read the file back
            fileStream.Seek(0, SeekOrigin.Begin);
            // Copies the file back in chunks of at most 64000 bytes, so a 150,000-byte PNG goes
            // out as 64000, 64000 and 22000.
            int bufferLen = 64000;
            byte[] buffer = new byte[bufferLen];
            long length = fileStream.Length;

            while (length > 0)
            {
               int readLen;

               if (length > bufferLen)
               {
                  readLen = bufferLen;
                  length -= bufferLen;
               }
               else
               {
                  readLen = (int)length;
                  length = 0;
               }

               fileStream.Read(buffer, 0, readLen);
               imageComponentData.ImageDestinationStream.Write(buffer, 0, readLen);
            }

            fileStream.Close();
         }

         imageComponentData.HttpContentType = "image/png";

         // Deletion comes after the using block has closed the stream, because the file stays open
         // without FileShare.Delete while the stream lives.
         File.Delete(fileName);
      }
      #endregion

   }
}
