using System.Collections.Generic;
using System.IO;

namespace A
{
	/// <summary>
	/// File helpers of the SVG converters: H lists the files of a folder that match a pattern.
	/// </summary>
	internal static class KUD
	{
		public static IEnumerable<string> H(DirectoryInfo directory, string pattern, SearchOption option)
		{
			return Directory.EnumerateFiles(directory.FullName, pattern, option);
		}
	}
}
