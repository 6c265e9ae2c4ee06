namespace A
{
	/// <summary>
	/// The base of the row decoders: DB reads count decoded bytes from the stream into buffer at
	/// offset.
	/// </summary>
	internal abstract class CH
	{
		public abstract void DB(FH stream, byte[] buffer, int offset, int count);

		public virtual void DB(FH stream, short[] buffer, int offset, int count)
		{
			ImageGear.Core.ImGearException.ThrowError(ImageGear.Core.ImGearErrorCodes.NOT_SUPPORTED, "16-bit samples are not supported by this decoder");
		}

		public virtual void DB(FH stream, int[] buffer, int offset, int count)
		{
			ImageGear.Core.ImGearException.ThrowError(ImageGear.Core.ImGearErrorCodes.NOT_SUPPORTED, "32-bit samples are not supported by this decoder");
		}
	}
}
