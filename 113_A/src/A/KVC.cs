/*
 * Declares, nested inside KVC, a serializable exception type derived from ArgumentException whose
 * four constructors pass the message, parameter name and inner exception straight to the base
 * class.
 */
using System;
using System.Windows;
using System.Diagnostics.Contracts;
using System.Diagnostics.CodeAnalysis;

namespace A
{
   internal class KVC
   {
		[Serializable]
		internal class IGExcelPaginationException : ArgumentException
		{
			public IGExcelPaginationException(string message)
				: base(message)
			{
			}
			public IGExcelPaginationException(string message, Exception innerException)
				: base(message, innerException)
			{
			}
			public IGExcelPaginationException(string message,
				string paramName)
				: base(message, paramName)
			{
			}
			public IGExcelPaginationException(string message, string paramName,
				Exception innerException)
				: base(message, paramName, innerException)
			{
			}
		}
   }
}
