/*
 * Turns an SVG transform attribute into a list of transform objects and applies them to elements
 * or rectangles. GetTransforms splits the attribute into name(arguments) groups, and ParseSingle
 * turns each group into a subclass instance. Groups with an unknown name or a wrong argument count
 * are dropped. Each subclass can change an element through its own transform methods, replace an
 * SVGRect with the bounds of its transformed area, or shift by a translation, where only
 * TransformRotate changes state. The parser never returns a TransformFlip.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Media;

namespace ImageGear.Formats.Office
{
    internal abstract class TransformBase
    {
        /// <summary>
        /// The lazy .*? stops at the first closing parenthesis, so "translate(10,20) scale(2)"
        /// yields two matches and text between groups, such as a separating comma, is skipped.
        /// </summary>
        private static readonly Regex _regex = new Regex(@"\s*\w+\s*\(.*?\)", RegexOptions.Compiled);
        /// <summary>
        /// Matches a comma with any surrounding whitespace, or a run of whitespace alone.
        /// </summary>
        private static readonly Regex _commaRegex = new Regex(@"\s*,\s*|\s+");

        public static List<TransformBase> GetTransforms(SVGElementBase element)
        {
            string transform = element.GetAttribute<string>(SVGXmlNamespace.TransformAttributeName);
            // Callers must handle two empty results: null for a null or empty attribute, and an
            // empty list when no group parses.
            if (string.IsNullOrEmpty(transform))
                return null;

            List<TransformBase> transforms = new List<TransformBase>();
            for (Match match = _regex.Match(transform); match.Success; match = match.NextMatch())
            {
                // Invalid groups come back as null and are skipped, so the list keeps the order of
                // the valid groups only.
                TransformBase t = ParseSingle(match.Value);
                if (t != null)
                    transforms.Add(t);
            }
            return transforms;
        }

        private static TransformBase ParseSingle(string value)
        {
            // The regex guarantees a '(' and a trailing ')', so the Substring calls below strip
            // exactly those two characters. For "rotate(45, 10, 20)", name is "rotate" and param
            // is "45, 10, 20".
            int index = value.IndexOf('(');
            string name = value.Substring(0, index).Trim();
            string param = value.Substring(index + 1, value.Length - index - 2).Trim();

            // Collapses spaces around commas so the split below yields clean tokens; space-only
            // separators such as "2 3" also become a comma.
            param = _commaRegex.Replace(param, ",");

            string[] tokens = param.Split(',');
            int paramLength = tokens.GetLength(0);
            double[] paramValues = new double[paramLength];
            for (int i = 0; i < paramLength; ++i)
                paramValues[i] = SVGConverter.StringToDouble(tokens[i]);

            // Names are compared case-sensitively. translate with one argument moves along x only,
            // with ty 0.
            if (name == "translate")
            {
                switch (paramLength)
                {
                    case 1:
                        return new TransformTranslate(paramValues[0], 0);
                    case 2:
                        return new TransformTranslate(paramValues[0], paramValues[1]);
                    default:
                        return null;
                }
            }

            // A single scale argument is used for both axes, so scale(2) equals scale(2, 2).
            if (name == "scale")
            {
                switch (paramLength)
                {
                    case 1:
                        return new TransformScale(paramValues[0], paramValues[0]);
                    case 2:
                        return new TransformScale(paramValues[0], paramValues[1]);
                    default:
                        return null;
                }
            }

            // rotate takes an angle alone, which leaves the center unset to be resolved from
            // bounds later, or an angle with cx and cy. Two arguments give null.
            if (name == "rotate")
            {
                switch (paramLength)
                {
                    case 1:
                        return new TransformRotate(paramValues[0], null, null);
                    case 3:
                        return new TransformRotate(paramValues[0], paramValues[1], paramValues[2]);
                    default:
                        return null;
                }
            }

            if (name == "skewX")
            {
                if (paramLength != 1)
                    return null;
                return new TransformSkew(paramValues[0], 0);
            }

            if (name == "skewY")
            {
                if (paramLength != 1)
                    return null;
                return new TransformSkew(0, paramValues[0]);
            }

            // Arguments a to f map in order to m11, m12, m21, m22, offsetX and offsetY.
            if (name == "matrix")
            {
                if (paramLength != 6)
                    return null;
                return new TransformMatrix(
                    paramValues[0], paramValues[1],
                    paramValues[2], paramValues[3],
                    paramValues[4], paramValues[5]);
            }

            return null;
        }

        public abstract void ApplyTo(SVGElementBase element);
        public abstract void ApplyTo(SVGRect rect);
        /// <summary>
        /// Shifts any stored reference point by dx, dy; most subclasses keep nothing to shift.
        /// </summary>
        public abstract void ApplyTranslate(double dx, double dy);
    }

    [SuppressMessage("Microsoft.StyleCop.CSharp.MaintainabilityRules", "SA1402:FileMayOnlyContainASingleClass", Justification = "This is logical groupping.")]
    internal class TransformTranslate : TransformBase
    {
        private double _translateX, _translateY;

        public TransformTranslate(double translateX, double translateY)
        {
            _translateX = translateX;
            _translateY = translateY;
        }

        public override void ApplyTo(SVGElementBase element)
        {
            element.OffsetTransform(_translateX, _translateY);
        }

        public override void ApplyTo(SVGRect rect)
        {
            rect.OffsetTransform(_translateX, _translateY);
        }
        public override void ApplyTranslate(double dx, double dy)
        {
            // Doing nothing since the offset is done within the ApplyTo(SVGRect).
        }
    }

    internal class TransformScale : TransformBase
    {
        private double _scaleX, _scaleY;

        public TransformScale(double scaleX, double scaleY)
        {
            _scaleX = scaleX;
            _scaleY = scaleY;
        }

        public override void ApplyTo(SVGElementBase element)
        {
            element.ScaleTransform(_scaleX, _scaleY);
        }

        /// <summary>
        /// Example: rect (10, 20, 30, 40) with scale(2, 3) becomes (20, 60, 60, 120).
        /// </summary>
        public override void ApplyTo(SVGRect rect)
        {
            // Scale is about the origin, so the position is scaled along with the size.
            rect.X *= _scaleX;
            rect.Y *= _scaleY;
            rect.Width *= _scaleX;
            rect.Height *= _scaleY;
        }
        public override void ApplyTranslate(double dx, double dy)
        {
            // Doing nothing since the SVG specification clearly states that scale is always
            // relative to the origin (0,0).
        }
    }

    internal class TransformRotate : TransformBase
    {
        private double _angle;
        /// <summary>
        /// A null center means rotating about the middle of whatever bounds the transform is
        /// applied to.
        /// </summary>
        private double? _cx, _cy;

        public TransformRotate(double angle, double? cx, double? cy)
        {
            _angle = angle;
            _cx = cx;
            _cy = cy;
        }

        public override void ApplyTo(SVGElementBase element)
        {
            // Missing centers are taken from the element's bounding box and stored in the fields,
            // so later calls on this instance reuse that point.
            if (!_cx.HasValue)
                _cx = element.BoundingBox.X + element.BoundingBox.Width / 2;
            if (!_cy.HasValue)
                _cy = element.BoundingBox.Y + element.BoundingBox.Height / 2;
            element.RotateTransform(_angle, _cx, _cy);
        }

        public override void ApplyTo(SVGRect rect)
        {
            Rect rect2 = new Rect(rect.X, rect.Y, rect.Width, rect.Height);
            // Unlike the element overload, this uses the rect's own center without storing it.
            // Example: rect (0, 0, 10, 20) rotated 90 degrees about (5, 10) gives bounds (-5, 5,
            // 20, 10).
            double cx = _cx.HasValue ? _cx.Value : rect.X + rect.Width/2;
            double cy = _cy.HasValue ? _cy.Value : rect.Y + rect.Height/2;
            RotateTransform rotate = new RotateTransform(_angle, cx, cy);
            rect2 = rotate.TransformBounds(rect2);
            rect.FromRect(rect2);
        }
        public override void ApplyTranslate(double dx, double dy)
        {
            // Only an explicit or stored center is shifted; a null center stays null and follows
            // the bounds when applied.
            if(_cx.HasValue)
                _cx += dx;
            if(_cy.HasValue)
                _cy += dy;
        }
    }

    internal class TransformFlip : TransformBase
    {
        private bool _horizontal;

        public TransformFlip(bool horizontal)
        {
            _horizontal = horizontal;
        }

        public override void ApplyTo(SVGElementBase element)
        {
            // The flip axis passes through the center of the element's bounding box, taken fresh
            // on each call.
            double cx = element.BoundingBox.X + element.BoundingBox.Width / 2;
            double cy = element.BoundingBox.Y + element.BoundingBox.Height / 2;
            element.FlipTransform(_horizontal, cx, cy, true);
        }

        public override void ApplyTo(SVGRect rect)
        {
        }
        public override void ApplyTranslate(double dx, double dy)
        {
        }
    }

    internal class TransformSkew : TransformBase
    {
        private double _angleX, _angleY;

        public TransformSkew(double angleX, double angleY)
        {
            _angleX = angleX;
            _angleY = angleY;
        }

        public override void ApplyTo(SVGElementBase element)
        {
            element.SkewTransform(_angleX, _angleY);
        }

        public override void ApplyTo(SVGRect rect)
        {
            Rect rect2 = new Rect(rect.X, rect.Y, rect.Width, rect.Height);
            // SkewTransform takes degrees and maps x to x + y * tan(angleX), so rect (0, 0, 10,
            // 10) under skewX(45) gets bounds (0, 0, 20, 10).
            SkewTransform skew = new SkewTransform(_angleX, _angleY);
            rect2 = skew.TransformBounds(rect2);
            rect.FromRect(rect2);
        }
        public override void ApplyTranslate(double dx, double dy)
        {
        }
    }

    internal class TransformMatrix : TransformBase
    {
        private double _m11, _m12, _m21, _m22, _offsetX, _offsetY;

        public TransformMatrix(double m11, double m12, double m21, double m22, double offsetX, double offsetY)
        {
            _m11 = m11;
            _m12 = m12;
            _m21 = m21;
            _m22 = m22;
            _offsetX = offsetX;
            _offsetY = offsetY;
        }

        public override void ApplyTo(SVGElementBase element)
        {
            element.MatrixTransform(_m11, _m12, _m21, _m22, _offsetX, _offsetY);
        }

        public override void ApplyTo(SVGRect rect)
        {
            Rect rect2 = new Rect(rect.X, rect.Y, rect.Width, rect.Height);
            MatrixTransform matrix = new MatrixTransform(_m11, _m12, _m21, _m22, _offsetX, _offsetY);
            // Points map to (x*m11 + y*m21 + offsetX, x*m12 + y*m22 + offsetY), so
            // matrix(1,0,0,1,5,5) moves rect (0, 0, 10, 10) to (5, 5, 10, 10).
            rect2 = matrix.TransformBounds(rect2);
            rect.FromRect(rect2);
        }
        public override void ApplyTranslate(double dx, double dy)
        {
        }
    }
}
