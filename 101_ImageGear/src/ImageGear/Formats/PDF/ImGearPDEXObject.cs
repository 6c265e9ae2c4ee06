/*
 * Wraps a native PDF XObject element, either adopting an existing handle or creating one from a
 * given object's handle.
 */
namespace ImageGear.Formats.PDF
{
	public sealed class ImGearPDEXObject : ImGearPDEElement
	{
		[System.Runtime.InteropServices.DllImport( "igPDF21nu.dll" )]
		private static extern System.IntPtr CPDEXObject_Create(System.IntPtr hXObject);
		 
		internal ImGearPDEXObject(System.IntPtr hPDEObj)
		{
			hObj = hPDEObj;
		}

		public ImGearPDEXObject(ImGearPDFBasObj value)
		{
			try
			{
				hObj = CPDEXObject_Create( value.hObj );
			}
			catch(System.Exception e)
			{
				HandleError( e );
			}
		}
	}
}
