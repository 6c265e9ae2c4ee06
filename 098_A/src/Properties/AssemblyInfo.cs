using System.Runtime.CompilerServices;

// The core's tests reach the internal conversion, rotation and DIB classes.
[assembly: InternalsVisibleTo("ImageGear.Core.Tests")]
