using System.Runtime.CompilerServices;

// The tests reach the internal pixel converters, which run without WPF.
[assembly: InternalsVisibleTo("ImageGear.WPF.Tests")]
