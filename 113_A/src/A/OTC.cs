/*
 * Creates and maintains an XML-backed drawing element with a position (VD, WD), a size (AH, BH)
 * and a fill color (CF). Both AG factories build the element in an OIE document, copy the OTD
 * bounds into these properties and into BoundingBox, and insert it into the tree. XD copies it
 * into another document, BE moves it and syncs VD and WD, and AE re-inserts its element.
 */
using System.Xml;
using System.Windows;
using System.Windows.Media;

namespace A
{
   /// <summary>
   /// Empty drawing object.
   /// </summary>
   internal class OTC : OPC
   {
      /// <summary>
      /// Private, so instances come only from AG or XD.
      /// </summary>
      private OTC(JSD element) : base(element)
      {
      }

      /// <summary>
      /// Width
      /// </summary>
      public double AH
      {
         get
         {
            // Values go through GF and HF under a key string; BH uses a separate key.
            return this.GF<double>(WLD.B(14107));
         }
         set
         {
            this.HF<double>(WLD.B(14107), value);
         }
      }

      /// <summary>
      /// Height
      /// </summary>
      public double BH
      {
         get
         {
            return this.GF<double>(WLD.B(14118));
         }
         set
         {
            this.HF<double>(WLD.B(14118), value);
         }
      }
      
      /// <summary>
      /// Creates the object and inserts it before the given element
      /// </summary>
      public static OTC AG(OIE document, JSD nextElement, OTD bounds, Brush fill)
      {
         // A fill that is not a SolidColorBrush leaves CF null.
         SolidColorBrush solidBrush = fill as SolidColorBrush;

         // Set Binding element
         OTC separator = new OTC(document.CreateElement(string.Empty,
            WLD.B(14131), WLD.B(1738)) as JSD);

         // Set geometry
         separator.VD = bounds.F;
         separator.WD = bounds.G;

         // Set dimensions
         separator.AH = bounds.H;
         separator.BH = bounds.I;

         // Set style
         separator.CF = (solidBrush == null ? default(Color?) : solidBrush.Color);

         // Set metrics
         separator.BoundingBox.F = bounds.F;
         separator.BoundingBox.G = bounds.G;
         separator.BoundingBox.H = bounds.H;
         separator.BoundingBox.I = bounds.I;

         // Insert to parent XmlNode
         if (nextElement != null)
         {
            // With no nextElement the element is created but not attached, so the caller must
            // insert it.
            nextElement.ParentNode.InsertBefore(separator.BindingElement, nextElement);
         }

         return separator;
      }

      /// <summary>
      /// Creates the object as the first child of the given element
      /// </summary>
      public static OTC AG(OTD bounds, Brush fill, JSD parent)
      {
         // The element is created in the parent's document so that it can be inserted under that
         // parent.
         OIE document = parent.SP;
         SolidColorBrush solidBrush = fill as SolidColorBrush;

         OTC separator = new OTC(
            document.CreateElement(string.Empty,
               WLD.B(14131), WLD.B(1738)) as JSD);
         
         separator.VD = bounds.F;
         separator.WD = bounds.G;
         separator.AH = bounds.H;
         separator.BH = bounds.I;

         separator.CF = (solidBrush == null ? default(Color?) : solidBrush.Color);

         separator.BoundingBox.F = bounds.F;
         separator.BoundingBox.G = bounds.G;
         separator.BoundingBox.H = bounds.H;
         separator.BoundingBox.I = bounds.I;

         if (parent != null)
         {
            // The element always becomes the parent's first child.
            if (parent.ChildNodes.Count > 0)
            {
               parent.InsertBefore(separator.BindingElement, parent.FirstChild);
            }
            else
            {
               parent.AppendChild(separator.BindingElement);
            }
         }

         return separator;
      }

      /// <summary>
      /// Clone.
      /// </summary>
      public override OPC XD(OIE document)
      {
         // Set Binding element
         OTC clone = new OTC(document.CreateElement(string.Empty,
            WLD.B(14131), WLD.B(1738)) as JSD);

         // IF receives this object; the bounding box is then copied field by field.
         clone.IF(this);

         // Set metrics
         clone.BoundingBox.F = this.BoundingBox.F;
         clone.BoundingBox.G = this.BoundingBox.G;
         clone.BoundingBox.H = this.BoundingBox.H;
         clone.BoundingBox.I = this.BoundingBox.I;

         return clone;
      }

      /// <summary>
      /// Re-Positioning
      /// </summary>
      public override void BE(double x, double y)
      {
         base.BE(x, y);

         // The base call moves BoundingBox, then VD and WD are synced from its new left and top.
         this.VD = this.BoundingBox.F;
         this.WD = this.BoundingBox.G;
      }

      /// <summary>
      /// Reordering
      /// </summary>
      /// <param name="parent">Root</param>
      /// <param name="nextNode">XmlElement reference.</param>
      public override void AE(XmlNode parent, XmlNode nextNode)
      {
         // With no next node the element is appended as the parent's last child.
         if (nextNode != null)
         {
            parent.InsertBefore(this.BindingElement, nextNode);
         }
         else
         {
            parent.AppendChild(this.BindingElement);
         }
      }
   }
}
