/*
 * Option set for dot-line removal. A new instance defaults to millimetres, diameters from 1 to 3,
 * horizontal direction, and MinNumber 4.
 */
namespace ImageGear.Processing.ImageClean
{
	public sealed class ImGearICDotLineOptions
	{
		public double MinDiameter;

		public double MaxDiameter;

		public int MinNumber;

		public ImGearICUnits Unit;

		public ImGearICDirection Direction;

		public ImGearICDotLineOptions()
		{
			Unit = ImGearICUnits.MM;
			MinDiameter = 1.0;
			MaxDiameter = 3.0;
			Direction = ImGearICDirection.HORIZONTAL;
			MinNumber = 4;
		}
	}
}
