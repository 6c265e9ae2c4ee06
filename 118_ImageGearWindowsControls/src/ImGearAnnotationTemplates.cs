/*
 * Builds one set of default annotation objects, one for each annotation kind, and exposes each
 * through a WPF dependency property so it can be bound or replaced. The constructor fills every
 * property with an annotation that has empty geometry and preset colors, pen style, width and
 * transparency. The two text kinds share one font setup, and the point-based kinds all start from
 * the same two-element point array. A value assigned later through a setter replaces the
 * constructor's choice for that instance only.
 */
namespace ImageGear.Windows.Controls
{
	using System.Windows;
	using ImageGear.Core;
	using ImageGear.Display;
	using ImageGear.ART;

	public class ImGearAnnotationTemplates : DependencyObject
	{
		/// <summary>
		/// Each property is registered once for this type with a null default, so the getter
		/// returns null after ClearValue; WPF rejects a SetValue whose value is not of the
		/// registered type.
		/// </summary>
		public static readonly DependencyProperty TextProperty = DependencyProperty.Register("Text", typeof(ImGearARTText), typeof(ImGearAnnotationTemplates), new PropertyMetadata(null));
		public static readonly DependencyProperty RectangleProperty = DependencyProperty.Register("Rectangle", typeof(ImGearARTRectangle), typeof(ImGearAnnotationTemplates), new PropertyMetadata(null));
		public static readonly DependencyProperty EllipseProperty = DependencyProperty.Register("Ellipse", typeof(ImGearARTEllipse), typeof(ImGearAnnotationTemplates), new PropertyMetadata(null));
		public static readonly DependencyProperty LineProperty = DependencyProperty.Register("Line", typeof(ImGearARTLine), typeof(ImGearAnnotationTemplates), new PropertyMetadata(null));
		public static readonly DependencyProperty PolygonProperty = DependencyProperty.Register("Polygon", typeof(ImGearARTPolygon), typeof(ImGearAnnotationTemplates), new PropertyMetadata(null));
		public static readonly DependencyProperty PolylineProperty = DependencyProperty.Register("Polyline", typeof(ImGearARTPolyline), typeof(ImGearAnnotationTemplates), new PropertyMetadata(null));
		public static readonly DependencyProperty PolyRulerProperty = DependencyProperty.Register("PolyRuler", typeof(ImGearARTPolyRuler), typeof(ImGearAnnotationTemplates), new PropertyMetadata(null));
		public static readonly DependencyProperty CurveProperty = DependencyProperty.Register("Curve", typeof(ImGearARTCurve), typeof(ImGearAnnotationTemplates), new PropertyMetadata(null));
		public static readonly DependencyProperty PointProperty = DependencyProperty.Register("Point", typeof(ImGearARTPoint), typeof(ImGearAnnotationTemplates), new PropertyMetadata(null));
		/// <summary>
		/// Freehand is registered with the same ImGearARTPolyline type as Polyline; the two differ
		/// only by name and by the color the constructor gives them.
		/// </summary>
		public static readonly DependencyProperty FreehandProperty = DependencyProperty.Register("Freehand", typeof(ImGearARTPolyline), typeof(ImGearAnnotationTemplates), new PropertyMetadata(null));
		public static readonly DependencyProperty ImageProperty = DependencyProperty.Register("Image", typeof(ImGearARTImage), typeof(ImGearAnnotationTemplates), new PropertyMetadata(null));
		public static readonly DependencyProperty RulerProperty = DependencyProperty.Register("Ruler", typeof(ImGearARTRuler), typeof(ImGearAnnotationTemplates), new PropertyMetadata(null));
		public static readonly DependencyProperty ProtractorProperty = DependencyProperty.Register("Protractor", typeof(ImGearARTProtractor), typeof(ImGearAnnotationTemplates), new PropertyMetadata(null));
		public static readonly DependencyProperty PopupTextProperty = DependencyProperty.Register("PopupText", typeof(ImGearARTPopupText), typeof(ImGearAnnotationTemplates), new PropertyMetadata(null));

