/*
 * Renders on WPF: a render context carrying a WPF element and scale settings, an abstract surface
 * that adapts the library's render device to WPF, and a Canvas-backed surface. WpfSurfaceBase
 * turns most GDI-style members into no-ops and sends background fills to T. It turns pages or
 * encoded bytes into BitmapImage objects and builds, in DB, the Transform that places an image in
 * its target rectangle for a given orientation. CanvasSurface puts bitmaps into named layer
 * canvases (R, U), places arbitrary content at child index 0 (S), sets the background (T), and
 * clears layers (X, Y). FB exposes the canvas, so mark drawing can find the elements placed on it.
 */
namespace A {
   using System.Security.Cryptography;
   using System.IO.Compression;
   using System.IO;
   using System.Reflection;
   using ImageGear.Core;
   using ImageGear.Display;
   using System;
   using System.Windows.Media.Imaging;
   using System.Windows.Media;
   using System.Windows;
   using System.Windows.Controls;
   /// <summary>
   /// Extends the base render context with the WPF element to show and the scale settings to apply.
   /// </summary>
   internal class WpfRenderContext :AY {
      private UIElement wpfContent;
      private ImGearDisplayScaleSettings scaleSettings;
      public WpfRenderContext ( IP surface , ImGearRectangle bounds , ImGearOrientationModes orientation ) : base ( surface , bounds , orientation ) {
      }
      public UIElement WpfContent {
         get {
            return wpfContent;
         }
         set {
            wpfContent = value;
         }
      }
      public ImGearDisplayScaleSettings ScaleSettings {
         get {
            return scaleSettings;
         }
         set {
            scaleSettings = value;
         }
      }
   }
   /// <summary>
   /// Base for WPF surfaces. The R, S, T, U and V members do nothing here and are meant to be
   /// overridden by a concrete surface such as CanvasSurface.
   /// </summary>
   internal abstract class WpfSurfaceBase :ImGearRenderDevice, IP {
      private ImGearRectangle bounds;
      public WpfSurfaceBase ( ImGearRectangle bounds ) {
         this.bounds = bounds;
      }
      /// <summary>
      /// Without explicit bounds the surface reports an empty rectangle from M.
      /// </summary>
      public WpfSurfaceBase () {
         bounds = new ImGearRectangle ();
      }
      /// <summary>
      /// Always reports World units; assignments are ignored.
      /// </summary>
      public System.Drawing.GraphicsUnit K {
         get {
            return System.Drawing.GraphicsUnit.World;
         }
         set {
         }
      }
      public void L ( System.Drawing.Image image , int x , int y ) {}
      /// <summary>
      /// Returns the input unchanged when there is no transparency colour. Otherwise returns a new
      /// PNG stream with its display colour made transparent.
      /// </summary>
      protected MemoryStream ApplyTransparency ( MemoryStream source, ImGearTransparency transparency) {
         // With no transparency the caller gets back the same stream, not a copy.
         if ( transparency == null ) {
            return source;
         }
         System.Drawing.Bitmap bitmap = new System.Drawing.Bitmap ( source );
         // Only pixels that exactly match the display colour at full alpha become transparent.
         bitmap.MakeTransparent(System.Drawing.Color.FromArgb ( 255 , transparency.DisplayColor.Red, transparency.DisplayColor.Green, transparency.DisplayColor.Blue ) );
         MemoryStream output = new MemoryStream();
         bitmap.Save(output,System.Drawing.Imaging.ImageFormat.Png);         
         // The Bitmap is released once its PNG bytes are written.
         bitmap.Dispose();
         // Rewound so a reader such as BitmapImage starts at the first byte.
         output.Position = 0;
         return output;
      }
      /// <summary>
      /// Returns null for any page that is not a raster page; otherwise the bytes produced by TY
      /// are wrapped in a stream.
      /// </summary>
      protected MemoryStream ToStream ( ImGearPage page ) {
         if (!(page is ImGearRasterPage)) {
            return null;
         }
         TY encoder = new TY(page as ImGearRasterPage);
         return new MemoryStream(encoder.M);         
      }
      /// <summary>
      /// StreamSource takes effect only between BeginInit and EndInit, which is when the image is
      /// decoded.
      /// </summary>
      protected void LoadBitmap ( BitmapImage bitmap , MemoryStream data , ImGearTransparency transparency ) {
         bitmap.BeginInit();
         bitmap.StreamSource = ApplyTransparency(data, transparency);
         bitmap.EndInit();
      }
      protected void LoadBitmap ( BitmapImage bitmap , ImGearPage page ) {
         bitmap.BeginInit();
         bitmap.StreamSource = ToStream ( page);
         bitmap.EndInit();
      }
      /// <summary>
      /// Builds, in order: a fit scale (only for WPF scale settings), a move of the image centre to
      /// the origin, the orientation's mirror and rotation, a move to the target centre, and the
      /// output scale. For the four 90-degree orientations the target width and height are swapped.
      /// For example, with a 200x100 target at (10,20), orientation RightTop and a 50x100 image:
      /// width=100 and height=200, fit=2, shift=(-50,-100), rotate 90, then move (110,70), which
      /// covers x 10..210 and y 20..120.
      /// </summary>
      public static Transform DB ( ImGearOrientationModes orientation , ImGearRectangle imageRect , ImGearDoubleRectangle targetRect , ImGearDisplayScaleSettings scaleSettings , Point scale ) {
         TransformGroup group = new TransformGroup ();
         double width,height;
         if ((orientation == ImGearOrientationModes.LeftTop) || (orientation == ImGearOrientationModes.RightTop) || (orientation == ImGearOrientationModes.RightBottom) || (orientation == ImGearOrientationModes.LeftBottom)) {
            width = targetRect.Height;
            height = targetRect.Width;
         } else {
            width = targetRect.Width;
            height = targetRect.Height;
         }
         if (scaleSettings is ImGearWpfDisplayScaleSettings) {
            ScaleTransform fit = new ScaleTransform();
            fit.ScaleX = width / imageRect.Width;
            fit.ScaleY = height / imageRect.Height;
            group.Children.Add ( fit );
         }
         // Both start as identity, so any orientation not listed in the switch, such as TopLeft,
         // is only centred and moved.
         ScaleTransform mirror = new ScaleTransform ();
         mirror.ScaleX = 1;
         mirror.ScaleY=1;
         RotateTransform rotation = new RotateTransform ();
         rotation.Angle=0;
         TranslateTransform toOrigin = new TranslateTransform ();
         toOrigin.X = -(width)/2;
         toOrigin.Y = -( height)/2;
          group.Children.Add ( toOrigin );
         switch (orientation) {
            case ImGearOrientationModes.TopRight :
               mirror.ScaleX = -mirror.ScaleX;
               break;
            case ImGearOrientationModes.BottomRight:
               rotation.Angle = 180;
               break;
            case ImGearOrientationModes.BottomLeft:
               mirror.ScaleY = -mirror.ScaleY;
               break;
            case ImGearOrientationModes.LeftTop:
               mirror.ScaleX = -mirror.ScaleX;
               rotation.Angle = -90;
               break;
            case ImGearOrientationModes.RightTop :
               rotation.Angle =  90;
               break;
            case ImGearOrientationModes.RightBottom:
               // A new ScaleTransform starts at 1, so this gives ScaleX -1 and ScaleY 1, the same
               // as flipping the existing one.
               mirror = new ScaleTransform ();
               mirror.ScaleX = -mirror.ScaleX;
               rotation.Angle = 90;
               break;
            case ImGearOrientationModes.LeftBottom:
               rotation.Angle = -90;
               break;
         }
          group.Children.Add ( mirror );
          group.Children.Add ( rotation );
         TranslateTransform toTarget = new TranslateTransform ();
         toTarget.X = (targetRect.Width)/2+targetRect.Left;
         toTarget.Y = (targetRect.Height)/2+targetRect.Top;
         group.Children.Add ( toTarget );
         // Applied last, so it also scales the target offsets, not only the image.
         ScaleTransform outputScale = new ScaleTransform ();
         outputScale.ScaleX = scale.X;
         outputScale.ScaleY = scale.Y;
         group.Children.Add ( outputScale );
         return group;
      }
      public virtual void R ( BitmapSource source , Transform transform , ImGearDisplayScaleSettings scaleSettings , ImGearRectangle clip , String layerName ) {
      }
      public virtual void S ( UIElement content , Transform transform , ImGearDisplayScaleSettings scaleSettings , ImGearRectangle clip , String layerName ) {
      }
      public virtual void T ( IImGearBackground background ) {
      }
      public virtual void U ( Transform transform , ImGearRectangle clip , String layerName ) {
      }
      public virtual BitmapImage V ( byte[] data, ImGearTransparency transparency ) {
         return null;
      }
      public virtual BitmapImage V ( ImGearPage page ) {
         return null;
      }
      /// <summary>
      /// Reports the bounds given to the constructor; CanvasSurface overrides this to compute them
      /// on each call.
      /// </summary>
      public virtual ImGearRectangle M {
         get {
            return bounds;
         }
      }
      /// <summary>
      /// Forwards to M, so an override of M also changes BitmapRectangle.
      /// </summary>
      public override ImGearRectangle BitmapRectangle {
         get {
            return M;
         }
      }
      /// <summary>
      /// The page display's background fills go to the surface's background (T).
      /// </summary>
      public override void FillRectangle ( ImGearRGBQuad color , ImGearRectangle rect ) {
         // The rectangle argument is not used; only the colour reaches T, as an opaque background.
         ImGearBackground background = new ImGearBackground ();
         background.Color = color;
         background.Mode = ImGearBackgroundModes.Opaque;
         T ( background );
      }
      public virtual FrameworkElement W {
         get {
            return null;
         }
      }
      /// <summary>
      /// There is no native window handle; O likewise ignores the one it is given.
      /// </summary>
      public IntPtr N () {
         return IntPtr.Zero;
      }
      public void O ( IntPtr handle ) {}
      /// <summary>
      /// Pixels per metre at 96 DPI: 96 times 39.37008 inches per metre, about 3779.5.
      /// </summary>
      public float P {
         get {
            return 96f * 39.37008F;
         }
      }
      public float Q {
         get {
            return 96f * 39.37008F;
         }
      }
      public void J ( System.Drawing.Color color, int left, int top, int right, int bottom ) {}
      public virtual void X () {}
      public virtual void Y () {}
   }
   /// <summary>
   /// Surface that draws onto one WPF Canvas. Named child canvases act as layers, and the optional
   /// scrollable view supplies the client size and clip.
   /// </summary>
   internal class CanvasSurface :WpfSurfaceBase, IPE {
      private Canvas canvas;
      private IImGearScrollableView scrollableView;
      public CanvasSurface ( IImGearScrollableView view , Canvas target) {
         canvas = target;
         scrollableView = view;
      }
      /// <summary>
      /// Right and Bottom are inclusive, so an 800x600 client gives Right 799 and Bottom 599.
      /// Without a view, the canvas size is used only when both Width and Height are positive;
      /// otherwise, including an unset (NaN) Width, the result is an empty rectangle.
      /// </summary>
      private static ImGearRectangle GetClientRectangle ( IImGearScrollableView view , Canvas target ) {
         ImGearRectangle rectangle;
         rectangle = new ImGearRectangle ();
         if ( view != null) {
            ImGearRectangle client = view.ClientRectangle;
            rectangle.Right = client.Width - 1;
            rectangle.Bottom = view.ClientRectangle.Height - 1;
         } else if ( (target != null) && ( target.Width > 0 ) ) {
            if ( target.Height > 0 ){
               rectangle.Right = (int)(target.Width - 1);
               rectangle.Bottom = (int)(target.Height - 1);
            }
         }
         return rectangle;
      }
      /// <summary>
      /// Decodes the encoded bytes, after any transparency is applied, into a new BitmapImage.
      /// </summary>
      public override BitmapImage V ( byte[] data, ImGearTransparency transparency) {
         BitmapImage bitmap = new BitmapImage ();
         bitmap.CreateOptions = BitmapCreateOptions.None;
         LoadBitmap ( bitmap , new MemoryStream ( data), transparency );
         return bitmap;
      }
      public override BitmapImage V ( ImGearPage page ) {
         BitmapImage bitmap = new BitmapImage ();
         LoadBitmap ( bitmap , page );
         return bitmap;
      }
      /// <summary>
      /// Recomputed on each read from the current view or canvas size, not from stored bounds.
      /// </summary>
      public override ImGearRectangle M {
         get {
            return GetClientRectangle ( scrollableView , canvas );
         }
      }
      public override FrameworkElement W {
         get {
            return canvas;
         }
      }
      /// <summary>
      /// A null layer name draws into the root canvas. Otherwise the child canvas with that exact
      /// name is used, or created and appended on first use, so layers stack in creation order.
      /// </summary>
      public override void R ( BitmapSource source , Transform transform , ImGearDisplayScaleSettings scaleSettings , ImGearRectangle clip , String layerName ) {
         if ( canvas != null) {
            Canvas layer = null;
            if (layerName == null) {
               layer = canvas;
            } else {
               layer = this.FindNamedCanvas( layerName );
               if ( layer == null ) {
                  layer = new Canvas ();
                  if (layerName != null){
                     layer.Name = layerName;
                  }
                  canvas.Children.Add ( layer );
               }
            }
            // Unnamed non-image leftovers are cleared, and the first Image is reused, so repeated
            // calls update one image instead of adding more.
            RemoveUnnamedElements ( layer );
            Image image = FindImage ( layer );                        
            if ( image == null ) {
               image = new Image ();
               layer.Children.Add ( image );
            }
            image.Source = source;
            image.RenderTransform = transform;
            // Uniform stretch is set only for WPF scale settings, matching the fit scale DB adds
            // in that case.
            if (scaleSettings is ImGearWpfDisplayScaleSettings) {
               image.Stretch = Stretch.Uniform;
            }
            RectangleGeometry clipGeometry = new RectangleGeometry();
            clipGeometry.Rect = new Rect ( clip.Left , clip.Top , ( double ) clip.Width , ( double ) clip.Height );
            // The clip is set on the layer, so it also bounds anything else in that layer.
            layer.Clip = clipGeometry;
            // The element is sized to the bitmap's pixel size; the transform then maps it to
            // display coordinates.
            image.Width = source.PixelWidth;
            image.Height = source.PixelHeight;
         }
      }
      /// <summary>
      /// Shows one UIElement as the bottom child of the root canvas. The layerName argument is not
      /// used.
      /// </summary>
      public override void S ( UIElement content , Transform transform , ImGearDisplayScaleSettings scaleSettings , ImGearRectangle clip , String layerName ) {
         if ( canvas != null) {
            Canvas target = canvas;
            content.RenderTransform = transform;
            if ( target.Children != null )
               if ( target.Children.Count > 0 ){
                  // Whatever sits at index 0 is taken to be the previous content and removed
                  // whatever its type; then every Image child goes.
                  target.Children.RemoveAt(0);
                  // Walks backwards so removals do not shift indices that are still to be visited.
                  for ( int index = target.Children.Count -1 ; index >= 0 ; --index ) {
                     if (canvas.Children[index] is Image){
                        canvas.Children.RemoveAt(index);
                     }
                  }
               }
            // Index 0 keeps the content beneath layers and marks added later.
            target.Children.Insert ( 0 , content );
            RectangleGeometry clipGeometry = new RectangleGeometry();
            clipGeometry.Rect = new Rect ( clip.Left , clip.Top , clip.Width , ( double ) clip.Height );
            target.Clip = clipGeometry;           
         }
      }
      public override void T ( IImGearBackground background ) {
         if ( canvas == null) {
            return;
         }
         if ( background == null) {
            canvas.Background = null;
            return;
         }
         // Alpha is forced to 255 whatever the background mode.
         Color color = Color.FromArgb((byte)255 , background.Color.Red, background.Color.Green, background.Color.Blue);
         SolidColorBrush brush = canvas.Background as SolidColorBrush;
         // An existing brush of the same colour is kept, so repeated fills do not replace it.
         if ( brush != null)
            if ( brush.Color == color)
               return;
         canvas.Background = new SolidColorBrush( color );
      }
      /// <summary>
      /// Updates only the transform and clip of an image already placed by R. A missing layer or
      /// image is not created; the call then does nothing.
      /// </summary>
      public override void U ( Transform transform , ImGearRectangle clip , String layerName ) {
         if ( canvas != null) {
            Canvas layer = null;
            if (layerName == null) {
               layer = canvas;
            } else {
               layer = this.FindNamedCanvas ( layerName );
            }
            if ( layer != null ) {
               Image image = FindImage ( layer );
               if ( image != null ) {
                  image.RenderTransform = transform;
                  RectangleGeometry clipGeometry = new RectangleGeometry();
                  clipGeometry.Rect = new Rect ( clip.Left , clip.Top , clip.Width , ( double ) clip.Height );
                  layer.Clip = clipGeometry;
               }
            }
         }
      }
      public Canvas FB {
         get {
            return canvas;
         }
      }
      /// <summary>
      /// Keeps only named child canvases (the layers) and removes every other child. Decrementing
      /// the index re-checks the slot a removed child leaves. The canvas is then clipped to the
      /// view's client rectangle, or left unclipped when there is no view.
      /// </summary>
      public override void X () {
         if ( canvas != null) {
            for (int index = 0; index < canvas.Children.Count;index++ ) {
               if ((canvas.Children[index] is Image)||
                   (!(canvas.Children[index] is Canvas))||
                   (String.IsNullOrEmpty((canvas.Children[index] as Canvas).Name)))
               {
                  canvas.Children.RemoveAt(index);
                  --index;
               }
            }
            if ( scrollableView == null) {
               canvas.Clip = null;
               return;
            }
            RectangleGeometry clipGeometry = new RectangleGeometry();
            ImGearRectangle client = scrollableView.ClientRectangle;
            clipGeometry.Rect = new Rect ( client.Left , client.Top , client.Width , client.Height );
            canvas.Clip = clipGeometry;
         }
      }
      /// <summary>
      /// Removes every child Canvas, named layers included, and leaves other elements in place.
      /// </summary>
      public override void Y () {
         if (canvas!=null) {
            for (int index = 0;index<canvas.Children.Count;index++) {
               if ( canvas.Children[index] is Canvas ) {
                  canvas.Children.RemoveAt(index);
                  --index;
               }
            }
         }
      }
      /// <summary>
      /// Matches only children whose exact type is Canvas, by ordinal name comparison, and returns
      /// null when none match. With a null name it instead returns the first such canvas whose
      /// first child is an Image.
      /// </summary>
      private Canvas FindNamedCanvas(string name){
         Canvas candidate = null;
         Canvas found = null;
         foreach ( Object item in canvas.Children) {
            UIElement element = (UIElement)item;
            if ( element.GetType ( ) == typeof(Canvas)) {
               candidate = element as Canvas;
               if ( name == null ) {
                  if ( ! (candidate.Children[0] is Image ) ) {
                     continue;
                  } else {
                     found = candidate;
                     break;
                  }
               }
               if (String.CompareOrdinal(candidate.Name,name) == 0) {
                  found = candidate;
                  break;
               }
            }
         }
         return found;
      }
      /// <summary>
      /// Returns the first child whose exact type is Image, or null; subclasses of Image are not
      /// matched.
      /// </summary>
      private static Image FindImage ( Canvas layer ) {
         Image found = null;
         foreach ( Object item in layer.Children) {
            UIElement element = (UIElement)item;
            if (element.GetType() == typeof(Image)) {
               found = element as Image;
               break;
            }
         }
         return found;
      }
      /// <summary>
      /// Keeps every Image and every FrameworkElement with a non-empty name, and removes the rest,
      /// walking from the end so indices stay valid.
      /// </summary>
      private void RemoveUnnamedElements ( Canvas layer ) {
         for ( int index = layer.Children.Count - 1 ; index > -1 ; --index) {
            UIElement element = layer.Children[index];
            if (!(element is Image )) {
               if (element is FrameworkElement) {
                  if (!String.IsNullOrEmpty((element as FrameworkElement).Name)) {
                     continue;
                  }
               }
               layer.Children.RemoveAt(index);
            }
         }
      }
   }
}
