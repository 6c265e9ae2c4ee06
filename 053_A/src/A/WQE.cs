/*
 * Tests whether a point lies near a curve mark. The curve's selection points are converted by
 * VQE.CC and passed to camera.K, and the tolerance is derived from the curve width. Each pair of
 * neighboring points forms one segment, and a four-point window around it goes, with the curve's
 * tension and the tolerance, to DQE.CQE, whose H decides a hit; the first hit returns MarkContent,
 * else None.
 */
using System.Collections.Generic;
using ImageGear.ART;
using ImageGear.Core;

namespace A
{
    internal class WQE
    {
        private ImGearDoublePoint point;
        private ImGearARTCurve scurve;
        private ZC image;
        private QC camera;

        public WQE(ImGearDoublePoint point, ImGearARTCurve scurve, ZC image, QC camera)
        {
            this.point = point;
            this.scurve = scurve;
            this.image = image;
            this.camera = camera;
        }

        public ImGearARTMarkHitTest HitTest()
        {
            ImGearDoublePoint pt = point;
            IList<ImGearPoint> points = scurve.SelectionPoints;
            ImGearDoublePoint[] pts = VQE.CC(points);
            camera.K(pts);
            // increase value so HitTest can be done
            double tolerance = camera.K(scurve.Width);
            // Half the width, at least 2: a value of 3 becomes 1.5, raised to 2.
            tolerance = tolerance / 2.0;
            if (tolerance < 2.0)
                tolerance = 2.0;
            DQE.YPE.H(pt);
            // n points give n - 1 segments; fewer than two points skip the loop and return None.
            for (int sindex = 0; sindex < pts.Length - 1; sindex++)
            {
                ImGearDoublePoint[] sourceBezier = new ImGearDoublePoint[4];
                // prep
                if (sindex == (pts.Length - 2))
                {
                    sourceBezier[0] = pts[(sindex == 0) ? 0 : sindex - 1];
                    sourceBezier[1] = pts[sindex];
                    sourceBezier[2] = pts[sindex + 1];
                    sourceBezier[3] = pts[sindex + 1];
                }
                else
                {
                    // The first segment repeats its start point, as it has no earlier neighbor.
                    if (sindex == 0)
                    {
                        sourceBezier[0] = pts[0];
                        sourceBezier[1] = pts[0];
                        sourceBezier[2] = pts[1];
                        sourceBezier[3] = pts[2];
                    }
                    else
                    {
                        sourceBezier[0] = pts[sindex - 1];
                        sourceBezier[1] = pts[sindex];
                        sourceBezier[2] = pts[sindex + 1];
                        sourceBezier[3] = pts[sindex + 2];
                    }
                }
                // bezier conversion
                DQE.CQE bqc = new DQE.CQE(sourceBezier, pt, scurve.Tension, tolerance);
                if (bqc.H())
                    return ImGearARTMarkHitTest.MarkContent;
            }
            return ImGearARTMarkHitTest.None;

        }
    }
}
