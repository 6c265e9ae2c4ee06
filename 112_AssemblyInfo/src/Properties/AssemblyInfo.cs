using System.Runtime.CompilerServices;

// The tests construct the filters directly, the code ImGearJPEG2K.CreateJP2Format/CreateJPXFormat guard.
[assembly: InternalsVisibleTo("ImageGear.JPEG2K.Tests")]

// The DICOM part's JPEG 2000 transfer syntaxes write and read their fragments through the JPEG 2000 filter.
[assembly: InternalsVisibleTo("ImageGear.Formats.DICOM")]
