using System;
using System.Runtime.InteropServices;

namespace ImageGear.Formats.PDF
{
	/// <summary>
	/// Representation of a PDF extended graphics state dictionary SMask
	/// </summary>
	/// <remarks>
	/// <para>
	/// The SMask entry in an extended graphics state (ExtGState) dictionary defines a soft mask.
	/// Greyscale values in the soft mask will be used to specify the opacities
	/// for each pixel of the content being masked, replacing the current soft mask.
	/// A soft mask is defined by either a dictionary or the name None.
	/// The main type of soft mask object is a dictionary, which contains the
	/// following entries (ISO 32000-1 § 11.6.5.1):
	/// - S (required)
	///   The subtype of the soft mask. Legal values shall be Alpha and Luminosity.
	/// - G (required)
	///   A transparency group XObject. 
	/// - BC (optional)
	///   An array of component values to be used as the backdrop against which to composite
	///   the current transparency group to form G, the transparency group XObject. This entry
	///   should be omitted, and is ignored, if S is Alpha.
	/// - TR (optional)
	///   A transfer function that maps the computed group alpha value to the effective mask
	///   value actually used for an Alpha-subtype mask. This entry should be omitted, and is
	///   ignored, if S is Luminosity.
	/// </para>
	/// </remarks>
	public sealed class ImGearPDESoftMask : ImGearPDEElement
	{
		/// <summary>
		/// Every native call except the creation calls takes the wrapped handle hObj as its first
		/// argument. The creation calls return a new handle.
		/// </summary>
		[System.Runtime.InteropServices.DllImport( "igPDF21nu.dll" )]
		private static extern IntPtr CPDESoftMask_GetName(IntPtr hSoftMask);

		[System.Runtime.InteropServices.DllImport( "igPDF21nu.dll" )]
		private static extern IntPtr CPDESoftMask_Create(IntPtr hDoc, ImGearPDESoftMaskCreateFlags nType, IntPtr hXGroup);

		[System.Runtime.InteropServices.DllImport( "igPDF21nu.dll" )]
		private static extern IntPtr CPDESoftMask_CreateFromName(IntPtr hName);

		[System.Runtime.InteropServices.DllImport( "igPDF21nu.dll" )]
		private static extern IntPtr CPDESoftMask_AcquireForm(IntPtr hSoftMask, [In] ImGearPDFFixedMatrix x_matrix);

		[System.Runtime.InteropServices.DllImport( "igPDF21nu.dll" )]
		private static extern void CPDESoftMask_SetXGroup(IntPtr hSoftMask, IntPtr hForm);

		[System.Runtime.InteropServices.DllImport( "igPDF21nu.dll" )]
		private static extern int CPDESoftMask_GetBackdropColor(IntPtr hSoftMask, [System.Runtime.InteropServices.MarshalAs( System.Runtime.InteropServices.UnmanagedType.LPArray)] int[] value, int length);

		[System.Runtime.InteropServices.DllImport( "igPDF21nu.dll" )]
		private static extern void CPDESoftMask_SetBackdropColor(IntPtr hSoftMask, [System.Runtime.InteropServices.MarshalAs( System.Runtime.InteropServices.UnmanagedType.LPArray)] int[] colorValues, int length);

		/// <summary>
		/// Wraps a handle already obtained from the native library. No native call is made here.
		/// </summary>
		internal ImGearPDESoftMask(System.IntPtr hSoftMask)
		{
			hObj = hSoftMask;
		}

		/// <summary>
		///  Construct a new soft mask
		/// </summary>
		/// <param name="document">An ImGearPDFDocument object.</param>
		/// <param name="type">An ImGearPDESoftMaskCreateFlags value.</param>
		/// <param name="form">An ImGearPDEForm object.</param>
		///
		/// <remarks>
		/// <para>
		/// The form indicates that the soft mask is to be taken from an existing form.
		/// In this case, the supplied form will be used as the softmask.
		/// </para>
		/// </remarks>
		public ImGearPDESoftMask(ImGearPDFDocument document, ImGearPDESoftMaskCreateFlags type, ImGearPDEForm form)
		{
			// Native failures surface as managed exceptions and are passed to HandleError. If
			// HandleError returns, hObj keeps its default value.
			try
			{
				// A null form is accepted and is sent as a zero handle instead of a group handle.
				hObj = CPDESoftMask_Create( document.hCSouce.hDoc, type, form != null ? form.hObj : System.IntPtr.Zero );
			}
			catch(System.Exception e)
			{
				HandleError( e );
			}
		}

