using System.Windows.Media;
using DocumentFormat.OpenXml.Drawing;
namespace A
{
    // MXC - vector shape drawing implementation
    internal class MXC : YUC
    {
        private MXC(JSD bindingElement, JSD bindingSource) : base(bindingElement, bindingSource)
        {
        }

        public double AH
        {
            get
            {
                return GF<double>(WLD.B(14107));
            }
            set
            {
                HF(WLD.B(14107), value);
            }
        }

        public double BH
        {
            get
            {
                return GF<double>(WLD.B(14118));
            }
            set
            {
                HF(WLD.B(14118), value);
            }
        }

        public static MXC AG(JSD owner, JSD insertBefore, OTD bounds, Brush fill)
        {
            MXC shape = new MXC(owner.SP.CreateElement(string.Empty, WLD.B(15618), WLD.B(1738)) as JSD, owner);
            shape.VD = bounds.F;
            shape.WD = bounds.G;
            shape.AH = bounds.H;
            shape.BH = bounds.I;
            shape.DF = fill;
            double left = bounds.F;
            double top = bounds.G;
            double right = bounds.F + bounds.H;
            double bottom = bounds.G + bounds.I;
            shape.IsClosed = true;
            shape.IH();
            shape.CE(left, top + 20.0, true);
            shape.NH(left, top, left + 20.0, top, true);
            shape.LH(right - 20.0, top, true);
            shape.NH(right, top, right, top + 20.0, true);
            shape.LH(right, bottom - 20.0, true);
            shape.NH(right, bottom, right - 20.0, bottom, true);
            shape.LH(left + 20.0, bottom, true);
            shape.NH(left, bottom, left, bottom - 20.0, true);
            shape.JH();
            shape.ZD();
            shape.BoundingBox.F = bounds.F;
            shape.BoundingBox.G = bounds.G;
            shape.BoundingBox.H = bounds.H;
            shape.BoundingBox.I = bounds.I;

            if (insertBefore != null)
            {
                insertBefore.ParentNode.InsertBefore(shape.BindingElement, insertBefore);
            }

            return shape;
        }
    }

    // NXC - vector shape drawing implementation
    internal class NXC : OQC
    {
        public NXC(ESC shape, Transform transform, AdjustValueList adjustValues, SDD context) : base(shape, transform, adjustValues, context)
        {
        }

        protected override void S()
        {
            Formula.D(WLD.B(3607), WLD.B(5031));
            Formula.D(WLD.B(3637), WLD.B(5031));
        }

        protected override System.Collections.Generic.ICollection<VKD> R(System.Collections.Generic.ICollection<OPC> items)
        {
            Formula.D(WLD.B(5059), WLD.B(5074));
            Formula.D(WLD.B(5143), WLD.B(9896));
            Formula.D(WLD.B(5101), WLD.B(5106));
            Formula.D(WLD.B(3418), WLD.B(5216));
            Formula.D(WLD.B(4987), WLD.B(11104));
            Formula.D(WLD.B(3993), WLD.B(11123));
            Formula.D(WLD.B(3403), WLD.B(4134));
            Formula.D(WLD.B(3413), WLD.B(4226));
            Formula.D(WLD.B(4027), WLD.B(11152));
            Formula.D(WLD.B(3408), WLD.B(11177));
            Formula.D(WLD.B(4992), WLD.B(11200));
            double left = V(WLD.B(3550));
            double right = V(WLD.B(3487));
            double top = W(WLD.B(3553));
            double bottom = W(WLD.B(3556));
            double x1 = V(WLD.B(3403));
            double x2 = V(WLD.B(3413));
            double y1 = W(WLD.B(3418));
            double y2 = W(WLD.B(4987));
            double centerX = V(WLD.B(4129));
            T.Left = Formula.E(WLD.B(3403));
            T.Top = Formula.E(WLD.B(3408));
            T.Right = Width - Formula.E(WLD.B(3413));
            T.Bottom = Height - Formula.E(WLD.B(4992));

            YUC path = YUC.AG(Shape.BindingElement, WLD.B(11223));
            path.IsClosed = true;
            path.IH();
            path.CE(left, y1, true);
            path.LH(centerX, top, true);
            path.LH(right, y1, true);
            path.LH(x2, y1, true);
            path.LH(x2, y2, true);
            path.LH(right, y2, true);
            path.LH(centerX, bottom, true);
            path.LH(left, y2, true);
            path.LH(x1, y2, true);
            path.LH(x1, y1, true);
            path.KH(ShapeTransform);
            path.JH();
            path.ZD();

            VKD outline = new VKD(path, true, PathFillModeValues.Norm);
            System.Collections.Generic.List<VKD> paths = new System.Collections.Generic.List<VKD>(1);
            paths.Add(outline);
            return paths;
        }
    }

