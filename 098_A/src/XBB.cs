/*
 * Holds one buffer, which B allocates through QQ.L only when the lookup's A flag is set; otherwise
 * A stays default.
 */
using System.Drawing.Imaging;
using ImageGear.Core;

namespace A
{
	public struct XBB
	{
		public ImGearArrayRef A;

		public static XBB B(VBB lookup, int[] channelDepths, int width)
		{
		    XBB result = new XBB();
		    if (lookup.A)
		    {
		        result.A = QQ.L(channelDepths, width);
		    }
		    return result;
		}
	}
}
