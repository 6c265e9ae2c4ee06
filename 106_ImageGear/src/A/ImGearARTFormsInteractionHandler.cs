using System;
using ImageGear.ART;
using System.Windows.Forms;
using ImageGear.Windows.Forms;
using A;
using System.Drawing;
using ImageGear.Core;
using ImageGear.Display;

namespace A
{
   /// <summary>
   /// Base for page-view mouse handling: hit testing marks, closing popups and reacting to
   /// scrolling.
   /// </summary>
   internal abstract class ImGearARTFormsInteractionHandler
   {
      // Instance variables
      protected ImGearPageView _PageView;
      protected Graphics _PageViewGraphics;
      protected ImGearARTPage _Page;
      protected ImageGear.ART.Forms.ImGearARTFormsLinePointCollection _CurrentTool;
      protected ImGearARTMark _HotMark;
      protected MarkAreaConstrainer _ToolContext;
      protected ImageGear.ART.Forms.ImGearARTInteractionArea _Region;
      public ImageGear.ART.Forms.ImGearARTForms.DelegateHotSpotAction Event_HotSpotAction;
      public ImageGear.ART.Forms.ImGearARTForms.DelegateButtonAction Event_ButtonAction;
      public bool ShowRoutingSlip;
      public ImageGear.ART.Forms.ImGearARTToolBar ToolBar;

      // Constructors
      public ImGearARTFormsInteractionHandler(ImGearPageView pageView, ImGearARTPage page)
      {
         PageView = pageView;
         _Page = page;
         // The tool context must exist before the initial tool, which is built from it.
         _ToolContext = new MarkAreaConstrainer(this);
         _Region = ImageGear.ART.Forms.ImGearARTInteractionArea.Device;
         _CurrentTool = new ImageGear.ART.Forms.ImGearARTFormsLinePointCollection(_ToolContext, 1);
      } 

      // Properties
      public ImGearPageView PageView
      {
         get { return _PageView; }

         set
         {
            // Each assignment adds a Scroll handler and creates a new Graphics; the handler and
            // Graphics of an earlier view are removed and disposed here.
            if (_PageView != null)
               ((ScrollableControl)_PageView).Scroll -= new ScrollEventHandler(OnScroll);
            if (_PageViewGraphics != null)
               _PageViewGraphics.Dispose();
            _PageView = value;
            ((ScrollableControl)_PageView).Scroll += new ScrollEventHandler(OnScroll);

            // This Graphics is reused for every hit test, so it must stay valid while the view
            // exists.
            _PageViewGraphics = ((Control)value).CreateGraphics();
         }
      }

      public Graphics PageViewGraphics
      {
         get { return _PageViewGraphics; }
      }

      /// <summary>
      /// Whether a click adds to the selection (Shift or Ctrl held) instead of replacing it.
      /// </summary>
      protected bool J
      {
         get { return (Control.ModifierKeys & (Keys.Shift | Keys.Control)) != Keys.None; }
      }

      /// <summary>
      /// Returns true if any popup was open; every popup on the page is closed either way.
      /// </summary>
      protected bool CloseOpenPopups()
      {
         bool activePopupFound = false;
         if (Page != null)
         {
            foreach (ImGearARTMark toolTip in Page)
            {
               ImGearARTPopupText popup = toolTip as ImGearARTPopupText;
               if (popup != null)
               {
                  if (popup.IsOpen) // if tooltip is open
                  {
                     // remember that an open tooltip was found
                     activePopupFound = true;
                  }
                  
                  // close the tooltip without animation
                  popup.IsOpen = false;
               }
            }
         }
         return activePopupFound;
      }


      public virtual ImGearARTPage Page
      {
         get { return _Page; }

         set
         {
            // Redraw runs before the page is swapped, so it still sees the old page.
            Redraw();
            _Page = value;
         }
      }

      public virtual ImageGear.ART.Forms.ImGearARTInteractionArea InteractionArea
      {
         get { return _Region; }

         set { _Region = value; }
      }

      /// <summary>
      /// Returns the id of the first mark hit, or -1 if none of the nine probes hits.
      /// </summary>
      public int GetMarkId(int x, int y)
      {
         // first, look for the specific poind you clicked on.  But, if you were off by
         // .5 or less then we want to catch that (it happens when working at super-small zoom levels).
         ImGearPoint[] tests = new ImGearPoint[9];
         // Probes the exact point first, then points 1 and 2 pixels left and right, then 1 and 2
         // up and down; the nearer probe wins, and diagonal offsets are not tried.
         tests[0].X = x; tests[0].Y = y;  // original point
         tests[1].X = x - 1; tests[1].Y = y;
         tests[2].X = x + 1; tests[2].Y = y;
         tests[3].X = x - 2; tests[3].Y = y;
         tests[4].X = x + 2; tests[4].Y = y;
         tests[5].X = x; tests[5].Y = y - 1;
         tests[6].X = x; tests[6].Y = y + 1;
         tests[7].X = x; tests[7].Y = y - 2;
         tests[8].X = x; tests[8].Y = y + 2;

         int markId = -1;
         for (int i = 0; i < tests.Length; i++)
         {
            markId = _Page.HitTest(tests[i], (IImGearScrollableView)_PageView, _PageView.Display,
               _PageViewGraphics, 0, 0);

            // Negative values mean no hit, so the search stops at the first id of zero or more.
            if (markId >= 0) // we found a mark hit
               break;
         }
         return markId;
      } // GetMarkId

      /// <summary>
      /// Sets the view's cursor for the mouse at this point of the view.
      /// </summary>
      public abstract void SetCursor(int x, int y);

      public abstract void OnMouseMove(object sender, MouseEventArgs e);

      public abstract void OnMouseDown(object sender, MouseEventArgs e);

      public abstract void OnMouseUp(object sender, MouseEventArgs e);

      public abstract void Redraw();

      /// <summary>
      /// Detaches the handler from its view, ending whatever it was doing.
      /// </summary>
      public abstract void Deactivate();

      internal abstract void OnScroll(object sender, EventArgs e);
   }
}
