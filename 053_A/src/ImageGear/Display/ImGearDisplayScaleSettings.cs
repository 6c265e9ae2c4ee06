using ImageGear.Core;
using System.Windows.Controls;
using System.Windows;

namespace ImageGear.Display
{
   /// <summary>
   /// The base class for the display scale settings.
   /// </summary>
   /// <remarks>
   /// ImGearDisplayScaleSettings provides a unified interface for a set of classes defining operation with
   /// image and annotation zoom factors.
   /// Use the ImGearDisplayScaleSettings-derived classes if you want to specify zoom factors 
   /// when rendering with methods of the <see cref="ImageGear.Display.ImGearCoreBitmapRenderer"/>, 
   /// <see cref="ImageGear.Display.ImGearWriteableBitmapRenderer"/>, or
   /// <see cref="ImageGear.Display.ImGearWpfImageRenderer"/> classes.
   /// </remarks>
   public abstract class ImGearDisplayScaleSettings
   {
      /// <summary>
      /// Base class constructor. 
      /// </summary>
      protected ImGearDisplayScaleSettings()
      {
      }
   }

   /// <summary>
   /// The ImGearDisplayScaleSettings-derived class to specify zoom factors in a renderer's native units. 
   /// By default the zoom factors are assumed to be 1.0 (normal size) and can be changed using the <see
   /// cref="ImGearNativeDisplayScaleSettings.Resolution"/> property.
   /// </summary>
   /// <remarks>
   /// The <see cref="ImageGear.Display.ImGearCoreBitmapRenderer"/> and <see 
   /// cref="ImageGear.Display.ImGearWriteableBitmapRenderer"/>
   /// class natively operate with pixels. The <see cref="ImageGear.Display.ImGearWpfImageRenderer"/>
   /// class requires manual adaptation to unit conversion, so this class does not require any
   /// adaptation.
   /// </remarks>
   public class ImGearNativeDisplayScaleSettings : ImGearDisplayScaleSettings
   {
      /// <summary>
      /// Resolution keeps this instance for the whole life of the object; the getter hands out the
      /// same 96/1 by 96/1 per inch value each time, so there is no setter to replace it.
      /// </summary>
      private ImGearResolution resolution = new ImGearResolution(96, 1, 96, 1, ImGearResolutionUnits.INCHES);
      /// <summary>
      /// Constructor.
      /// </summary>
      public ImGearNativeDisplayScaleSettings()
         : base()
      { 
      }

      /// <summary>
      /// The resolution.
      /// </summary>
      /// <remarks> 
      ///  Default resolution is 96 DPI for both X and Y axes.
      /// </remarks>
      public IImGearResolution Resolution
      {
         get { return resolution; }
      }
   }

   /// <summary>
   /// The ImGearDisplayScaleSettings-derived class for specifying zoom factors in WPF resolution 
   /// that equals 96 DPI
   /// </summary>  
   public class ImGearWpfDisplayScaleSettings : ImGearDisplayScaleSettings
   {
      /// <summary>
      /// Constructor.
      /// </summary>
      public ImGearWpfDisplayScaleSettings()
         : base()
      {
      }

      /// <summary>
      /// Plain backing field. It defaults to false, so a full redraw is the normal case.
      /// </summary>
      private bool updateLayoutonly = false;
      /// <summary>
      /// Indicates whether only layout is updated. If set to true the 
      /// renderer updates only the layout,
      /// and does not redraw the image. Default value is <b>false</b>.
      /// </summary>
      /// <remarks>
      /// If the property is <b>true</b>, there is no guarantee that any render
      /// operation will be finished synchronously.
      /// </remarks>
      public bool UpdateLayoutOnly
      {
         get
         {
            return updateLayoutonly;
         }
         set
         {
            updateLayoutonly = value;
         }
      }
   }

   /// <summary>
   /// The <see cref="ImageGear.Display.ImGearRenderSettings"/> structure represents
   /// main rendering characteristics of a <see cref="ImageGear.Display.ImGearCoreBitmapRenderer"/>.
   /// </summary>
   /// <remarks>
   /// ImGearRenderSettings properties are related to the appropriate properties of the renderer being
   /// configured.
   /// </remarks>
   public class ImGearRenderSettings
   {
        /// <summary>
        /// The <b>ImageScaleSettings</b> property specifies the desired image scaling settings for the
        /// <see 
        /// cref="ImageGear.Display.ImGearDisplayScaleSettings"/>-derived settings object
        /// </summary>
        public ImGearDisplayScaleSettings ImageScaleSettings
        {
            get { return scalesettings; }
            set { scalesettings = value; }
        }

        /// <summary>
        /// The <b>AnnotationScaleSettings</b> property specifies the desired annotations scaling settings for the
        /// <see 
        /// cref="ImageGear.Display.ImGearDisplayScaleSettings"/>-derived settings object
        /// </summary>
        public ImGearDisplayScaleSettings AnnotationScaleSettings
        {
            get { return annotationScaleSettings; }
            set { annotationScaleSettings = value; }
        }

        /// <summary>
        /// The <b>DrawImage</b> property specifies whether to draw the image for the renderer.
        /// </summary>
        /// <remarks>
        ///   The <b>DrawImage</b> property is <b>true</b> by default.
        /// </remarks>      
        public bool DrawImage
        {
         get { return drawImage; }
         set { drawImage = value; }
      }

      /// <summary>
      /// The <b>DrawAnnotations</b> property specifies whether to draw annotations for the renderer.
      /// </summary>
      /// <remarks>
      ///   The <b>DrawAnnotations</b> property is <b>true</b> by default.
      /// </remarks>
      public bool DrawAnnotations
      {
         get { return drawAnnotations; }
         set { drawAnnotations = value; }
      }

        /// <summary>
        /// Whether the page is drawn over a transparent background; hit tests follow the last draw's value.
        /// </summary>
        public bool IsTransparent { get; set; }

        /// <summary>
        /// The factor annotations are scaled by when drawn; 1 by default.
        /// </summary>
        public double RenderingScaleFactor { get; set; } = 1.0;

        /// <summary>
        /// Whether the marks being drawn with the mouse are redrawn too (the WPF page view sets it).
        /// </summary>
        public bool UpdateInProgressMarks { get; set; }

        /// <summary>
        /// The size of the handles of the selected marks, as the page view's mouse tool sets it.
        /// </summary>
        public int ActiveHandleSize { get; set; }

        internal double Dpi
        {
            get { return dpiValue; }
            set { dpiValue = value; }
        }

        /// <summary>
        /// By default the image is scaled in native renderer units and annotations in WPF units, so
        /// the two settings objects are of different types from the start.
        /// </summary>
        private ImGearDisplayScaleSettings scalesettings = new ImGearNativeDisplayScaleSettings();
        private ImGearDisplayScaleSettings annotationScaleSettings = new ImGearWpfDisplayScaleSettings();
        
        private bool drawImage = true;

        private bool drawAnnotations = true;

        /// <summary>
        /// Dpi starts at 5 and is only used inside this assembly. Nothing shown here recalculates
        /// it when DpiAutoDetect is set.
        /// </summary>
        private double dpiValue = 5;

        /// <summary>
        /// This only stores the flag. Whatever reads it lives elsewhere in the assembly.
        /// </summary>
        private bool dpiAutoDetect = false;
        /// <summary>
        /// Inidicates if the Dpi value is autodetectable. 
        /// </summary>
        internal bool DpiAutoDetect
        {
            get { return dpiAutoDetect; }
            set { dpiAutoDetect = value; }
        }
   };
}
