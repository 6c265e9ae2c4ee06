/*
 * Cursor and creation rules shared by polygon-like controllers. Hovering over a selection point
 * selects that point's index; elsewhere the cursor shows SizeAll. The creation check depends on
 * how many points exist and whether the click was a double-click.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Input;
using ImageGear.ART;
using ImageGear.Core;

namespace ImageGear.Windows.Controls
{
   public abstract class ImGearAnnotatorPolyController : ImGearAnnotatorMarkController
   {
      public override void ManageCursor(ImGearARTMark mark, ImGearDoublePoint mousePoint, ImGearAnnotatorMarkControllerData markControllerData)
      {
         markControllerData.Cursor = Cursors.SizeAll;
         // -1 means no point was hit. The loop never breaks, so when handles overlap the last
         // matching index wins.
         markControllerData.PointId = -1;

         ReadOnlyCollection<ImGearPoint> selPoints = ((ImGearARTSelection)mark).SelectionPoints;

         for (int i = 0; i < selPoints.Count; ++i)
         {
            if (UpdateCursor(selPoints[i], mousePoint, markControllerData))
            {
               markControllerData.PointId = i;
            }
         }
      }
      public override bool CanCreateMark(IEnumerable<ImGearPoint> points, ImGearAnnotatorCreateMarkData createMarkData)
      {
         ImGearPoint[] p = CreatePointsArray(points);
         // True for zero or one point. With two or more points it is true only on a double-click,
         // so three points with a single click return false.
         return (p.Length < 2) || createMarkData.IsDoubleClick;
      }
   }
}
