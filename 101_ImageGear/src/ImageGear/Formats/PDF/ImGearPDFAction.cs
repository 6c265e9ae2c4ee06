using System;
using System.Runtime.InteropServices;
using ImageGear.Core;
using System.Text;

#pragma warning disable 1591

namespace ImageGear.Formats.PDF
{
	/// <summary>
	/// ImGearPDFAction class holds the cooked version of a PDF action.
	/// </summary>
	/// <remarks>
	///	<para> 
 	///	ImGearPDFAction class is used for exposing the PDF action operability.
	///	Action types exposed are:
    ///		Goto		- ImGearPDFDestination class,
    ///		GotoR		- ImGearPDFDestination class along with ImGearPDFFileSpec class
    ///					  that holds the name of the specified file to be opened,
    ///		Launch		- ImGearPDFFileSpec class that holds the name of the specified
    ///					  file to be opened.
	/// </para>
	/// </remarks>

	public sealed class ImGearPDFAction : ImGearPDFObject
	{

		/// <summary>
		/// Returns an atom handle. Type wraps it only when it is non-zero and otherwise returns
		/// null.
		/// </summary>
		[DllImport("igPDF21nu.dll", EntryPoint="CPDAction_GetType")]
        private static extern IntPtr
        CPDAction_GetType(IntPtr pAction);

		[DllImport("igPDF21nu.dll", EntryPoint="CPDAction_Create")]
        private static extern IntPtr
        CPDAction_Create(IntPtr pDoc, IntPtr pType);

        [DllImport("igPDF21nu.dll", EntryPoint="CPDAction_CreateFromDestination")]
        private static extern IntPtr
        CPDAction_CreateFromDestination(IntPtr pDoc, IntPtr pDest,
                                        IntPtr pDestDoc);

		[DllImport("igPDF21nu.dll", EntryPoint="CPDAction_CreateFromFileName")]
        private static extern IntPtr
        CPDAction_CreateFromFileName(IntPtr pDoc, IntPtr pType,
                                     [ MarshalAs(UnmanagedType.LPStr)] string fileSpec);

		[DllImport("igPDF21nu.dll", EntryPoint="CPDAction_Delete")]
        private static extern void
        CPDAction_Delete(IntPtr pAction);

		[DllImport("igPDF21nu.dll", EntryPoint="CPDAction_GetDict")]
        private static extern IntPtr
        CPDAction_GetDict(IntPtr pAction);

		[DllImport("igPDF21nu.dll", EntryPoint="CPDAction_GetDest")]
        private static extern IntPtr
        CPDAction_GetDest(IntPtr pAction);

		[DllImport("igPDF21nu.dll", EntryPoint="CPDAction_GetFileSpec")]
        private static extern int
        CPDAction_GetFileSpec(IntPtr pAction,
					  		  [ MarshalAs(UnmanagedType.LPStr)] StringBuilder fileSpec,
					  		  int fileSpecMaxLen);

        internal ImGearPDFAction(IntPtr pAction)
		{
			m_obj = pAction;
		}

		/// <summary>
		/// Creates an ImGearPDFAction object associated with the specified document
		/// and specified action type.
		/// </summary>
		public ImGearPDFAction(ImGearPDFDocument document, ImGearPDFAtom type)
		{
			try 
			{
                // A null type is replaced by a default-constructed ImGearPDFAtom, so the native
                // call always receives an atom handle.
                if (type == null)
                    type = new ImGearPDFAtom();
                m_obj = CPDAction_Create(document.m_doc.m_obj, type.m_obj);
            }
			catch (Exception ex) 
			{
				HandleException(ex);
			}
		}

