using System.Runtime.CompilerServices;

// The formats' tests reach the internal filters.
[assembly: InternalsVisibleTo("ImageGear.Formats.Tests")]
