// The vector filters name the licence products they check by CP.
global using CP = ImageGear.Internal.LicenseComponent;

using System.Runtime.CompilerServices;

// The tests register the internal filters directly, as the factories do after their licence checks.
[assembly: InternalsVisibleTo("ImageGear.Vector.Tests")]
[assembly: InternalsVisibleTo("ImageGear.Formats.DICOM")]