    // OXC - vector shape drawing implementation
    internal class OXC : OQC
    {
        public OXC(ESC shape, Transform transform, AdjustValueList adjustValues, SDD context) : base(shape, transform, adjustValues, context)
        {
        }

        protected override void S()
        {
            Formula.D(WLD.B(6332), WLD.B(5031));
        }

        protected override System.Collections.Generic.ICollection<VKD> R(System.Collections.Generic.ICollection<OPC> items)
        {
            Formula.D(WLD.B(6339), WLD.B(6352));
            Formula.D(WLD.B(1993), WLD.B(6381));
            Formula.D(WLD.B(3993), WLD.B(6414));
            Formula.D(WLD.B(3403), WLD.B(12246));
            Formula.D(WLD.B(4626), WLD.B(12267));
            Formula.D(WLD.B(3413), WLD.B(12286));
            double left = V(WLD.B(3550));
            double right = V(WLD.B(3487));
            double top = W(WLD.B(3553));
            double bottom = W(WLD.B(3556));
            double x1 = V(WLD.B(3403));
            double centerY = W(WLD.B(4787));
            T.Left = Formula.E(WLD.B(3550));
            T.Top = Formula.E(WLD.B(3553));
            T.Right = Width - Formula.E(WLD.B(4626));
            T.Bottom = Height - Formula.E(WLD.B(3556));
            YUC path = YUC.AG(Shape.BindingElement, WLD.B(12305));
            path.IsClosed = true;
            path.IH();
            path.CE(left, top, true);
            path.LH(x1, top, true);
            path.LH(right, centerY, true);
            path.LH(x1, bottom, true);
            path.LH(left, bottom, true);
            path.KH(ShapeTransform);
            path.JH();
            path.ZD();

            VKD outline = new VKD(path, true, PathFillModeValues.Norm);
            System.Collections.Generic.List<VKD> paths = new System.Collections.Generic.List<VKD>(1);
            paths.Add(outline);
            return paths;
        }
    }

    // PXC - vector shape drawing implementation
    internal class PXC : OQC
    {
        public PXC(ESC shape, Transform transform, AdjustValueList adjustValues, SDD context) : base(shape, transform, adjustValues, context)
        {
        }

        protected override System.Collections.Generic.ICollection<VKD> R(System.Collections.Generic.ICollection<OPC> items)
        {
            Formula.D(WLD.B(3408), WLD.B(18790));
            Formula.D(WLD.B(3403), WLD.B(3511));
            double left = V(WLD.B(3550));
            double right = V(WLD.B(3487));
            double top = W(WLD.B(3553));
            double bottom = W(WLD.B(3556));
            double x1 = V(WLD.B(3403));
            double y1 = W(WLD.B(3408));
            T.Left = Formula.E(WLD.B(3550));
            T.Top = Formula.E(WLD.B(21178));
            T.Right = Width - Formula.E(WLD.B(3487));
            T.Bottom = Height - Formula.E(WLD.B(3556));

            YUC path = YUC.AG(Shape.BindingElement, WLD.B(21185));
            path.IsClosed = true;
            path.IH();
            path.CE(left, y1, true);
            path.LH(x1, top, true);
            path.LH(right, top, true);
            path.LH(right, bottom, true);
            path.LH(left, bottom, true);
            path.KH(ShapeTransform);
            path.JH();
            path.ZD();

            VKD outline = new VKD(path, true, PathFillModeValues.Norm);
            System.Collections.Generic.List<VKD> paths = new System.Collections.Generic.List<VKD>(1);
            paths.Add(outline);
            return paths;
        }
    }

