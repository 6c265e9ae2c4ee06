namespace A
{
	/// <summary>
	/// The regular expressions the CSS values of the SVG engine are read with: B a number, E an angle
	/// (a number followed by an optional unit, in the groups the angle value reads). The angle units
	/// are the string-table entries AngleValue compares them with. QualifiedName.Value also holds one,
	/// which no caller reads.
	/// </summary>
	internal class NVD
	{
		public static readonly string B = @"[\-\+]?(?:[0-9]*\.[0-9]+|[0-9]+\.?)(?:[eE][\-\+]?[0-9]+)?";

		public static readonly string E = @"^\s*(?<" + YOE.B(14238) + ">" + B + @")\s*(?<" + YOE.B(14261) + ">" + System.Text.RegularExpressions.Regex.Escape(YOE.B(14064)) + "|" + System.Text.RegularExpressions.Regex.Escape(YOE.B(14071)) + "|" + System.Text.RegularExpressions.Regex.Escape(YOE.B(14078)) + @")?\s*$";
	}
}
