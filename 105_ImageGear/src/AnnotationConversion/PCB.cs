using System;

namespace AnnotationConversion
{
	/// <summary>
	/// The access a binary page stream is opened for.
	/// </summary>
	internal enum PCB
	{
		Read,
		Write,
		ReadWrite
	}
}
