using System.Runtime.CompilerServices;

// The metadata tests wrap trees they make through the internal constructors of the schema views.
[assembly: InternalsVisibleTo("ImageGear.Metadata.Tests")]
