namespace A
{
    using System.Windows;
    using System.Windows.Media;

    /// <summary>
    /// A rotation about the centre of the box it is given: Q writes it onto a shape (OED) each
    /// time the shape is brought up to date, R turns an outline box. Written from its caller KLD
    /// (a vertical axis title) as the slide map's twin of WDD, which does the same on OPC.
    /// </summary>
    internal class ZJD : WJD
    {
        private readonly double angle;

        public ZJD(double angle)
        {
            this.angle = angle;
        }

        public void Q(OED shape)
        {
            shape.RD(angle, shape.BoundingBox.F + shape.BoundingBox.H / 2.0, shape.BoundingBox.G + shape.BoundingBox.I / 2.0);
        }

        public void R(BoundingBox bounds)
        {
            Rect rect = new RotateTransform(angle, bounds.X + bounds.Width / 2.0, bounds.Y + bounds.Height / 2.0).TransformBounds(new Rect(bounds.X, bounds.Y, bounds.Width, bounds.Height));
            bounds.X = rect.X;
            bounds.Y = rect.Y;
            bounds.Width = rect.Width;
            bounds.Height = rect.Height;
        }
    }
}
