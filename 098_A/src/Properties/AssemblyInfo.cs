using System.Runtime.CompilerServices;

// The core's tests reach the internal conversion, rotation and DIB classes.
[assembly: InternalsVisibleTo("ImageGear.Core.Tests")]
[assembly: InternalsVisibleTo("ImageGear.Processing")]

// The format filters are built on the core's internal filter, stream and DIB classes.
[assembly: InternalsVisibleTo("ImageGear.Formats.Common")]
[assembly: InternalsVisibleTo("ImageGear.Formats.Advanced")]
[assembly: InternalsVisibleTo("ImageGear.Formats.CameraRaw")]
[assembly: InternalsVisibleTo("ImageGear.Formats.JPEG2K")]
[assembly: InternalsVisibleTo("ImageGear.Formats.XMP")]
[assembly: InternalsVisibleTo("ImageGear.Formats.PDF")]
[assembly: InternalsVisibleTo("ImageGear.Formats.DICOM")]
[assembly: InternalsVisibleTo("ImageGear.Vector")]
[assembly: InternalsVisibleTo("ImageGear.Recognition")]
[assembly: InternalsVisibleTo("ImageGear.Formats.Office")]

// The annotation part draws and burns its marks with the core's internal page, DIB and display members.
[assembly: InternalsVisibleTo("ImageGear.ART")]
[assembly: InternalsVisibleTo("ImageGear.Display")]

// The WPF part converts pages with the core's internal pixel-type entries.
[assembly: InternalsVisibleTo("ImageGear.WPF")]
