/*
 * Drives the creation of one annotation mark of a single type while the user draws it with the
 * mouse. The constructor chooses one of two modes. With preview enabled and a non-stamp type, it
 * builds a preview renderer. Otherwise it places the controller's in-progress mark on the
 * control's in-progress page. OnMouseMove updates the preview or the in-progress mark. OnMouseUp
 * turns the final points into a real mark on m_page, raises MarkCreating and then MarkDrawn, and
 * HandleMarkProperties ends the pass. Whether m_previewRenderer is null is the switch that each of
 * these methods checks.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Runtime;
using System.Runtime.CompilerServices;
using System.Runtime.Versioning;
using System.Security;
using System.Security.Permissions;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using ImageGear.ART;
using ImageGear.Core;
using ImageGear.Annotations;
using ImageGear.Formats;
using Microsoft.Win32;

namespace ImageGear.Windows.Controls
{
  [System.Reflection.Obfuscation(Exclude = false, StripAfterObfuscation = false)]
  internal class ImGearAnnotatorDrawingState : ImGearAnnotatorDrawingStateBase
  {
    /// <summary>
    /// These defaults apply only to marks built by GetMarkFromPoints in preview mode. The font
    /// values are used only by the Text case.
    /// </summary>
    private const int DefaultOpacity = 127;
    private const int DefaultPenWidth = 1;
    private const string DefaultFontName = "Arial";
    private const float DefaultFontSize = 11.25f;
    private const ImGearARTFontStyles DefaultFontStyle = ImGearARTFontStyles.Regular;

    /// <summary>
    /// Non-null only in preview mode. OnMouseMove, OnMouseUp and HandleMarkProperties all branch on
    /// it.
    /// </summary>
    ImGearAnnotatorPreviewRenderer m_previewRenderer;
    ImGearARTMarkType m_markType;
    OldTextMarkHelper m_oldTextMarkHelper;
    /// <summary>
    /// In non-preview mode this is the mark shown on the in-progress page. In preview mode it stays
    /// null until OnMouseUp builds it from the final points. After a successful mouse-up it refers
    /// to the mark added to m_page.
    /// </summary>
    ImGearARTMark m_inProgressMark;
    /// <summary>
    /// One options object is passed to every controller call. Its IsDoubleClick flag is rewritten
    /// before each call that reads it.
    /// </summary>
    ImGearAnnotatorCreateMarkData m_createMarkData;
    ImGearAnnotatorMarkController m_controller;

    public ImGearAnnotatorDrawingState(ImGearAnnotator owner, ImGearARTPage page, ImGearARTMarkType markType, ImGearPoint pt, ImGearAnnotatorMarkController controllerParam)
      : base(owner, page)
    {
      m_controller = controllerParam;
      m_markType = markType;
      // Starts with double-click off. OnMouseMove, CanCreateMark and OnMouseUp set the flag for
      // each event.
      m_createMarkData = new ImGearAnnotatorCreateMarkData(false);

      if (m_owner.AnnotatorsControl.IsPreviewEnabled())
      {
        // Stamps skip the preview renderer and take the same in-progress mark path as when preview
        // is off.
        if (markType != ImGearARTMarkType.Stamp)
        {
          // The two preview offsets, the auto-close setting and the auto-close distance are read
          // from the control once, here.
          m_previewRenderer = new ImGearAnnotatorPreviewRenderer(markType,
            m_owner.AnnotatorsControl.GetPreviewOffset1(),
            m_owner.AnnotatorsControl.GetPreviewOffset2(),
            m_owner.AnnotatorsControl.IsAutoCloseEnabled(),
            m_owner.AnnotatorsControl.GetAutoCloseDistance());
        }
        else
        {
          if (m_owner.AnnotatorsControl.GetInProgressPage() != null)
          {
            // Clears whatever is left on the in-progress page, adds the controller's new mark,
            // then keeps the instance the page returns for the new index, so later updates act on
            // the mark the page holds. With no in-progress page, m_inProgressMark stays null and
            // OnMouseMove ignores every move.
            m_owner.AnnotatorsControl.GetInProgressPage().RemoveMarks();
            m_inProgressMark = m_controller.CreateInProgressMark(m_createMarkData);
            int inProgressMarkIndex = m_owner.AnnotatorsControl.GetInProgressPage().AddMark(m_inProgressMark, ImGearARTCoordinatesType.ActualImage);
            m_inProgressMark = m_owner.AnnotatorsControl.GetInProgressPage().MarkGet(inProgressMarkIndex);
          }
        }
      }
      else
      {
          if (m_owner.AnnotatorsControl.GetInProgressPage() != null)
          {
            m_owner.AnnotatorsControl.GetInProgressPage().RemoveMarks();
            m_inProgressMark = m_controller.CreateInProgressMark(m_createMarkData);
            int inProgressMarkIndex = m_owner.AnnotatorsControl.GetInProgressPage().AddMark(m_inProgressMark, ImGearARTCoordinatesType.ActualImage);
            m_inProgressMark = m_owner.AnnotatorsControl.GetInProgressPage().MarkGet(inProgressMarkIndex);
          }
        }
      
      m_oldTextMarkHelper = new OldTextMarkHelper();
    }

    /// <summary>
    /// Raised from OnMouseUp after a mark has been added to m_page. The args carry that added mark.
    /// </summary>
    internal event MarkDrawnEventHandler MarkDrawn;

    public ImGearARTMarkType MarkType
    {
      get { return m_markType; }
    }

    /// <summary>
    /// Whether or not the MarkType is one that could be defined by multiple points that
    /// define a geometric shape.
    /// </summary>
    public bool IsPolyLineType
    {
      get
      {
        return m_markType == ImGearARTMarkType.Polygon ||
                m_markType == ImGearARTMarkType.Polyline ||
                m_markType == ImGearARTMarkType.Curve ||
                m_markType == ImGearARTMarkType.PolyRuler;
      }
    }

    /// <summary>
    /// Whether or not the MarkType is a freehand mark type.
    /// </summary>
    public bool IsFreeHandType
    {
      get
      {
        return m_markType == ImGearARTMarkType.FreeHand;
      }
    }

    /// <summary>
    /// Whether or not the MarkType is an ImGearARTProtractor mark type.
    /// </summary>
    public bool IsProtractorType
    {
      get
      {
        return m_markType == ImGearARTMarkType.Protractor;
      }
    }

    /// <summary>
    /// Whether or not the MarkType is an ImGearARTImage mark type.
    /// </summary>
    public bool IsImageType
    {
      get
      {
        return m_markType == ImGearARTMarkType.Image;
      }
    }

    /// <summary>
    /// Receives the whole stroke so far. Fewer than two points are ignored, and a rejected first
    /// point ends the call before anything is drawn.
    /// </summary>
    public override void OnMouseMove(ImGearPoint[] points, bool isDoubleClick)
    {
      if (points.Length < 2) return;
      ImGearPoint[] currentPolyPoints = ToWindowsPointsArray(points);

      // check if the first point is outside the image
      if (InteractionLimiter.CheckIPoint(currentPolyPoints[0]))
        return;

      // force X and Y to stay within image bounds
      ImGearPoint[] rawImagePoints = InteractionLimiter.LimitPointsToImageBoundaries(points);

      // In preview mode only the renderer is updated, from the boundary-limited points. The
      // in-progress path below draws from cpp instead, which is converted from the unlimited input
      // points.
      if (m_previewRenderer != null)
      {
        m_previewRenderer.Draw(m_owner.AnnotatorsControl, rawImagePoints);
        return;
      }

      // Without an in-progress page or mark, for example when the constructor found no page, the
      // move is ignored.
      if (m_owner.AnnotatorsControl == null || m_owner.AnnotatorsControl.GetInProgressPage() == null) return;
      if (m_inProgressMark == null) return;

      ImGearPoint[] cpp = ToWindowsPointsArray(points);
      // The type is remembered so that a type change made by the controller can be detected after
      // the draw call.
      ImGearARTMarkType inProgressMarkType = m_inProgressMark.Type;

      if (m_createMarkData == null)
      {
        m_createMarkData = new ImGearAnnotatorCreateMarkData(isDoubleClick);
      }
      else
      {
        m_createMarkData.IsDoubleClick = isDoubleClick;
      }
      // The controller may return a different mark object from the one passed in.
      m_inProgressMark = m_controller.DrawInProgressMark(m_inProgressMark, cpp, null, m_createMarkData);

      // If the returned mark has a new type, the in-progress page is emptied and the new mark
      // replaces the old one there. The page's instance is again kept.
      if (inProgressMarkType != m_inProgressMark.Type)
      {
        m_owner.AnnotatorsControl.GetInProgressPage().RemoveMarks();
        int inProgressMarkIndex = m_owner.AnnotatorsControl.GetInProgressPage().AddMark(m_inProgressMark, ImGearARTCoordinatesType.ActualImage);
        m_inProgressMark = m_owner.AnnotatorsControl.GetInProgressPage().MarkGet(inProgressMarkIndex);
      }
      // Clipboard copying is turned off while the control's selected mark type is Image, and on
      // for every other type.
      bool canClipboard = !(m_owner.AnnotatorsControl.MarkType == ImGearARTMarkType.Image);
      m_owner.AnnotatorsControl.SetCanCopyToClipboard(canClipboard);
    }

    /// <summary>
    /// Asks the controller whether the points make a valid mark. The double-click flag is set only
    /// for this query and is left false afterwards.
    /// </summary>
    public bool CanCreateMark(ImGearPoint[] points, bool isDoubleClick)
    {
      m_createMarkData.IsDoubleClick = isDoubleClick;
      bool result = m_controller.CanCreateMark(points, m_createMarkData);
      m_createMarkData.IsDoubleClick = false;
      return result;
    }

    /// <summary>
    /// Finishes the mark from the release points. If the first point is rejected, the method
    /// returns before HandleMarkProperties, so the preview or in-progress page is left untouched.
    /// Past that check, HandleMarkProperties always runs, even when no mark is created or creation
    /// is cancelled.
    /// </summary>
    public override void OnMouseUp(ImGearPoint[] points, bool isDoubleClick)
    {
      ImGearPoint[] rawImagePoints = ToWindowsPointsArray(points);
      if (InteractionLimiter.CheckIPoint(rawImagePoints[0]))
        return;

      // Point and PopupText marks are always created. Other types are created only when the points
      // are not all identical, so a click without movement creates none of them.
      if (m_markType == ImGearARTMarkType.Point || m_markType ==
        ImGearARTMarkType.PopupText || !CheckStraightTypeLine(points))
      {
        // Clamps the converted points to the window before they reach GetMarkFromPoints and the
        // controller.
        InteractionLimiter.LimitPointsToWindow(rawImagePoints);
        if (m_previewRenderer != null)
        {
          // Preview mode has no in-progress mark, so one is built here from the final points. A
          // type with no case yields null and nothing is created.
          m_inProgressMark = GetMarkFromPoints(rawImagePoints);
        }
        if (m_inProgressMark != null)
        {
          // The mark is taken off the in-progress page before the controller turns it into the
          // final mark.
          m_owner.AnnotatorsControl.GetInProgressPage().MarkRemove(m_inProgressMark);
          m_createMarkData.IsDoubleClick = isDoubleClick;
          m_inProgressMark = m_controller.CreateMark(m_inProgressMark, rawImagePoints, m_createMarkData);
          ImGearMarkCreatingEventArgs me = new ImGearMarkCreatingEventArgs(m_inProgressMark);
          // Handlers get the args by reference. They can cancel creation or supply a different
          // mark in me.Mark, and that mark is the one added.
          m_owner.AnnotatorsControl.OnMarkCreating(ref me);
          if (!me.Cancel)
          {
            try
            {
              m_inProgressMark = me.Mark;
              // AddMark returns the new index. The mark is re-read from the page, so
              // ConfigureOldText and MarkDrawn get the page's instance.
              m_inProgressMark = m_page.MarkGet(m_page.AddMark(m_inProgressMark, ImGearARTCoordinatesType.ActualImage));

              if (m_owner.AnnotatorsControl != null)
              {
                if (m_owner.AnnotatorsControl.PageView != null)
                {
                  if (m_owner.AnnotatorsControl.PageView.ARTPage != null)
                  {
                    // Runs only when the control, its page view and that view's ART page all
                    // exist. It passes the view's page, not m_page.
                    m_owner.ConfigureOldText(m_owner.AnnotatorsControl.PageView.ARTPage
                                                as ImGearARTPage, m_inProgressMark, true);
                  }
                }
              }

              switch (m_markType)
              {
                case ImGearARTMarkType.Image:
                  ImGearARTImage image = m_inProgressMark as ImGearARTImage;
                  // An image mark without a page prompts for a file; GetMarkFromPoints leaves the
                  // page empty when the control has none. Page index 0 of the chosen file becomes
                  // the image. A cancelled dialog or a failed load leaves the page unset, and the
                  // mark stays on m_page either way.
                  if (image.Page == null)
                  {
                    OpenFileDialog ofd = new OpenFileDialog();
                    ofd.Filter = JGF.B(521);
                    ofd.FilterIndex = 1;

                    bool? oResult = ofd.ShowDialog();
                    if (oResult != null && oResult == true)
                    {
                      // Any exception from loading is discarded. The finally block disposes the
                      // stream whether the load succeeds or throws.
                      Stream stream = ofd.OpenFile();
                      try
                      {
                        ImGearPage page = ImGearFileFormats.LoadPage(stream, 0);
                        if (page != null)
                        {
                          image.Page = page;
                        }
                      }
                      catch (Exception)
                      {
                      }
                      finally
                      {
                        if (stream != null)
                        {
                          stream.Dispose();
                        }
                      }
                    }
                  }
                  break;
              }// end switch

              // An ImGearARTAccessDeniedException anywhere in this try block skips this event.
              // HandleMarkProperties still runs afterwards.
              MarkDrawn(this, new ImGearAnnotatorMarkDrawnEventArgs(m_inProgressMark));
            }
            catch (ImGearARTAccessDeniedException)
            {
            }
          }
        }
      }
      HandleMarkProperties();
    }

    /// <summary>
    /// Returns true when there are fewer than two points or every point equals the one before it.
    /// For [(5,5),(5,5)] the result is true. For [(5,5),(6,5)] the check at i = 1 returns false.
    /// </summary>
    private bool CheckStraightTypeLine(ImGearPoint[] points)
    {
      if (points.Length > 1)
      {
        for (int i = 1; i < points.Length; i++)
        {
          if (points[i].X != points[i - 1].X || points[i].Y != points[i - 1].Y)
            return false;
        }
      }
      return true;
    }

    /// <summary>
    /// Builds a mark of m_markType straight from the points, using fixed colors per type and, for
    /// most types, a solid pen of width 1 and DefaultOpacity. It reads points[0] and points[1], so
    /// it needs at least two points. Types without a case return null.
    /// </summary>
    private ImGearARTMark GetMarkFromPoints(ImGearPoint[] points)
    {
      ImGearARTMark mark = null;
      ImGearRGBQuad color1, color2;

      // Bounds are inclusive of both corner points. For (10,5) and (4,8) the result is X 4, Y 5,
      // width 7, height 4.
      ImGearRectangle bounds = new ImGearRectangle(Math.Min(points[0].X, points[1].X),
        Math.Min(points[0].Y, points[1].Y), Math.Abs(points[1].X - points[0].X) + 1,
        Math.Abs(points[1].Y - points[0].Y) + 1);

      ImGearResolution res, res2;

      switch (m_markType)
      {
        case ImGearARTMarkType.Line:
          color1 = new ImGearRGBQuad(255, 0, 255);
          mark = new ImGearARTLine(points[0], points[1], color1, ImGearARTPenStyle.Solid, 1, DefaultOpacity);
          break;

        case ImGearARTMarkType.Polyline:
          color1 = new ImGearRGBQuad(0, 255, 0);
          // The polyline is closed when IsPolygonShape finds the end near the start.
          mark = new ImGearARTPolyline(points, color1, ImGearARTPenStyle.Solid, 1, DefaultOpacity, IsPolygonShape(points));
          break;

        case ImGearARTMarkType.FreeHand:
          color1 = new ImGearRGBQuad(0, 255, 255);
          mark = new ImGearARTPolyline(points, color1, ImGearARTPenStyle.Solid, 1, DefaultOpacity, IsPolygonShape(points));
          break;

        case ImGearARTMarkType.Polygon:
          color1 = new ImGearRGBQuad(0, 0, 255);
          color2 = new ImGearRGBQuad(0, 0, 0);
          mark = new ImGearARTPolygon(points, color1, color2, ImGearARTPenStyle.Solid, 1, DefaultOpacity);
          break;

        case ImGearARTMarkType.Rectangle:
          color1 = new ImGearRGBQuad(255, 0, 0);
          color2 = new ImGearRGBQuad(0, 0, 0);
          mark = new ImGearARTRectangle(bounds, color1, color2, ImGearARTPenStyle.Solid, 1, DefaultOpacity);
          break;

        case ImGearARTMarkType.Ellipse:
          color1 = new ImGearRGBQuad(255, 255, 0);
          color2 = new ImGearRGBQuad(0, 0, 0);
          mark = new ImGearARTEllipse(bounds, color1, color2, ImGearARTPenStyle.Solid, 1, DefaultOpacity);
          break;

        case ImGearARTMarkType.Text:
          color1 = new ImGearRGBQuad(255, 255, 0);
          color2 = new ImGearRGBQuad(0, 0, 0);
          ImGearRGBQuad color3 = new ImGearRGBQuad(0, 0, 0);
          // Text starts empty and word-wrapped, with a solid border of width 1 and the default
          // font constants.
          mark = new ImGearARTText(bounds, string.Empty, color3, ImGearARTTextType.WordWrapped, -1, color1, new ImGearARTBorder(color2, 1, ImGearARTPenStyle.Solid), false, DefaultOpacity, DefaultFontName, DefaultFontSize, DefaultFontStyle, null, null);
          break;

        case ImGearARTMarkType.PolyRuler:
          color1 = new ImGearRGBQuad(255, 255, 0);
          res = new ImGearResolution();
          // Without a control page, res keeps its default-constructed value and still goes through
          // the checks below.
          if (m_owner.AnnotatorsControl.Page != null)
          {
            res = new ImGearResolution(m_owner.AnnotatorsControl.Page.DIB.ImageResolution.XNumerator,
                                       m_owner.AnnotatorsControl.Page.DIB.ImageResolution.XDenominator,
                                       m_owner.AnnotatorsControl.Page.DIB.ImageResolution.YNumerator,
                                       m_owner.AnnotatorsControl.Page.DIB.ImageResolution.YDenominator,
                                       m_owner.AnnotatorsControl.Page.DIB.ImageResolution.Units);
          }
          // When both numerators are zero, the resolution falls back to 300 by 300 per inch. A
          // zero X with a nonzero Y is kept as it is.
          if (res.XNumerator == 0)
          {
            if (res.YNumerator == 0)
            {
              res.XNumerator = 300;
              res.YNumerator = 300;
              res.XDenominator = res.YDenominator = 1;
              res.Units = ImGearResolutionUnits.Inches;
            }
          }
          // A NoAbs resolution is turned into inches with Y fixed at 300 and the X:Y ratio kept.
          // For 2/1 by 1/1, XNumerator becomes 600000000 over 1000000, which is 600 per inch.
          if (res.Units == ImGearResolutionUnits.NoAbs)
          {
            res.XNumerator = (int)((300000000d * ((double)res.XNumerator / res.XDenominator)) / ((double)res.YNumerator / res.YDenominator));
            res.XDenominator = 1000000;
            res.YNumerator = 300000000;
            res.YDenominator = 1000000;
            res.Units = ImGearResolutionUnits.Inches;
          }
          mark = new ImGearARTPolyRuler(points, color1, res);
          break;

        case ImGearARTMarkType.Curve:
          color1 = new ImGearRGBQuad(255, 255, 255);
          mark = new ImGearARTCurve(points, color1, ImGearARTPenStyle.Solid, 1, 0.6F, DefaultOpacity);
          break;

        case ImGearARTMarkType.Point:
          color1 = new ImGearRGBQuad(128, 0, 0);
          // Only the last point, the release position, places the point mark.
          mark = new ImGearARTPoint(points[points.Length - 1], color1, 1, DefaultOpacity);
          break;

        case ImGearARTMarkType.Image:
          // The control's page becomes the image when there is one. Otherwise OnMouseUp asks the
          // user for a file.
          mark = new ImGearARTImage(bounds);
          if (m_owner.AnnotatorsControl.GetPage() == null)
          {
            break;
          }
          ((ImGearARTImage)mark).Page = m_owner.AnnotatorsControl.GetPage();
          break;

        case ImGearARTMarkType.Ruler:
          color1 = new ImGearRGBQuad(255, 255, 0);
          res2 = new ImGearResolution();
          if (m_owner.AnnotatorsControl.Page != null)
          {
            res2 = new ImGearResolution(m_owner.AnnotatorsControl.Page.DIB.ImageResolution.XNumerator,
                                        m_owner.AnnotatorsControl.Page.DIB.ImageResolution.XDenominator,
                                        m_owner.AnnotatorsControl.Page.DIB.ImageResolution.YNumerator,
                                        m_owner.AnnotatorsControl.Page.DIB.ImageResolution.YDenominator,
                                        m_owner.AnnotatorsControl.Page.DIB.ImageResolution.Units);
          }
          // Applies the same zero fallback and NoAbs conversion as the PolyRuler case.
          if (res2.XNumerator == 0 && res2.YNumerator == 0)
          {
            res2.XNumerator = 300;
            res2.YNumerator = 300;
            res2.XDenominator = res2.YDenominator = 1;
            res2.Units = ImGearResolutionUnits.Inches;
          }
          if (res2.Units == ImGearResolutionUnits.NoAbs)
          {
            res2.XNumerator = (int)((300000000d * ((double)res2.XNumerator / res2.XDenominator)) / ((double)res2.YNumerator / res2.YDenominator));
            res2.XDenominator = 1000000;
            res2.YNumerator = 300000000;
            res2.YDenominator = 1000000;
            res2.Units = ImGearResolutionUnits.Inches;
          }
          mark = new ImGearARTRuler(points[0], points[1], color1, res2);
          break;

        case ImGearARTMarkType.Protractor:
          color1 = new ImGearRGBQuad(255, 0, 0);
          // Three points make a protractor. With only two, a plain line between them is produced
          // instead.
          if (points.Length > 2)
          {
            mark = new ImGearARTProtractor(points[0], points[1], points[2], color1);
          }
          else
          {
            mark = new ImGearARTLine(points[0], points[1], color1);
          }
          break;
      } // end switch

      return mark;
    }

    /// <summary>
    /// True only when auto-close is enabled, there are more than three points and the last point
    /// lies within the auto-close distance of the first. With first (0,0) and last (3,4) the
    /// distance is 5, so a limit of 5 or more closes the shape.
    /// </summary>
    internal bool IsPolygonShape(ImGearPoint[] points)
    {
      bool result = false;

      if (m_owner.AnnotatorsControl.IsAutoCloseEnabled())
      {
        if (points.Length > 3)
        {
          double dx = points[points.Length - 1].X - points[0].X;
          double dy = points[points.Length - 1].Y - points[0].Y;
          double dist = Math.Sqrt(dx * dx + dy * dy);
          if (dist <= m_owner.AnnotatorsControl.GetAutoCloseDistance())
          {
            result = true;
          }
        }
      }

      return result;
    }

    /// <summary>
    /// Ends the drawing pass. In preview mode the renderer completes it. Otherwise the in-progress
    /// page is emptied and the clipboard flag is set as in OnMouseMove.
    /// </summary>
    internal void HandleMarkProperties()
    {
      if (m_previewRenderer != null)
      {
        m_previewRenderer.Complete(m_owner.AnnotatorsControl);
      }
      else
      {
        // remove the "in progress" mark if necessary
        m_owner.AnnotatorsControl.GetInProgressPage().RemoveMarks();

        bool canClipboard = !(m_owner.AnnotatorsControl.MarkType == ImGearARTMarkType.Image);

        m_owner.AnnotatorsControl.SetCanCopyToClipboard(canClipboard);

        if (m_owner.AnnotatorsControl.MarkType == ImGearARTMarkType.Image)
        {
          m_owner.AnnotatorsControl.SetRemoveAllOpenEditableTextPopup(false);
        }
      }
    }

    internal delegate void MarkDrawnEventHandler(object sender, ImGearAnnotatorMarkDrawnEventArgs e);
  }
}
