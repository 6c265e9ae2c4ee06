/*
 * Reacts to the mouse on annotation marks in run mode. A left press on a mark plays audio, raises
 * the hot spot event, asks for an encryption password, pushes a button down, opens a popup or
 * shows the image tool bar; the following move or release completes the action. The hot mark field
 * ties press, move and release together, holding the pressed button or the image whose tool bar is
 * shown. ShowToolBar is the one place that opens and closes the tool bar, and it always ends by
 * making its argument the hot mark.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using ImageGear.Core;
using ImageGear.Display;
using ImageGear.Windows.Forms;
using ImageGear.ART;

namespace ImageGear.ART.Forms
{
  /// <summary>
  /// Handles the mouse interaction with marks while the page is in run mode.
  /// </summary>
  internal sealed class ImGearARTFormsRunModeHandler : A.ImGearARTFormsInteractionHandler
  {
    /// <summary>
    /// The open image tool bar, or null; it is created in ShowToolBar and closed there, including
    /// through the Page setter and Deactivate.
    /// </summary>
    private ImGearART3DToolBar m_toolBar;

    #region Constructors
    /// <summary>
    /// Redraw is called on construction so the hit-testing state matches the current page.
    /// </summary>
    public ImGearARTFormsRunModeHandler(ImGearPageView pageView, ImGearARTPage page)
      : base(pageView, page)
    {
      Redraw();
    }
    #endregion

    #region Public Properties
    public override ImGearARTPage Page
    {
      get { return _Page; }
      set
      {
        // Setting a page goes through ShowToolBar(null), which clears the hot mark left from the
        // previous page.
        _Page = value;
        ShowToolBar(null);
      }
    }
    #endregion

    #region Public Methods
    public override void SetCursor(int x, int y)
    {
      // A mark index of zero or more means the point is over a mark, which gets the hand cursor.
      if (GetMarkId(x, y) >= 0)
      {
        _PageView.Cursor = Cursors.Hand;
        return;
      }
      _PageView.Cursor = Cursors.Arrow;
    }

    public override void OnMouseDown(object sender, MouseEventArgs e)
    {
      int markIndex = GetMarkId(e.X, e.Y);
      // Redraw runs before any action so that hit results and state are current for the switch
      // below.
      Redraw();
      // A press away from every mark hides the tool bar whatever button was used; only the left
      // button goes on to act on a mark.
      if (markIndex < 0)
      {
        ShowToolBar(null);
        return;
      }
      if (e.Button != MouseButtons.Left)
      {
        return;
      }

      // Mark types with no case below do nothing on press.
      ImGearARTMark mark = Page.MarkGet(markIndex);
      switch (mark.Type)
      {
        case ImGearARTMarkType.Audio:
          A.NativeSound.Play(((ImGearARTAudio)mark).FileName);
          break;
        case ImGearARTMarkType.HotSpot:
          if (Event_HotSpotAction != null)
          {
            Event_HotSpotAction((ImGearARTHotSpot)mark);
          }
          break;
        case ImGearARTMarkType.Encryption:
          UnlockEncryption(mark);
          break;
        case ImGearARTMarkType.Button:
          ((ImGearARTButton)mark).State = ImGearARTButtonState.Down;
          // The button stays the hot mark so that OnMouseUp can release it and raise its action.
          _HotMark = mark;
          _PageView.Update();
          break;
        case ImGearARTMarkType.Image:
          // ShowToolBar makes the image the hot mark, and the press is then forwarded to the tool
          // bar.
          ShowToolBar(mark);
          if (m_toolBar != null)
          {
            m_toolBar.OnMouseDown(e);
          }
          break;
        // The opened popup is redrawn by the Update at the end of the next left-button OnMouseUp.
        case ImGearARTMarkType.PopupText:
          ((ImGearARTPopupText)mark).IsOpen = true;
          break;
      }
    }

    public override void OnMouseUp(object sender, MouseEventArgs e)
    {
      if (e.Button != MouseButtons.Left)
      {
        return;
      }

      // A released button goes back up, raises its event and stops being hot. An image stays hot,
      // so later drags still reach its tool bar.
      if (_HotMark != null)
      {
        switch (_HotMark.Type)
        {
          case ImGearARTMarkType.Button:
            ImGearARTButton button = (ImGearARTButton)_HotMark;
            button.State = ImGearARTButtonState.Up;
            if (Event_ButtonAction != null)
            {
              Event_ButtonAction(button);
            }
            _HotMark = null;
            break;
          case ImGearARTMarkType.Image:
            if (m_toolBar != null)
            {
              m_toolBar.OnMouseUp();
            }
            break;
        }
      }
      _PageView.Update();
    }

    public override void OnMouseMove(object sender, MouseEventArgs e)
    {
      if (e.Button == MouseButtons.None)
      {
        SetCursor(e.X, e.Y);
      }
      // Overwrites the last tracked point. This throws if _CurrentTool is empty.
      _CurrentTool[_CurrentTool.Count - 1] = new Point(e.X, e.Y);

      // Only a left-button drag over a hot image mark is passed on to the tool bar.
      if (e.Button != MouseButtons.Left || _HotMark == null)
      {
        return;
      }
      if (_HotMark.Type != ImGearARTMarkType.Image)
      {
        return;
      }
      if (m_toolBar != null)
      {
        m_toolBar.OnMouseMove(e);
        _PageView.Update();
      }
    }

    public override void Deactivate()
    {
      ShowToolBar(null);
    }

    public override void Redraw()
    {
      _PageView.Update();
    }

    /// <summary>
    /// Scrolling does nothing here, so an open tool bar keeps its screen position.
    /// </summary>
    internal override void OnScroll(object sender, EventArgs e)
    {
    }
    #endregion

    #region Private Methods
    private bool HasPage(ImGearARTMark mark)
    {
      // True only for image and embedded image marks whose Page is set; every other mark type gets
      // no tool bar.
      ImGearPage page = null;
      if (mark is ImGearARTImage)
      {
        page = ((ImGearARTImage)mark).Page;
      }
      if (mark is ImGearARTImageEmb)
      {
        page = ((ImGearARTImageEmb)mark).Page;
      }
      return page != null;
    }

    /// <summary>
    /// The image tool bar tells of the image picked on its mark; the view is drawn again with it.
    /// </summary>
    private void OnImageSelected(ImGearARTMark mark)
    {
      _PageView.Update();
    }

    private void UnlockEncryption(ImGearARTMark mark)
    {
      // The entered text is compared exactly with the mark's password.
      InputBox inputBox = new InputBox(A.VF.B(10841), A.VF.B(12880), "", true);
      if (inputBox.ShowDialog() == DialogResult.OK)
      {
        ImGearARTEncryption encryption = (ImGearARTEncryption)mark;
        if (encryption.Password == inputBox.DlgText)
        {
          // The right password removes the encryption mark.
          _Page.MarkRemove(mark);
          // Clearing the local means the hot mark becomes null after removal; a wrong password or
          // a cancelled dialog leaves the encryption mark hot.
          mark = null;
        }
        else
        {
          MessageBox.Show(A.VF.B(12977), A.VF.B(10841),
            MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
        }
      }
      inputBox.Dispose();
      _HotMark = mark;
      _PageView.Update();
    }

    private void ShowToolBar(ImGearARTMark mark)
    {
      bool shown = false;
      // An open tool bar is closed first if it is hidden or belongs to a mark other than the
      // current hot mark.
      if (m_toolBar != null && (!m_toolBar.Visible || mark != _HotMark))
      {
        m_toolBar.Close();
        m_toolBar = null;
      }

      // A new tool bar is built only for a mark with a page, and only when that mark is not
      // already hot or has no tool bar.
      if (mark != null && (mark != _HotMark || m_toolBar == null) && HasPage(mark))
      {
        // Place the tool bar above the top left corner of the mark.
        ImGearPoint[] corner = new ImGearPoint[1];
        corner[0].X = mark.Bounds.Left;
        corner[0].Y = mark.Bounds.Top;
        _Page.ConvertCoordinates((IImGearScrollableView)_PageView, _PageView.Display,
          ImGearCoordConvModes.IMAGE_TO_DEVICE, corner);
        Point location = _PageView.PointToScreen(new Point(corner[0].X, corner[0].Y));
        // The tool bar goes 64 pixels above the mark's top left corner in screen space, clamped at
        // the top: a corner at screen y 40 gives -24, stored as 0.
        location.Y -= 64;
        if (location.Y < 0)
        {
          location.Y = 0;
        }

        // Any failure while building or showing the tool bar is caught, leaving shown false so the
        // step below can close a stale one.
        try
        {
          m_toolBar = new ImGearART3DToolBar(OnImageSelected, mark);
          m_toolBar.SetBounds(location.X, location.Y, 0, 0, BoundsSpecified.Location);
          m_toolBar.Show();
          shown = true;
        }
        catch (Exception)
        {
        }
      }

      // A tool bar that was not just shown is closed when the mark changes.
      if (!shown && m_toolBar != null && mark != _HotMark)
      {
        m_toolBar.Close();
        m_toolBar = null;
      }
      // The argument always becomes the hot mark, so ShowToolBar(null) also clears it.
      _HotMark = mark;
    }
    #endregion
  }
}
