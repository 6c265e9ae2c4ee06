/*
 * Evaluates simple formulas over a per-instance table of named double values; each formula is an
 * operator token followed by operands separated by whitespace. The static constructor fills two
 * shared tables, one of fixed values and one of named formulas. Each instance copies the fixed
 * values, adds the given width and height, then evaluates every shared formula and stores each
 * result under its name. Define adds more names by the same route, so a later formula can refer to
 * any name defined before it. An operand is looked up first as a stored name, ignoring case, and
 * then parsed as an invariant-culture number; Cos, Sin and Tan take degrees and Atan2 returns
 * degrees.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

namespace A
{
	/// <summary>
	/// Набор констант, которые используются в <see cref="PGeVmlFormulaEvaluationHelper"/> и в просмотрщике.
	/// </summary>
	internal static class PGeVmlFormulaConsts
	{
		/// <summary>
		/// Угол в градусах.
		/// </summary>
		public static string Degrees
		{
			get
			{
				return WLD.B(14203);
			}
		}
	}

	/// <summary>
	/// Помощник для вычисления формулы.
	/// </summary>
	internal class PGeVmlFormulaEvaluationHelper
	{
		/// <summary>
		/// Значения, известные заранее.
		/// </summary>
		private static readonly Dictionary<string, double> sKnownValues;

		/// <summary>
		/// Формулы, вычисляемые при создании экземпляра.
		/// </summary>
		private static readonly Dictionary<string, string> sKnownFormulas;

		/// <summary>
		/// Per-instance values with keys compared ignoring case, sized for 40 entries. It holds the
		/// copied fixed values, width and height, the shared formula results and anything added
		/// through Define.
		/// </summary>
		private readonly Dictionary<string, double> mValues = new Dictionary<string, double>(40, StringComparer.OrdinalIgnoreCase);

		/// <summary>
		/// Статическое создание <see cref="PGeVmlFormulaEvaluationHelper"/>.
		/// </summary>
		static PGeVmlFormulaEvaluationHelper()
		{
			// Both shared tables compare keys ignoring case, as mValues does, so a name finds the
			// same entry whatever its casing.
			sKnownValues = new Dictionary<string, double>(9, StringComparer.OrdinalIgnoreCase);
			sKnownFormulas = new Dictionary<string, string>(21, StringComparer.OrdinalIgnoreCase);
			// Fixed numeric values, copied into each instance before any formula is evaluated.
			sKnownValues[WLD.B(21539)] = 270d;
			sKnownValues[WLD.B(21548)] = 135d;
			sKnownValues[WLD.B(21557)] = 225d;
			sKnownValues[WLD.B(21566)] = 315d;
			sKnownValues[WLD.B(15544)] = 180d;
			sKnownValues[WLD.B(21575)] = 90d;
			sKnownValues[WLD.B(21582)] = 45d;
			sKnownValues[WLD.B(3550)] = 0d;
			sKnownValues[WLD.B(3553)] = 0d;
			// Named formulas evaluated in every constructor. Each operand must be a number or a
			// name already in mValues when its formula is evaluated, or ResolveOperand throws
			// FormatException.
			sKnownFormulas[WLD.B(3556)] = WLD.B(21589);
			sKnownFormulas[WLD.B(4129)] = WLD.B(21600);
			sKnownFormulas[WLD.B(4717)] = WLD.B(21625);
			sKnownFormulas[WLD.B(21650)] = WLD.B(21657);
			sKnownFormulas[WLD.B(4799)] = WLD.B(21682);
			sKnownFormulas[WLD.B(21178)] = WLD.B(21707);
			sKnownFormulas[WLD.B(21732)] = WLD.B(21739);
			sKnownFormulas[WLD.B(21764)] = WLD.B(21771);
			sKnownFormulas[WLD.B(21796)] = WLD.B(21805);
			sKnownFormulas[WLD.B(21832)] = WLD.B(21805);
			sKnownFormulas[WLD.B(21841)] = WLD.B(21846);
			sKnownFormulas[WLD.B(3487)] = WLD.B(21861);
			sKnownFormulas[WLD.B(21872)] = WLD.B(21877);
			sKnownFormulas[WLD.B(21892)] = WLD.B(21901);
			sKnownFormulas[WLD.B(21928)] = WLD.B(21937);
			sKnownFormulas[WLD.B(17178)] = WLD.B(21964);
			sKnownFormulas[WLD.B(21991)] = WLD.B(22000);
			sKnownFormulas[WLD.B(4787)] = WLD.B(21625);
			sKnownFormulas[WLD.B(4710)] = WLD.B(21600);
			sKnownFormulas[WLD.B(22027)] = WLD.B(22034);
			sKnownFormulas[WLD.B(4792)] = WLD.B(22059);
			sKnownFormulas[WLD.B(3559)] = WLD.B(22084);
			sKnownFormulas[WLD.B(22109)] = WLD.B(15004);
			sKnownFormulas[WLD.B(22116)] = WLD.B(22123);
			sKnownFormulas[WLD.B(22148)] = WLD.B(22157);
			sKnownFormulas[WLD.B(22148)] = WLD.B(22184);
		}

		/// <summary>
		/// Инициализирует новый экземпляр <see cref="PGeVmlFormulaEvaluationHelper"/> со
		/// значениями, известными в момент построения.
		/// </summary>
		/// <param name="pWidth">Значение ширины.</param>
		/// <param name="pHeight">Значение высоты.</param>
		public PGeVmlFormulaEvaluationHelper(double pWidth, double pHeight)
		{
			System.Collections.Generic.KeyValuePair<string, double> kvp;
			System.Collections.Generic.KeyValuePair<string, string> kvpFormula;
			// Fixed values are copied first and width and height are set next, because the
			// formulas evaluated below may read them.
			foreach (var extRatio in sKnownValues)
			{
				kvp = extRatio;
				mValues[kvp.Key] = kvp.Value;
			}

			mValues[WLD.B(6225)] = pWidth; // Width
			mValues[WLD.B(7777)] = pHeight; // Height

			// Each result is stored under its name before the next formula is evaluated, so a
			// formula can use any result evaluated before it. The order is the enumeration order
			// of sKnownFormulas.
			foreach (var intRatio in sKnownFormulas)
			{
				kvpFormula = intRatio;
				mValues[kvpFormula.Key] = this.Evaluate(kvpFormula.Value);
			}
		}

		/// <summary>
		/// Вычисляет формулу и сохраняет ее значение в переменной.
		/// </summary>
		/// <param name="pVariableName">Имя переменной.</param>
		/// <param name="pVariableFmla">Формула.</param>
		public void Define(string pVariableName, string pVariableFmla)
		{
			// Replaces any existing value of the same name, ignoring case. A formula that fails to
			// evaluate throws before anything is stored.
			mValues[pVariableName] = this.Evaluate(pVariableFmla);
		}

		/// <summary>
		/// Возвращает значение переменной или числа.
		/// </summary>
		/// <param name="pVariableName">Имя переменной.</param>
		/// <returns>Значение.</returns>
		public double GetValue(string pVariableName)
		{
			// Unlike ResolveOperand, this never throws. An unknown name that is not a number
			// yields 0, because TryParse sets ret to 0 on failure; "2.5" gives 2.5.
			double ret;
			// The formula value may be already available:
			if (this.mValues.TryGetValue(pVariableName, out ret))
			{
				return ret;
			}
			// or it may be an explicit number:
			else if (double.TryParse(pVariableName, NumberStyles.Float, CultureInfo.InvariantCulture, out ret))
			{
				return ret;
			}

			return ret;
		}

		/// <summary>
		/// Разбор формулы.
		/// </summary>
		/// <param name="pFmlo">Формула.</param>
		/// <returns>Значение.</returns>
		public double Evaluate(string pFmlo)
		{
			// Splitting on spaces and tabs drops empty entries, so "op  a\tb" gives three tokens.
			// An empty string or an operator alone gives fewer than two tokens and evaluates to 0
			// without error.
			string[] saTokens = pFmlo.Split(
				new char[2] { ' ', '\t' },
				StringSplitOptions.RemoveEmptyEntries);

			if (saTokens.Length < 2)
			{
				return 0d;
			}

			// Operator matching is exact and case-sensitive, unlike variable names. The counts
			// passed to CheckArgumentCount include the operator token, so 4 means three operands;
			// tokens beyond that are ignored.
			string pchOperator = saTokens[0];
			double dOut;
			if (pchOperator == WLD.B(21226))
			{
				CheckArgumentCount(pchOperator, 4, saTokens.Length);
				dOut = this.MulDiv(saTokens[1], saTokens[2], saTokens[3]);
				return dOut;
			}

			if (pchOperator == WLD.B(21231))
			{
				CheckArgumentCount(pchOperator, 4, saTokens.Length);
				dOut = this.SumDiff(saTokens[1], saTokens[2], saTokens[3]);
				return dOut;
			}

			if (pchOperator == WLD.B(21236))
			{
				CheckArgumentCount(pchOperator, 4, saTokens.Length);
				dOut = this.SumDiv(saTokens[1], saTokens[2], saTokens[3]);
				return dOut;
			}

			if (pchOperator == WLD.B(21241))
			{
				CheckArgumentCount(pchOperator, 4, saTokens.Length);
				return this.IfPositive(saTokens[1], saTokens[2], saTokens[3]);
			}

			if (pchOperator == WLD.B(21246))
			{
				CheckArgumentCount(pchOperator, 2, saTokens.Length);
				return this.Abs(saTokens[1]);
			}

			if (pchOperator == WLD.B(21253))
			{
				CheckArgumentCount(pchOperator, 3, saTokens.Length);
				dOut = this.Atan2(saTokens[1], saTokens[2]);
				return dOut;
			}

			if (pchOperator == WLD.B(21260))
			{
				CheckArgumentCount(pchOperator, 4, saTokens.Length);
				dOut = this.CosAtan2(saTokens[1], saTokens[2], saTokens[3]);
				return dOut;
			}

			if (pchOperator == WLD.B(21269))
			{
				CheckArgumentCount(pchOperator, 3, saTokens.Length);
				return this.Cos(saTokens[1], saTokens[2]);
			}

			if (pchOperator == WLD.B(21276))
			{
				CheckArgumentCount(pchOperator, 3, saTokens.Length);
				dOut = this.Max(saTokens[1], saTokens[2]);
				return dOut;
			}

			if (pchOperator == WLD.B(21283))
			{
				CheckArgumentCount(pchOperator, 3, saTokens.Length);
				dOut = this.Min(saTokens[1], saTokens[2]);
				return dOut;
			}

			if (pchOperator == WLD.B(21290))
			{
				CheckArgumentCount(pchOperator, 4, saTokens.Length);
				return this.Mod(saTokens[1], saTokens[2], saTokens[3]);
			}

			if (pchOperator == WLD.B(21297))
			{
				CheckArgumentCount(pchOperator, 4, saTokens.Length);
				dOut = this.Pin(saTokens[1], saTokens[2], saTokens[3]);
				return dOut;
			}

			if (pchOperator == WLD.B(21304))
			{
				CheckArgumentCount(pchOperator, 4, saTokens.Length);
				dOut = this.SinAtan2(saTokens[1], saTokens[2], saTokens[3]);
				return dOut;
			}

			if (pchOperator == WLD.B(21313))
			{
				CheckArgumentCount(pchOperator, 3, saTokens.Length);
				dOut = this.Sin(saTokens[1], saTokens[2]);
				return dOut;
			}

			if (pchOperator == WLD.B(21320))
			{
				CheckArgumentCount(pchOperator, 2, saTokens.Length);
				dOut = this.Sqrt(saTokens[1]);
				return dOut;
			}

			if (pchOperator == WLD.B(21329))
			{
				CheckArgumentCount(pchOperator, 3, saTokens.Length);
				return this.Tan(saTokens[1], saTokens[2]);
			}

			if (pchOperator == WLD.B(21336))
			{
				CheckArgumentCount(pchOperator, 2, saTokens.Length);
				dOut = this.Val(saTokens[1]);
				return dOut;
			}

			// No operator matched, so the exception message includes the unrecognised operator
			// token.
			string strFormat = WLD.B(21343) + pchOperator + WLD.B(21384);
			throw new FormatException(strFormat);
		}

		/// <summary>
		/// Проверяет, что формула содержит достаточно аргументов.
		/// </summary>
		/// <param name="pchOperator">Оператор формулы.</param>
		/// <param name="nArgsExpected">Ожидаемое количество лексем.</param>
		/// <param name="nTokens">Фактическое количество лексем.</param>
		private static void CheckArgumentCount(
			string pchOperator, int nArgsExpected, int nTokens)
		{
			// Only a minimum count is checked; too few tokens throws FormatException naming the
			// operator.
			if (nTokens < nArgsExpected)
			{
				throw new FormatException(WLD.B(21389) + pchOperator + WLD.B(21452));
			}
		}

		/// <param name="val">Величина в градусах.</param>
		/// <returns>Величина в радианах.</returns>
		private static double DegreesToRadians(double val)
		{
			// Example: 180 degrees becomes about 3.14159, which is π.
			return val * 0.017453292519943295; // (Pi / 180)
		}

		/// <param name="val">Величина в радианах.</param>
		/// <returns>Величина в градусах.</returns>
		private static double RadiansToDegrees(double val)
		{
			return val * 57.29577951308232d; // (180 / Pi)
		}

		/// <summary>
		/// Возвращает значение переменной или числа; если ни то ни другое, выбрасывает исключение.
		/// </summary>
		private double ResolveOperand(string pfmla)
		{
			// A stored name is tried before a number. Anything else throws FormatException
			// carrying the operand, which aborts the whole Evaluate call.
			double dOut;
			if (this.mValues.TryGetValue(pfmla, out dOut))
			{
				return dOut;
			}

			if (double.TryParse(pfmla, NumberStyles.Float, CultureInfo.InvariantCulture, out dOut))
			{
				return dOut;
			}

			throw new FormatException(WLD.B(21473) + pfmla + WLD.B(21512));
		}

		private double MulDiv(string s1, string s2, string s3)
		{
			double v1 = this.ResolveOperand(s1); double v2 = this.ResolveOperand(s2); double v3 = this.ResolveOperand(s3);
			// Multiplies before it divides: 10, 3 and 4 give 30 / 4 = 7.5. Under double arithmetic
			// a zero third operand yields infinity or NaN, not an exception.
			return (v1 * v2 / v3);
		}

		private double SumDiff(string s1, string s2, string s3)
		{
			double v1 = this.ResolveOperand(s1); double v2 = this.ResolveOperand(s2); double v3 = this.ResolveOperand(s3);
			// Example: 5, 3 and 2 give 6.
			return (v1 + v2 - v3);
		}

		private double SumDiv(string s1, string s2, string s3)
		{
			double v1 = this.ResolveOperand(s1); double v2 = this.ResolveOperand(s2); double v3 = this.ResolveOperand(s3);
			// The whole sum is divided: 3, 5 and 4 give 8 / 4 = 2.
			return ((v1 + v2) / v3);
		}

		private double IfPositive(string s1, string s2, string s3)
		{
			double v1 = this.ResolveOperand(s1), v2 = this.ResolveOperand(s2), v3 = this.ResolveOperand(s3);
			// Only a strictly positive value selects v2; a first operand of 0 selects the third
			// operand.
			if (v1 > 0d)
			{
				return v2;
			}

			return v3;
		}

		private double Abs(string s1)
		{
			double v1 = this.ResolveOperand(s1);
			return Math.Abs(v1);
		}

		private double Atan2(string s1, string s2)
		{
			double v1 = this.ResolveOperand(s1), v2 = this.ResolveOperand(s2);
			// The angle of the point (v1, v2), within -180..180 degrees; v1 = 0 gives ±90.
			return RadiansToDegrees(Math.Atan2(v2, v1));
		}

		private double CosAtan2(string s1, string s2, string s3)
		{
			// Unlike Cos, this performs no degree conversion: the radians from Math.Atan2 go
			// straight into Math.Cos. Example: 10, 3 and 4 give 10 * 3/5 = 6.
			double v1 = this.ResolveOperand(s1), v2 = this.ResolveOperand(s2), v3 = this.ResolveOperand(s3);
			// Scales v1 by the cosine of the angle of the point (v2, v3).
			return (v1 * Math.Cos(Math.Atan2(v3, v2)));
		}

		private double Cos(string s1, string s2)
		{ // x-cos(y * (Pi / 180))
			double v1 = this.ResolveOperand(s1), v2 = this.ResolveOperand(s2);
			// Example: 10 and 60 degrees give 10 * 0.5 = 5.
			return (v1 * Math.Cos(DegreesToRadians(v2)));
		}

		private double Max(string s1, string s2)
		{
			double v1 = this.ResolveOperand(s1), v2 = this.ResolveOperand(s2);
			return Math.Max(v1, v2);
		}

		private double Min(string s1, string s2)
		{
			double v1 = this.ResolveOperand(s1), v2 = this.ResolveOperand(s2);
			return Math.Min(v1, v2);
		}

		private double Mod(string s1, string s2, string s3)
		{
			double
				v1 = this.ResolveOperand(s1), v2 = this.ResolveOperand(s2), v3 = this.ResolveOperand(s3);
			// Length of the vector formed by the three operands: 3, 4 and 0 give sqrt(25) = 5.
			double val = v1 * v1 + v2 * v2 + v3 * v3;
			return Math.Sqrt(val);
		}

		private double Pin(string s1, string s2, string s3)
		{
			double v1 = this.ResolveOperand(s1), v2 = this.ResolveOperand(s2), v3 = this.ResolveOperand(s3);
			// Limits v2 to the range v1..v3: 0, 15 and 10 give 10, and 0, -2 and 10 give 0. The
			// lower bound is tested first.
			if (v2 < v1)
			{
				return v1;
			}
			else if (v2 > v3)
			{
				return v3;
			}

			return v2;
		}

		private double SinAtan2(string s1, string s2, string s3)
		{
			// Example: 10, 3 and 4 give 10 * 4/5 = 8.
			double v1 = this.ResolveOperand(s1), v2 = this.ResolveOperand(s2), v3 = this.ResolveOperand(s3);
			// Scales v1 by the sine of the angle of the point (v2, v3).
			return (v1 * Math.Sin(Math.Atan2(v3, v2)));
		}

		private double Sin(string s1, string s2)
		{ // x-sin(y * (Pi / 180))
			double v1 = this.ResolveOperand(s1), v2 = this.ResolveOperand(s2);
			// Example: 10 and 30 degrees give 10 * 0.5 = 5.
			return (v1 * Math.Sin(DegreesToRadians(v2)));
		}

		private double Sqrt(string s1)
		{
			double v1 = this.ResolveOperand(s1);
			// A negative operand yields NaN rather than an exception.
			return Math.Sqrt(v1);
		}

		private double Tan(string s1, string s2)
		{ // x-tan(y * (Pi / 180))
			double v1 = this.ResolveOperand(s1), v2 = this.ResolveOperand(s2);
			// Example: 2 and 45 degrees give 2 * 1 = 2, up to rounding.
			return (v1 * Math.Tan(DegreesToRadians(v2)));
		}

		private double Val(string s1)
		{
			// Returns one resolved operand unchanged, so a formula can copy a stored value or a
			// number under a new name.
			double value = this.ResolveOperand(s1);
			return value;
		}
	}
}
