/*
 * Controls pen-drawn polyline marks. The in-progress mark is the polyline the view supplies, each
 * draw step grows or updates it from the stroke points, and resizing moves one point. Any point
 * set is accepted for creation, and each request for a properties window returns a new NEF
 * instance.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Runtime;
using System.Runtime.CompilerServices;
using System.Runtime.Versioning;
using System.Security;
using System.Security.Permissions;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Threading;
using System.Windows.Shapes;
using IOPath = System.IO.Path;
using ImageGear.ART;
using ImageGear.Core;
using ImageGear.Formats;
using Microsoft.Win32;

namespace ImageGear.Windows.Controls
{
  [System.Reflection.Obfuscation(Exclude = false, StripAfterObfuscation = false)]
  internal class PenController : ImGearAnnotatorPolyController
  {
    public PenController()
    {
    }
    /// <summary>
    /// Moves the point selected by PointId to the new position. The mark must be an
    /// ImGearARTPolyline.
    /// </summary>
    public override void Resize(ImGearARTMark mark, ImGearPoint point, ImGearAnnotatorMarkControllerData markControllerData)
    {
      ImGearARTPolyline polyline = mark as ImGearARTPolyline;
      polyline.SetPoint(markControllerData.PointId, point);
    }
    public override IImGearMarkEditorWindow GetPropertiesWindow()
    {
      return new global::A.NEF();
    }
    public override ImGearARTMark CreateInProgressMark(ImGearAnnotatorCreateMarkData createMarkData)
    {
      // Hands back the polyline the view supplies. The later draw steps then edit that mark.
      return View.GetInProgressPolyline();
    }
    public override ImGearARTMark DrawInProgressMark(ImGearARTMark mark, IEnumerable<ImGearPoint> points, ImGearARTPresentationState presentationState, ImGearAnnotatorCreateMarkData createMarkData)
    {
      ImGearPoint[] currentPolyPoints = CreatePointsArray(points);
      ReadOnlyCollection<ImGearPoint> markSelectionPoints = (mark as ImGearARTPolyline).SelectionPoints;
      // When the stroke has more points than the mark, only the newest stroke point is appended.
      // Otherwise the mark's last two points take the stroke's last two. With a 3-point mark and a
      // 4-point stroke, stroke[3] is appended. With 4 and 4, mark points 2 and 3 take stroke[2]
      // and stroke[3].
      if (markSelectionPoints.Count < currentPolyPoints.Length)
      {
        ImGearPoint[] lastTwoPoints = new ImGearPoint[1];
        lastTwoPoints[0] = new ImGearPoint(currentPolyPoints[currentPolyPoints.Length - 1].X, currentPolyPoints[currentPolyPoints.Length - 1].Y);
        (mark as ImGearARTPolyline).AddPoint(lastTwoPoints[0]);
      }
      else
      {
        (mark as ImGearARTPolyline).SetPoint(markSelectionPoints.Count - 2, new ImGearPoint(currentPolyPoints[currentPolyPoints.Length - 2].X, currentPolyPoints[currentPolyPoints.Length - 2].Y));
        (mark as ImGearARTPolyline).SetPoint(markSelectionPoints.Count - 1, new ImGearPoint(currentPolyPoints[currentPolyPoints.Length - 1].X, currentPolyPoints[currentPolyPoints.Length - 1].Y));
      }
      (mark as ImGearARTPolyline).IsClosed = View.GetInProgressPolyline().IsClosed;
      // The closed flag is first copied from the view's in-progress polyline. It is then forced
      // true when View.HG() returns true, the stroke has more than three points, and its end lies
      // within View.IG() of its start. With start (0,0) and end (6,8) the distance is 10.
      if (View.HG())
      {
        if (currentPolyPoints.Length > 3)
        {
          double dx = currentPolyPoints[currentPolyPoints.Length - 1].X - currentPolyPoints[0].X;
          double dy = currentPolyPoints[currentPolyPoints.Length - 1].Y - currentPolyPoints[0].Y;
          double dist = Math.Sqrt(dx * dx + dy * dy);
          if (dist <= View.IG())
          {
            (mark as ImGearARTPolyline).IsClosed = true;
          }
        }
      }
      return mark;
    }

    /// <summary>
    /// Any point set is accepted, so this check never refuses creation.
    /// </summary>
    public override bool CanCreateMark(IEnumerable<ImGearPoint> points, ImGearAnnotatorCreateMarkData createMarkData)
    {
      return true;
    }
  }
}