		public ImGearAnnotationTemplates()
		{
			// 127 is the alpha passed to every template here that takes one, except PopupText,
			// which gets 255.
			int alpha = 127;
			// Stroke width for the shape, line, curve, point and freehand templates; the text
			// borders pass their own literal 1.
			int width = 1;
			// The font name comes from a lookup call by numeric key rather than a literal; Text
			// and PopupText both use it, with the size and style below.
			string fontName = global::A.AEF.B(3891);
			float fontSize = 11.25f;
			ImGearARTFontStyles fontStyles = ImGearARTFontStyles.None;

			// One empty rectangle is handed to Text, PopupText, Rectangle, Ellipse and Image, so
			// these templates carry no real bounds until a caller supplies some.
			ImGearRectangle rect = new ImGearRectangle();
			ImGearRGBQuad borderColor = new ImGearRGBQuad(0, 0, 0);
			ImGearRGBQuad textColor = new ImGearRGBQuad(0, 0, 0);
			ImGearRGBQuad fillrgbQuad = new ImGearRGBQuad(255, 255, 0);
			Text = new ImGearARTText(rect, "", textColor, ImGearARTTextType.DataIn,
				-1, fillrgbQuad, new ImGearARTBorder(borderColor, 1, ImGearARTPenStyle.Solid), false, alpha,
				fontName, fontSize, fontStyles, null, null);

			// Same arguments as Text except for an alpha of 255.
			PopupText = new ImGearARTPopupText(rect, "", textColor, ImGearARTTextType.DataIn,
				-1, fillrgbQuad, new ImGearARTBorder(borderColor, 1, ImGearARTPenStyle.Solid), false, 255, fontName,
				fontSize, fontStyles, null, null);


			// Reassigning a color local points it at a new object and leaves the values already
			// passed to earlier constructors untouched, so each template gets whatever the locals
			// hold at its own call; reordering these blocks changes which template gets which
			// color.
			borderColor = new ImGearRGBQuad(255, 0, 0);
			fillrgbQuad = new ImGearRGBQuad(0, 0, 0);
			Rectangle = new ImGearARTRectangle(rect, borderColor, fillrgbQuad, ImGearARTPenStyle.Solid, width, alpha);

			borderColor = new ImGearRGBQuad(255, 255, 0);
			fillrgbQuad = new ImGearRGBQuad(0, 0, 0);
			Ellipse = new ImGearARTEllipse(rect, borderColor, fillrgbQuad, ImGearARTPenStyle.Solid, width, alpha);

			fillrgbQuad = new ImGearRGBQuad(255, 0, 255);
			Line = new ImGearARTLine(new ImGearPoint(), new ImGearPoint(), fillrgbQuad, ImGearARTPenStyle.Solid, width, alpha);

			borderColor = new ImGearRGBQuad(0, 0, 255);
			fillrgbQuad = new ImGearRGBQuad(0, 0, 0);
			// Two default points are the placeholder geometry for every point-based template;
			// Ruler and Protractor index elements 0 and 1, so an array shorter than two makes
			// construction throw IndexOutOfRangeException.
			ImGearPoint[] arr = new ImGearPoint[2];

			Polygon = new ImGearARTPolygon(arr, borderColor, fillrgbQuad, ImGearARTPenStyle.Solid, width, alpha);

			fillrgbQuad = new ImGearRGBQuad(0, 255, 0);
			Polyline = new ImGearARTPolyline(arr, fillrgbQuad, ImGearARTPenStyle.Solid, width, alpha, false);

			fillrgbQuad = new ImGearRGBQuad(255, 255, 0);
			PolyRuler = new ImGearARTPolyRuler(arr, fillrgbQuad);

			fillrgbQuad = new ImGearRGBQuad(255, 255, 255);
			Curve = new ImGearARTCurve(arr, fillrgbQuad, ImGearARTPenStyle.Solid, width, .6f, alpha);

			fillrgbQuad = new ImGearRGBQuad(128, 0, 0);
			// arr.Length - 1 is 1 for the two-element array, so Point starts at the same element
			// that Ruler and Protractor use as their second point.
			Point = new ImGearARTPoint(arr[arr.Length - 1], fillrgbQuad, (int)width, alpha);

			fillrgbQuad = new ImGearRGBQuad(0, 255, 255);
			Freehand = new ImGearARTPolyline(arr, fillrgbQuad, ImGearARTPenStyle.Solid, width, alpha, false);

			Image = new ImGearARTImage(rect);

			fillrgbQuad = new ImGearRGBQuad(255, 255, 0);
			Ruler = new ImGearARTRuler(arr[0], arr[1], fillrgbQuad);

			fillrgbQuad = new ImGearRGBQuad(255, 0, 0);
			// Element 1 is passed as both the second and the third point, so the last two points
			// start out equal.
			Protractor = new ImGearARTProtractor(arr[0], arr[1], arr[1], fillrgbQuad);

			// The radius is set after construction through the Protractor getter, which reads back
			// the object stored just above; moving this before that assignment would dereference
			// null. The double 20 truncates to the int 20.
			double radius = 20;

			Protractor.ArcRadius = (int)radius;
		}

