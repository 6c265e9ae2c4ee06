/*
 * Table layout, vertical cell merge and border edge values; the zero defaults are Auto, None and
 * Left.
 */
namespace ImageGear.Formats.Office.Wordprocessing
{
   internal enum IGTableLayoutType
   {
      Auto = 0,

      Fixed = 1
   }

   internal enum IGTableCellVerticalMergeType
   {
      None = 0,
      Continue = 1,
      Restart = 2
   }

   internal enum IGBorderEdgeType
   {
      Left,
      Top,
      Right,
      Bottom
   }
}
