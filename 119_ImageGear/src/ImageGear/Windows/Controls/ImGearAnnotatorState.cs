/*
 * Serves as the abstract base for the annotator's mouse-interaction states. Subclasses implement
 * the mouse, double-click and timer handlers. This class gives them the owning annotator, its
 * control and the current ART page. Each instance copies the control's state options into its own
 * state data at construction, so the owner must already have an annotators control. It also offers
 * hit-testing that probes a small cross of points around the pointer, and a helper that closes
 * open popup-text marks.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime;
using System.Runtime.CompilerServices;
using System.Runtime.Versioning;
using System.Security;
using System.Security.Permissions;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using ImageGear.Core;
using ImageGear.Windows.Utilities;
using ImageGear.ART;
using ImageGear.Windows.Interop;

namespace ImageGear.Windows.Controls
{
  [System.Reflection.Obfuscation(Exclude = false, StripAfterObfuscation = false)]
  abstract class ImGearAnnotatorState
  {
    ImGearAnnotator m_owner;

    public abstract void OnMouseDown(double x, double y);
    public abstract void OnMouseMove(double x, double y);
    public abstract void OnMouseUp(double x, double y);
    public abstract void OnMouseDoubleClick(double x, double y);
    internal abstract void OnTimerTick(object sender, EventArgs e);

    /// <summary>
    /// Each state gets its own data object. Its Options are filled in by the constructor.
    /// </summary>
    protected ImGearAnnotatorStateData m_stateData = new ImGearAnnotatorStateData();

    public ImGearAnnotatorState(ImGearAnnotator owner)
    {
      m_owner = owner;
      m_stateData.Options = owner.AnnotatorsControl.GetStateOptions();
    }

    protected ImGearAnnotator Owner { get { return m_owner; } }

    protected bool IsActive { get { return m_owner.IsActive; } }

    public ImGearAnnotatorsControl AnnotatorControl { get { return m_owner.AnnotatorsControl; } }

    /// <summary>
    /// Null when the control or its page view is missing, or when the view's ARTPage is not an
    /// ImGearARTPage.
    /// </summary>
    public virtual ImGearARTPage Page
    {
      get
      {
        if (AnnotatorControl == null) return null;
        if (AnnotatorControl.PageView == null) return null;
        return AnnotatorControl.PageView.ARTPage as ImGearARTPage;
      }
    }

    /// <summary>
    /// Hit-tests the marks at and around the given point.
    /// </summary>
    /// <param name="x">The handle X.</param>
    /// <param name="y">The handle Y.</param>
    /// <returns>The hit-test result, or -1 if nothing was hit.</returns>
    public int HitTestHandle(double x, double y)
    {
      // Probes the exact point first, then one and two units left and right, then one and two
      // units up and down. Diagonal points are never probed.
      ImGearDoublePoint[] spots = new ImGearDoublePoint[9];

      spots[0] = new ImGearDoublePoint(x, y);
      spots[1] = new ImGearDoublePoint(x - 1, y);
      spots[2] = new ImGearDoublePoint(x + 1, y);
      spots[3] = new ImGearDoublePoint(x - 2, y);
      spots[4] = new ImGearDoublePoint(x + 2, y);
      spots[5] = new ImGearDoublePoint(x, y - 1);
      spots[6] = new ImGearDoublePoint(x, y + 1);
      spots[7] = new ImGearDoublePoint(x, y - 2);
      spots[8] = new ImGearDoublePoint(x, y + 2);

      // Returns the first non-negative result, or the last probe's result if none hits. If only (x
      // + 2, y) hits, the first four probes miss and the fifth probe's result is returned.
      int distance = -1;
      // An access-denied exception stops probing and returns the value reached so far.
      try
      {
        if (AnnotatorControl.PageView != null)
        {
          foreach (ImGearDoublePoint spot in spots)
          {
            distance = AnnotatorControl.PageView.HitTestCanvas(spot, AnnotatorControl, AnnotatorControl.ShowAreasWithNoMarks, 0, 0);
            if (distance >= 0)
              break;
          }
        }
      }
      catch (ImGearARTAccessDeniedException)
      {
      }
      return distance;
    }

    /// <summary>
    /// Hit-tests the marks at and around the given point.
    /// </summary>
    /// <param name="x">The handle X.</param>
    /// <param name="y">The handle Y.</param>
    /// <returns>The hit-test result, or -1 if nothing was hit.</returns>
    public int HitTestHandle2(double x, double y)
    {
      ImGearDoublePoint[] spots = new ImGearDoublePoint[9];

      spots[0] = new ImGearDoublePoint(x, y);
      spots[1] = new ImGearDoublePoint(x - 1, y);
      spots[2] = new ImGearDoublePoint(x + 1, y);
      spots[3] = new ImGearDoublePoint(x - 2, y);
      spots[4] = new ImGearDoublePoint(x + 2, y);
      spots[5] = new ImGearDoublePoint(x, y - 1);
      spots[6] = new ImGearDoublePoint(x, y + 1);
      spots[7] = new ImGearDoublePoint(x, y - 2);
      spots[8] = new ImGearDoublePoint(x, y + 2);

      int distance = -1;
      // Uses the same probe order, but tests through HitTestMarks, and exceptions are not caught
      // here.
      if (AnnotatorControl.PageView != null)
      {
        foreach (ImGearDoublePoint spot in spots)
        {
          distance = AnnotatorControl.PageView.HitTestMarks(spot, AnnotatorControl, AnnotatorControl.ShowAreasWithNoMarks, 0, 0);
          if (distance >= 0)
            break;
        }
      }
      return distance;
    }

    public virtual void OnKeyDown() { }

    /// <summary>
    /// Closes every popup-text mark the user may edit and returns true if at least one was open.
    /// Without a page, or without view rights on it, it returns false and changes nothing. Popups
    /// without edit rights are left as they are.
    /// </summary>
    protected bool RemoveAllOpenEditableTextPopup()
    {
      bool result = false;
      if (Page != null)
      {
        if (!ImGearAnnotatorUtils.CanAccessMarks(Page, ImGearARTAccessRights.View)) return result;

        foreach (ImGearARTMark mark in Page)
        {
          ImGearARTPopupText popup = mark as ImGearARTPopupText;
          if (popup != null)
          {
            if (ImGearAnnotatorUtils.CanAccessMarks(Page, ImGearARTAccessRights.Edit, mark))
            {
              if (popup.IsOpen) result = true;
              popup.IsOpen = false;
            }
          }
        }
      }

      return result;
    }
  }
}
