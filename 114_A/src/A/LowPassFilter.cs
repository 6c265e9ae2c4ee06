/*
 * Runs a second-order recursive low-pass filter, keeping separate output history for each index so
 * that count streams are filtered independently.
 */
using System;

namespace A
{
	internal class LowPassFilter
	{
		private double feedback1;

		private double feedback2;

		private double gain;

		private double cutoff;

		private double[] lastOutputs;

		private double[] previousOutputs;

		public LowPassFilter(double cutoff, int count)
		{
			this.cutoff = cutoff;
			// After the rearranging below, gain + feedback1 + feedback2 = 1, so a constant input
			// passes through unchanged. A cutoff of 1 gives about 0.369, 0.739 and -0.108.
			feedback1 = this.cutoff * this.cutoff;
			feedback2 = Math.Sqrt(2.0) * this.cutoff / 2.0;
			gain = 1.0 / (1.0 + feedback1 + feedback2);
			feedback2 -= feedback1;
			feedback1 *= 2.0;
			feedback1 *= gain;
			feedback2 *= gain;
			lastOutputs = new double[count];
			previousOutputs = new double[count];
		}

		public double Apply(double value, int index)
		{
			value = value * gain + feedback1 * lastOutputs[index] + feedback2 * previousOutputs[index];
			previousOutputs[index] = lastOutputs[index];
			lastOutputs[index] = value;
			return value;
		}
	}
}
