/*
 * Title sections start at 1, so the default value 0 matches none of them; border edges add
 * diagonals 4 and 5.
 */
namespace ImageGear.Formats.Office.Spreadsheets
{
   internal enum IGTitleSection
   {
      Left = 1,
      Center = 2,
      Right = 3
   }

   internal enum IGBorderEdgeType
   {
      Left,
      Top,
      Right,
      Bottom,
      DiagonalDown,
      DiagonalUp
   }
}
