namespace ImageGear.ART.Windows.Controls
{
	/// <summary>
	/// Represents the area of the resize control has been clicked.
	/// </summary>
	internal enum ResizeType
	{
		/// <summary>
		/// West.
		/// </summary>
		W,

		/// <summary>
		/// East.
		/// </summary>
		E,

		/// <summary>
		/// North
		/// </summary>
		N,

		/// <summary>
		/// South
		/// </summary>
		S,

		/// <summary>
		/// North West
		/// </summary>
		NW,

		/// <summary>
		/// South West
		/// </summary>
		SW,

		/// <summary>
		/// North East
		/// </summary>
		NE,

		/// <summary>
		/// South East
		/// </summary>
		SE,

		/// <summary>
		/// Mark's ponint
		/// </summary>
		Point
	}
}
