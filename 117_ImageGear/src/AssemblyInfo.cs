using System.Reflection;

[assembly: AssemblyVersion("21.4.1027.399")]
