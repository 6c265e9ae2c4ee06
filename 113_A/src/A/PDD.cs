/*
 * Evaluates VML shape formulas. The constructor splits each Formula child's equation into an
 * operator word and up to three operands and stores them in order; E(index) then computes one
 * formula on demand. Operands resolve to earlier formula results, adjustment values, shape
 * attribute values, numeric literals or variables set through F. Bad references and missing
 * required operands throw FormatException, and seven listed operators throw NotSupportedException.
 */
using System;
using System.Collections.Generic;
using DocumentFormat.OpenXml.Vml;

namespace A
{
    internal class PDD
    {
        /// <summary>
        /// Taken from the shape attributes' DB and read by '#n' operands; null when no attributes
        /// were given.
        /// </summary>
        private double[] adjustments;
        /// <summary>
        /// Formulas in document order, each an operator and a three-slot operand array whose unused
        /// slots stay null.
        /// </summary>
        private System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<string, string[]>> formulas;
        private EJD attributes;
        /// <summary>
        /// F and the lookup both lower-case keys, so names match case-insensitively. Values must be
        /// boxed doubles, because the lookup unboxes with (double).
        /// </summary>
        private System.Collections.Generic.Dictionary<string, Object> variables;

        public PDD(DocumentFormat.OpenXml.Vml.Formulas source, EJD shapeAttributes)
        {
            adjustments = (shapeAttributes != null) ? shapeAttributes.DB : null;
            formulas = new System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<string, string[]>>();
            variables = new System.Collections.Generic.Dictionary<string, Object>();
            attributes = shapeAttributes;
            if (source != null)
            {
                ParseFormulas(source);
            }
        }

        public double E(int index)
        {
            return Evaluate(index);
        }

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Globalization", "CA1308:NormalizeStringsToUppercase", Justification = "It is difficult to switch to upper case strnigs. As we use only English ASCII subset of the characters there are no differences between lower and upper case comparison.")]
        public void F(string name, object value)
        {
            name = name.ToLowerInvariant();
            variables[name] = value;
        }

        private static double RequireValue(double? value)
        {
            if (value == null)
            {
                throw new System.FormatException(WLD.B(28702));
            }

            return (double)value;
        }

        /// <summary>
        /// Values within 5e-323 of forbidden also count as equal; for forbidden 0 this rejects zero
        /// and the tiniest subnormals before a division.
        /// </summary>
        private static double RequireNotEqual(double? value, double forbidden)
        {
            if (value == null || System.Math.Abs(value.Value - forbidden) <= 5e-323)
            {
                throw new System.FormatException(WLD.B(28702));
            }

            return (double)value;
        }

        private static double RequireNonNegative(double value)
        {
            if (value < 0)
            {
                throw new System.FormatException(WLD.B(28702));
            }

            return value;
        }

        private void ParseFormulas(DocumentFormat.OpenXml.Vml.Formulas source)
        {
            for (int i = 0; i < source.ChildElements.Count; ++i)
            {
                DocumentFormat.OpenXml.Vml.Formula f = source.ChildElements[i] as DocumentFormat.OpenXml.Vml.Formula;
                if (f != null)
                {
                    ParseFormula(f);
                }
            }
        }

        /// <summary>
        /// An empty equation adds nothing, so indexes passed to E count only non-empty formulas,
        /// and a whitespace-only equation throws. Words after the fourth are ignored: "a b c d e"
        /// keeps a as the operator and b, c, d as operands.
        /// </summary>
        private void ParseFormula(DocumentFormat.OpenXml.Vml.Formula formula)
        {
            string variableName = (string)formula.Equation;
            if (!string.IsNullOrEmpty(variableName))
            {
                System.Collections.Generic.IEnumerator<string> words = SplitWords(variableName).GetEnumerator();
                string op = string.Empty;
                if (!words.MoveNext())
                {
                    throw new FormatException(WLD.B(28702));
                }
                op = words.Current;

                string[] operands = new string[3];
                for (int i = 0; i < operands.Length && words.MoveNext(); ++i)
                {
                    operands[i] = words.Current;
                }

                formulas.Add(new KeyValuePair<string, string[]>(op, operands));
            }
        }

        private System.Collections.Generic.IEnumerable<string> SplitWords(string equation)
        {
            string[] words = equation.Split(new char[] { ' ', '\t' });
            for (int i = 0; i < words.Length; i++)
            {
                if (!string.IsNullOrEmpty(words[i]))
                {
                    yield return words[i];
                }
            }
        }

