using System;
using System.Reflection;
using System.Runtime.InteropServices;

[assembly: AssemblyVersion("21.4.1027.399")]
[assembly: AssemblyInformationalVersion("21.4.1027.0")]
[assembly: AssemblyTitle("Drarivan ImageGear for .NET, ver. 21.4")]
[assembly: AssemblyDescription("Drarivan ImageGear for .NET")]
[assembly: AssemblyCompany("Drarivan Corporation")]
[assembly: AssemblyCopyright("Copyright © 1990-2021 Drarivan")]
[assembly: AssemblyTrademark("Drarivan ImageGear for .NET")]
[assembly: Guid("3fe70bd1-f1a0-4835-a70b-4158b97b8477")]
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("ImageGear.Web.Tests")]
