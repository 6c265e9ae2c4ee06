/*
 * Carries two native pointers and a page number between calls.
 */
using System;

namespace A
{
	internal struct AnnotationFilterInfo
	{
		public IntPtr nxt;
		public IntPtr doc;
		public int page_num;
		short small_mem;
	} // AnnotationFilterInfo
} // A
