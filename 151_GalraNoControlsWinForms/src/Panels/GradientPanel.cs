using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using GalraNo.Controls.WinForms.Drawing;

namespace GalraNo.Controls.WinForms.Panels
{
    /// <summary>
    /// A panel drawn over a gradient background.
    /// </summary>
    public class GradientPanel : Panel
    {
        public GradientPanel()
        {
            SetStyle(ControlStyles.SupportsTransparentBackColor | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw, true);
            ColorBegin = Color.White;
            ColorEnd = Color.White;
            GradientMode = LinearGradientMode.Vertical;
        }

        public Color ColorBegin { get; set; }
        public Color ColorEnd { get; set; }
        public LinearGradientMode GradientMode { get; set; }
        public SpectrumTypes SpectrumCentering { get; set; }
        public string SpectRelIntensities { get; set; }
        public string SpectRelPositions { get; set; }
        public Color NGBorderBeginColor { get; set; }
        public int NGBorderWidth { get; set; }
        public int RoundedEdgeRadius { get; set; }
        public bool MatchParentSize { get; set; }

        protected virtual Color PaintColorBegin { get { return ColorBegin; } }
        protected virtual Color PaintColorEnd { get { return ColorEnd; } }

        protected override void OnPaintBackground(PaintEventArgs e)
        {
            base.OnPaintBackground(e);
            GradientPainter.Paint(e.Graphics, ClientRectangle, PaintColorBegin, PaintColorEnd, GradientMode, SpectrumCentering, NGBorderBeginColor, NGBorderWidth);
        }
    }

    /// <summary>
    /// A gradient panel that switches to its hot-track colours while the mouse is over it.
    /// </summary>
    public class HotTrackPanel : GradientPanel
    {
        private const int WM_MOUSEMOVE = 0x0200;
        private const int WM_MOUSELEAVE = 0x02A3;
        private bool _hot;

        public Color HotTrackBackColor { get; set; }
        public Color HotTrackBorderColor { get; set; }
        public int HotTrackBorderSize { get; set; }
        public NGBorderStyles HotTrackBorderStyle { get; set; }
        public Color HotTrackColorBegin { get; set; }
        public Color HotTrackColorEnd { get; set; }

        protected override Color PaintColorBegin { get { return _hot ? HotTrackColorBegin : ColorBegin; } }
        protected override Color PaintColorEnd { get { return _hot ? HotTrackColorEnd : ColorEnd; } }

        /// <summary>
        /// Lets a child pass on a mouse move or mouse leave, so the panel tracks the mouse over its
        /// children too.
        /// </summary>
        public void ProcessWinMessage(Message msg)
        {
            if (msg.Msg == WM_MOUSEMOVE) SetHot(true);
            else if (msg.Msg == WM_MOUSELEAVE) SetHot(ClientRectangle.Contains(PointToClient(Control.MousePosition)));
        }

        protected override void OnMouseEnter(EventArgs e)
        {
            SetHot(true);
            base.OnMouseEnter(e);
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            SetHot(ClientRectangle.Contains(PointToClient(Control.MousePosition)));
            base.OnMouseLeave(e);
        }

        private void SetHot(bool hot)
        {
            if (_hot == hot) return;
            _hot = hot;
            Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (_hot && HotTrackBorderStyle == NGBorderStyles.Solid && HotTrackBorderSize > 0)
            {
                using (Pen pen = new Pen(HotTrackBorderColor, HotTrackBorderSize))
                    e.Graphics.DrawRectangle(pen, 0, 0, Width - 1, Height - 1);
            }
        }
    }

    /// <summary>
    /// A flow layout panel with hot-track colours.
    /// </summary>
    public class HotTrackFlowLayoutControl : FlowLayoutPanel
    {
        public Color ColorBegin { get; set; }
        public Color ColorEnd { get; set; }
        public Color HotTrackBackColor { get; set; }
        public Color HotTrackColorBegin { get; set; }
        public Color HotTrackColorEnd { get; set; }
    }
}
