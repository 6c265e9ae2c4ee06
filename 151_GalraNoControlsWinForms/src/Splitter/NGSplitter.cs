using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using GalraNo.Controls.WinForms.Drawing;

namespace GalraNo.Controls.WinForms.Splitter
{
    /// <summary>
    /// A splitter drawn with a gradient; a read-only one cannot be dragged.
    /// </summary>
    public class NGSplitter : System.Windows.Forms.Splitter
    {
        public NGSplitter()
        {
            ColorBegin = SystemColors.Control;
            ColorEnd = SystemColors.Control;
        }

        public Color ColorBegin { get; set; }
        public Color ColorEnd { get; set; }
        public LinearGradientMode GradientMode { get; set; }
        public Color HotTrackBackColor { get; set; }
        public Color HotTrackBorderColor { get; set; }
        public int HotTrackBorderSize { get; set; }
        public Color HotTrackColorBegin { get; set; }
        public Color HotTrackColorEnd { get; set; }
        public bool MatchParentSize { get; set; }
        public Color NGBorderBeginColor { get; set; }
        public int NGBorderWidth { get; set; }
        public int RoundedEdgeRadius { get; set; }
        public string SpectRelIntensities { get; set; }
        public string SpectRelPositions { get; set; }
        public bool ReadOnly { get; set; }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            if (!ReadOnly) base.OnMouseDown(e);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            GradientPainter.Paint(e.Graphics, ClientRectangle, ColorBegin, ColorEnd, GradientMode, SpectrumTypes.Constant, NGBorderBeginColor, NGBorderWidth);
            base.OnPaint(e);
        }
    }
}