        /// <summary>
        /// All three operands are resolved before the operator is checked, so a bad operand throws
        /// even for operators that ignore it. Results are not cached, and each '@' reference
        /// re-evaluates its target. An operator that matches no branch returns 0.
        /// </summary>
        private double Evaluate(int index)
        {
            System.Collections.Generic.KeyValuePair<string, string[]> info = formulas[index];
            string op = info.Key;

            double? v0 = ResolveOperand(info.Value[0], index);
            double? v1 = ResolveOperand(info.Value[1], index);
            double? v2 = ResolveOperand(info.Value[2], index);

            if (op == WLD.B(21336))
            {
                return RequireValue(v0);
            }

            // Operands 10 5 3 give 10+5−3 = 12 here. In the next branch 10 3 2 give 10·3/2 = 15,
            // and a zero third operand throws. In the midpoint branch 4 8 give 6.
            if (op == WLD.B(28773))
            {
                return RequireValue(v0) + RequireValue(v1) - RequireValue(v2);
            }

            if (op == WLD.B(28780) || op == WLD.B(28789))
            {
                return RequireValue(v0) * RequireValue(v1) / RequireNotEqual(v2, 0);
            }

            if (op == WLD.B(28804))
            {
                return (RequireValue(v0) + RequireValue(v1)) / 2;
            }

            if (op == WLD.B(21246))
            {
                return System.Math.Abs(RequireValue(v0));
            }

            if (op == WLD.B(21283))
            {
                return System.Math.Min(RequireValue(v0), RequireValue(v1));
            }

            if (op == WLD.B(21276))
            {
                return System.Math.Max(RequireValue(v0), RequireValue(v1));
            }

            // Only a strictly positive first operand selects v1; zero or negative selects v2.
            if (op == WLD.B(28811))
            {
                return (RequireValue(v0) > 0) ? RequireValue(v1) : RequireValue(v2);
            }

            // Length of the vector (v0, v1, v2), so all three operands are required: 3 4 0 → 5.
            if (op == WLD.B(21290))
            {
                return System.Math.Sqrt(System.Math.Pow(RequireValue(v0), 2) + System.Math.Pow(RequireValue(v1), 2) + System.Math.Pow(RequireValue(v2), 2));
            }

            if (op == WLD.B(21320))
            {
                return System.Math.Sqrt(RequireNonNegative(RequireValue(v0)));
            }

            // v2·√(1 − (v0/v1)²): 3 5 10 → 10·√0.64 = 8. A zero v1 throws, and |v0| > |v1| makes
            // the root argument negative and throws.
            if (op == WLD.B(1723))
            {
                return RequireValue(v2) * System.Math.Sqrt(RequireNonNegative(1 - System.Math.Pow(RequireValue(v0) / RequireNotEqual(v1, 0), 2)));
            }

            if (op == WLD.B(28816) ||
                op == WLD.B(28833) ||
                op == WLD.B(21313) ||
                op == WLD.B(21269) ||
                op == WLD.B(28844) ||
                op == WLD.B(28861) ||
                op == WLD.B(21329))
            {
                throw new System.NotSupportedException(WLD.B(28878));
            }

            return 0;
        }

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Globalization", "CA1308:NormalizeStringsToUppercase", Justification = "It is difficult to switch to upper case strnigs. As we use only English ASCII subset of the characters there are no differences between lower and upper case comparison.")]
        private double? ResolveOperand(string operand, int index)
        {
            if (string.IsNullOrEmpty(operand))
            {
                return null;
            }

            double t;
            // '@n' must name a formula strictly before the current one, which keeps the recursion
            // from looping.
            if (operand[0] == '@')
            {
                int idx;
                if (!int.TryParse(operand.Substring(1), out idx))
                {
                    throw new FormatException(WLD.B(28702));
                }
                if (idx >= index)
                {
                    throw new FormatException(WLD.B(28702));
                }

                return Evaluate(idx);
            }

            // '#n' throws when there are no adjustments or n is past their end.
            if (operand[0] == '#')
            {
                int idx;
                if (!int.TryParse(operand.Substring(1), out idx))
                {
                    throw new FormatException(WLD.B(28702));
                }
                if (adjustments == null || idx >= adjustments.Length)
                {
                    throw new FormatException(WLD.B(28702));
                }

                return adjustments[idx];
            }

            // When K is null, these two keywords fall back to 1000.
            if (string.Compare(operand, WLD.B(14107), StringComparison.OrdinalIgnoreCase) == 0)
            {
                return (attributes.K != null) ? attributes.K.Value.Width : 1000;
            }

            if (string.Compare(operand, WLD.B(14118), StringComparison.OrdinalIgnoreCase) == 0)
            {
                return (attributes.K != null) ? attributes.K.Value.Height : 1000;
            }

            if (string.Compare(operand, WLD.B(28981), StringComparison.OrdinalIgnoreCase) == 0)
            {
                double height = attributes.Z;
                // When AB is set, a non-positive Z is replaced by 1; otherwise Z is returned as it
                // is.
                if (attributes.AB && height <= 0)
                {
                    height = 1;
                }

                return height;
            }

            if (string.Compare(operand, WLD.B(29010), StringComparison.OrdinalIgnoreCase) == 0)
            {
                return attributes.E;
            }

            if (string.Compare(operand, WLD.B(29031), StringComparison.OrdinalIgnoreCase) == 0)
            {
                return attributes.F;
            }

            // Literals are parsed with the current culture and are tried before variables, so a
            // variable whose name parses as a number is never reached.
            if (System.Double.TryParse(operand, out t))
            {
                return t;
            }

            operand = operand.ToLowerInvariant();
            if (variables.ContainsKey(operand))
            {
                return (double)variables[operand];
            }

            // Any other operand, including a variable that was never set, throws
            // NotSupportedException.
            throw new System.NotSupportedException(WLD.B(29054));
        }
    }
}
