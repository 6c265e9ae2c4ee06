using System.Collections.Generic;
using System.Windows;

namespace Atalasoft
{
    namespace Office
    {
        #region LineDecorationGeometry
        internal class LineDecorationGeometry : BoundingRectangle
        {
            private bool m_IsSquare = false;

            public LineDecorationGeometry(double left, double right, double top, double bottom)
                : base(left, right, top, bottom)
            {
                IsSquare = true;
            }

            public bool IsSquare { get { return m_IsSquare; } private set { m_IsSquare = value; } }


            #region Compare Ranges
            /// <summary>
            /// Returns the first rectangle in list order that contains the run, or null for an
            /// empty list or no match. IsSquare is not consulted.
            /// </summary>
            public static LineDecorationGeometry CompareRangesUsingIsSquare(InlineRun where, List<LineDecorationGeometry> decorationGeometries)
            {
                foreach (LineDecorationGeometry rect in decorationGeometries)
                {
                    if (rect.IsInRange(where))
                    {
                        return rect;
                    }
                }
                return null;
            }
            /// <summary>
            /// When one list is null the other list instance itself is returned, and both null
            /// gives null. Otherwise a new list holds the far-east entries first, then the latin
            /// ones.
            /// </summary>
            public static List<LineDecorationGeometry> VisualGeometryMerging(List<LineDecorationGeometry> farEastVisual, List<LineDecorationGeometry> latinVisual)
            {
                if (farEastVisual == null)
                    return latinVisual;

                if (latinVisual == null)
                    return farEastVisual;

                List<LineDecorationGeometry> visualGeometryList = new List<LineDecorationGeometry>(farEastVisual);
                visualGeometryList.AddRange(latinVisual);
                return visualGeometryList;
            }

            private bool IsInRange(InlineRun inlineElement)
            {
                BoundingRectangle rectRange = inlineElement.CharactersBoundingGeometry;
                // Each edge of the run is pulled in by 0.5 so a run that only touches the
                // rectangle's edge is not counted. X=10 and Right=20 become 10.5 and 19.5.
                double rectRangeLeft = rectRange.X + (0.5),
                    rectRangeTop = rectRange.Y + (0.5),
                    rectRangeRight = (rectRange.Right - 0.5),
                    right = Right,
                    rectRangeBottom = rectRange.Bottom - 0.5,
                    bottom = Bottom;

                var metrics = inlineElement.Metrics;
                if (metrics != null)
                {
                    // initially, wish to get the height difference of the Normal and Framewer fonts,
                    //  used to compare the rect range
                    double differenceBetweenTopAndShapeTop = metrics.TextTop;

                    // A nonzero TextTop moves the run's top up by that amount before the vertical
                    // test.
                    if (differenceBetweenTopAndShapeTop != 0)
                    {
                        // Because we don't know why the text is not
                        //  aligned (and we don't have time for investigation),
                        //  we will assume the differece is caused by that
                        //  the text top is not aligned for the frameWork text and 
                        //  the current selection text
                        rectRangeTop -= differenceBetweenTopAndShapeTop;
                    }
                }

                // Vertically, the run's top or bottom must lie within Y..Bottom, so a run taller
                // than the rectangle on both sides fails. Horizontally, it only must not lie
                // wholly left of X or wholly right of Right.
                if (!(
                    // If current selection in range of the rectangle,
                    //  which is attached with the shape
                    ((rectRangeTop >= Y && rectRangeTop <= bottom) ||
                    (rectRangeBottom >= Y && rectRangeBottom <= bottom)) &&
                    // And the current start and end is in the range of the latin/EastAsia rect
                    (!(rectRangeLeft < X && rectRangeRight < X) &&
                    !(rectRangeLeft > right && rectRangeRight > right))
                    ))
                {
                    return false;
                }

                return true;
            }
            #endregion
        }
        #endregion LineDecorationGeometry
    }
}