		/// <summary>
		/// Same as the public constructor, but for callers that hold the content source rather than
		/// the document.
		/// </summary>
		internal ImGearPDESoftMask(ImGearPDFCSource csource, ImGearPDESoftMaskCreateFlags type, ImGearPDEForm form)
		{
			try
			{
				hObj = CPDESoftMask_Create( csource.hDoc, type, form != null ? form.hObj : System.IntPtr.Zero );
			}
			catch(System.Exception e)
			{
				HandleError( e );
			}
		}

		/// <summary>
		///  Construct a soft mask from a name
		/// </summary>
		/// <param name="name">An ImGearPDFAtom representing an existing soft mask</param>
		///
		/// <remarks>
		/// <para>
		/// The name used with the constructor can be used to identify an extant soft mask
		/// in a PDF document. If no name is given, an empty name is used.
		/// </para>
		/// </remarks>
		public ImGearPDESoftMask(ImGearPDFAtom name)
		{
			try
			{
				// A null name is replaced by a default-constructed atom, so the native call always
				// receives an atom handle.
				if ( name == null )
					name = new ImGearPDFAtom();
				hObj = CPDESoftMask_CreateFromName( name.hObj );
			}
			catch(System.Exception e)
			{
				HandleError( e );
			}
		}

		/// <summary>
		///  The mask name, if present
		/// </summary>
		///
		/// <remarks>
		/// <para>
		/// This property represents the entry for the name of the mask in a
		/// ExtGState dictionary.
		/// </para>
		/// </remarks>
		public ImGearPDFAtom Name
		{
			get
			{
				ImGearPDFAtom returnVal = null;
				try
				{
					// Each read wraps the returned handle in a new atom object. If HandleError
					// returns, the property yields null.
					returnVal = new ImGearPDFAtom( CPDESoftMask_GetName( hObj ) );
				}
				catch(System.Exception e)
				{
					HandleError( e );
				}
				return returnVal;
			}
		}

		/// <summary>
		/// Acquires the mask's form under the given matrix. Each call returns a new wrapper, or
		/// null if HandleError returns.
		/// </summary>
		public ImGearPDEForm GetForm(ImGearPDFFixedMatrix matrix)
		{
			ImGearPDEForm returnVal = null;
			try
			{
				returnVal = new ImGearPDEForm( CPDESoftMask_AcquireForm( hObj, matrix ) );
			}
			catch (System.Exception e) { HandleError( e ); }
			return returnVal;
		}

		public void SetForm(ImGearPDEForm form)
		{
			try
			{
				// A null form throws when hObj is read inside the try, so the exception reaches
				// HandleError rather than the caller.
				CPDESoftMask_SetXGroup( hObj, form.hObj );
			}
			catch (System.Exception e) { HandleError( e ); }
		}

		/// <summary>
		///  Get the softmask backdrop color
		///  </summary>
		/// <returns>An array of integers corresponding to the color values.</returns>
		///  
		/// <remarks>
		/// <para>
		/// The soft mask backdrop color has the colour space of its group as a colour space.
		/// This color is used as the initial state for the compositing done by the group.
		/// The values of this array represent the colour values in that colour space.
		/// </para>
		/// </remarks>
		public int[] GetBackdropColor()
		{
			int[] returnVal = null;
			try
			{
				// This is a two-step query. The first call passes no buffer and a length of zero,
				// and its result sizes the array. The second call fills that array. A count of
				// zero gives an empty array.
				int nCount = CPDESoftMask_GetBackdropColor( hObj, null, 0 );
				returnVal = new int[nCount];
				int nCount2 = CPDESoftMask_GetBackdropColor( hObj, returnVal, returnVal.Length );
			}
			catch (System.Exception e) { HandleError( e ); }
			return returnVal;
		}

		/// <summary>
		///  Set the soft mask backdrop color
		///  </summary>
		/// <param name="colorValues">An array of integers corresponding to the new color values.</param>
		///
		/// <remarks>
		/// <para>
		/// The soft mask backdrop color has the colour space of its group as a colour space.
		/// </para>
		/// </remarks>
		public void SetBackdropColor(int[] colorValues)
		{
			try
			{
				// The length argument always equals the array's own length. A null array throws on
				// Length inside the try and is routed to HandleError.
				CPDESoftMask_SetBackdropColor( hObj, colorValues, colorValues.Length );
			}
			catch (System.Exception e) { HandleError( e ); }
		}
	}
}
