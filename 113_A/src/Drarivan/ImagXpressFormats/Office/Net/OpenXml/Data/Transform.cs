#define CODE_ANALYSIS
using System;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics.CodeAnalysis;

using WMedia = System.Windows.Media;

using Drarivan.ImagXpressFormats.Office.Net.OpenXml.Data.Geometry;

namespace Drarivan.ImagXpressFormats.Office.Net.OpenXml.Data
{
	/// <summary>
	/// The base class for transform..
	/// </summary>
	internal abstract class Transform
	{
		/// <summary>
		/// Transform element properties.
		/// </summary>
		/// <param name="element"></param>
		public abstract void Apply(GeometryBase element);
		/// <summary>
		/// Transform ImageData.
		/// </summary>
		/// <param name="trans"></param>
		public abstract void Apply(ShapeImageData trans);
		/// <summary>
		/// 用於座標變換。
		/// </summary>
		/// <param name="scaleX">X 方向比例。</param>
		/// <param name="scaleY">Y 方向比例。</param>
		public abstract void Apply(double scaleX, double scaleY);
		//Regular expression to to gets transform command.
		private readonly static System.Text.RegularExpressions.Regex _reTag = new System.Text.RegularExpressions.Regex(@"[\w]+[^\)]*\)", System.Text.RegularExpressions.RegexOptions.Compiled);
		//Regular expression to to gets points.
		private readonly static System.Text.RegularExpressions.Regex _reValue = new System.Text.RegularExpressions.Regex(@"[\s]+");

		#region Static Function
		/// <summary>
		/// Get transforms from element.
		/// </summary>
		/// <param name="element"></param>
		/// <returns></returns>
		public static List<Transform> GetTransforms(GeometryBase element)
		{
			// Returns null rather than an empty list when there is no transform attribute.
			// Commands that cannot be parsed are skipped.
			string styles = element.GetAttribute<string>("transform");
			if(String.IsNullOrEmpty(styles)) return null;
			var transforms = new List<Transform>();

			// Each match is a name followed by text up to the first ")", for example "translate(10
			// 20)".
			for(System.Text.RegularExpressions.Match m = _reTag.Match(styles); m.Success; m = m.NextMatch())
			{
				Transform trans = GetTransform(m.Value);
				if(trans != null)
					transforms.Add(trans);
			}//endfor

			return transforms;
		}//end GetTransforms

		//Create a transform from a transform command.
		//I suppose we expect the format is like this, translate(0.0, 100)
		private static Transform GetTransform(string command)
		{
			// The text before "(" is the command name. The text between the parentheses has
			// whitespace runs changed to commas, so "10 20" and "10,20" parse the same way. An
			// argument list such as "10, 20" yields no empty token.
			int indexOfLeftP = command.IndexOf("(", StringComparison.Ordinal);
			string transformName = command.Substring(0, indexOfLeftP);
			string helper = command.Substring(indexOfLeftP + 1, command.Length - indexOfLeftP - 2).Trim();
			helper = _reValue.Replace(helper, ",");
			string[] pointStrings = helper.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
			int pointCount = pointStrings.GetLength(0);
			double[] points = new double[pointCount];
			for(int i = 0; i < pointCount; i++)
				points[i] = Utils.CvtPT(pointStrings[i]);

			if(transformName == "translate")
			{
				switch(pointCount)
				{
					// A translate with one value moves along x only.
					case 1:
						return new Translate(points[0], 0.0d);
					case 2:
						return new Translate(points[0], points[1]);
					default:
						return null;
				}
			}//end if
			else if(transformName == "scale")
			{
				switch(pointCount)
				{
					// A scale with one value scales both axes by the same factor.
					case 1:
						return new Scale(points[0], points[0]);
					case 2:
						return new Scale(points[0], points[1]);
					default:
						return null;
				}
			}//end if
			else if(transformName == "rotate")
			{
				switch(pointCount)
				{
					// A rotate with two values, or with more than three, returns null.
					case 1:
						return new Rotate(points[0], null, null);
					case 3:
						return new Rotate(points[0], points[1], points[2]);
				}//end switch
			}//end if
			else if(transformName == "skewX")
			{
				if(pointCount != 1) return null;
				return new Skew(points[0], 0);
			}//end if
			else if(transformName == "skewY")
			{
				if(pointCount != 1) return null;
				return new Skew(0, points[0]);
			}//end if
			else if(transformName == "matrix")
			{
				// A matrix needs exactly six values, in a b c d e f order.
				if(pointCount != 6) return null;
				return new Matrix(points[0], points[1], points[2], points[3], points[4], points[5]);
			}//end if
			return null;
		}//end GetTransform
		#endregion
	}//end class Transform

	[SuppressMessage("Microsoft.StyleCop.CSharp.MaintainabilityRules", "SA1402:FileMayOnlyContainASingleClass", Justification = "This is logical groupping.")]
	/// <summary>
	/// This class presents transform(translate).
	/// </summary>
	internal class Translate : Transform
	{
		public Translate(double tx, double ty)
		{
			_tx = tx;
			_ty = ty;
		}//end Constructor

		public override void Apply(GeometryBase element)
		{
			element.TranslateLocation(_tx, _ty);
		}//end Apply

		/// <summary>
		/// 實作自定義會標轉換。
		/// </summary>
		/// <param name="trans">轉換的目標物件。</param>
		public override void Apply(ShapeImageData trans)
		{
			trans.Translate(_tx, _ty);
		}//end Apply

		/// <summary>
		/// Translation has no effect on coordinate-only scaling.
		/// </summary>
		public override void Apply(double scaleX, double scaleY)
		{
		}//end Apply

		private double _tx;
		private double _ty;
	}//end class Translate

	/// <summary>
	/// This class presents transform(scale).
	/// </summary>
	internal class Scale : Transform
	{
		public Scale(double sx, double sy)
		{
			_sx = sx;
			_sy = sy;
		}//end Constructor

		public override void Apply(GeometryBase element)
		{
			element.Scale(_sx, _sy);
		}//end Apply

		public override void Apply(ShapeImageData trans)
		{
			// Only the size of the image data is scaled; its position is not changed.
			trans.Width *= _sx;
			trans.Height *= _sy;
		}//end Apply

		public override void Apply(double scaleX, double scaleY)
		{
		}//end Apply

		private double _sx;
		private double _sy;
	}//end class Scale
}
