using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Media;

namespace ImageGear.Formats.Office.OpenXml.Renderer
{
	/// <summary>
	/// Base class for coordinate transformations.
	/// </summary>
	internal abstract class AAD
	{
		/// <summary>
		/// Each regex match is one transform call in the attribute, and the calls are kept in
		/// source order.
		/// </summary>
		private static readonly Regex TransformRegex = new Regex(StaticStrings.TransformPattern, RegexOptions.Compiled);
		private static readonly Regex SeparatorRegex = new Regex(StaticStrings.ArgumentSeparatorPattern);

		/// <summary>
		/// Use this method to transform the SVG descendant.
		/// </summary>
		/// <param name="descendant">SVG needed to be transformed.</param>
		public abstract void Q(CQC descendant);

		/// <summary>
		/// Use this method to convert outline dimension. This method is needed because
		/// only mirror and flip transforms should convert path data (and use <see cref="Q"/>).
		/// Outline dimension need to be converted as it is used for other calculations.
		/// </summary>
		/// <param name="dim">Outline dimension.</param>
		public abstract void TransformOutlineDimension(RZC dim);

		/// <summary>
		/// Use this to reverse transform. Whenever positioning element is reverse transformed
		/// to preserver current transformation. E.g. consider two shapes each containing some
		/// text. Rotate first shape and than move it to position where second shape were.
		/// Finally move second shape and wait... the second shape moved to position of first shape.
		/// When first shape moved it's text was also moved as it's a child! So we need to know
		/// previous transformation to reverse to it prior moving to second shape position.
		/// </summary>
		/// <param name="xDelta">
		/// The horizontal movement of element. Transforms should accept this delta and out value holds
		/// transform setting so that it transforms from new position (a + delta) to original un-modified
		/// position a.
		/// </param>
		/// <param name="yDelta">
		/// The vertical movement of element. Transforms should accept this delta and out value holds
		/// transform setting so that it transforms from new position (a + delta) to original un-modified
		/// position a.
		/// </param>
		public abstract void S(double xDelta, double yDelta);

		/// <summary>
		/// Reads the list of transforms of the element.
		/// </summary>
		/// <param name="element">Element holding the transform attribute.</param>
		/// <returns>Parsed transforms or null if the element has no transform.</returns>
		public static List<AAD> GetTransforms(CQC element)
		{
			// Returns null when there is no transform attribute. Entries that cannot be parsed, or
			// have the wrong number of arguments, are dropped, so the list can come back empty.
			string transformList = element.AG<string>(StaticStrings.Transform);
			if (string.IsNullOrEmpty(transformList))
			{
				return null;
			}

			List<AAD> transforms = new List<AAD>();
			for (Match match = TransformRegex.Match(transformList); match.Success; match = match.NextMatch())
			{
				AAD transform = ParseTransform(match.Value);
				if (transform != null)
				{
					transforms.Add(transform);
				}
			}

			return transforms;
		}

		private static AAD ParseTransform(string transform)
		{
			int argumentsStart = transform.IndexOf(StaticStrings.TransformArgumentsStart, StringComparison.Ordinal);
			// The match must contain the arguments-start token, because a missing one gives -1 and
			// Substring then throws. The last character is taken to be the closing bracket and is
			// cut off.
			string name = transform.Substring(0, argumentsStart);
			string arguments = transform.Substring(argumentsStart + 1, transform.Length - argumentsStart - 2).Trim();
			// The separator pattern is normalised to commas before splitting, so space-separated
			// and comma-separated arguments parse the same way.
			arguments = SeparatorRegex.Replace(arguments, StaticStrings.ArgumentSeparator);

			string[] tokens = arguments.Split(',');
			int count = tokens.GetLength(0);
			double[] values = new double[count];
			for (int i = 0; i < count; i++)
			{
				values[i] = SvgLength.Parse(tokens[i]);
			}

			if (name == StaticStrings.Translate)
			{
				switch (count)
				{
					case 1:
						// A translate with one argument moves along x only. A scale with one
						// argument scales both axes equally.
						return new TranslateCoordTransform(values[0], 0);
					case 2:
						return new TranslateCoordTransform(values[0], values[1]);
					default:
						return null;
				}
			}

			if (name == StaticStrings.Scale)
			{
				switch (count)
				{
					case 1:
						return new ScaleCoordTransform(values[0], values[0]);
					case 2:
						return new ScaleCoordTransform(values[0], values[1]);
					default:
						return null;
				}
			}

			if (name == StaticStrings.Rotate)
			{
				switch (count)
				{
					case 1:
						// A rotate accepts either an angle alone, which later uses the element's
						// centre, or an angle with both centre coordinates. Two arguments are
						// rejected.
						return new RotateCoordTransform(values[0], null, null);
					case 3:
						return new RotateCoordTransform(values[0], values[1], values[2]);
					default:
						return null;
				}
			}

			if (name == StaticStrings.SkewX)
			{
				if (count != 1)
				{
					return null;
				}

				return new SkewCoordTransform(values[0], 0);
			}

			if (name == StaticStrings.SkewY)
			{
				if (count != 1)
				{
					return null;
				}

				return new SkewCoordTransform(0, values[0]);
			}

			if (name == StaticStrings.Matrix)
			{
				if (count != 6)
				{
					return null;
				}

				return new MatrixCoordTransform(values[0], values[1], values[2], values[3], values[4], values[5]);
			}

			return null;
		}
	}

