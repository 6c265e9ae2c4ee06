namespace A
{
	/// <summary>
	/// A length of the SVG engine's DOM: its unit (H), its value in user units (I), its value in
	/// its own unit (J) and its text (K). L sets a new value in a given unit, M converts the
	/// length to a unit.
	/// </summary>
	internal interface MDE
	{
		UHE H { get; }

		double I { get; set; }

		double J { get; set; }

		string K { get; set; }

		void L(UHE unitType, double value);

		void M(UHE unitType);
	}
}
