/*
 * Option set for line removal. A new instance defaults to millimetres, MaxWidth 1, MinLength 10,
 * MaxBreak 1, and horizontal direction.
 */
namespace ImageGear.Processing.ImageClean
{
	public sealed class ImGearICLineOptions
	{
		public double MaxWidth;

		public double MinLength;

		public double MaxBreak;

		public ImGearICUnits Unit;

		public ImGearICDirection Direction;

		public ImGearICLineOptions()
		{
			Unit = ImGearICUnits.MM;
			MaxBreak = 1.0;
			MaxWidth = 1.0;
			Direction = ImGearICDirection.HORIZONTAL;
			MinLength = 10.0;
		}
	}
}
