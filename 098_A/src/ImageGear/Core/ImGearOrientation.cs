using System;

namespace ImageGear.Core
{
    /// <summary>Where the first row and column of a raster lie, numbered as in TIFF.</summary>
    public enum ImGearOrientationModes
    {
        TOP_LEFT = 1,
        TOP_RIGHT = 2,
        BOTTOM_RIGHT = 3,
        BOTTOM_LEFT = 4,
        LEFT_TOP = 5,
        RIGHT_TOP = 6,
        RIGHT_BOTTOM = 7,
        LEFT_BOTTOM = 8,
        // The names the WPF mark renderers use.
        ImGearOrientationMode180 = BOTTOM_RIGHT,
        ImGearOrientationMode90Left = LEFT_BOTTOM,
        ImGearOrientationModeTranspose = LEFT_TOP,
        ImGearOrientationModeTransverse = RIGHT_BOTTOM,
        TopLeft = TOP_LEFT,
        TopRight = TOP_RIGHT,
        BottomRight = BOTTOM_RIGHT,
        BottomLeft = BOTTOM_LEFT,
        LeftTop = LEFT_TOP,
        RightTop = RIGHT_TOP,
        RightBottom = RIGHT_BOTTOM,
        LeftBottom = LEFT_BOTTOM,
        Normal = TOP_LEFT,
        MirrorHorizontal = TOP_RIGHT,
        UpsideDown = BOTTOM_RIGHT,
        MirrorVertical = BOTTOM_LEFT,
        // The names the vector page renderer uses.
        IG_ORIENTATION_TOP_LEFT = TOP_LEFT,
        // The name the WPF page view (118) starts its orientation with.
        IG_ORIENT_TOP = TOP_LEFT,
        IG_ORIENTATION_TOP_RIGHT = TOP_RIGHT,
        IG_ORIENTATION_BOTTOM_RIGHT = BOTTOM_RIGHT,
        IG_ORIENTATION_BOTTOM_LEFT = BOTTOM_LEFT,
        IG_ORIENTATION_DIAGONAL_TOP_LEFT = LEFT_TOP,
        IG_ORIENTATION_VERTICAL_BOTTOM_RIGHT = RIGHT_TOP,
        IG_ORIENTATION_VERTICAL_TOP_RIGHT = RIGHT_BOTTOM,
        IG_ORIENTATION_DIAGONAL_BOTTOM_LEFT = LEFT_BOTTOM,
    }

    /// <summary>A page's orientation.</summary>
    [Serializable]
    public class ImGearOrientation : ICloneable, IImGearOrientation
    {
        private ImGearOrientationModes value = ImGearOrientationModes.TOP_LEFT;

        public ImGearOrientation()
        {
        }

        public ImGearOrientation(ImGearOrientationModes value)
        {
            this.value = value;
        }

        public ImGearOrientationModes Value
        {
            get { return value; }
            set { this.value = value; }
        }

        public object Clone()
        {
            return new ImGearOrientation(value);
        }

        // The linear part of each orientation's mapping of (x, y), indexed by the mode value:
        // {xx, xy, yx, yy} with x' = xx * x + xy * y and y' = yx * x + yy * y.
        private static readonly int[][] matrices =
        {
            null,
            new[] { 1, 0, 0, 1 },
            new[] { -1, 0, 0, 1 },
            new[] { -1, 0, 0, -1 },
            new[] { 1, 0, 0, -1 },
            new[] { 0, 1, 1, 0 },
            new[] { 0, -1, 1, 0 },
            new[] { 0, -1, -1, 0 },
            new[] { 0, 1, -1, 0 },
        };

        /// <summary>The orientation of applying first, then second.</summary>
        public static ImGearOrientation Combine(ImGearOrientation first, ImGearOrientation second)
        {
            int[] a = matrices[(int)first.Value];
            int[] b = matrices[(int)second.Value];
            int[] product = { b[0] * a[0] + b[1] * a[2], b[0] * a[1] + b[1] * a[3], b[2] * a[0] + b[3] * a[2], b[2] * a[1] + b[3] * a[3] };
            for (int mode = 1; mode < matrices.Length; mode++)
            {
                int[] m = matrices[mode];
                if (m[0] == product[0] && m[1] == product[1] && m[2] == product[2] && m[3] == product[3])
                {
                    return new ImGearOrientation((ImGearOrientationModes)mode);
                }
            }
            return new ImGearOrientation();
        }

        /// <summary>Combine for orientations given as any IImGearOrientation.</summary>
        public static ImGearOrientation Combine(IImGearOrientation first, IImGearOrientation second)
        {
            return Combine(new ImGearOrientation(first.Value), new ImGearOrientation(second.Value));
        }

        /// <summary>Combine for orientations given as modes.</summary>
        public static ImGearOrientation Combine(ImGearOrientationModes first, ImGearOrientationModes second)
        {
            return Combine(new ImGearOrientation(first), new ImGearOrientation(second));
        }

        /// <summary>Combine for orientations given as modes.</summary>
        public static ImGearOrientation L(ImGearOrientationModes first, ImGearOrientationModes second)
        {
            return Combine(new ImGearOrientation(first), new ImGearOrientation(second));
        }

        /// <summary>Combine, by the name the display modules call it.</summary>
        public static ImGearOrientation L(ImGearOrientation first, ImGearOrientation second)
        {
            return Combine(first, second);
        }
    }
}
