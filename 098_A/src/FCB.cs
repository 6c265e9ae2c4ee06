/*
 * Empty class that has only a parameterless constructor.
 */
using System.Drawing.Imaging;
using ImageGear.Formats;

namespace A
{
	internal class FCB
	{
		public FCB()
		{
		}
		
	}
}
