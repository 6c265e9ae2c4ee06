using System.Runtime.CompilerServices;

// The PDF tests register the internal PDF filter directly, the code ImGearPDF.CreatePDFFormat guards.
[assembly: InternalsVisibleTo("ImageGear.PDF.Tests")]

// The recognition part writes its searchable-PDF page with the engine's internal page members.
[assembly: InternalsVisibleTo("ImageGear.Recognition")]