	/// <summary>
	/// Translate coord transformation.
	/// </summary>
	/// <remarks>
	/// <para>
	/// Implement a translation (shifting) across x and y planes. Translate is very simmilar
	/// to scale except that numbers represent dimensions to be added/subtracted versus
	/// coefficient for multiplication.
	/// </para>
	/// </remarks>
	[SuppressMessage("Microsoft.StyleCop.CSharp.MaintainabilityRules", "SA1402:FileMayOnlyContainASingleClass", Justification = "This is logical groupping.")]
	internal class TranslateCoordTransform : AAD
	{
		private double xDelta;
		private double yDelta;

		public TranslateCoordTransform(double x, double y)
		{
			this.xDelta = x;
			this.yDelta = y;
		}

		public override void Q(CQC ele)
		{
			// Translate moves the coordinates themselves and offsets the outline by the same
			// deltas.
			ele.EG(this.xDelta, this.yDelta);
		}

		public override void TransformOutlineDimension(RZC dim)
		{
			dim.L(this.xDelta, this.yDelta);
		}

		public override void S(double xDelta, double yDelta)
		{
		}
	}

	/// <summary>
	/// Contains member for scaling coordinates.
	/// </summary>
	/// <remarks>
	/// <para>
	/// Implement a scale coord transformation.
	/// </para>
	/// </remarks>
	internal class ScaleCoordTransform : AAD
	{
		private double xScale;
		private double yScale;

		public ScaleCoordTransform(double x, double y)
		{
			this.xScale = x;
			this.yScale = y;
		}

		public override void Q(CQC ele)
		{
			ele.FG(this.xScale, this.yScale);
		}

		public override void TransformOutlineDimension(RZC dim)
		{
			// Only the size is scaled. The outline's X and Y are left unchanged.
			dim.Width *= this.xScale;
			dim.Height *= this.yScale;
		}

		public override void S(double xDelta, double yDelta)
		{
		}
	}

	/// <summary>
	/// Contains member for rotating coordinates.
	/// </summary>
	/// <remarks>
	/// <para>
	/// Implement a rotating coordinate transformation.
	/// </para>
	/// </remarks>
	internal class RotateCoordTransform : AAD
	{
		private double angle;
		private double? x;
		private double? y;

		public RotateCoordTransform(double angle, double? x, double? y)
		{
			this.angle = angle;
			this.x = x;
			this.y = y;
		}

		public override void Q(CQC ele)
		{
			// A missing centre is filled from the first element's bounding box and kept in the
			// field, so later elements rotate about that same point.
			if (this.x == null)
			{
				this.x = ele.BoundingBox.X + ele.BoundingBox.Width / 2.0;
			}

			if (this.y == null)
			{
				this.y = ele.BoundingBox.Y + ele.BoundingBox.Height / 2.0;
			}

			ele.GG(this.angle, this.x, this.y);
		}

		/// <summary>
		/// The outline becomes the axis-aligned bounds of the rotated rectangle, so for angles that
		/// are not multiples of 90 it grows. For example, a 10x10 square at 45 degrees becomes
		/// about 14.14 x 14.14.
		/// </summary>
		public override void TransformOutlineDimension(RZC dim)
		{
			Rect layoutRect = new Rect(dim.X, dim.Y, dim.Width, dim.Height);
			double centerX = this.x != null ? this.x.Value : dim.X + dim.Width / 2.0;
			double centerY = this.y != null ? this.y.Value : dim.Y + dim.Height / 2.0;
			RotateTransform rotation = new RotateTransform(this.angle, centerX, centerY);
			layoutRect = rotation.TransformBounds(layoutRect);
			dim.K(layoutRect);
		}