    // QXC - vector shape drawing implementation
    internal class QXC : OQC
    {
        public QXC(ESC shape, Transform transform, AdjustValueList adjustValues, SDD context) : base(shape, transform, adjustValues, context)
        {
        }

        protected override System.Collections.Generic.ICollection<VKD> R(System.Collections.Generic.ICollection<OPC> items)
        {
            Formula.D(WLD.B(3403), WLD.B(22860));
            Formula.D(WLD.B(3408), WLD.B(22877));
            double left = V(WLD.B(3550));
            double right = V(WLD.B(3487));
            double top = W(WLD.B(3553));
            double bottom = W(WLD.B(3556));
            double x1 = V(WLD.B(3403));
            double y1 = W(WLD.B(3408));
            T.Left = Formula.E(WLD.B(22116));
            T.Top = Formula.E(WLD.B(21764));
            T.Right = Width - Formula.E(WLD.B(3487));
            T.Bottom = Height - Formula.E(WLD.B(3556));

            YUC frame = YUC.AG(Shape.BindingElement, WLD.B(22894));
            frame.IsClosed = true;
            frame.IH();
            frame.CE(left, top, true);
            frame.LH(right, top, true);
            frame.LH(right, bottom, true);
            frame.LH(left, bottom, true);
            frame.KH(ShapeTransform);
            frame.JH();
            frame.ZD();

            YUC lines = YUC.AG(Shape.BindingElement, WLD.B(22945));
            lines.IH();
            lines.CE(x1, top, true);
            lines.LH(x1, bottom, true);
            lines.CE(left, y1, true);
            lines.LH(right, y1, true);
            lines.KH(ShapeTransform);
            lines.JH();
            lines.ZD();

            VKD filled = new VKD(frame, true, PathFillModeValues.Norm);
            VKD unfilled = new VKD(lines, true, PathFillModeValues.None);
            System.Collections.Generic.List<VKD> paths = new System.Collections.Generic.List<VKD>(2);
            paths.Add(filled);
            paths.Add(unfilled);
            return paths;
        }
    }

    // RXC - formula engine implementation
    internal class RXC
    {
        private readonly System.Collections.Generic.Dictionary<string, double> values = new System.Collections.Generic.Dictionary<string, double>(40, System.StringComparer.OrdinalIgnoreCase);
        private static readonly System.Collections.Generic.Dictionary<string, double> BuiltInAngles;
        private static readonly System.Collections.Generic.Dictionary<string, string> BuiltInFormulas;

        static RXC()
        {
            BuiltInAngles = new System.Collections.Generic.Dictionary<string, double>(9, System.StringComparer.OrdinalIgnoreCase);
            BuiltInFormulas = new System.Collections.Generic.Dictionary<string, string>(21, System.StringComparer.OrdinalIgnoreCase);

            BuiltInAngles[WLD.B(21539)] = 270.0;
            BuiltInAngles[WLD.B(21548)] = 135.0;
            BuiltInAngles[WLD.B(21557)] = 225.0;
            BuiltInAngles[WLD.B(21566)] = 315.0;
            BuiltInAngles[WLD.B(15544)] = 180.0;
            BuiltInAngles[WLD.B(21575)] = 90.0;
            BuiltInAngles[WLD.B(21582)] = 45.0;
            BuiltInAngles[WLD.B(3550)] = 0.0;
            BuiltInAngles[WLD.B(3553)] = 0.0;
            BuiltInFormulas[WLD.B(3556)] = WLD.B(21589);
            BuiltInFormulas[WLD.B(4129)] = WLD.B(21600);
            BuiltInFormulas[WLD.B(4717)] = WLD.B(21625);
            BuiltInFormulas[WLD.B(21650)] = WLD.B(21657);
            BuiltInFormulas[WLD.B(4799)] = WLD.B(21682);
            BuiltInFormulas[WLD.B(21178)] = WLD.B(21707);
            BuiltInFormulas[WLD.B(21732)] = WLD.B(21739);
            BuiltInFormulas[WLD.B(21764)] = WLD.B(21771);
            BuiltInFormulas[WLD.B(21796)] = WLD.B(21805);
            BuiltInFormulas[WLD.B(21832)] = WLD.B(21805);
            BuiltInFormulas[WLD.B(21841)] = WLD.B(21846);
            BuiltInFormulas[WLD.B(3487)] = WLD.B(21861);
            BuiltInFormulas[WLD.B(21872)] = WLD.B(21877);
            BuiltInFormulas[WLD.B(21892)] = WLD.B(21901);
            BuiltInFormulas[WLD.B(21928)] = WLD.B(21937);
            BuiltInFormulas[WLD.B(17178)] = WLD.B(21964);
            BuiltInFormulas[WLD.B(21991)] = WLD.B(22000);
            BuiltInFormulas[WLD.B(4787)] = WLD.B(21625);
            BuiltInFormulas[WLD.B(4710)] = WLD.B(21600);
            BuiltInFormulas[WLD.B(22027)] = WLD.B(22034);
            BuiltInFormulas[WLD.B(4792)] = WLD.B(22059);
            BuiltInFormulas[WLD.B(3559)] = WLD.B(22084);
            BuiltInFormulas[WLD.B(22109)] = WLD.B(15004);
            BuiltInFormulas[WLD.B(22116)] = WLD.B(22123);
            BuiltInFormulas[WLD.B(22148)] = WLD.B(22157);
            BuiltInFormulas[WLD.B(22148)] = WLD.B(22184);
        }

