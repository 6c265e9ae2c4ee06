/*
 * Wraps a native PDF annotation handle and exposes its subtype, bounding rectangle, flags and
 * underlying object through calls into igPDF21nu.dll. Each public member forwards the stored
 * handle to one native function. If that call throws, the member passes the exception to
 * SetExceptionObject and returns a fallback value instead of rethrowing. DeleteObject is the one
 * member that lets exceptions escape.
 */
using System;
using System.Runtime.InteropServices;
using ImageGear.Formats.PDF;

namespace A
{
	// Represents the annotation that is displayed on a page of PDF.
	internal sealed class PdfAnnotation : ImGearPDFObject
	{
		/// <summary>
		/// Stores the native pointer as given, so this wrapper and its callers refer to the same
		/// native annotation.
		/// </summary>
		internal PdfAnnotation(IntPtr annotation) {
			_obj = annotation;
		} // PdfAnnotation

		#region DLL Imports

		[DllImport("igPDF21nu.dll", EntryPoint = "CPDAnnotation_GetSubtype")]
		static extern IntPtr CPDAnnotation_GetSubtype(IntPtr thisPDAnnotation);

		/// <summary>
		/// The rectangle is passed In and Out as a pointer, so the native side writes the bounds
		/// into the caller's object.
		/// </summary>
		[DllImport("igPDF21nu.dll", EntryPoint="CPDAnnotation_GetRect")]
		static extern void CPDAnnotation_GetRect(   IntPtr thisPDAnnotation, [
													 In, Out, MarshalAs (UnmanagedType.LPStruct)
													 ] ImGearPDFFixedRect rcBound
												 );

		[DllImport("igPDF21nu.dll", EntryPoint = "CPDAnnotation_GetFlags")]
		static extern AnnotationFlags CPDAnnotation_GetFlags(IntPtr thisPDAnnotation);

		[DllImport("igPDF21nu.dll", EntryPoint = "CPDAnnotation_SetFlags")]
		static extern void CPDAnnotation_SetFlags(  IntPtr thisPDAnnotation,
													AnnotationFlags flags
												 );

		[DllImport("igPDF21nu.dll", EntryPoint = "CPDAnnotation_Delete")]
		static extern void CPDAnnotation_Delete(IntPtr thisPDAnnotation);

		[DllImport("igPDF21nu.dll", EntryPoint = "CPDAnnotation_GetCosObj")]
		static extern IntPtr CPDAnnotation_GetCosObj(IntPtr thisPDAnnotation);
		#endregion

		/// <summary>
		/// Returns null when the native call throws, after the exception has been recorded.
		/// </summary>
		public ImGearPDFAtom Subtype {
			get {
				ImGearPDFAtom type = null;
				try {
					IntPtr atom = CPDAnnotation_GetSubtype (_obj);
					type = new ImGearPDFAtom (atom);
				}
				catch (Exception ex) {
					SetExceptionObject (ex);
				}
				return type;
			}
		} // Subtype

		/// <summary>
		/// A new rectangle is created first, so a failed native call still returns an object,
		/// holding default values.
		/// </summary>
		public ImGearPDFFixedRect BoundingRect {
			get {
				ImGearPDFFixedRect rect = new ImGearPDFFixedRect ();
				try {
					CPDAnnotation_GetRect(_obj, rect);
				}
				catch (Exception ex) {
					SetExceptionObject (ex);
				}
				return rect;
			}
		} // BoundingRect

		/// <summary>
		/// The getter returns 0, meaning no flags, when the native call fails. The setter records
		/// the error and leaves the flags unchanged.
		/// </summary>
		public AnnotationFlags Flags {
			get {
				AnnotationFlags flags = 0;
				try { 
					flags = CPDAnnotation_GetFlags(_obj);
				}
				catch (Exception ex) {
					SetExceptionObject (ex);
				}
				return flags;
			}
			set {
				try {
					CPDAnnotation_SetFlags(_obj, value);
				}
				catch (Exception ex) {
					SetExceptionObject (ex);
				}
			}
		} // Flags

		/// <summary>
		/// Not wrapped in try/catch, so native exceptions reach the caller.
		/// </summary>
		internal override void DeleteObject() {
			CPDAnnotation_Delete(_obj);
		} // DeleteObject

		/// <summary>
		/// Wraps the returned native pointer in a managed object, or returns null if the call
		/// throws.
		/// </summary>
		public ImGearPDFBasObj GetCosObject() {
			ImGearPDFBasObj pGearPDFBasObj = null;

			try {
				pGearPDFBasObj = ImGearPDFBasObj.WrapGearPDFBasObj (CPDAnnotation_GetCosObj (_obj));
			}
			catch (Exception ex) {
				SetExceptionObject (ex);
			}
			return pGearPDFBasObj;
		} // GetCosObject
	} // PdfAnnotation
} // A
