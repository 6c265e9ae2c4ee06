/*
 * Records the integer vertices of a mark drawn with the mouse, copying the array into a new one on
 * every add or removal. Reset leaves one point, SetFirstPoint and SetLastPoint overwrite the ends,
 * and AddPoint appends unless it detects a double click. RemoveLoop checks whether the cursor has
 * returned near an earlier vertex. If the path since that vertex encloses a thin loop,
 * TruncatePoints cuts that tail from both the tracker and the mark's selection points. Area is
 * measured from points[0], so the first point should be set before loops are tested.
 */
using System;
using ImageGear.ART;

namespace ImageGear.Windows.Controls.Internal
{
    internal class FreehandPointTracker
    {
        /// <summary>
        /// Numeric ImGearARTMarkType codes that TruncatePoints uses to choose the mark class to
        /// cast to; a mark of any other type is left untouched.
        /// </summary>
        private const int PolylineMarkType = 4;
        private const int FreehandLineMarkType = 502;
        private const int PolygonMarkType = 604;
        private const int CurveMarkType = 517;
        private const int PolyRulerMarkType = 607;

        /// <summary>
        /// Reset creates one element and RemoveLastPoint never drops below one; every change
        /// replaces the array, so an array taken from Points earlier no longer reflects later
        /// changes.
        /// </summary>
        private ImageGear.Core.ImGearPoint[] points;
        private bool isDoubleClick;
        private long lastClickTicks;
        private long doubleClickTime = 250L;
        public FreehandPointTracker()
        {
            this.Reset();
        }
        public long DoubleClickTime
        {
            get
            {
                return this.doubleClickTime;
            }
            set
            {
                this.doubleClickTime = value;
            }
        }
        public ImageGear.Core.ImGearPoint[] Points
        {
            get
            {
                // Returns the live array rather than a copy, so writes through it change the
                // tracker's points.
                return this.points;
            }
        }
        public bool IsDoubleClick
        {
            get
            {
                return this.isDoubleClick;
            }
        }
        public void Reset()
        {
            // Only the array is replaced; isDoubleClick and lastClickTicks keep their values, so a
            // click just after a Reset can still count as a double click.
            this.points = new ImageGear.Core.ImGearPoint[1];
        }
        public void SetFirstPoint(double x, double y)
        {
            // The casts truncate toward zero, so 3.9 becomes 3 and -3.9 becomes -3.
            this.points[0].X = (int)x;
            this.points[0].Y = (int)y;
        }
        public void SetLastPoint(double x, double y)
        {
            this.points[this.points.Length - 1].X = (int)x;
            this.points[this.points.Length - 1].Y = (int)y;
        }
        public bool RemoveLoop(double x, double y, double tolerance, double threshold, ref ImGearARTMark mark, ImGearARTMarkType markType)
        {
            bool removed = false;
            // Searches from the newest vertex back to index 1, never testing index 0; the first
            // vertex that passes both checks wins.
            for (int index = this.points.Length - 1; index > 0; index--)
            {
                // Manhattan distance: cursor (10,10) against vertex (12,9) gives 2 + 1 = 3.
                double distance = Math.Abs(x - (double)this.points[index].X) + Math.Abs(y - (double)this.points[index].Y);
                if (distance <= tolerance)
                {
                    double area = this.GetEnclosedArea(index);
                    double length = this.GetPathLength(index);
                    // A thinner loop gives a larger ratio of squared length to area. Zero area
                    // with nonzero length gives infinity and truncates, while zero length and zero
                    // area give NaN, which never exceeds the threshold.
                    double ratio = length * length / area;
                    if (ratio > threshold)
                    {
                        removed = true;
                        this.TruncatePoints(index, ref mark, markType);
                        break;
                    }
                }
            }
            return removed;
        }
        /// <summary>
        /// Shoelace sum with points[0] as origin gives the area of the polygon closed through
        /// points[0] and the vertices from startIndex on. With points[0]=(0,0) and
        /// (2,0),(2,2),(0,2) from index 1, the crosses are 4 and 4, so the area is 4. The path
        /// length is 2+2=4, so RemoveLoop gets a ratio of 16/4=4.
        /// </summary>
        private double GetEnclosedArea(int startIndex)
        {
            double sum = 0.0;
            for (int i = startIndex; i + 1 < this.points.Length; i++)
            {
                double x1 = (double)this.points[i].X - (double)this.points[0].X;
                double y1 = (double)this.points[i].Y - (double)this.points[0].Y;
                double x2 = (double)this.points[i + 1].X - (double)this.points[0].X;
                double y2 = (double)this.points[i + 1].Y - (double)this.points[0].Y;
                double cross = x1 * y2 - x2 * y1;
                sum += cross;
            }
            return Math.Abs(sum / 2.0);
        }
        /// <summary>
        /// Sums straight segment lengths from startIndex to the last point; the closing edge back
        /// to startIndex is not counted.
        /// </summary>
        private double GetPathLength(int startIndex)
        {
            double length = 0.0;
            for (int i = startIndex; i + 1 < this.points.Length; i++)
            {
                length += this.GetSegmentLength(i);
            }
            return length;
        }
        private double GetSegmentLength(int index)
        {
            double dx = (double)this.points[index].X - (double)this.points[index + 1].X;
            dx *= dx;
            double dy = (double)this.points[index].Y - (double)this.points[index + 1].Y;
            dy *= dy;
            return Math.Sqrt(dx + dy);
        }
        /// <summary>
        /// Keeps points 0 through index and removes the same tail from the mark, starting at index
        /// + 1 and removing count - index - 1 selection points. With a single point nothing
        /// happens, and with a null mark only the tracker is cut.
        /// </summary>
        public virtual void TruncatePoints(int index, ref ImGearARTMark mark, ImGearARTMarkType markType)
        {
            if (this.points.Length > 1)
            {
                if ((object)mark != null)
                {
                    int type = (int)markType;
                    if (type == PolylineMarkType || type == FreehandLineMarkType)
                    {
                        int count = ((ImGearARTPolyline)mark).SelectionPoints.Count;
                        ((ImGearARTPolyline)mark).RemovePoints(index + 1, count - index - 1);
                    }
                    else if (type == PolygonMarkType)
                    {
                        int count2 = ((ImGearARTPolygon)mark).SelectionPoints.Count;
                        ((ImGearARTPolygon)mark).RemovePoints(index + 1, count2 - index - 1);
                    }
                    else if (type == CurveMarkType)
                    {
                        int count3 = ((ImGearARTCurve)mark).SelectionPoints.Count;
                        ((ImGearARTCurve)mark).RemovePoints(index + 1, count3 - index - 1);
                    }
                    else if (type == PolyRulerMarkType)
                    {
                        int count4 = ((ImGearARTPolyRuler)mark).SelectionPoints.Count;
                        ((ImGearARTPolyRuler)mark).RemovePoints(index + 1, count4 - index - 1);
                    }
                }
                ImageGear.Core.ImGearPoint[] array = new ImageGear.Core.ImGearPoint[index + 1];
                for (int i = 0; i < array.Length; i++)
                {
                    array[i] = this.points[i];
                }
                this.points = array;
            }
        }
        public void AddPoint(double x, double y, bool detectDoubleClick)
        {
            if (detectDoubleClick)
            {
                // DoubleClickTime is in milliseconds and DateTime ticks are 100 ns, so the default
                // 250 becomes 2,500,000 ticks.
                long interval = 10000 * this.DoubleClickTime;
                this.isDoubleClick = (DateTime.UtcNow.Ticks - this.lastClickTicks < interval);
                // The timestamp updates even on a double click, so a third quick click is also a
                // double click. The first call compares against zero and never counts.
                this.lastClickTicks = DateTime.UtcNow.Ticks;
                if (this.isDoubleClick)
                {
                    // A double click leaves the points unchanged; the result stays in
                    // IsDoubleClick.
                    return;
                }
            }
            ImageGear.Core.ImGearPoint[] array = new ImageGear.Core.ImGearPoint[this.points.Length + 1];
            for (int i = 0; i < this.points.Length; i++)
            {
                array[i] = this.points[i];
            }
            array[this.points.Length].X = (int)x;
            array[this.points.Length].Y = (int)y;
            this.points = array;
        }
        public void RemoveLastPoint()
        {
            // The last remaining point is never removed, so points[0] stays valid for
            // SetFirstPoint and GetEnclosedArea.
            if (this.points.Length > 1)
            {
                ImageGear.Core.ImGearPoint[] array = new ImageGear.Core.ImGearPoint[this.points.Length - 1];
                for (int i = 0; i < array.Length; i++)
                {
                    array[i] = this.points[i];
                }
                this.points = array;
            }
        }
    }
}