        public RXC(double width, double height)
        {
            // Preload angles.
            foreach (var entry in BuiltInAngles)
            {
                values[entry.Key] = entry.Value;
            }

            values[WLD.B(6225)] = width;
            values[WLD.B(7777)] = height;

            // Preload simple formulas.
            foreach (var entry in BuiltInFormulas)
            {
                values[entry.Key] = F(entry.Value);
            }
        }

        public void D(string name, string formula)
        {
            values[name] = F(formula);
        }

        public double E(string name)
        {
            double result;
            if (values.TryGetValue(name, out result))
            {
                return result;
            }

            if (double.TryParse(name, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out result))
            {
                return result;
            }

            return result;
        }

        public double F(string formula)
        {
            string[] tokens = formula.Split(new char[] { ' ', '\t' }, System.StringSplitOptions.RemoveEmptyEntries);
            if (tokens.Length < 2)
            {
                return 0.0;
            }

            string op = tokens[0];
            switch (op)
            {
                case "*/":
                    CheckTokenCount(op, 4, tokens.Length);
                    return MultiplyDivide(tokens[1], tokens[2], tokens[3]);
                case "+-":
                    CheckTokenCount(op, 4, tokens.Length);
                    return AddSubtract(tokens[1], tokens[2], tokens[3]);
                case "+/":
                    CheckTokenCount(op, 4, tokens.Length);
                    return AddDivide(tokens[1], tokens[2], tokens[3]);
                case "?:":
                    CheckTokenCount(op, 4, tokens.Length);
                    return IfElse(tokens[1], tokens[2], tokens[3]);
                case "abs":
                    CheckTokenCount(op, 2, tokens.Length);
                    return Absolute(tokens[1]);
                case "at2":
                    CheckTokenCount(op, 3, tokens.Length);
                    return ArcTangent(tokens[1], tokens[2]);
                case "cat2":
                    CheckTokenCount(op, 4, tokens.Length);
                    return CosineArcTangent(tokens[1], tokens[2], tokens[3]);
                case "cos":
                    CheckTokenCount(op, 3, tokens.Length);
                    return Cosine(tokens[1], tokens[2]);
                case "max":
                    CheckTokenCount(op, 3, tokens.Length);
                    return Maximum(tokens[1], tokens[2]);
                case "min":
                    CheckTokenCount(op, 3, tokens.Length);
                    return Minimum(tokens[1], tokens[2]);
                case "mod":
                    CheckTokenCount(op, 4, tokens.Length);
                    return Modulus(tokens[1], tokens[2], tokens[3]);
                case "pin":
                    CheckTokenCount(op, 4, tokens.Length);
                    return Pin(tokens[1], tokens[2], tokens[3]);
                case "sat2":
                    CheckTokenCount(op, 4, tokens.Length);
                    return SineArcTangent(tokens[1], tokens[2], tokens[3]);
                case "sin":
                    CheckTokenCount(op, 3, tokens.Length);
                    return Sine(tokens[1], tokens[2]);
                case "sqrt":
                    CheckTokenCount(op, 2, tokens.Length);
                    return SquareRoot(tokens[1]);
                case "tan":
                    CheckTokenCount(op, 3, tokens.Length);
                    return Tangent(tokens[1], tokens[2]);
                case "val":
                    CheckTokenCount(op, 2, tokens.Length);
                    return Value(tokens[1]);
                default:
                    throw new System.FormatException(WLD.B(21343) + op + WLD.B(21384));
            }
        }

