/*
 * Works out a rectangle for a VML element. E first tries the first textbox rectangle of the shape
 * type's path, read as four numbers and mapped through an IVC built for the element. Failing that,
 * it builds the rectangle from the element's style value, converting through the parent's IVC when
 * EJD.I is false. An element without a style value yields an empty Rect.
 */
namespace ImageGear21.Formats.Office
{
    using System.Windows;
    using DocumentFormat.OpenXml;
    using DocumentFormat.OpenXml.Vml;

    internal class NQC
    {
        private WordCore m_diagram;
        private LXC m_context;
        private OpenXmlElement m_element;
        /// <summary>
        /// Passed to ZZC.C together with the path's parent when the textbox rectangle is read.
        /// </summary>
        private EJD m_defaultRectangle;

        public NQC(WordCore diagram, LXC context, OpenXmlElement element, EJD defaultRectangle)
        {
            m_diagram = diagram;
            m_context = context;
            m_element = element;
            m_defaultRectangle = defaultRectangle;
        }

        public Rect E()
        {
            // This check comes first: with no style value nothing else is tried, even when a
            // textbox path exists.
            OpenXmlSimpleType shape = ZZC.A(m_element, "style");

            if (shape == null)
            {
                return new Rect();
            }

            Shapetype shapetype = ZZC.B(m_element);

            if (shapetype != null)
            {
                Path shapePath = GetPath(shapetype);

                if (shapePath != null)
                {
                    IVC coordSize = new IVC(m_diagram.ShapeTypeStorage, m_element, m_context.BindingElement.SP.TN);
                    Rect? rect = ParsePathTextbox(shapePath, coordSize);

                    if (rect != null)
                    {
                        return (Rect)rect;
                    }
                }
            }

            EJD shapeRect = new EJD((string)shape);
            Size size = new Size(shapeRect.E, shapeRect.F);
            Point location = new Point(shapeRect.N, shapeRect.O);

            // When EJD.I is false and a parent exists, size and location go through the parent's
            // IVC; an element with no parent keeps the raw values.
            if (!shapeRect.I)
            {
                if (m_element.Parent != null)
                {
                    IVC coordSize = new IVC(m_diagram.ShapeTypeStorage, m_element.Parent, m_context.BindingElement.SP.TN);
                    size = coordSize.D(size);
                    location = coordSize.D(location);
                }
            }

            return new Rect(location.X, location.Y, size.Width, size.Height);
        }

        private static Path GetPath(OpenXmlElement shapetype)
        {
            // Returns the first Path among the direct children; deeper descendants are not
            // searched.
            foreach (OpenXmlElement child in shapetype.ChildElements)
            {
                Path path = child as Path;

                if (path != null)
                {
                    return path;
                }
            }

            return null;
        }

        private static double[] TryParsePath(string path, PDD coordSize)
        {
            HVC parser = new HVC(path, coordSize);
            double[] result = new double[4];

            int index = 0;

            // Exactly four values are read after parser.G(). Any H() result other than FVC.D makes
            // the whole parse return null.
            for (parser.G(); index < result.Length; index++)
            {
                HVC.FVC commandType = parser.H();
                if (commandType != HVC.FVC.D)
                {
                    return null;
                }

                result[index] = parser.Number;
            }

            return result;
        }

        private Rect? ParsePathTextbox(Path path, IVC coordSize)
        {
            if (path != null && path.TextboxRectangle != null)
            {
                PDD pathSize = ZZC.C(path.Parent, m_defaultRectangle);

                // Both branches take the first ';'-separated entry, so only the first rectangle is
                // parsed. Split on a non-null string returns at least one entry.
                string[] rectangles = path.TextboxRectangle.Value.Split(new char[] { ';' });
                string pathData = string.Empty;

                if (rectangles.Length == 0)
                {
                    return null;
                }
                else if (rectangles.Length == 1)
                {
                    pathData = rectangles[0];
                }
                else
                {
                    pathData = rectangles[0];
                }

                double[] parsedPath = TryParsePath(pathData, pathSize);

                if (parsedPath != null)
                {
                    // The first two and the last two numbers form two points, each mapped through
                    // coordSize. Rect(Point, Point) spans them in whichever order they come.
                    return new Rect(coordSize.D(new Point(parsedPath[0], parsedPath[1])), coordSize.D(new Point(parsedPath[2], parsedPath[3])));
                }
            }

            return null;
        }
    }
}
