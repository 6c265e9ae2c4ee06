using System;
using System.Runtime.InteropServices;

#pragma warning disable 1591

namespace ImageGear.Formats.PDF
{	
	/// <summary>
	/// ImGearPDFDestination class holds the cooked version of a PDF destination.
	/// </summary>
	/// <remarks>
	///	<para> 
 	///	ImGearPDFDestination class is used for exposing the PDF destination operability.
	///	Destinations are always within some document, so operations that actually
	///	access the underlying PDF implementation pass the document in to be accessed.
	/// </para>
	///	<para>
	///	Destinations typically appear in the PDF doc's name dictionary but may
	///	also appear as values of other dictionaries, i.e.g the open action
	///	dictionary.
	///	</para>
	/// </remarks>

	public sealed class ImGearPDFDestination : ImGearPDFObject
	{

		/// <summary>
		/// Four overloads bind the same native entry point. Each passes exactly one attribute by
		/// reference (page number, fit type, rect or zoom) and IntPtr.Zero for the rest, so each
		/// property reads one attribute per call.
		/// </summary>
		[DllImport("igPDF21nu.dll", EntryPoint = "CPDDestination_GetExplicitAttrs")]
		private static extern void
		CPDDestination_GetExplicitAttrs(IntPtr destination,
								  		ref int pageNum,
								  		IntPtr fitType, 
								  		IntPtr rect, 
								  		IntPtr zoom );
		
		[DllImport("igPDF21nu.dll", EntryPoint = "CPDDestination_GetExplicitAttrs")]
		private static extern void
		CPDDestination_GetExplicitAttrs(IntPtr destination,
										IntPtr pageNum,
										ref IntPtr fitType, 
										IntPtr rect, 
										IntPtr zoom );
		
			
		[DllImport("igPDF21nu.dll", EntryPoint = "CPDDestination_GetExplicitAttrs")]
		private static extern void
		CPDDestination_GetExplicitAttrs(IntPtr destination,
										IntPtr pageNum,
										IntPtr fitType, 
										IntPtr rect, 
										ref int zoom );

		[DllImport("igPDF21nu.dll", EntryPoint = "CPDDestination_GetType")]
		private static extern ImGearPDFDestinationType
		CPDDestination_GetType(IntPtr destination);
		
		[DllImport("igPDF21nu.dll", EntryPoint = "CPDDestination_Create")]
		private static extern IntPtr
		CPDDestination_Create(IntPtr doc, 
                              IntPtr page, 
                              IntPtr fitType,
                              [In] ImGearPDFFixedRect rect,
                              int zoom, 
                              int pageNum);
			
		[DllImport("igPDF21nu.dll", EntryPoint = "CPDDestination_Delete")]
        private static extern void
        CPDDestination_Delete(IntPtr pDestination);	
			
		[DllImport("igPDF21nu.dll", EntryPoint = "CPDDestination_Remove")]
        private static extern void
        CPDDestination_Remove(IntPtr pDestination);
        
        [DllImport("igPDF21nu.dll", EntryPoint = "CPDDestination_GetExplicitAttrs")]
		private static extern void
		CPDDestination_GetExplicitAttrs(IntPtr destination,
							            IntPtr pageNum,
							            IntPtr fitType,
                                        [In, Out] ImGearPDFFixedRect rect,
							            IntPtr zoom);

		[DllImport("igPDF21nu.dll", EntryPoint = "CPDDestination_GetNamedAttrs")]
        private static extern IntPtr
        CPDDestination_GetNamedAttrs(IntPtr pDestination);

		[DllImport("igPDF21nu.dll", EntryPoint = "CPDDestination_Resolve")]
        private static extern IntPtr
        CPDDestination_Resolve(IntPtr pDestination, IntPtr pDoc);
      
        internal ImGearPDFDestination(IntPtr pDestination)	
		{
			m_obj = pDestination;
		}

		public ImGearPDFDestination(ImGearPDFDocument document,
									ImGearPDFPage page,
									ImGearPDFAtom fitType,
									ImGearPDFFixedRect rect,
									int zoom,
									int pageNumber)
		{
			try 
			{
				// A null fitType is replaced by a default atom so a handle is always passed.
				// document and page must not be null, because their native handles are read first.
				if( fitType == null )
					fitType = new ImGearPDFAtom();
                m_obj = CPDDestination_Create(document.m_doc.m_obj, page.m_page.m_obj,
                    fitType.m_obj, rect, zoom, pageNumber);
			}
			catch (Exception ex) 
			{
				HandleException(ex);
			}
		}