        private static void CheckTokenCount(string op, int required, int count)
        {
            if (count < required)
            {
                throw new System.FormatException(WLD.B(21389) + op + WLD.B(21452));
            }
        }

        private static double ToRadians(double degrees)
        {
            return degrees * 0.017453292519943295;
        }

        private static double ToDegrees(double radians)
        {
            return radians * 57.29577951308232;
        }

        private double Resolve(string token)
        {
            double result;
            if (values.TryGetValue(token, out result))
            {
                return result;
            }

            if (double.TryParse(token, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out result))
            {
                return result;
            }

            throw new System.FormatException(WLD.B(21473) + token + WLD.B(21512));
        }

        private double MultiplyDivide(string first, string second, string third)
        {
            double result = Resolve(first);
            double num = Resolve(second);
            double num2 = Resolve(third);
            return result * num / num2;
        }

        private double AddSubtract(string first, string second, string third)
        {
            double result = Resolve(first);
            double num = Resolve(second);
            double num2 = Resolve(third);
            return result + num - num2;
        }

        private double AddDivide(string first, string second, string third)
        {
            double result = Resolve(first);
            double num = Resolve(second);
            double num2 = Resolve(third);
            return (result + num) / num2;
        }

        private double IfElse(string first, string second, string third)
        {
            double result = Resolve(first);
            double num = Resolve(second);
            double num2 = Resolve(third);
            return result > 0.0 ? num : num2;
        }

        private double Absolute(string first)
        {
            double result = Resolve(first);
            return System.Math.Abs(result);
        }

        private double ArcTangent(string first, string second)
        {
            double result = Resolve(first);
            double num = Resolve(second);
            return ToDegrees(System.Math.Atan(num / result));
        }

        private double CosineArcTangent(string first, string second, string third)
        {
            double result = Resolve(first);
            double num = Resolve(second);
            double num2 = Resolve(third);
            return result * System.Math.Cos(System.Math.Atan(num2 / num));
        }

        private double Cosine(string first, string second)
        {
            double result = Resolve(first);
            double num = Resolve(second);
            return result * System.Math.Cos(ToRadians(num));
        }

        private double Maximum(string first, string second)
        {
            double result = Resolve(first);
            double num = Resolve(second);
            return System.Math.Max(result, num);
        }

        private double Minimum(string first, string second)
        {
            double result = Resolve(first);
            double num = Resolve(second);
            return System.Math.Min(result, num);
        }

        private double Modulus(string first, string second, string third)
        {
            double result = Resolve(first);
            double num = Resolve(second);
            double num2 = Resolve(third);
            return System.Math.Sqrt(result * result + num * num + num2 * num2);
        }

        private double Pin(string first, string second, string third)
        {
            double result = Resolve(first);
            double num = Resolve(second);
            double num2 = Resolve(third);
            if (num < result)
            {
                return result;
            }

            if (num > num2)
            {
                return num2;
            }

            return num;
        }

        private double SineArcTangent(string first, string second, string third)
        {
            double result = Resolve(first);
            double num = Resolve(second);
            double num2 = Resolve(third);
            return result * System.Math.Sin(System.Math.Atan(num2 / num));
        }

        private double Sine(string first, string second)
        {
            double result = Resolve(first);
            double num = Resolve(second);
            return result * System.Math.Sin(ToRadians(num));
        }

        private double SquareRoot(string first)
        {
            double result = Resolve(first);
            return System.Math.Sqrt(result);
        }

        private double Tangent(string first, string second)
        {
            double result = Resolve(first);
            double num = Resolve(second);
            return result * System.Math.Tan(ToRadians(num));
        }

