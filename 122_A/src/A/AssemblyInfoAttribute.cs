using System;
using System.Reflection;
using System.Resources;
using A;

[assembly: AssemblyTitle("ImageGear .NET WPF")]
[assembly: AssemblyDescription("ImageGear .NET WPF")]
[assembly: AssemblyProduct("ImageGear .NET")]
[assembly: AssemblyVersion("21.4.1027.399")]

[assembly: AssemblyInfo("WPF")]

namespace A
{
    /// <summary>
    /// AssemblyInfoAttribute.
    /// </summary>
    public class AssemblyInfoAttribute : System.Attribute
	{
		/// <summary>
		/// assemblyType.
		/// </summary>
		public AssemblyInfoAttribute(string str) {}
	}
}
