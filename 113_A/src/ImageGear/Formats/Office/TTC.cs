/*
 * Turns an image stream into a layout element whose picture is stored as base64 PNG text. GH
 * decodes the first frame with WPF and, when the decoder reports NotSupportedException, draws the
 * stream as a metafile through System.Drawing instead. It then re-encodes the frame as PNG, crops
 * it by the rectangle SH derives, rescales it to the target size and writes the result into
 * attributes of a new binding element. The URC run ties the element to text layout: VE hands it
 * out and IsFormatted mirrors onto its IsPositioned. GE, LE and ME copy, move and place the
 * element, keeping EE and FE in line with the bounding box.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Drawing = DocumentFormat.OpenXml.Drawing;
using System.Windows.Media.TextFormatting;
using System.Xml;
using Wordprocessing = DocumentFormat.OpenXml.Wordprocessing;

namespace ImageGear.Formats.Office
{
  internal class TTC : FQC
  {
    /// <summary>
    /// The constructor creates this when asked to; GE instead sets it from the source's run through
    /// F, bound to the copy.
    /// </summary>
    private URC run;

    public override bool IsFormatted
    {
      get
      {
        return base.IsFormatted;
      }
      // run must already be assigned because this setter writes run.IsPositioned; clearing the
      // flag also calls TG.
      set
      {
        base.IsFormatted = value;
        run.IsPositioned = value;
        if ( !value )
        {
          TG();
        }
      }
    }

    public override bool HasFixedSize
    {
      get
      {
        return true;
      }
    }

    public override int UE
    {
      get
      {
        return 1;
      }
    }

    private TTC( JSD bindingElement, bool createRun ) : base( bindingElement )
    {
      if ( createRun )
      {
        run = new URC( this );
      }
    }

    [SuppressMessage( "Microsoft.Reliability", "CA2000:Dispose objects before losing scope", Justification = "Shut up." )]
    [SuppressMessage( "Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "It is by design, any thrown exception means unsupported image type." )]
    public static TTC GH( OIE document, Stream stream, int targetWidth, int targetHeight, double x, double y, Drawing.SourceRectangle sourceRectangle )
    {
      BitmapFrame bitmapFrame = null;
      try
      {
        BitmapDecoder bitmapDecoder = BitmapDecoder.Create( stream, BitmapCreateOptions.PreservePixelFormat, BitmapCacheOption.Default );
        if ( bitmapDecoder == null )
        {
          return null;
        }
        bitmapFrame = bitmapDecoder.Frames[0];
      }
      catch ( Exception ex )
      {
        if ( ex is NotSupportedException )
        {
          bitmapFrame = TH( stream, targetWidth, targetHeight );
        }
        if ( bitmapFrame == null )
        {
          return null;
        }
      }
      int width = bitmapFrame.PixelWidth;
      int originalWidth = width;
      int height = bitmapFrame.PixelHeight;
      int originalHeight = height;
      double scaleX = 1.0;
      double scaleY = 1.0;
      // A target of zero or less keeps the native size along that axis. Example: a 200 by 100
      // frame with targets 100 and 0 gives scaleX 0.5, scaleY 1 and a size of 100 by 100.
      if ( targetWidth > 0 && targetWidth != width )
      {
        scaleX = (double)targetWidth / (double)width;
        width = targetWidth;
      }
      if ( targetHeight > 0 && targetHeight != height )
      {
        scaleY = (double)targetHeight / (double)height;
        height = targetHeight;
      }
      byte[] array = null;
      MemoryStream memoryStream = null;
      try
      {
        PngBitmapEncoder bitmapEncoder = new PngBitmapEncoder();
        bitmapEncoder.Frames.Add( bitmapFrame );
        memoryStream = new MemoryStream();
        bitmapEncoder.Save( memoryStream );
        // SH measures against the native pixel size, before any scaling.
        Int32Rect? sourceRect = SH( sourceRectangle, originalWidth, originalHeight );
        if ( sourceRect.HasValue )
        {
          MemoryStream croppedStream = null;
          try
          {
            memoryStream.Seek( 0L, SeekOrigin.Begin );
            BitmapImage bitmapImage = new BitmapImage();
            bitmapImage.BeginInit();
            bitmapImage.StreamSource = memoryStream;
            bitmapImage.EndInit();
            // The crop rectangle is clamped to the decoded image. Cropping happens only when the
            // clamped area is non-empty and smaller than the whole image.
            int left   = Math.Max( 0, sourceRect.Value.X );
            int top    = Math.Max( 0, sourceRect.Value.Y );
            int right  = Math.Min( bitmapImage.PixelWidth, sourceRect.Value.X + sourceRect.Value.Width );
            int bottom = Math.Min( bitmapImage.PixelHeight, sourceRect.Value.Y + sourceRect.Value.Height );
            if ( left > 0 || top > 0 || ( right < bitmapImage.PixelWidth || bottom < bitmapImage.PixelHeight ) )
            {
              if ( right > left && bottom > top )
              {
                CroppedBitmap source = new CroppedBitmap( bitmapImage, new Int32Rect( left, top, right - left, bottom - top ) );
                bitmapEncoder = new PngBitmapEncoder();
                bitmapEncoder.Frames.Add( BitmapFrame.Create( source ) );
                croppedStream = new MemoryStream();
                bitmapEncoder.Save( croppedStream );
                // The cropped stream replaces memoryStream, and its local is cleared so the
                // finally block does not dispose the stream now in use.
                memoryStream.Dispose();
                memoryStream = croppedStream;
                croppedStream = null;
              }
            }
            // Set only once the crop has not failed: a failure keeps the uncropped image, and with
            // it the scale of target over native size.
            if ( targetWidth > 0 )
            {
              // Example: a 400 pixel wide image with its left 100 pixels cut gives a sourceRect
              // width of 300, so a target width of 150 makes scaleX 0.5.
              scaleX = (double)targetWidth / (double)sourceRect.Value.Width;
            }
            if ( targetHeight > 0 )
            {
              scaleY = (double)targetHeight / (double)sourceRect.Value.Height;
            }
          }
          catch
          {
          }
          finally
          {
            croppedStream?.Dispose();
          }
        }
        // Scaling runs only when a factor differs from 1. An exception here is not caught and
        // leaves GH after the outer finally has run.
        if ( scaleX != 1.0 || scaleY != 1.0 )
        {
          MemoryStream scaledStream = null;
          try
          {
            memoryStream.Seek( 0L, SeekOrigin.Begin );
            BitmapImage bitmapImage2 = new BitmapImage();
            bitmapImage2.BeginInit();
            bitmapImage2.StreamSource = memoryStream;
            bitmapImage2.EndInit();
            TransformedBitmap source2 = new TransformedBitmap( bitmapImage2, new ScaleTransform( scaleX, scaleY ) );
            bitmapEncoder = new PngBitmapEncoder();
            bitmapEncoder.Frames.Add( BitmapFrame.Create( source2 ) );
            scaledStream = new MemoryStream();
            bitmapEncoder.Save( scaledStream );
            memoryStream.Dispose();
            memoryStream = scaledStream;
            scaledStream = null;
          }
          finally
          {
            scaledStream?.Dispose();
          }
        }
      }
      finally
      {
        if ( memoryStream != null )
        {
          array = memoryStream.ToArray();
          memoryStream.Dispose();
        }
      }
      if ( array == null )
      {
        return null;
      }
      string base64 = Convert.ToBase64String( array, Base64FormattingOptions.None );
      JSD bindingElement = ( (XmlDocument)document ).CreateElement( string.Empty, WLD.B( 14147 ), WLD.B( 1738 ) ) as JSD;
      TTC image = new TTC( bindingElement, true );
      image.EE = x;
      image.FE = y;
      image.BoundingBox.Width = width;
      image.BoundingBox.Height = height;
      image.BG( WLD.B( 14107 ), width );
      image.BG( WLD.B( 14118 ), height );
      // The last attribute value is the fixed text from WLD.B(14158) followed by the base64 PNG,
      // with no line breaks.
      image.BG( WLD.B( 1996 ), WLD.B( 2017 ), WLD.B( 14158 ) + base64 );
      return image;
    }

    /// <summary>
    /// Strikethrough decorations go to FCD.E and underline ones to FCD.D, and decorations at any
    /// other location are skipped. Nothing happens without a Style or when Style.Y reports no
    /// decorations.
    /// </summary>
    public override void HE()
    {
      if ( Style == null )
      {
        return;
      }
      TextDecorationCollection decorations = null;
      if ( !Style.Y( FQC.T, ref decorations ) )
      {
        return;
      }
      foreach ( TextDecoration decoration in decorations )
      {
        if ( decoration.Location == TextDecorationLocation.Strikethrough )
        {
          FCD.E( this );
        }
        else
        {
          if ( decoration.Location != TextDecorationLocation.Underline )
          {
            continue;
          }
          FCD.D( this, decoration );
        }
      }
    }

    /// <summary>
    /// run is assigned before IsFormatted because that setter writes through run. Decorations are
    /// cloned one by one into the copy through QG.
    /// </summary>
    public override CQC GE( OIE document )
    {
      JSD bindingElement = ( (XmlDocument)document ).CreateElement( string.Empty, WLD.B( 14147 ), WLD.B( 1738 ) ) as JSD;
      TTC copy = new TTC( bindingElement, false );
      copy.run = run.F( copy );
      copy.Position = Position;
      copy.Metrics = Metrics;
      copy.Wrapping = Wrapping;
      copy.IsFormatted = IsFormatted;
      copy.CG( this );
      if ( Decorations != null )
      {
        foreach ( CQC decoration in Decorations )
        {
          copy.QG( decoration.GE( document ) );
        }
      }
      return copy;
    }

    /// <summary>
    /// After the base move, EE and FE are read from the moved bounding box, and each decoration is
    /// moved by the same offset.
    /// </summary>
    public override void LE( double dx, double dy )
    {
      base.LE( dx, dy );
      EE = BoundingBox.X;
      FE = BoundingBox.Y;
      if ( Decorations == null )
      {
        return;
      }
      foreach ( CQC decoration in Decorations )
      {
        decoration.LE( dx, dy );
      }
    }

    /// <summary>
    /// In right-to-left flow the incoming x is treated as the right edge; for example, x 300 and
    /// width 50 pass 250 to the base.
    /// </summary>
    public override void ME( double x, double y, double availableWidth, double lineHeight, double baseline, FlowDirection flowDirection, WordCore context )
    {
      if ( flowDirection == FlowDirection.RightToLeft )
      {
        x -= BoundingBox.Width;
      }
      base.ME( x, y, availableWidth, lineHeight, baseline, flowDirection, context );
    }

    public override TextRun VE()
    {
      return run;
    }

    /// <summary>
    /// Each edge is measured inward from its own side as the size times JDD.G of that edge,
    /// truncated and kept at zero or more. Example: width 400 with JDD.G giving 0.25 for Left and
    /// 0.1 for Right yields left 100, right 360 and a width of 260. Null means no crop: either
    /// there is no rectangle or the edges leave the full image.
    /// </summary>
    private static Int32Rect? SH( Drawing.RelativeRectangleType rectangle, int width, int height )
    {
      if ( rectangle == null )
      {
        return null;
      }
      int left   = 0;
      int top    = 0;
      int right  = width;
      int bottom = height;
      if ( rectangle.Left != null )
      {
        left = Math.Max( 0, (int)( (double)width * JDD.G( rectangle.Left ) ) );
      }
      if ( rectangle.Top != null )
      {
        top = Math.Max( 0, (int)( (double)height * JDD.G( rectangle.Top ) ) );
      }
      if ( rectangle.Right != null )
      {
         right = Math.Max( 0, width - (int)( (double)width * JDD.G( rectangle.Right ) ) );
      }
      if ( rectangle.Bottom != null )
      {
         bottom = Math.Max( 0, height - (int)( (double)height * JDD.G( rectangle.Bottom ) ) );
      }
      if ( left == 0 && top == 0 && right == width && bottom == height )
      {
        return null;
      }
      return new Int32Rect( left, top, right - left, bottom - top );
    }

    [SuppressMessage( "Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "It is by design, any thrown exception means unsupported image type." )]
    private static BitmapFrame TH( Stream stream, int width, int height )
    {
      try
      {
        stream.Seek( 0L, SeekOrigin.Begin );
        using ( System.Drawing.Imaging.Metafile metafile = new System.Drawing.Imaging.Metafile( stream ) )
        {
          using ( System.Drawing.Bitmap bitmap = new System.Drawing.Bitmap( Math.Max( width, metafile.Size.Width ), Math.Max( height, metafile.Size.Height ) ) )
          {
            bitmap.SetResolution( metafile.HorizontalResolution, metafile.VerticalResolution );
            using ( System.Drawing.Graphics graphics = System.Drawing.Graphics.FromImage( bitmap ) )
            {
              graphics.CompositingQuality  = System.Drawing.Drawing2D.CompositingQuality.HighQuality;
              graphics.InterpolationMode   = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
              graphics.SmoothingMode       = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
              graphics.DrawImage( metafile, 0, 0, bitmap.Width, bitmap.Height );
            }
            return A.UGD.FrameFromBitmap( bitmap );
          }
        }
      }
      catch
      {
        return null;
      }
    }
  }
}
