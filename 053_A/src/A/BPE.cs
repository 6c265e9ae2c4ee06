/*
 * Hit-tests a protractor mark at one point. F tries, in order, the segment from StartPoint to
 * HeadPoint, the segment from HeadPoint to EndPoint, the arc around HeadPoint and the rectangle of
 * the label that ZOE.EB builds. It returns result 3 at the first match and 1 if none matches. The
 * arc test first requires the point to lie in a ring around the head. It then compares the point's
 * angle with the angles of the two arms, which GetAngles gives in degrees from the (1, 0) axis.
 */
using System;
using System.Windows;
using ImageGear.ART;
using ImageGear.Core;

namespace A
{
	internal class BPE
	{
		/// <summary>
		/// Sorts a vector into 1–4 by the signs of the two components that Subtract returns for it
		/// and an origin. The tests run in order, so points on an axis go to the first match: (0,
		/// -1) gives 2, (-1, 0) gives 3, and only x &lt; 0 with y &gt; 0 reaches 4.
		/// </summary>
		private sealed class QuadrantClassifier
		{
			public DQE.VPE<double[], double[], double[]> Subtract;

			public int GetQuadrant(double[] vector, double[] origin)
			{
				double[] array = Subtract.Invoke(vector, origin);
				if (array[0] >= 0.0 && array[1] >= 0.0)
				{
					return 1;
				}
				if (array[0] >= 0.0 && array[1] <= 0.0)
				{
					return 2;
				}
				if (array[0] <= 0.0 && array[1] <= 0.0)
				{
					return 3;
				}
				return 4;
			}
		}

		private ImGearDoublePoint point;

		private ImGearARTProtractor mark;

		private ZC parameters;

		private QC context;

		/// <summary>
		/// Shared by every instance and filled by GetAngles on first use.
		/// </summary>
		private static DQE.VPE<double[], double[], double> dotProduct;

		public BPE(ImGearDoublePoint point, ImGearARTProtractor mark, ZC parameters, QC context)
		{
			this.point = point;
			this.mark = mark;
			this.parameters = parameters;
			this.context = context;
		}

		public ImGearARTMarkHitTest F()
		{
			Point hitPoint = DQE.YPE.I(context.L((IImGearDoublePoint)point));
			DQE.ZPE lineTest = new DQE.ZPE(hitPoint, new Point[2]
			{
				DQE.YPE.I((IImGearPoint)mark.StartPoint),
				DQE.YPE.I((IImGearPoint)mark.HeadPoint)
			}, mark.Width);
			if (lineTest.I())
			{
				return (ImGearARTMarkHitTest)3;
			}
			lineTest = new DQE.ZPE(hitPoint, new Point[2]
			{
				DQE.YPE.I((IImGearPoint)mark.HeadPoint),
				DQE.YPE.I((IImGearPoint)mark.EndPoint)
			}, mark.Width);
			if (lineTest.I())
			{
				return (ImGearARTMarkHitTest)3;
			}
			if (HitsArc())
			{
				return (ImGearARTMarkHitTest)3;
			}
			// Uses the same builder as the renderer's label, so the tested rectangle has the
			// label's position and size.
			ImGearARTText label = ZOE.EB(mark, context);
			DQE.XPE labelTest = new DQE.XPE(hitPoint, new Point[4]
			{
				new Point((double)label.X, (double)label.Y),
				new Point((double)(label.X + label.Width), (double)label.Y),
				new Point((double)(label.X + label.Width), (double)(label.Y + label.Height)),
				new Point((double)label.X, (double)(label.Y + label.Height))
			});
			if (labelTest.E())
			{
				return (ImGearARTMarkHitTest)3;
			}
			return (ImGearARTMarkHitTest)1;
		}

