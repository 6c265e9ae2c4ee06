namespace A
{
    using System.Windows.Media;

    /// <summary>
    /// A rotation, about a centre or, without one, about the centre of the first element it is
    /// written onto.
    /// </summary>
    internal class WDD : TDD
    {
        private readonly double angle;
        private double? x;
        private double? y;

        public WDD(double angle, double? x, double? y)
        {
            this.angle = angle;
            this.x = x;
            this.y = y;
        }

        public override void Q(OPC element)
        {
            if (x == null)
            {
                x = element.BoundingBox.X + element.BoundingBox.Width / 2.0;
            }

            if (y == null)
            {
                y = element.BoundingBox.Y + element.BoundingBox.Height / 2.0;
            }

            element.MF(angle, x, y);
        }

        public override void R(OTD bounds)
        {
            double centerX = x != null ? x.Value : bounds.X + bounds.Width / 2.0;
            double centerY = y != null ? y.Value : bounds.Y + bounds.Height / 2.0;
            SetBounds(bounds, new RotateTransform(angle, centerX, centerY));
        }

        public override void S(double xDelta, double yDelta)
        {
            if (x != null)
            {
                x += xDelta;
            }

            if (y != null)
            {
                y += yDelta;
            }
        }
    }
}
