using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace A
{
	/// <summary>
	/// A transform list of the SVG DOM read from a transform attribute: matrix, translate, scale,
	/// rotate (about the origin or a given point), skewX and skewY, applied from the last to the
	/// first. T is their product.
	/// </summary>
	internal sealed class RAE : QAE
	{
		private static readonly Regex Transform = new Regex(@"(?<name>matrix|translate|scale|rotate|skewX|skewY)\s*\((?<args>[^)]*)\)");

		private List<VJE> transforms = new List<VJE>();

		public RAE(string text)
		{
			foreach (Match match in Transform.Matches(text ?? string.Empty))
			{
				string[] parts = match.Groups["args"].Value.Split(new[] { ' ', ',', '\t', '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
				double[] a = new double[parts.Length];
				for (int i = 0; i < parts.Length; i++)
				{
					a[i] = YFE.H(parts[i]);
				}
				this.transforms.Add(Matrix(match.Groups["name"].Value, a));
			}
		}

		private static VJE Matrix(string name, double[] a)
		{
			double angle = a.Length > 0 ? a[0] * Math.PI / 180.0 : 0.0;
			switch (name)
			{
			case "matrix":
				if (a.Length != 6)
				{
					throw new SharpVectors.Dom.DomException(CBE.L, name);
				}
				return new VJE(a[0], a[1], a[2], a[3], a[4], a[5]);
			case "translate":
				return new VJE(1, 0, 0, 1, a.Length > 0 ? a[0] : 0, a.Length > 1 ? a[1] : 0);
			case "scale":
				return new VJE(a.Length > 0 ? a[0] : 1, 0, 0, a.Length > 1 ? a[1] : (a.Length > 0 ? a[0] : 1), 0, 0);
			case "rotate":
				VJE rotation = new VJE(Math.Cos(angle), Math.Sin(angle), -Math.Sin(angle), Math.Cos(angle), 0, 0);
				if (a.Length == 3)
				{
					return new VJE(1, 0, 0, 1, a[1], a[2]).Multiply(rotation).Multiply(new VJE(1, 0, 0, 1, -a[1], -a[2]));
				}
				return rotation;
			case "skewX":
				return new VJE(1, 0, Math.Tan(angle), 1, 0, 0);
			default:
				return new VJE(1, Math.Tan(angle), 0, 1, 0, 0);
			}
		}

		public VJE T
		{
			get
			{
				VJE product = new VJE(1, 0, 0, 1, 0, 0);
				foreach (VJE transform in this.transforms)
				{
					product = product.Multiply(transform);
				}
				return product;
			}
		}
	}
}
