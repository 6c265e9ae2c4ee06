using System.Runtime.CompilerServices;

// The PDF tests register the internal PDF filter directly, the code ImGearPDF.CreatePDFFormat guards.
[assembly: InternalsVisibleTo("ImageGear.PDF.Tests")]
