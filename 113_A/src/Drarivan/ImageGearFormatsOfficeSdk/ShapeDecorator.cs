using DocumentFormat.OpenXml;
using System.Windows;
using System.Windows.Media;

namespace Drarivan.ImageGearFormatsOfficeSdk
{
	/// <summary>
	/// Shape rotation.
	/// </summary>
	internal class ShapeRotation : ShapeDecorator
	{
		/// <summary>
		/// Angle in degrees, passed unchanged to both the bind element and the WPF RotateTransform.
		/// </summary>
		private double _angle;

		private double? _centerX;
		private double? _centerY;

		/// <summary>
		/// Object constructor.
		/// </summary>
		/// <param name="angle">Rotation angle in degrees.</param>
		/// <param name="centerX">X coordinate of rotation center. If null, use bind element center.</param>
		/// <param name="centerY">Y coordinate of rotation center. If null, use bind element center.</param>
		public ShapeRotation(double angle, double? centerX, double? centerY)
			: base()
		{
			_angle = angle;
			_centerX = centerX;
			_centerY = centerY;
		}

		/// <summary>
		/// Decorate bind element.
		/// </summary>
		/// <param name="bindElement">Bind element to decorate.</param>
		public override void DecorateBindElement(BindElement bindElement)
		{
			// A missing center is resolved here from the element's bounding box and stored in the
			// field. A later DecorateTextBox on this instance then turns the text box about the
			// shape's center, not its own.
			if (!_centerX.HasValue)
				_centerX = bindElement.BoundingBox.X + bindElement.BoundingBox.Width / 2;

			if (!_centerY.HasValue)
				_centerY = bindElement.BoundingBox.Y + bindElement.BoundingBox.Height / 2;

			bindElement.RotateBy(_angle, _centerX, _centerY);
		}

		/// <summary>
		/// Decorate text box.
		/// </summary>
		/// <param name="textBox">Text box to decorate.</param>
		public override void DecorateTextBox(TextBox textBox)
		{
			// Only the axis-aligned bounds of the turned rectangle reach the text box. For
			// example, a 100x20 box turned 90 degrees about its center becomes a 20x100 box.
			Rect bounds = new Rect(textBox.X, textBox.Y, textBox.Width, textBox.Height);

			// This fallback is not stored, so it applies only when DecorateBindElement has not yet
			// resolved the center.
			double centerX = _centerX.HasValue ? _centerX.Value : textBox.X + textBox.Width / 2;
			double centerY = _centerY.HasValue ? _centerY.Value : textBox.Y + textBox.Height / 2;

			RotateTransform rt = new RotateTransform(_angle, centerX, centerY);
			bounds = rt.TransformBounds(bounds);
			textBox.ApplyBounds(bounds);
		}

		/// <summary>
		/// Translate shape position by the specified offset.
		/// </summary>
		/// <param name="dx">Offset by X.</param>
		/// <param name="dy">Offset by Y.</param>
		public override void TranslateBy(double dx, double dy)
		{
			// Only a known center moves with the shape. An unresolved center is taken later from
			// the already moved bounding box, so shifting it here would count the offset twice.
			if (_centerX.HasValue)
				_centerX += dx;

			if (_centerY.HasValue)
				_centerY += dy;
		}
	}

	/// <summary>
	/// Shape flip.
	/// </summary>
	internal class ShapeFlip : ShapeDecorator
	{
		// If true then flip horizontally.
		// Flip shape vertically otherwise.
		private bool _horizontal;

		/// <summary>
		/// Object constructors.
		/// </summary>
		/// <param name="horizontal">If true then flip horizontally.</param>
		public ShapeFlip(bool horizontal)
		{
			_horizontal = horizontal;
		}

		/// <summary>
		/// Decorate bind element.
		/// </summary>
		/// <param name="bindElement">Bind element to decorate.</param>
		public override void DecorateBindElement(BindElement bindElement)
		{
			// The flip axis always passes through the current box center, so the box keeps its
			// position. The text box is left unflipped, and nothing is stored, so translation has
			// nothing to shift.
			double centerX = bindElement.BoundingBox.X + bindElement.BoundingBox.Width / 2;
			double centerY = bindElement.BoundingBox.Y + bindElement.BoundingBox.Height / 2;

			bindElement.FlipBy(_horizontal, centerX, centerY, true);
		}

		/// <summary>
		/// Decorate text box.
		/// </summary>
		/// <param name="textBox">Text box to decorate.</param>
		public override void DecorateTextBox(TextBox textBox)
		{
		}

