/*
 * Fetches the native PDF library's default graphics state into an ImGearPDEGState that the
 * P/Invoke call fills in place, then wraps it as an ImGearPDEGraphicState. An exception in either
 * step yields null. InternalDispose has nothing to release.
 */
using ImageGear.Core;
using ImageGear.Processing;
using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace ImageGear.Formats.PDF
{
	internal class ImGearPDEGeneral : ImGearPDFObject
	{
		[DllImport("igPDF21nu.dll", CallingConvention = CallingConvention.Winapi, CharSet = CharSet.Ansi)]
		private static extern void CPDEGeneral_GetDefaultGState([In][Out] ImGearPDEGState state);

		internal override void InternalDispose()
		{
		}

		public static ImGearPDEGraphicState GetDefaultGState()
		{
			ImGearPDEGraphicState result = null;
			try
			{
				ImGearPDEGState imGearAdapterCPDEGraphicState = new ImGearPDEGState();
				ImGearPDEGeneral.CPDEGeneral_GetDefaultGState(imGearAdapterCPDEGraphicState);
				result = new ImGearPDEGraphicState(imGearAdapterCPDEGraphicState);
			}
			catch (Exception)
			{
			}
			return result;
		}
	}
}
