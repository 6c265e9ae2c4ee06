using System.Runtime.CompilerServices;

// The tests construct the filters directly, the code ImGearJPEG2K.CreateJP2Format/CreateJPXFormat guard.
[assembly: InternalsVisibleTo("ImageGear.JPEG2K.Tests")]
