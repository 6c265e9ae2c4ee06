using System.Runtime.CompilerServices;

// The camera raw filter (110) converts its colours through the processing matrix IGDoubleMatrix.
[assembly: InternalsVisibleTo("ImageGear.Formats.CameraRaw")]
