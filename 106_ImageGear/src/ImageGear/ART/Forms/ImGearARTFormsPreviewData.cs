using System.Drawing;

namespace ImageGear.ART.Forms
{
   /// <summary>
   /// Additional parameters for <see cref="ImGearARTFormsMarkController.DrawPreview"/> method call
   /// </summary>
   public class ImGearARTFormsPreviewData
   {
      // Instance variables
      private Graphics _Graphics;
      /// <summary>
      /// Set once in the constructor; the private setter keeps it fixed for the life of the object.
      /// </summary>
      private ImGearARTForms _Annotator;
      /// <summary>
      /// Not read here; a controller may store anything in it across preview calls.
      /// </summary>
      private object _CustomData;

      // Constructors
      internal ImGearARTFormsPreviewData(Graphics graphics,
                                          ImGearARTForms annotator,
                                          object customData)
      {
         // The graphics object belongs to the caller; this class never disposes it.
         Graphics = graphics;
         Annotator = annotator;
         CustomData = customData;
      }

      // Properies
      /// <summary>
      /// Gets graphics object to draw a preview
      /// </summary>
      public Graphics Graphics
      {
         // Private setter: callers can read the graphics but cannot swap it out.
         get { return _Graphics; }
            private set { _Graphics = value; }
      }

      /// <summary>
      /// Gets the ART Forms Control 
      /// </summary>
      /// <value>
      /// Reference to <see cref="ImGearARTForms"/> object that accesses <see cref="ImGearPageView"/>, <see cref="ImGearARTPage"/> objects and so on.
      /// </value>
      public ImGearARTForms Annotator
      {
         // Private setter: the annotator is fixed once the object is constructed.
         get { return _Annotator; }
          private set { _Annotator = value; }
      }

      /// <summary>
      /// Sets a custom data object that may be used to store any information useful when drawing each particular preview
      /// </summary>
      public object CustomData
      {
          // Public setter so each controller can replace the value while drawing a preview.
          get { return _CustomData; }
          set { _CustomData = value; }
      }
   } // class ImGearARTFormsPreviewData
}
