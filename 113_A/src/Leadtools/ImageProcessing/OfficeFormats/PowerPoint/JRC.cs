/*
 * Holds two settable integers, `Index` and `IndexRoot`, both zero until assigned, with no other
 * logic.
 */
using A = DocumentFormat.OpenXml.Drawing;
using AC = DocumentFormat.OpenXml.Drawing.Charts;

namespace Leadtools.ImageProcessing.OfficeFormats.PowerPoint
{
   internal class JRC
   {
      private int _index;

      private int _indexRoot;

      public JRC()
      { }

      public int Index
      {
         get { return _index; }

         set { _index = value; }
      }

      public int IndexRoot
      {
         get { return _indexRoot; }

         set { _indexRoot = value; }
      }
   }
}