		private bool HitsArc()
		{
			if (mark.ArcRadius > 0)
			{
				int lineWidth = context.K(mark.Width);
				double radius = context.K(ZOE.GB(mark));
				IImGearPoint center = context.K((IImGearPoint)mark.HeadPoint);
				// The squared distance to the head must lie between (r - w/2 - 2)² and (r + w/2 +
				// 2)², where w/2 is integer division. With r = 40 and w = 5 the ring covers
				// distances 36 to 44.
				if (Math.Pow(point.X - center.X, 2.0) + Math.Pow(point.Y - center.Y, 2.0) <= Math.Pow(radius + lineWidth / 2 + 2.0, 2.0) && Math.Pow(point.X - center.X, 2.0) + Math.Pow(point.Y - center.Y, 2.0) >= Math.Pow(radius - lineWidth / 2 - 2.0, 2.0))
				{
					double[] angles = GetAngles();
					double minAngle;
					double maxAngle;
					double pointAngle;
					// When the arms are more than 180° apart, the smaller arc crosses 0°. Every
					// angle is then shifted so the larger arm lands on 360, making the range [0,
					// smaller + shift]. With start 350 and end 20 the shift is 10 and the range is
					// 0–30. A point at 5° becomes 15 and hits; a point at 180° becomes 190 and
					// misses.
					if (Math.Abs(angles[0] - angles[1]) > 180.0)
					{
						double shift = 360.0 - Math.Max(angles[0], angles[1]);
						minAngle = 0.0;
						maxAngle = Math.Min(angles[0], angles[1]) + shift;
						pointAngle = angles[2] + shift;
						if (pointAngle > 360.0)
						{
							pointAngle -= 360.0;
						}
					}
					else
					{
						minAngle = Math.Min(angles[0], angles[1]);
						maxAngle = Math.Max(angles[0], angles[1]);
						pointAngle = angles[2];
					}
					if (angles != null && minAngle <= pointAngle && pointAngle <= maxAngle)
					{
						return true;
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Returns the start arm, end arm and point angles around the head in degrees, or null when
		/// ArcRadius is not positive.
		/// </summary>
		private double[] GetAngles()
		{
			QuadrantClassifier classifier = new QuadrantClassifier();
			classifier.Subtract = DQE.YPE.F;
			DQE.UPE<double[], double> length = DQE.YPE.D;
			if (dotProduct == null)
			{
				dotProduct = DotProduct2D;
			}
			DQE.VPE<double[], double[], double> dot = dotProduct;
			DQE.VPE<double[], double[], int> quadrant = classifier.GetQuadrant;
			DQE.UPE<IImGearPoint, double[]> toVector = DQE.YPE.H;
			if (mark.ArcRadius <= 0)
			{
				return null;
			}
			double[] start = toVector.Invoke(context.K((IImGearPoint)mark.StartPoint));
			double[] head = toVector.Invoke(context.K((IImGearPoint)mark.HeadPoint));
			double[] end = toVector.Invoke(context.K((IImGearPoint)mark.EndPoint));
			double[] target = new double[2]
			{
				point.X,
				point.Y
			};
			double[] startDirection = classifier.Subtract.Invoke(start, head);
			double[] endDirection = classifier.Subtract.Invoke(end, head);
			double[] targetDirection = classifier.Subtract.Invoke(target, head);
			double[] axis = new double[2] { 1.0, 0.0 };
			// Acos yields only 0–180°, so the quadrant step below mirrors vectors with y ≤ 0 into
			// 180–360. For example, a direction (0, -5) gives 90°, lands in quadrant 2 and becomes
			// 270°.
			double startAngle = Math.Acos(dot.Invoke(axis, startDirection) / length.Invoke(startDirection));
			double endAngle = Math.Acos(dot.Invoke(axis, endDirection) / length.Invoke(endDirection));
			double targetAngle = Math.Acos(dot.Invoke(axis, targetDirection) / length.Invoke(targetDirection));
			startAngle *= 180.0 / Math.PI;
			endAngle *= 180.0 / Math.PI;
			targetAngle *= 180.0 / Math.PI;
			int startQuadrant = quadrant.Invoke(start, head);
			int endQuadrant = quadrant.Invoke(end, head);
			int targetQuadrant = quadrant.Invoke(target, head);
			if (startQuadrant == 2 || startQuadrant == 3)
			{
				startAngle = 360.0 - startAngle;
			}
			if (endQuadrant == 2 || endQuadrant == 3)
			{
				endAngle = 360.0 - endAngle;
			}
			if (targetQuadrant == 2 || targetQuadrant == 3)
			{
				targetAngle = 360.0 - targetAngle;
			}
			return new double[3] { startAngle, endAngle, targetAngle };
		}

		private static double DotProduct2D(double[] a, double[] b)
		{
			return a[0] * b[0] + a[1] * b[1];
		}
	}
}
