/*
 * A WPF pixel shader effect with two sampler inputs, Input in register 0 and Mask in register 1.
 * Its shader is loaded from a resource in the executing assembly and held in one static field
 * shared by every instance. ForHighlighter tells whether a mark is a rectangle, ellipse, line,
 * polygon or polyline flagged as a highlighter. MaskSource renders a canvas over an opaque
 * background into a bitmap and returns the region covered by a given element.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Effects;
using System.Windows.Media.Imaging;
using ImageGear.Core;

namespace ImageGear.Display.Wpf
{
   internal class ColorShaderEffect : ShaderEffect
   {
      public ColorShaderEffect()
      {
         // Calling UpdateShaderValue after assigning the shader passes the properties' current
         // values to it.
         PixelShader = pixelShader;
         UpdateShaderValue(InputProperty);
         UpdateShaderValue(MaskProperty);
      }

      /// <summary>
      /// This field must stay above pixelShader, because static field initialisers run in textual
      /// order and the pack URI below is built from this assembly name.
      /// </summary>
      private static string dllname = System.Reflection.Assembly.GetExecutingAssembly().GetName().Name;

      private static PixelShader pixelShader = 
         new PixelShader
         { 
            UriSource = new Uri(string.Format("pack://application:,,,/{0};component/Colortransparency.ps", dllname))
         };

      public static readonly DependencyProperty InputProperty = ShaderEffect.RegisterPixelShaderSamplerProperty(
         "Input",
         typeof(ColorShaderEffect),
         0);

      public static readonly DependencyProperty MaskProperty = ShaderEffect.RegisterPixelShaderSamplerProperty(
         "Mask",
         typeof(ColorShaderEffect),
         1);

      public Brush Input
      {
         get { return (Brush)GetValue(InputProperty); }
         set { SetValue(InputProperty, value); }
      }

      public Brush Mask
      {
         get { return (Brush)GetValue(MaskProperty); }
         set { SetValue(MaskProperty, value); }
      }

      #region Members

      internal static bool ForHighlighter(ART.ImGearARTMark mark)
      {
         ART.ImGearARTRectangle rect = mark as ART.ImGearARTRectangle;
         if (rect != null)
         {
            return rect.IsHighlighter;
         }

         ART.ImGearARTEllipse ellipse = mark as ART.ImGearARTEllipse;
         if (ellipse != null)
         {
            return ellipse.IsHighlighter;
         }

         ART.ImGearARTLine line = mark as ART.ImGearARTLine;
         if (line != null)
         {
            return line.IsHighlighter;
         }

         ART.ImGearARTPolygon polygon = mark as ART.ImGearARTPolygon;
         if (polygon != null)
         {
            return polygon.IsHighlighter;
         }

         ART.ImGearARTPolyline polyline = mark as ART.ImGearARTPolyline;
         if (polyline != null)
         {
            return polyline.IsHighlighter;
         }

         // Any other mark type returns false, and so does null, since the as casts then yield
         // null.
         return false;
      }

      internal ImageSource MaskSource(Canvas content, FrameworkElement wrappingFE, IImGearRGBQuad backGround)
      {
         // A missing background falls back to white, and the colour is always fully opaque.
         Color inputColor = backGround != null ? Color.FromArgb(255, backGround.Red, backGround.Green, backGround.Blue) : Color.FromArgb(255, 255, 255, 255);

         Brush canvasBackground = content.Background;
         content.Background = new SolidColorBrush(inputColor);

         wrappingFE.UpdateLayout();
         Int32Rect size = UpdateLayout(content, wrappingFE);

         Visibility tmpVisiblity = wrappingFE.Visibility;
         // The element is hidden during the render, so if it sits inside content it is left out of
         // the captured pixels. The background and visibility are restored right after the render.
         wrappingFE.Visibility = Visibility.Hidden;

         double dpiX = 96;
         double dpiY = 96;

         // content.Width and content.Height size the capture at 96 DPI, so they must be set
         // explicitly.
         RenderTargetBitmap target = new RenderTargetBitmap((int)content.Width, (int)content.Height, dpiX, dpiY, PixelFormats.Pbgra32);

         target.Render(content);

         content.Background = canvasBackground;
         wrappingFE.Visibility = tmpVisiblity;

         int targetWidth = (int)Math.Round(target.Width);
         int targetHeight = (int)Math.Round(target.Height);

         // When the element's rectangle lies wholly inside the capture, a plain crop is enough;
         // otherwise the pixels are copied one by one below.
         bool cropped = size.X >= 0 && size.Y >= 0 &&
                        size.X + size.Width <= targetWidth &&
                        size.Y + size.Height <= targetHeight;

         if (cropped)
            return new CroppedBitmap(target, size);

         // strip holds one Pbgra32 row of the capture, with 4 bytes per pixel in the order B, G,
         // R, A; sizeinfo holds the output row by row.
         byte[] strip = new byte[targetWidth * 4];

         byte[] sizeinfo = new byte[size.Width * size.Height * 4];
         int n = 0;

         for (int i = 0; i < size.Height; ++i)
         {
            // Rows outside the capture are not copied. The pixel test below rejects them before
            // strip is read, so the stale contents of strip are never used.
            if (size.Y + i >= 0 && size.Y + i < targetHeight)
               target.CopyPixels(new Int32Rect(0, size.Y + i, targetWidth, 1), strip, targetWidth * 4, 0);

            for (int j = 0; j < size.Width; ++j)
            {
               // If the "pen" is outside of the background's boundaries then we just don't show it!
               if (size.X + j < 0 ||
                   size.Y + i < 0 ||
                   size.X + j >= targetWidth ||
                   size.Y + i >= targetHeight ||
                   strip[((j + size.X) * 4) + 3] == 0x00)
               {
                  // Pixels outside the capture or with alpha 0 become the opaque background
                  // colour; e.g. with X at -5 and a width of 20, the first 5 columns of each row
                  // are background.
                  sizeinfo[n + 0] = inputColor.B;
                  sizeinfo[n + 1] = inputColor.G;
                  sizeinfo[n + 2] = inputColor.R;

                  sizeinfo[n + 3] = 255;
               }
               else
               {
                  sizeinfo[n + 0] = strip[((j + size.X) * 4) + 0];
                  sizeinfo[n + 1] = strip[((j + size.X) * 4) + 1];
                  sizeinfo[n + 2] = strip[((j + size.X) * 4) + 2];
                  sizeinfo[n + 3] = strip[((j + size.X) * 4) + 3];
               }

               n += 4;
            }
         }

         WriteableBitmap image = new WriteableBitmap(size.Width, size.Height, target.DpiX, target.DpiY, PixelFormats.Pbgra32, null);

         image.WritePixels(new Int32Rect(0, 0, size.Width, size.Height), sizeinfo, 4 * size.Width, 0);

         return image;
      }

      /* 
       * This function is usefull for calculating a rectangle of existing element if UpdateLayout fails because 
       * one of two following reasons:
       * UpdateLayout fails because
       * 1) Canvas is not visible
       * 2) Canvas is empty
       */
      private Int32Rect UpdateLayout(Canvas content, FrameworkElement wrappingFE)
      {
         // The bounds are the element's descendant bounds shifted by its offset from its parent.
         Rect rect = VisualTreeHelper.GetDescendantBounds(wrappingFE);
         Vector vect = VisualTreeHelper.GetOffset(wrappingFE);

         // Empty bounds, as when the canvas is hidden or empty, make the method arrange content at
         // its own width and height and read the bounds again.
         if (rect == Rect.Empty)
         {
            content.Arrange(new Rect(0, 0, content.Width, content.Height));
            rect = VisualTreeHelper.GetDescendantBounds(wrappingFE);
            vect = VisualTreeHelper.GetOffset(wrappingFE);
         }

         // Left and top are rounded to nearest, and width and height are rounded up with a minimum
         // of 1; e.g. left 2.4 with offset 10 gives X 12, and width 3.2 gives 4.
         return new Int32Rect((int)Math.Round(rect.Left + vect.X),
                              (int)Math.Round(rect.Top + vect.Y),
                              Math.Max((int)Math.Ceiling(rect.Width), 1),
                              Math.Max((int)Math.Ceiling(rect.Height), 1));
      }
      #endregion Members
   }

  
}
