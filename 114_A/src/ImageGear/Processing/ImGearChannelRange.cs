using ImageGear.Core;

namespace ImageGear.Processing
{
	/// <summary>The channels an effect works on: Count channels from Start.</summary>
	public class ImGearChannelRange
	{
		public ImGearChannelRange(ImGearColorSpace colorSpace, ImGearChannelGroups groups)
		{
			Start = 0;
			Count = colorSpace.ColorChannelCount + colorSpace.AlphaChannelCount;
		}

		public int Start { get; set; }

		public int Count { get; set; }
	}
}
