/*
 * Two static message sinks, A and B; their bodies are empty, so messages are discarded.
 */
using System.Drawing.Imaging;
using ImageGear.Formats;
using ImageGear.Core;

namespace A
{
	internal class BCB
	{
		public BCB()
		{
        }

		public static void A(string message)
        {
        }

		public static void B(string message)
        {
        }
	}
}
