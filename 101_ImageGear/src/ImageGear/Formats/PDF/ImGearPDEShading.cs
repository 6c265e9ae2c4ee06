/*
 * Wraps a native PDF shading element through the handle hObj. It either adopts an existing handle
 * or creates a new element from a dictionary object and a fixed matrix. The underlying object and
 * its dictionary are then read back through further native calls.
 */
using System.Runtime.InteropServices;

namespace ImageGear.Formats.PDF
{
	public sealed class ImGearPDEShading : ImGearPDEElement
	{
		[System.Runtime.InteropServices.DllImport( "igPDF21nu.dll" )]
		private static extern System.IntPtr CPDEShading_Create(System.IntPtr hDict, [In] ImGearPDFFixedMatrix x_matrix);

		[System.Runtime.InteropServices.DllImport( "igPDF21nu.dll" )]
		private static extern System.IntPtr CPDEShading_GetCosObj(System.IntPtr hPDEObj);

		[System.Runtime.InteropServices.DllImport( "igPDF21nu.dll" )]
		private static extern System.IntPtr CPDEShading_GetDict(System.IntPtr hObj);

		internal ImGearPDEShading(System.IntPtr hPDEObj)
		{
			hObj = hPDEObj;
		}

		public ImGearPDEShading(ImGearPDFBasObj dictionary, ImGearPDFFixedMatrix matrix)
		{
			try
			{
				hObj = CPDEShading_Create( dictionary.hObj, matrix );
			}
			catch(System.Exception e)
			{
				HandleError( e );
			}
		}

		internal ImGearPDFBasObj GetBasObj()
		{
			return ImGearPDFBasObj.GetWrapper( CPDEShading_GetCosObj( hObj ) );
		}

		public ImGearPDFBasDict GetDictionary()
		{
			ImGearPDFBasDict returnVal = null;
			try
			{
				// Each call wraps the returned handle in a new dictionary object. If the call
				// throws and HandleError returns, null is returned.
				returnVal = new ImGearPDFBasDict( CPDEShading_GetDict( hObj ) );
			}
			catch(System.Exception e)
			{
				HandleError( e );
			}
			return returnVal;
		}	
	}
}
