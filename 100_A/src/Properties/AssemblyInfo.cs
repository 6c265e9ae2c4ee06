using System.Runtime.CompilerServices;

// The formats' tests register the internal filters directly, the code ImGearCommonFormats.Initialize guards.
[assembly: InternalsVisibleTo("ImageGear.Formats.Tests")]
[assembly: InternalsVisibleTo("ImageGear.Formats.Advanced")]
[assembly: InternalsVisibleTo("ImageGear.Formats.PDF")]
[assembly: InternalsVisibleTo("ImageGear.Formats.XMP")]
[assembly: InternalsVisibleTo("ImageGear.Formats.DICOM")]
[assembly: InternalsVisibleTo("ImageGear.Formats.CameraRaw")]
[assembly: InternalsVisibleTo("ImageGear.Vector")]
[assembly: InternalsVisibleTo("ImageGear.DICOM.Tests")]
