namespace A
{
    using System.Collections.Generic;
    using System.Globalization;
    using System.Text.RegularExpressions;
    using System.Windows;
    using System.Windows.Media;

    /// <summary>
    /// One transform an element (OPC) carries in its transform attribute, read back from what
    /// OPC's KF, LF, MF, OF and PF write: Q writes it onto an element again, R transforms an
    /// outline box, S moves its centre with a moved element (the twin of the Word map's AAD,
    /// ModifyCoordTransform, on OPC).
    /// </summary>
    internal abstract class TDD
    {
        /// <summary>
        /// One call of the SVG transform list: a name and its parenthesised arguments.
        /// </summary>
        private static readonly Regex TransformCall = new Regex(@"(\w+)\s*\(([^)]*)\)");

        private static readonly Regex ArgumentSeparator = new Regex(@"[\s,]+");

        public abstract void Q(OPC element);

        public abstract void R(OTD bounds);

        public abstract void S(double xDelta, double yDelta);

        /// <summary>
        /// The element's transforms in order; null when it has none. Calls of an unknown name or
        /// with the wrong number of arguments are dropped.
        /// </summary>
        public static List<TDD> GetTransforms(OPC element)
        {
            string transformList = element.GF<string>(WLD.B(850));
            if (string.IsNullOrEmpty(transformList))
            {
                return null;
            }

            List<TDD> transforms = new List<TDD>();
            for (Match match = TransformCall.Match(transformList); match.Success; match = match.NextMatch())
            {
                TDD transform = Parse(match.Groups[1].Value, match.Groups[2].Value.Trim());
                if (transform != null)
                {
                    transforms.Add(transform);
                }
            }

            return transforms;
        }

        private static TDD Parse(string name, string arguments)
        {
            string[] tokens = arguments.Length == 0 ? new string[0] : ArgumentSeparator.Split(arguments);
            double[] values = new double[tokens.Length];
            for (int i = 0; i < tokens.Length; i++)
            {
                if (!double.TryParse(tokens[i], NumberStyles.Float, CultureInfo.InvariantCulture, out values[i]))
                {
                    return null;
                }
            }

            int count = values.Length;
            if (name == WLD.B(894))
            {
                // A translate with one argument moves along x only.
                return count == 1 ? new Translate(values[0], 0) : count == 2 ? new Translate(values[0], values[1]) : null;
            }

            if (name == WLD.B(913))
            {
                // A scale with one argument scales both axes alike.
                return count == 1 ? new Scale(values[0], values[0]) : count == 2 ? new Scale(values[0], values[1]) : null;
            }

            if (name == WLD.B(957))
            {
                return count == 1 ? new WDD(values[0], null, null) : count == 3 ? new WDD(values[0], values[1], values[2]) : null;
            }

            if (name == WLD.B(1224))
            {
                return count == 1 ? new Skew(values[0], 0) : null;
            }

            if (name == WLD.B(1235))
            {
                return count == 1 ? new Skew(0, values[0]) : null;
            }

            if (name == WLD.B(1026))
            {
                return count == 6 ? new Matrix(values[0], values[1], values[2], values[3], values[4], values[5]) : null;
            }

            return null;
        }

        /// <summary>
        /// Sets the box to the bounds of the rectangle a transform gives.
        /// </summary>
        protected static void SetBounds(OTD bounds, GeneralTransform transform)
        {
            Rect rect = transform.TransformBounds(new Rect(bounds.X, bounds.Y, bounds.Width, bounds.Height));
            bounds.X = rect.X;
            bounds.Y = rect.Y;
            bounds.Width = rect.Width;
            bounds.Height = rect.Height;
        }

        private class Translate : TDD
        {
            private readonly double x;
            private readonly double y;

            public Translate(double x, double y)
            {
                this.x = x;
                this.y = y;
            }

            public override void Q(OPC element)
            {
                element.KF(x, y);
            }

            public override void R(OTD bounds)
            {
                bounds.X += x;
                bounds.Y += y;
            }

            public override void S(double xDelta, double yDelta)
            {
            }
        }

        private class Scale : TDD
        {
            private readonly double x;
            private readonly double y;

            public Scale(double x, double y)
            {
                this.x = x;
                this.y = y;
            }

            public override void Q(OPC element)
            {
                element.LF(x, y);
            }

            public override void R(OTD bounds)
            {
                // Only the size is scaled.
                bounds.Width *= x;
                bounds.Height *= y;
            }

            public override void S(double xDelta, double yDelta)
            {
            }
        }

        private class Skew : TDD
        {
            private readonly double x;
            private readonly double y;

            public Skew(double x, double y)
            {
                this.x = x;
                this.y = y;
            }

            public override void Q(OPC element)
            {
                element.OF(x, y);
            }

            public override void R(OTD bounds)
            {
                SetBounds(bounds, new SkewTransform(x, y));
            }

            public override void S(double xDelta, double yDelta)
            {
            }
        }

        private class Matrix : TDD
        {
            private readonly double m11;
            private readonly double m12;
            private readonly double m21;
            private readonly double m22;
            private readonly double offsetX;
            private readonly double offsetY;

            public Matrix(double m11, double m12, double m21, double m22, double offsetX, double offsetY)
            {
                this.m11 = m11;
                this.m12 = m12;
                this.m21 = m21;
                this.m22 = m22;
                this.offsetX = offsetX;
                this.offsetY = offsetY;
            }

            public override void Q(OPC element)
            {
                element.PF(m11, m12, m21, m22, offsetX, offsetY);
            }

            public override void R(OTD bounds)
            {
                SetBounds(bounds, new System.Windows.Media.MatrixTransform(m11, m12, m21, m22, offsetX, offsetY));
            }

            public override void S(double xDelta, double yDelta)
            {
            }
        }
    }
}
