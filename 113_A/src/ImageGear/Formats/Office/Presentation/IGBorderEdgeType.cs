/*
 * Names four border edges, numbered 0 to 3: Left, Top, Right, Bottom.
 */
namespace ImageGear.Formats.Office.Presentation
{
   internal enum IGBorderEdgeType
   {
      Left,
      Top,
      Right,
      Bottom
   }
}
