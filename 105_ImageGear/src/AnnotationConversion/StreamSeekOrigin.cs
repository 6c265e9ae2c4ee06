using System;

namespace AnnotationConversion
{
	/// <summary>
	/// Where a seek in a binary page stream counts from.
	/// </summary>
	internal enum StreamSeekOrigin
	{
		Begin,
		Current,
		End
	}
}