        private double Value(string first)
        {
            double result = Resolve(first);
            return result;
        }
    }

    // SXC - chart category axis data source
    internal class SXC : RSC
    {
        public SXC(DocumentFormat.OpenXml.Drawing.Charts.AxisDataSourceType source)
        {
            if (source.NumberReference != null)
            {
                base.L(source.NumberReference);
                return;
            }

            L(source.StringReference);
        }

        public override int F
        {
            get
            {
                if (StringValues == null)
                {
                    return base.F;
                }

                return StringValues.Length;
            }
        }

        public string[] StringValues { get; private set; }

        public int O
        {
            get
            {
                if (StringValues == null)
                {
                    return 0;
                }

                return StringValues.Length;
            }
        }

        public static string[] P(DocumentFormat.OpenXml.Drawing.Charts.StringCache cache)
        {
            if (cache == null || cache.PointCount == null)
            {
                return null;
            }

            string[] result = new string[(uint)cache.PointCount.Val];
            foreach (var item in cache.Elements())
            {
                DocumentFormat.OpenXml.Drawing.Charts.StringPoint point = item as DocumentFormat.OpenXml.Drawing.Charts.StringPoint;
                if (point != null)
                {
                    uint index = point.Index ?? 0U;
                    if (index >= (uint)result.Length)
                    {
                        continue;
                    }

                    result[index] = point.NumericValue != null ? point.NumericValue.Text : string.Empty;
                }
            }

            return result;
        }

        public override double? G(int index)
        {
            if (StringValues == null)
            {
                return base.G(index);
            }

            if (index >= 0 && index < StringValues.Length)
            {
                return index + 1;
            }

            return null;
        }

        public override string H(int index)
        {
            if (StringValues == null)
            {
                return base.H(index);
            }

            if (index >= 0 && index < StringValues.Length)
            {
                return StringValues[index] ?? string.Empty;
            }

            return string.Empty;
        }

        protected void L(DocumentFormat.OpenXml.Drawing.Charts.StringReference reference)
        {
            if (reference != null)
            {
                StringValues = P(reference.StringCache);
            }

            UpdateRange();
        }

        private void UpdateRange()
        {
            MinPositiveValue = 1.0;
            MinValue = 1.0;
            MaxValue = System.Math.Max(1, O);
        }
    }

    // TXC - base for charts held in spreadsheet graphic frames
    internal abstract class TXC : KSC
    {
        private DocumentFormat.OpenXml.Drawing.Spreadsheet.GraphicFrame graphicFrame;
        private const string ChartUri = "http://schemas.openxmlformats.org/drawingml/2006/chart";

        protected abstract void JE(GraphicData graphicData);

        protected TXC(DocumentFormat.OpenXml.Drawing.Spreadsheet.GraphicFrame frame, GXC document, OIE context, IHD resolver, KGD theme)
            : base(document, context, resolver, theme)
        {
            graphicFrame = frame;
        }

        public static ESC PG(DocumentFormat.OpenXml.Drawing.Spreadsheet.GraphicFrame frame, GXC document, OIE context, IHD resolver, KGD theme)
        {
            GraphicData graphicData = frame.Graphic != null ? frame.Graphic.GraphicData : null;
            if (graphicData == null)
            {
                return null;
            }

            if (string.Compare(graphicData.Uri, WLD.B(21013), System.StringComparison.OrdinalIgnoreCase) == 0)
            {
                return UXC.JE(frame, document, context, resolver, theme);
            }

            return null;
        }

        protected void JE()
        {
            if (graphicFrame.NonVisualGraphicFrameProperties != null)
            {
                if (graphicFrame.NonVisualGraphicFrameProperties.NonVisualDrawingProperties != null)
                {
                    string name = graphicFrame.NonVisualGraphicFrameProperties.NonVisualDrawingProperties.Name;
                    if (!string.IsNullOrEmpty(name))
                    {
                        QE.XE = name;
                    }
                }
            }

            AF(graphicFrame.Transform);
            GraphicData graphicData = graphicFrame.Graphic != null ? graphicFrame.Graphic.GraphicData : null;
            if (graphicData != null)
            {
                JE(graphicData);
            }
        }
    }
}
