/*
 * Wraps a native annotation handle held in m_obj and exposes its subtype, rectangle, flags and
 * underlying object through calls into igPDF21nu.dll. Each accessor catches any exception and
 * passes it to HandleException; if that returns, the accessor yields its preset default.
 * FreeResource deletes the native annotation.
 */
using System;
using System.Runtime.InteropServices;

#pragma warning disable 1591

namespace ImageGear.Formats.PDF
{
	internal sealed class PDAnnotation : ImGearPDFObject
	{
		[DllImport("igPDF21nu.dll", EntryPoint="CPDAnnotation_GetSubtype")]
        private static extern IntPtr
        CPDAnnotation_GetSubtype(IntPtr pAnno);

		/// <summary>
		/// The rectangle is marshalled In/Out as a pointer to the struct, so the native call fills
		/// in the caller's instance.
		/// </summary>
		[DllImport("igPDF21nu.dll", EntryPoint="CPDAnnotation_GetRect")]
        private static extern void
        CPDAnnotation_GetRect(IntPtr pAnno, [In, Out, MarshalAs(UnmanagedType.LPStruct)] ImGearPDFFixedRect rect);

        [DllImport("igPDF21nu.dll", EntryPoint = "CPDAnnotation_GetFlags")]
        private static extern ANNOFLAGS
        CPDAnnotation_GetFlags(IntPtr pAnno);

		[DllImport("igPDF21nu.dll", EntryPoint = "CPDAnnotation_SetFlags")]
        private static extern void
        CPDAnnotation_SetFlags(IntPtr pAnno, ANNOFLAGS flags);

		[DllImport("igPDF21nu.dll", EntryPoint="CPDAnnotation_Delete")]
        private static extern void
        CPDAnnotation_Delete(IntPtr pAnno);

		[DllImport("igPDF21nu.dll", EntryPoint="CPDAnnotation_GetCosObj")]
        private static extern IntPtr
        CPDAnnotation_GetCosObj(IntPtr pAnno);

		internal PDAnnotation(IntPtr pAnno)
		{
			this.m_obj = pAnno;
		}

		public ImGearPDFAtom Subtype
		{
			get
			{
				ImGearPDFAtom atom = null;
				try 
				{
					IntPtr pAtom = CPDAnnotation_GetSubtype(m_obj);
					// The returned pointer is wrapped without a zero check, so a zero pointer
					// still yields an atom object rather than null.
					atom = new ImGearPDFAtom(pAtom);
				}
				catch (Exception ex) 
				{
					HandleException(ex);
				}
				return atom;
			}
		}

		public ImGearPDFFixedRect Rect
		{
			get
			{
				// Created before the call, so an empty rectangle is returned if the native call
				// throws.
				ImGearPDFFixedRect rect = new ImGearPDFFixedRect();
				try 
				{
                    CPDAnnotation_GetRect(m_obj, rect);
                }
				catch (Exception ex) 
				{
					HandleException(ex);
				}
				return rect;
			}
		}

		public ANNOFLAGS Flags
		{
			get
			{
				// NONE is what the getter returns if the native call throws.
				ANNOFLAGS flags = ANNOFLAGS.NONE;
				try 
				{
                    flags = CPDAnnotation_GetFlags(m_obj);
                }
				catch (Exception ex) 
				{
					HandleException(ex);
				}
				return flags;
			}
			set
			{
				try 
				{
                    CPDAnnotation_SetFlags(m_obj, value);
                }
				catch (Exception ex) 
				{
					HandleException(ex);
				}
			}
		}

        internal override void FreeResource()
        {
            CPDAnnotation_Delete(m_obj);
        }

        public ImGearPDFBasObj GetCosObj()
		{
			ImGearPDFBasObj cosObj = null;
			try 
			{
                // cosObj stays null if either the native call or CookObject throws.
                cosObj = ImGearPDFBasObj.CookObject(CPDAnnotation_GetCosObj(m_obj));
            }
			catch (Exception ex) 
			{
				HandleException(ex);
			}
			return cosObj;
		}
    }
}
