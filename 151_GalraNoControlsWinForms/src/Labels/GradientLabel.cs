using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using GalraNo.Controls.WinForms.Drawing;

namespace GalraNo.Controls.WinForms.Labels
{
    /// <summary>
    /// A label drawn over a gradient background.
    /// </summary>
    public class GradientLabel : Label
    {
        public GradientLabel()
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
        public bool WordWrap { get; set; }

        protected virtual Color PaintColorBegin { get { return ColorBegin; } }
        protected virtual Color PaintColorEnd { get { return ColorEnd; } }

        protected override void OnPaintBackground(PaintEventArgs e)
        {
            base.OnPaintBackground(e);
            GradientPainter.Paint(e.Graphics, ClientRectangle, PaintColorBegin, PaintColorEnd, GradientMode, SpectrumCentering, NGBorderBeginColor, NGBorderWidth);
        }
    }

    /// <summary>
    /// A gradient label that highlights while the mouse is over it and acts as a link; a
    /// read-only one does not highlight or raise Click.
    /// </summary>
    public class HotTrackLabel : GradientLabel
    {
        private bool _hot;

        public Color HotTrackBackColor { get; set; }
        public Color HotTrackBorderColor { get; set; }
        public int HotTrackBorderSize { get; set; }
        public NGBorderStyles HotTrackBorderStyle { get; set; }
        public Color HotTrackColorBegin { get; set; }
        public Color HotTrackColorEnd { get; set; }
        public bool ReadOnly { get; set; }

        protected override Color PaintColorBegin { get { return _hot && !ReadOnly ? HotTrackColorBegin : ColorBegin; } }
        protected override Color PaintColorEnd { get { return _hot && !ReadOnly ? HotTrackColorEnd : ColorEnd; } }

        protected override void OnMouseEnter(EventArgs e)
        {
            _hot = true;
            if (!ReadOnly) Cursor = Cursors.Hand;
            Invalidate();
            base.OnMouseEnter(e);
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            _hot = false;
            Cursor = Cursors.Default;
            Invalidate();
            base.OnMouseLeave(e);
        }

        protected override void OnClick(EventArgs e)
        {
            if (!ReadOnly) base.OnClick(e);
        }
    }
}
