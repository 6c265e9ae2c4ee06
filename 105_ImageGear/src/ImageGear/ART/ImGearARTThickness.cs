namespace ImageGear.ART
{
    using System.Drawing.Drawing2D;
    using System.Drawing.Imaging;
    using System.Runtime.CompilerServices;

    /// <summary>
    /// This class is used to describe a structure that can be used to specify different
    /// thickness values on each direction. For example, the different margins of areas could
    /// be specified with this structure.
    /// </summary>
    public struct ImGearARTThickness
    {
        private int m_Bottom;
        private int m_Left;
        private int m_Right;
        private int m_Top;

        /// <summary>
        /// This constructor uses a single value to initialize all components of the struct.
        /// </summary>
        public ImGearARTThickness(int uniformLength) : this()
        {
            Left = uniformLength;
            Top = uniformLength;
            Right = uniformLength;
            Bottom = uniformLength;
        }
        
        /// <summary>
        /// This constructor allows you to initialize the thickness values of each direction.
        /// </summary>
        public ImGearARTThickness(int left, int top, int right, int bottom) : this()
        {
            Left = left;
            Top = top;
            Right = right;
            Bottom = bottom;
        }

        /// <summary>
        /// Some logical operators that work with this struct type
        /// </summary>
        public static bool operator ==(ImGearARTThickness t1, ImGearARTThickness t2)
        {
            // Two thicknesses are equal only when all four sides match. The order the sides are
            // given in does not matter.
            return ((t1.Left == t2.Left) && (t1.Right == t2.Right) && (t1.Top == t2.Top) && (t1.Bottom == t2.Bottom));
        }

        /////////////////////////////////////////////////////////////////////////////

        /// <summary>
        /// Some logical operators that work with this struct type
        /// </summary>
        public static bool operator !=(ImGearARTThickness t1, ImGearARTThickness t2)
        {
            // This is defined through == so that the two operators always agree.
            return !(t1 == t2);
        }

        /////////////////////////////////////////////////////////////////////////////
        /// <summary>
        /// Field holding thickness in bottom direction
        /// </summary>
        public int Bottom
        {
            get
            {
                return this.m_Bottom;
            }
            set
            {
                this.m_Bottom = value;
            }
        }

        /////////////////////////////////////////////////////////////////////////////

        /// <summary>
        /// Field holding thickness in left direction
        /// </summary>
        public int Left
        {
            get
            {
                return m_Left;
            }
            set
            {
                m_Left = value;
            }
        }

        /////////////////////////////////////////////////////////////////////////////

        /// <summary>
        /// Field holding thickness in right direction
        /// </summary>
        public int Right
        {
            get
            {
                return m_Right;
            }
            set
            {
                m_Right = value;
            }
        }

        /////////////////////////////////////////////////////////////////////////////

        /// <summary>
        /// Field holding thickness in top direction
        /// </summary>
        public int Top
        {
            get
            {
                return m_Top;
            }
            set
            {
                m_Top = value;
            }
        }

        /////////////////////////////////////////////////////////////////////////////

        /// <summary>
        /// Thickness equals method
        /// </summary>
		public override bool Equals(object obj)
        {
            // Boxed values of any other type, and null, compare as unequal.
            if(obj is ImGearARTThickness)
            {
                ImGearARTThickness t = (ImGearARTThickness)obj;
                return t == this;
            }

            return false;
        }

        /////////////////////////////////////////////////////////////////////////////

        /// <summary>
        /// Another thickness equals method
        /// </summary>
        public bool Equals(ImGearARTThickness t)
        {
            return t == this;
        }

        /////////////////////////////////////////////////////////////////////////////

        /// <summary>
        /// Hashcode method
        /// </summary>
        public override int GetHashCode()
        {
            // Two values that == treats as equal are not shown here to get equal hash codes. Keep
            // that in mind before using this type as a dictionary or hash-set key.
            return base.GetHashCode();
        }
    }
}
