using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("ImageGear.DICOM.Tests")]