		/// <summary>
		/// Translate shape position by the specified offset.
		/// </summary>
		/// <param name="dx">Offset by X.</param>
		/// <param name="dy">Offset by Y.</param>
		public override void TranslateBy(double dx, double dy)
		{
		}
	}

	/// <summary>
	/// Shape skew.
	/// </summary>
	internal class ShapeSkew : ShapeDecorator
	{
		// Skew angle by X.
		private double _skewX;
		// Skew angle by Y.
		private double _skewY;

		/// <summary>
		/// Object constructor.
		/// </summary>
		/// <param name="skewX">Skew angle by X.</param>
		/// <param name="skewY">Skew angle by Y.</param>
		public ShapeSkew(double skewX, double skewY)
		{
			_skewX = skewX;
			_skewY = skewY;
		}

		/// <summary>
		/// Decorate bind element.
		/// </summary>
		/// <param name="bindElement">Bind element to decorate.</param>
		public override void DecorateBindElement(BindElement bindElement)
		{
			// Prepare skew transform
			bindElement.SkewBy(_skewX, _skewY);
		}

		/// <summary>
		/// Decorate text box.
		/// </summary>
		/// <param name="textBox">Text box to decorate.</param>
		public override void DecorateTextBox(TextBox textBox)
		{
			Rect bounds = new Rect(textBox.X, textBox.Y, textBox.Width, textBox.Height);

			// With no center given, the skew is about the origin, so the result depends on the box
			// position. For example, a 100x20 box at (0,0) with a 45 degree X skew gets bounds 120
			// wide.
			SkewTransform st = new SkewTransform(_skewX, _skewY);
			bounds = st.TransformBounds(bounds);
			textBox.ApplyBounds(bounds);
		}

		/// <summary>
		/// Translate shape position by the specified offset.
		/// </summary>
		/// <param name="dx">Offset by X.</param>
		/// <param name="dy">Offset by Y.</param>
		public override void TranslateBy(double dx, double dy)
		{
		}
	}

	/// <summary>
	/// Shape transform.
	/// </summary>
	internal class ShapeMatrixTransform : ShapeDecorator
	{
		/// <summary>
		/// The offsets are absolute, so TranslateBy leaves them unchanged.
		/// </summary>
		private double _m11, _m12, _m21, _m22, _offsetX, _offsetY;

		/// <summary>
		/// Object constructor.
		/// </summary>
		/// <param name="m11">Horizontal scaling / cosine of rotation.</param>
		/// <param name="m12">Vertical shearing / sine of rotation.</param>
		/// <param name="m21">Horizontal shearing / negative sine of rotation.</param>
		/// <param name="m22">Vertical scaling / cosine of rotation.</param>
		/// <param name="offsetX">Horizontal shift (always in the X dimension).</param>
		/// <param name="offsetY">Vertical shift (always in the Y dimension).</param>
		public ShapeMatrixTransform(double m11, double m12, double m21, double m22, double offsetX, double offsetY)
		{
			_m11 = m11;
			_m12 = m12;
			_m21 = m21;
			_m22 = m22;
			_offsetX = offsetX;
			_offsetY = offsetY;
		}

		/// <summary>
		/// Decorate bind element.
		/// </summary>
		/// <param name="bindElement">Bind element to decorate.</param>
		public override void DecorateBindElement(BindElement bindElement)
		{
			// Prepare transformation matrix transform
			bindElement.TransformBy(_m11, _m12, _m21, _m22, _offsetX, _offsetY);
		}

		/// <summary>
		/// Decorate text box.
		/// </summary>
		/// <param name="textBox">Text box to decorate.</param>
		public override void DecorateTextBox(TextBox textBox)
		{
			Rect bounds = new Rect(textBox.X, textBox.Y, textBox.Width, textBox.Height);

			// The text box gets the bounding rectangle of the transformed box, not a transformed
			// shape.
			MatrixTransform mt = new MatrixTransform(_m11, _m12, _m21, _m22, _offsetX, _offsetY);
			bounds = mt.TransformBounds(bounds);
			textBox.ApplyBounds(bounds);
		}

		/// <summary>
		/// Translate shape position by the specified offset.
		/// </summary>
		/// <param name="dx">Offset by X.</param>
		/// <param name="dy">Offset by Y.</param>
		public override void TranslateBy(double dx, double dy)
		{
		}
	}
}
