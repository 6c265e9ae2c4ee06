/*
 * Builds a path from a list of steps and stores it as text on an XML element that the AG factories
 * create and place. After IH clears the list, CE(x, y, relative), LH, MH, NH and OH add steps;
 * each step starts at the shared current point, and AddSegment then moves that point to the step's
 * end. JH joins the steps' text and passes it to HF, while ZD derives the bounding box from the
 * steps' extents. BE, the positioning CE and KH move or transform every step, and AE and XD place
 * or copy the element again.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using System.Xml;

namespace A {
	internal partial class YUC : OPC {
		/// <summary>
		/// Records the side of the reference element that AG chose, so AE can repeat the same
		/// placement.
		/// </summary>
		private bool insertBefore = false;
		private JSD ownerElement;
		private bool isClosed = false;
		private List<PathCommand> segments = new List<PathCommand>();
		/// <summary>
		/// End of the last added step; every builder uses it as the next step's start.
		/// </summary>
		private KJE currentPoint = new KJE(0, 0);

		protected YUC(JSD element, JSD owner) : base(element) {
			OwnerElement = owner;
			IsClosed = false;
		}

		public JSD OwnerElement {
			get => ownerElement;
			private set => ownerElement = value;
		}

		public bool IsClosed {
			get => isClosed;
			set => isClosed = value;
		}

		public string HH {
			get => GF<string>(WLD.B(761));
			set => HF<string>(WLD.B(761), value);
		}

		public static YUC AG(JSD referenceElement, string name, bool before) {
			YUC path = new YUC((object)((XmlDocument)referenceElement.SP).CreateElement(string.Empty, WLD.B(15618), WLD.B(1738)) as JSD, referenceElement);
			if (!string.IsNullOrEmpty(name)) {
				path.XE = name;
			}

			// The assignment both records the side in insertBefore and picks the branch.
			if (path.insertBefore = before) {
				((XmlNode)referenceElement).ParentNode.InsertBefore((XmlNode)path.BindingElement, (XmlNode)referenceElement);
			}
			else {
				((XmlNode)referenceElement).ParentNode.InsertAfter((XmlNode)path.BindingElement, (XmlNode)referenceElement);
			}

			return path;
		}

		public static YUC AG(JSD parentElement, string name) {
			YUC path = new YUC((object)((XmlDocument)parentElement.SP).CreateElement(string.Empty, WLD.B(15618), WLD.B(1738)) as JSD, null);
			if (!string.IsNullOrEmpty(name)) {
				path.XE = name;
			}

			((XmlNode)parentElement).AppendChild((XmlNode)path.BindingElement);
			return path;
		}

		public override OPC XD(OIE document) {
			YUC copy = new YUC((object)((XmlDocument)document).CreateElement(string.Empty, WLD.B(15618), WLD.B(1738)) as JSD, null);
			copy.IF(this);
			foreach (PathCommand segment in segments) {
				copy.segments.Add(segment.Copy());
			}

			copy.insertBefore = insertBefore;
			copy.OwnerElement = OwnerElement;
			copy.IsClosed = IsClosed;
			return copy;
		}

		public override void AE(XmlNode parent, XmlNode reference) {
			// With an owner, which only the sibling form of AG sets, the element goes back beside
			// reference on the recorded side. Without an owner it is appended at the end of
			// parent.
			if ((object)OwnerElement != null) {
				if (insertBefore) {
					parent.InsertBefore((XmlNode)BindingElement, reference);
				}
				else {
					parent.InsertAfter((XmlNode)BindingElement, reference);
				}
			}
			else {
				parent.AppendChild((XmlNode)BindingElement);
			}
		}

		public override void ZD() {
			double minX = double.PositiveInfinity;
			double minY = double.PositiveInfinity;
			double maxX = double.NegativeInfinity;
			double maxY = double.NegativeInfinity;
			foreach (PathCommand item in segments) {
				if (item.Left < minX) {
					minX = item.Left;
				}

				if (item.Top < minY) {
					minY = item.Top;
				}

				if (item.Right > maxX) {
					maxX = item.Right;
				}

				if (item.Bottom > maxY) {
					maxY = item.Bottom;
				}
			}

			base.BoundingBox.F = minX;
			base.BoundingBox.G = minY;
			base.BoundingBox.H = maxX - minX;
			base.BoundingBox.I = maxY - minY;
			double strokeWidth = GF<double>(WLD.B(685));
			// Half of strokeWidth is added on each side. Example: extents 10 to 30 on x and
			// strokeWidth 4 give F 8 and H 24.
			if (strokeWidth > 0) {
				base.BoundingBox.F -= strokeWidth / 2;
				base.BoundingBox.G -= strokeWidth / 2;
				base.BoundingBox.H += strokeWidth;
				base.BoundingBox.I += strokeWidth;
			}
		}

		public override void BE(double dx, double dy) {
			// A zero move skips all work, including the JH rewrite.
			if (dx != 0 || dy != 0) {
				foreach (PathCommand item in segments) {
					item.Offset(dx, dy);
				}

				JH();
			}
		}

		public override void CE(double x, double y, double width, double height, double angle, FlowDirection flowDirection, ExcelCore context) {
			if (segments.Count == 0) {
				return;
			}

			// The box is measured first so every step shifts by the same delta, which puts the
			// box's F and G, stroke margin included, at x and y. For example, F 9 and x 0 give a
			// shift of -9. The box is then measured again and the text rebuilt.
			ZD();
			foreach (PathCommand item in segments) {
				item.Offset(x - BoundingBox.F, y - BoundingBox.G);
			}

			ZD();
			JH();
		}

		public void IH() {
			segments.Clear();
			// The next step will start at 0,0; IsClosed and the stored text keep their values.
			currentPoint.C = (currentPoint.D = 0.0);
		}

		public void JH() {
			if (segments.Count == 0) {
				return;
			}

			// Steps are joined by single spaces, and when IsClosed is set a space and the
			// WLD.B(15627) token follow. With no steps, HF is not called at all.
			string text = string.Empty;
			int count = segments.Count;
			for (int i = 0; i < count; i++) {
				text += segments[i].ToString();
				if (i < count - 1) {
					text = text + ' ';
				}
			}

			if (IsClosed) {
				text += ' ';
				text += WLD.B(15627);
			}

			HF(WLD.B(2413), text);
		}

		public bool KH(Transform transform) {
			if (segments.Count == 0) {
				return false;
			}

			int transformedCount = 0;
			foreach (PathCommand item in segments) {
				if (item.ApplyTransform(transform)) {
					transformedCount++;
				}
			}

			// The box is refreshed if at least one step transformed, and the result is true only
			// when every step did. JH is not called here, so the stored text is not rebuilt.
			if (transformedCount != 0) {
				ZD();
			}

			return transformedCount == segments.Count;
		}

		public void CE(double x, double y, bool relative) {
			AddSegment(new MoveToSegment(currentPoint.C, currentPoint.D, x, y, relative));
		}

		public void LH(double x, double y, bool relative) {
			AddSegment(new LineToSegment(currentPoint.C, currentPoint.D, x, y, relative));
		}

		public void MH(double control1X, double control1Y, double control2X, double control2Y, double x, double y, bool relative) {
			AddSegment(new CubicBezierToSegment(currentPoint.C, currentPoint.D, control1X, control1Y, control2X, control2Y, x, y, relative));
		}

		public void NH(double controlX, double controlY, double x, double y, bool relative) {
			AddSegment(new QuadraticBezierToSegment(currentPoint.C, currentPoint.D, controlX, controlY, x, y, relative));
		}

		public void OH(double radiusX, double radiusY, double rotationAngle, bool isLargeArc, bool sweep, double x, double y, bool relative) {
			AddSegment(new ArcToSegment(currentPoint.C, currentPoint.D, radiusX, radiusY, rotationAngle, isLargeArc, sweep, x, y, relative));
		}

		/// <summary>
		/// The stored end becomes the current point as-is, whether or not the step is relative.
		/// </summary>
		private void AddSegment(PathCommand segment) {
			segments.Add(segment);
			currentPoint.C = segment.EndX;
			currentPoint.D = segment.EndY;
		}
	}
}
