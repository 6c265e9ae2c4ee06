/*
 * Internal wrapper for a native PDF pattern element, either created from a dictionary's handle or
 * adopting an existing one. It can return its underlying object.
 */
namespace ImageGear.Formats.PDF
{
	internal class PDEPatternObject : ImGearPDEElement
	{
		[System.Runtime.InteropServices.DllImport( "igPDF21nu.dll" )]
		private static extern System.IntPtr CPDEPattern_Create(System.IntPtr hXObject);

		[System.Runtime.InteropServices.DllImport( "igPDF21nu.dll" )]
		private static extern System.IntPtr CPDEPattern_GetCosObj(System.IntPtr hPDEObj);

		internal PDEPatternObject(System.IntPtr hPDEObj)
		{
			hObj = hPDEObj;
		}

		internal PDEPatternObject(ImGearPDFBasDict valDict)
		{
			try
			{
				hObj = CPDEPattern_Create( valDict.hObj );
			}
			catch(System.Exception e)
			{
				HandleError( e );
			}
		}

		public ImGearPDFBasObj GetBasObj()
		{
			// No try/catch surrounds this call, so a native failure reaches the caller without
			// passing through HandleError.
			return ImGearPDFBasObj.GetWrapper( CPDEPattern_GetCosObj( hObj ) );
		}
	}
}