		/// <summary>
		/// Creates an ImGearPDFAction object associated with the specified document
		/// and containing the specified destination.
		/// </summary>
		public ImGearPDFAction(ImGearPDFDocument document, ImGearPDFDestination destination)
		{
			try 
			{
                // The document is passed twice: once as the owner of the action and once as the
                // document holding the destination. An action built here always targets a
                // destination in the same document.
                m_obj = CPDAction_CreateFromDestination(document.m_doc.m_obj,
                    destination.m_obj, document.m_doc.m_obj);
            }
			catch (Exception ex) 
			{
				HandleException(ex);
			}
		}

		/// <summary>
		/// Creates an ImGearPDFAction object associated with the specified document
		/// and specified action type (t_go_to_r or t_launch).
		/// </summary>
		public ImGearPDFAction(ImGearPDFDocument document, ImGearPDFAtom type, string fileName)
		{
			try 
			{
                // As in the type-only constructor, a null type becomes a default atom before the
                // file name is attached.
                if (type == null)
                    type = new ImGearPDFAtom();
                m_obj = CPDAction_CreateFromFileName(document.m_doc.m_obj, type.m_obj, fileName);
            }
			catch (Exception ex) 
			{
				HandleException(ex);
			}
		}

		/// <summary>
		/// Returns the type of this action (n_action, t_goto, t_goto_r, t_launch).
		/// </summary>
		public ImGearPDFAtom Type
		{
			get
			{
				ImGearPDFAtom atom = null;
				try 
				{
					IntPtr pAtom = CPDAction_GetType(m_obj);
					if( pAtom != IntPtr.Zero )
					{
						atom = new ImGearPDFAtom(pAtom);
					}
				}
				catch (Exception ex) 
				{
					HandleException(ex);
				}

				return atom;
			}
		}

        internal override void FreeResource()
        {
            CPDAction_Delete(m_obj);
        }

        /// <summary>
		/// Returns the action dictonary for the specified action.
		/// </summary>
		/// <returns>The basic dictionary.</returns>
		public ImGearPDFBasDict GetDictionary()
		{
			ImGearPDFBasDict dict = null;
			try 
			{
				IntPtr pDict = CPDAction_GetDict(m_obj);
				if( pDict != IntPtr.Zero )
				{
					dict = new ImGearPDFBasDict(pDict);
				}
			}
			catch (Exception ex) 
			{
				HandleException(ex);
			}
			return dict;
		}

		/// <summary>
		/// Gets the destination corresponding to this action.
		/// </summary>
		/// <returns>The destination, or null.</returns>
		public ImGearPDFDestination GetDestination()
		{
			ImGearPDFDestination destination = null;
			try 
			{
				IntPtr pDestination = CPDAction_GetDest(m_obj);
				if( pDestination != IntPtr.Zero )
				{
					destination = new ImGearPDFDestination(pDestination);
				}
			}
			catch (Exception ex) 
			{
				HandleException(ex);
			}
			return destination;
		}

		/// <summary>
		/// Gets the file name for this action.
		/// </summary>
		/// <returns>The file name, or null.</returns>
		public string GetFileName()
		{
			StringBuilder filename = null;
			try 
			{
				// Get the length of the filename first.
				int titleLen=0;
				try
				{
					// Called with a null buffer and size 0, this only asks for the length. A
					// failure is reported as a warning instead of going through HandleException,
					// so an action without a file spec yields null.
					titleLen = CPDAction_GetFileSpec(m_obj, null, 0);
				}
				catch (Exception)
				{
                    ImGearWarning.Warn(ImGearErrorCodes.IG_ERROR_OPERATION_NOT_SUPPORTED, $"Error calling {nameof(CPDAction_GetFileSpec)}, exception handled.");
				}
				// A zero or negative length means there is no file name, and the method returns
				// null. A length of 12 allocates 13 to fit the terminating NUL, and the second
				// call is bounded by that size.
				if( titleLen > 0 )
				{
					filename = new StringBuilder("", titleLen+1);
                    int retVal = CPDAction_GetFileSpec(m_obj, filename, titleLen + 1);
                }
            }
			catch (Exception ex) 
			{
				HandleException(ex);
			}
			return filename?.ToString();
		}
    }
}
