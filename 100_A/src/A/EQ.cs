namespace A
{
	/// <summary>
	/// The base of the row encoders: P writes count samples from offset in data to the stream,
	/// coded as the encoder codes them.
	/// </summary>
	internal abstract class EQ
	{
		public abstract void P(FH stream, byte[] data, int offset, int count);

		public virtual void P(FH stream, short[] data, int offset, int count)
		{
			ImageGear.Core.ImGearException.ThrowError(ImageGear.Core.ImGearErrorCodes.NOT_SUPPORTED, "16-bit samples are not supported by this encoder");
		}
	}
}
