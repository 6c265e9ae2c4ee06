using ImageGear.Core;

namespace A
{
	/// <summary>
	/// The core's area and channel filter base (RI) over a channel range given by its first and
	/// last channel, the last -1 for the last channel of the image.
	/// </summary>
	internal class OL : RI
	{
		public OL(ImGearDIB image, int firstChannel, int lastChannel, IImGearRectangle region)
			: base(image, firstChannel, (lastChannel < 0 ? image.ChannelCount - 1 : lastChannel) - firstChannel + 1, region)
		{
		}
	}
}
