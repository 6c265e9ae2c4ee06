using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace GalraNo.Controls.WinForms.Misc
{
    /// <summary>Turn of the status text on a progress control.</summary>
    public enum PrgRotateText { None, Rotate90, Rotate270 }

    /// <summary>Which part of a progress control the gradient fills.</summary>
    public enum BarOrBackGradient { Bar, Background }

    /// <summary>
    /// A gauge: a bar filled with a gradient up to Value, with a status text over it.
    /// </summary>
    public class NGProgressCtrl : Control
    {
        private int _value;
        private int _minimum;
        private int _maximum = 100;
        private string _statusText = string.Empty;

        public NGProgressCtrl()
        {
            SetStyle(ControlStyles.SupportsTransparentBackColor | ControlStyles.UserPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw, true);
            ColorBegin = Color.White;
            ColorEnd = Color.Green;
            TextAlign = ContentAlignment.MiddleCenter;
        }

        public Color ColorBegin { get; set; }
        public Color ColorEnd { get; set; }
        public Color ColorSolid { get; set; }
        public LinearGradientMode GradientMode { get; set; }
        public BorderStyle BorderStyle { get; set; }
        public bool AutoStatusText { get; set; }
        public PrgRotateText RotateStatusText { get; set; }
        public BarOrBackGradient SetGradientLocation { get; set; }
        public ContentAlignment TextAlign { get; set; }
        public bool Vertical { get; set; }

        public int Minimum { get { return _minimum; } set { _minimum = value; Invalidate(); } }
        public int Maximum { get { return _maximum; } set { _maximum = value; Invalidate(); } }

        /// <summary>Kept between Minimum and Maximum.</summary>
        public int Value
        {
            get { return _value; }
            set { _value = Math.Max(_minimum, Math.Min(_maximum, value)); Invalidate(); }
        }

        public string StatusText
        {
            get { return _statusText; }
            set { _statusText = value ?? string.Empty; Invalidate(); }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Rectangle r = ClientRectangle;
            if (r.Width <= 0 || r.Height <= 0) return;

            float share = _maximum > _minimum ? (float)(_value - _minimum) / (_maximum - _minimum) : 0f;
            Rectangle bar = Vertical
                ? new Rectangle(r.X, r.Bottom - (int)(r.Height * share), r.Width, (int)(r.Height * share))
                : new Rectangle(r.X, r.Y, (int)(r.Width * share), r.Height);
            if (bar.Width > 0 && bar.Height > 0)
            {
                using (LinearGradientBrush brush = new LinearGradientBrush(r, ColorBegin, ColorEnd, GradientMode))
                    e.Graphics.FillRectangle(brush, bar);
            }
            if (BorderStyle != BorderStyle.None)
                ControlPaint.DrawBorder(e.Graphics, r, SystemColors.ControlDark, ButtonBorderStyle.Solid);

            string text = AutoStatusText ? (int)(share * 100) + "%" : _statusText;
            TextRenderer.DrawText(e.Graphics, text, Font, r, ForeColor, TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
        }
    }
}