		public ImGearARTText Text
		{
			get
			{
				// The cast cannot fail for a value stored through SetValue, since WPF accepts only
				// values of the registered type.
				return (ImGearARTText)GetValue(TextProperty);
			}
			set
			{
				// Replaces this instance's template only; other instances keep their own objects
				// because the constructor creates new ones every time.
				SetValue(TextProperty, value);
			}
		}

		public ImGearARTRectangle Rectangle
		{
			get
			{
				return (ImGearARTRectangle)GetValue(RectangleProperty);
			}
			set
			{
				SetValue(RectangleProperty, value);
			}
		}

		public ImGearARTEllipse Ellipse
		{
			get
			{
				return (ImGearARTEllipse)GetValue(EllipseProperty);
			}
			set
			{
				SetValue(EllipseProperty, value);
			}
		}

		public ImGearARTLine Line
		{
			get
			{
				return (ImGearARTLine)GetValue(LineProperty);
			}
			set
			{
				SetValue(LineProperty, value);
			}
		}

		public ImGearARTPolygon Polygon
		{
			get
			{
				return (ImGearARTPolygon)GetValue(PolygonProperty);
			}
			set
			{
				SetValue(PolygonProperty, value);
			}
		}

		public ImGearARTPolyline Polyline
		{
			get
			{
				return (ImGearARTPolyline)GetValue(PolylineProperty);
			}
			set
			{
				SetValue(PolylineProperty, value);
			}
		}

		public ImGearARTPolyRuler PolyRuler
		{
			get
			{
				return (ImGearARTPolyRuler)GetValue(PolyRulerProperty);
			}
			set
			{
				SetValue(PolyRulerProperty, value);
			}
		}

		public ImGearARTCurve Curve
		{
			get
			{
				return (ImGearARTCurve)GetValue(CurveProperty);
			}
			set
			{
				SetValue(CurveProperty, value);
			}
		}

		public ImGearARTPoint Point
		{
			get
			{
				return (ImGearARTPoint)GetValue(PointProperty);
			}
			set
			{
				SetValue(PointProperty, value);
			}
		}

		public ImGearARTPolyline Freehand
		{
			get
			{
				return (ImGearARTPolyline)GetValue(FreehandProperty);
			}
			set
			{
				SetValue(FreehandProperty, value);
			}
		}

		public ImGearARTImage Image
		{
			get
			{
				return (ImGearARTImage)GetValue(ImageProperty);
			}
			set
			{
				SetValue(ImageProperty, value);
			}
		}

		public ImGearARTRuler Ruler
		{
			get
			{
				return (ImGearARTRuler)GetValue(RulerProperty);
			}
			set
			{
				SetValue(RulerProperty, value);
			}
		}

		public ImGearARTProtractor Protractor
		{
			get
			{
				return (ImGearARTProtractor)GetValue(ProtractorProperty);
			}
			set
			{
				SetValue(ProtractorProperty, value);
			}
		}

		public ImGearARTPopupText PopupText
		{
			get
			{
				return (ImGearARTPopupText)GetValue(PopupTextProperty);
			}
			set
			{
				SetValue(PopupTextProperty, value);
			}
		}
	}
}