		/// <summary>
		/// Only an explicit or already resolved centre is shifted. A centre that has not been
		/// resolved yet will come from the moved bounding box anyway.
		/// </summary>
		public override void S(double xDelta, double yDelta)
		{
			if (this.x != null)
			{
				this.x = this.x + xDelta;
			}

			if (this.y != null)
			{
				this.y = this.y + yDelta;
			}
		}
	}

	/// <summary>
	/// Contains member for mirroring coordinates.
	/// </summary>
	/// <remarks>
	/// <para>
	/// Implement a mirrored coordinate transformation around the center of the element's
	/// bounding box, either horizontally or vertically.
	/// </para>
	/// </remarks>
	internal class MirrorCoordTransform : AAD
	{
		private bool horizontal;

		public MirrorCoordTransform(bool horizontal)
		{
			this.horizontal = horizontal;
		}

		/// <summary>
		/// Mirroring is about the centre of each element's own bounding box, recomputed on every
		/// call.
		/// </summary>
		public override void Q(CQC ele)
		{
			double centerX = ele.BoundingBox.X + ele.BoundingBox.Width / 2.0;
			double centerY = ele.BoundingBox.Y + ele.BoundingBox.Height / 2.0;
			ele.HG(!this.horizontal, centerX, centerY, true);
		}

		/// <summary>
		/// Left empty because mirroring about the centre does not change the outline's bounds.
		/// </summary>
		public override void TransformOutlineDimension(RZC dim)
		{
		}

		public override void S(double xDelta, double yDelta)
		{
		}
	}

	/// <summary>
	/// Contains member for skewing coordinates.
	/// </summary>
	/// <remarks>
	/// <para>
	/// Implement a skewing coordinate transformation.
	/// </para>
	/// </remarks>
	internal class SkewCoordTransform : AAD
	{
		private double xAngle;
		private double yAngle;

		public SkewCoordTransform(double xAngle, double yAngle)
		{
			this.xAngle = xAngle;
			this.yAngle = yAngle;
		}

		public override void Q(CQC ele)
		{
			ele.IG(this.xAngle, this.yAngle);
		}

		/// <summary>
		/// The skew is applied about the origin, so the resulting bounds can shift as well as
		/// widen.
		/// </summary>
		public override void TransformOutlineDimension(RZC dim)
		{
			Rect layoutRect = new Rect(dim.X, dim.Y, dim.Width, dim.Height);
			SkewTransform skew = new SkewTransform(this.xAngle, this.yAngle);
			layoutRect = skew.TransformBounds(layoutRect);
			dim.K(layoutRect);
		}

		public override void S(double xDelta, double yDelta)
		{
		}
	}

	/// <summary>
	/// Contains member for setting up matrix coord transformation.
	/// </summary>
	/// <remarks>
	/// <para>
	/// Implement a matrix coord transformation.
	/// </para>
	/// </remarks>
	internal class MatrixCoordTransform : AAD
	{
		private double m11;
		private double m12;
		private double m21;
		private double m22;
		private double offsetX;
		private double offsetY;

		public MatrixCoordTransform(double m11, double m12, double m21, double m22, double offsetX, double offsetY)
		{
			this.m11 = m11;
			this.m12 = m12;
			this.m21 = m21;
			this.m22 = m22;
			this.offsetX = offsetX;
			this.offsetY = offsetY;
		}

		public override void Q(CQC ele)
		{
			ele.JG(this.m11, this.m12, this.m21, this.m22, this.offsetX, this.offsetY);
		}

		public override void TransformOutlineDimension(RZC dim)
		{
			Rect layoutRect = new Rect(dim.X, dim.Y, dim.Width, dim.Height);
			System.Windows.Media.MatrixTransform matrix = new System.Windows.Media.MatrixTransform(this.m11, this.m12, this.m21, this.m22, this.offsetX, this.offsetY);
			layoutRect = matrix.TransformBounds(layoutRect);
			dim.K(layoutRect);
		}

		public override void S(double xDelta, double yDelta)
		{
		}
	}
}
