using System.Runtime.CompilerServices;

// The DICOM tests reach the internal MPR line mark, which runs without WPF.
[assembly: InternalsVisibleTo("ImageGear.DICOM.Tests")]
