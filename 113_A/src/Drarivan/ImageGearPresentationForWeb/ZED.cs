/*
 * Holds four optional margins and grows a rectangle outward by them: left and top move the origin
 * back and enlarge the size, right and bottom only enlarge it.
 */
using System;
using System.Windows;
using A;

namespace Drarivan.ImageGearPresentationForWeb
{
    internal class ZED
    {
        /// <summary>
        /// Gives all four sides the same value, which may be null.
        /// </summary>
        public ZED( Nullable<double> pValue )
        {
            Left = Top = Right = Bottom = pValue;
        }

        public ZED( Nullable<double> pLeft, Nullable<double> pTop, Nullable<double> pRight, Nullable<double> pBottom )
        {
            Left = pLeft;
            Top = pTop;
            Right = pRight;
            Bottom = pBottom;
        }

        public Nullable<double> Left
        {
            get;
            set;
        }
        public Nullable<double> Top
        {
            get;
            set;
        }
        public Nullable<double> Right
        {
            get;
            set;
        }
        public Nullable<double> Bottom
        {
            get;
            set;
        }

        /// <summary>
        /// Null or zero sides are skipped, and negative values shrink the rectangle. With X 10,
        /// Width 100, Left 5 and Right 3, the result is X 5, Width 108.
        /// </summary>
        public void ApplyTo( RZC pRect )
        {
            if ( Left.HasValue && Left != 0 )
            {
                pRect.X -= Left.Value;
                pRect.Width += Left.Value;
            }

            if ( Top.HasValue && Top != 0 )
            {
                pRect.Y -= Top.Value;
                pRect.Height += Top.Value;
            }

            if ( Right.HasValue && Right != 0 )
            {
                pRect.Width += Right.Value;
            }

            if ( Bottom.HasValue && Bottom != 0 )
            {
                pRect.Height += Bottom.Value;
            }
        }
    }
}