		/// <summary>
		/// Returns the physical position, i.e. physical page number of the PDF page
		/// to be jumped to by this destination, i.e. jumping to the first physical
		/// PDF page would return 1.
		/// </summary>
		public int PageNumber
		{
			get
			{
				int pageNum = 0;
				try 
				{
                    // pageNum starts at 0 and stays 0 if the call fails. Real page numbers are
                    // 1-based, as described above, so 0 never collides with a real page.
                    CPDDestination_GetExplicitAttrs(m_obj, ref pageNum,
                        System.IntPtr.Zero, System.IntPtr.Zero, System.IntPtr.Zero);
                }
				catch (Exception ex) 
				{
					HandleException(ex);
				}
				return pageNum;
			}
		}

		/// <summary>
		/// Returns the fittype of this destination, if one exists.
		/// </summary>
		public ImGearPDFAtom FitType
		{
			get
			{
				ImGearPDFAtom fitType = new ImGearPDFAtom();
				try 
				{
                    // The native call writes the atom handle directly into the new atom's m_obj
                    // field. If it fails, the default-constructed atom is returned.
                    CPDDestination_GetExplicitAttrs(m_obj, System.IntPtr.Zero, ref fitType.m_obj,
                        System.IntPtr.Zero, System.IntPtr.Zero);
                }
				catch (Exception ex) 
				{
					HandleException(ex);
				}
				return fitType;
			}
		}

		/// <summary>
		/// Returns the zoom factor value for this destination, if one exists.
		/// </summary>
		public int Zoom
		{
			get
			{
				int zoom = 0;
				try 
				{
                    CPDDestination_GetExplicitAttrs(m_obj, System.IntPtr.Zero,
                        System.IntPtr.Zero, System.IntPtr.Zero, ref zoom);
                }
				catch (Exception ex) 
				{
					HandleException(ex);
				}
				return zoom;
			}
		}

        /// <summary>
        /// Returns the type of this destination (explicit or named).
        /// </summary>
        public ImGearPDFDestinationType Type
        {
            get
            {
                // INVALID is what the property reports when the native call fails.
                ImGearPDFDestinationType value = ImGearPDFDestinationType.INVALID;
                try
                {
                    value = CPDDestination_GetType(m_obj);
                }
                catch (Exception ex)
                {
                    HandleException(ex);
                }
                return value;
            }
        }
  
        internal override void FreeResource()
        {
            CPDDestination_Delete(m_obj);
        }

        /// <summary>
        /// Removes this destination from the underlying PDF document.
        /// </summary>
        public void Remove()
        {
            try
            {
                CPDDestination_Remove(m_obj);
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }

        /// <summary>
        /// Returns the rectangle of this destination, if one exists.
        /// </summary>
        public ImGearPDFFixedRect GetRect()
        {
            ImGearPDFFixedRect rect = new ImGearPDFFixedRect();
            try
            {
                // rect is allocated here and filled in place through the [In, Out] overload. On
                // failure it is returned with its constructed values.
                CPDDestination_GetExplicitAttrs(m_obj, System.IntPtr.Zero, System.IntPtr.Zero, rect, System.IntPtr.Zero);
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
            return rect;
        }

        /// <summary>
        /// Returns the name of this destination, if it is named.
        /// </summary>
        public ImGearPDFBasObj GetName()
        {
            ImGearPDFBasObj value = null;
            try
            {
                // CookObject builds the managed object from the handle the native call returns for
                // the name.
                value = ImGearPDFBasObj.CookObject(CPDDestination_GetNamedAttrs(m_obj));
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
            return value;
        }

        /// <summary>
        /// Resolves the destination within the specified document.
        /// </summary>
        /// <returns>The destination.</returns>
        public ImGearPDFDestination Resolve(ImGearPDFDocument document)
        {
            ImGearPDFDestination destination = null;
            try
            {
                // document must not be null. The returned handle is wrapped as is.
                destination = new ImGearPDFDestination(CPDDestination_Resolve(m_obj, document.m_doc.m_obj));
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
            return destination;
        }
    }
}
