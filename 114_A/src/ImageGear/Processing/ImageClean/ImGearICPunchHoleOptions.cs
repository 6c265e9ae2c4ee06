/*
 * Option set for punch-hole removal. A new instance defaults to millimetres, diameters from 4 to
 * 8, aspect from 0.95 to 1.05, and Accuracy 80.
 */
namespace ImageGear.Processing.ImageClean
{
	public sealed class ImGearICPunchHoleOptions
	{
		public double MinDiameter;

		public double MaxDiameter;

		public double MinAspect;

		public double MaxAspect;

		public int Accuracy;

		public ImGearICUnits Unit;

		public ImGearICPunchHoleOptions()
		{
			Unit = ImGearICUnits.MM;
			Accuracy = 80;
			MinAspect = 0.94999999999999996;
			MaxAspect = 1.05;
			MinDiameter = 4.0;
			MaxDiameter = 8.0;
		}
	}
}
