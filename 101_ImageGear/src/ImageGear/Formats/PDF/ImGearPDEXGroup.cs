using System;

namespace ImageGear.Formats.PDF
{
	/// <summary>
	/// Representation of a PDF transparency group XObject
	/// </summary>
	///
	/// <remarks>
	/// <para>
	/// A transparency group XObject is contained in the value of a <b>G</b> key in a soft mask
	/// dictionary. It is a special PDF form object that also has properties <b>I</b> and <b>K</b>.
	/// A transparency group XObject shall have <b>Type</b> and <b>Subtype</b> entries with values
	/// <b>XObject</b> and <b>Form</b> respectively, as in the encapsulated dictionary, as well
	/// as a Group entry with values being a dictionary whose elements specify the following:
	/// <list type="bullet">
	/// <item><b>I</b> (isolated) - the value of isolated flag.</item>
	/// <item><b>K</b> (knockout) - the value of knockout flag.</item>
	/// <item><b>CS</b> (colour space) - the colour space in which the effects of group compositing shall be applied.</item>
	/// </list>
	/// Two <i>boolean</i> flags are used for transparency group attributes: a group flag is
	/// <i>isolated</i> when it has a value of <c>true</c>, and that group flag is <i>knockout</i>
	/// when it has a value of <c>true</c>.
	/// </para>
	/// </remarks>
	public sealed class ImGearPDEXGroup : ImGearPDEElement
	{
		/// <summary>
		/// The getters return bool with the default marshalling, which is a 4-byte Win32 BOOL. The
		/// setters take a 16-bit value, so their argument goes through BoolToUint.
		/// </summary>
		[System.Runtime.InteropServices.DllImport( "igPDF21nu.dll" )]
		private static extern bool CPDEXGroup_GetIsolated(IntPtr hPDEXGroup);
	
		[System.Runtime.InteropServices.DllImport( "igPDF21nu.dll" )]
		private static extern void CPDEXGroup_SetIsolated(IntPtr hPDEXGroup,ushort bIsolated);

		[System.Runtime.InteropServices.DllImport( "igPDF21nu.dll" )]
		private static extern bool CPDEXGroup_GetKnockout(IntPtr hPDEXGroup);

		[System.Runtime.InteropServices.DllImport( "igPDF21nu.dll" )]
		private static extern void CPDEXGroup_SetKnockout(IntPtr hPDEXGroup, ushort bKnockout);

		[System.Runtime.InteropServices.DllImport( "igPDF21nu.dll" )]
		private static extern IntPtr CPDEXGroup_Create(IntPtr hDoc, ImGearPDEXGroupCreateFlags nOptions);
		
		[System.Runtime.InteropServices.DllImport( "igPDF21nu.dll" )]
		private static extern IntPtr CPDEXGroup_AcquireColorSpace(IntPtr hPDEXGroup);

		[System.Runtime.InteropServices.DllImport( "igPDF21nu.dll" )]
		private static extern void CPDEXGroup_SetColorSpace(IntPtr hPDEXGroup, IntPtr hColorSpace);

		internal ImGearPDEXGroup(System.IntPtr hPDEObj)
		{
			hObj = hPDEObj;
		}

		public ImGearPDEXGroup(ImGearPDFDocument document, ImGearPDEXGroupCreateFlags options)
		{
			try
			{
				// The native document handle is taken from the document's content source. On
				// error, HandleError is called and hObj stays unset.
				hObj = CPDEXGroup_Create( document.hCSouce.hDoc, options );
			}
			catch(System.Exception e)
			{
				HandleError( e );
			}
		}

		/// <summary>
		/// Internal variant that takes the content source directly instead of the document.
		/// </summary>
		internal ImGearPDEXGroup(ImGearPDFCSource csource, ImGearPDEXGroupCreateFlags options)
		{
			try
			{
				hObj = CPDEXGroup_Create( csource.hDoc, options );
			}
			catch(System.Exception e)
			{
				HandleError( e );
			}
		}

		/// <summary>
		///  Attribute used to define form isolated state
		/// </summary>
		/// <remarks>
		/// <para>
		/// This property controls whether the group is an isolated transparency group or not.
		/// When set to true,
		/// the transparency group will have the isolated attribute - the initial backdrop for its 
		/// compositing is fully transparent (alpha value zero for all colour components); otherwise, it is the 
		/// backdrop of the group's parent.
		/// </para>
		/// </remarks>
		public bool Isolated
		{
			get
			{
				// Starts as false, so an error passed to HandleError reports the group as not
				// isolated.
				bool returnVal = false;
				try
				{
					returnVal = CPDEXGroup_GetIsolated( hObj );
				}
				catch(System.Exception e)
				{
					HandleError( e );
				}
				return returnVal;
			}
			set
			{
				try
				{
					// Converted to ushort to match the 16-bit flag parameter of the native setter.
					CPDEXGroup_SetIsolated( hObj, ImGearPDF.BoolToUint( value ) );
				}
				catch(System.Exception e)
				{
					HandleError( e );
				}
			}
		}

		/// <summary>
		///  Attribute used to define form knockout state
		/// </summary>
		/// <remarks>
		/// <para>
		/// This property controls whether the group is a knockout transparency group or not.
		/// When set to true, the state of the transparency group will have knockout
		/// attribute; otherwise, it will inherit the value of the knockout attribute from its parent.
		/// </para>
		/// </remarks>
		public bool Knockout
		{
			get
			{
				// Starts as false, so an error passed to HandleError reports the group as not
				// knockout.
				bool returnVal = false;
				try
				{
					returnVal = CPDEXGroup_GetKnockout( hObj );
				}
				catch(System.Exception e)
				{
					HandleError( e );
				}
				return returnVal;
			}
			set
			{
				try
				{
					CPDEXGroup_SetKnockout( hObj, ImGearPDF.BoolToUint( value ) );
				}
				catch(System.Exception e)
				{
					HandleError( e );
				}
			}
		}

		/// <summary>
		/// Each call returns a new colour space wrapper, or null if HandleError returns.
		/// </summary>
		public ImGearPDEColorSpace GetColorSpace()
		{
			ImGearPDEColorSpace returnVal = null;
			try
			{
				returnVal = new ImGearPDEColorSpace( CPDEXGroup_AcquireColorSpace( hObj ) );
			}
			catch (System.Exception e) { HandleError( e ); }
			return returnVal;
		}

		public void SetColorSpace(ImGearPDEColorSpace colorSpace)
		{
			try
			{
				// A null colour space throws when hObj is read inside the try and is routed to
				// HandleError.
				CPDEXGroup_SetColorSpace( hObj, colorSpace.hObj );
			}
			catch (System.Exception e) { HandleError( e ); }
		}
	}
}
