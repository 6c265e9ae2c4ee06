using System.Runtime.CompilerServices;

// The formats' tests register the camera raw filter directly, the code ImGearCameraRawFormats.Initialize guards.
[assembly: InternalsVisibleTo("ImageGear.Formats.Tests")]
