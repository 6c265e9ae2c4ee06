/*
 * Smooths streams of values with a two-pole recursive filter, keeping the last two outputs per
 * index so that several streams filter independently.
 */
namespace A
{
	internal class SYE
	{
		private double coefficient1;
		private double coefficient2;
		private double gain;
		private double factor;
		private double[ ] previous;
		private double[ ] beforePrevious;

		public SYE(double value, int count)
		{
			factor = value;
			coefficient1 = factor * factor;
			coefficient2 = System.Math.Sqrt(2.0) * factor / 2.0;
			gain = 1.0 / (1.0 + coefficient1 + coefficient2);
			coefficient2 -= coefficient1;
			coefficient1 *= 2.0;
			coefficient1 *= gain;
			coefficient2 *= gain;

			previous = new double[count];
			beforePrevious = new double[count];
		}

		public double G(double value, int index)
		{
			// Gain plus both feedback weights sum to 1, so a constant input settles to itself.
			// With value 1, gain ≈ 0.369 and the weights are ≈ 0.739 and -0.108.
			value = (value * gain) + (coefficient1 * previous[index]) + (coefficient2 * beforePrevious[index]);
			beforePrevious[index] = previous[index];
			previous[index] = value;
			return value;
		}
	}
}
