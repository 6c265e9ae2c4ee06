using ImageGear.Core;
using ImageGear.Evaluation;
using ImageGear.Formats.Vector;
using ImageGear.Processing;
using ImageGear.Utilities;
using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace ImageGear.Formats.PDF
{
	/// <summary>
	/// Managed wrapper over the native PDF library's general routines; it owns no native handle, so
	/// disposal has nothing to release.
	/// </summary>
	internal class ImGearPDEGeneral : ImGearPDFObject
	{
		[DllImport("igPDF21nu.dll", CallingConvention = CallingConvention.Winapi, CharSet = CharSet.Ansi)]
		private static extern void CPDEGeneral_GetDefaultGState([In][Out] ImGearAdapterCPDEGraphicState state);

		internal override void InternalDispose()
		{
		}

		public static ImGearPDEGraphicState GetDefaultGState()
		{
			ImGearPDEGraphicState result = null;
			// Any failure in the native call or the wrapper is swallowed, so callers must treat a
			// null result as "no default state".
			try
			{
				ImGearAdapterCPDEGraphicState imGearAdapterCPDEGraphicState = new ImGearAdapterCPDEGraphicState();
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
