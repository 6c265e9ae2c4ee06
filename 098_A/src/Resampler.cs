namespace A
{
	using ImageGear.Core;	

	/// <summary>
	/// Base class for resampling one ImGearDIB into another.
	/// </summary>
	internal class Resampler
	{
		#region Member Vars
		protected ImGearDIB source;
		protected ImGearDIB destination;
		protected int srcWidth, srcHeight, dstWidth, dstHeight;
		protected double xScale, yScale;
		protected int channelCount, bytesPerPixel, bytesPerChannel;
		protected int[] xOffsets, yOffsets;
		#endregion
		public Resampler(ImGearDIB source, ImGearDIB destination)
		{
			this.source = source; this.destination = destination;
			srcWidth = source.Width; srcHeight = source.Height; dstWidth = destination.Width; dstHeight = destination.Height;
			channelCount = source.ChannelCount;
			bytesPerChannel = (source.BitsPerChannel + 7) / 8;

			xScale = ((double)srcWidth / dstWidth); yScale = ((double)srcHeight / dstHeight);
		}
		/// <summary>
		/// Performs the resample operation and copies the result to the destination dib.
		/// </summary>
		public void Resample()
		{
			Prepare();
			for (int i=0; i < dstHeight; i++)
				ProcessRow(i);
		}
		protected virtual void ProcessRow(int row)
		{
		}
		protected virtual void Prepare()
		{
		}
	}
}
