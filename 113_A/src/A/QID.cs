using System.Windows;

namespace A
{
    /// <summary>
    /// Holds a level and a style as dependency properties, plus a link to the next item, forming a
    /// singly linked chain through Next.
    /// </summary>
    internal class QID : DependencyObject
    {
        int level;
        QID next;

        public QID()
        {
        }

        /// <summary>
        /// The level defaults to 1.
        /// </summary>
        public static readonly DependencyProperty A = DependencyProperty.Register(WLD.B(8715), typeof(int), typeof(QID), new PropertyMetadata(1));

        /// <summary>
        /// The metadata default is one LUC instance created once, so every QID that never sets F
        /// gets that same shared instance.
        /// </summary>
        public static readonly DependencyProperty B = DependencyProperty.Register(WLD.B(8736), typeof(LUC), typeof(QID), new PropertyMetadata(new LUC()));

        public int E
        {
            get
            {
                return (int)GetValue(A);
            }
            set
            {
                SetValue(A, value);
            }
        }

        public LUC F
        {
            get
            {
                return (LUC)GetValue(B);
            }
            set
            {
                SetValue(B, value);
            }
        }

        public int Level
        {
            get
            {
                return level;
            }
            private set
            {
                level = value;
            }
        }

        public QID Next
        {
            get
            {
                return next;
            }
            set
            {
                next = value;
            }
        }

        /// <summary>
        /// Write-only; a null source is ignored, and each property is copied only when Z reports a
        /// value for it, leaving the current value otherwise.
        /// </summary>
        public YXC G
        {
            set
            {
                if (value == null) return;

                int levelValue = 1;
                if (value.Z(A, ref levelValue)) E = levelValue;

                LUC style = null;
                if (value.Z(B, ref style)) F = style;
            }
        }
    }
}
