namespace A
{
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
            return ToDegrees(System.Math.Atan2(num, result));
        }

        private double CosineArcTangent(string first, string second, string third)
        {
            double result = Resolve(first);
            double num = Resolve(second);
            double num2 = Resolve(third);
            return result * System.Math.Cos(System.Math.Atan2(num2, num));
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
            return result * System.Math.Sin(System.Math.Atan2(num2, num));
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
}
