using System.Runtime.CompilerServices;

// The part's tests run its model classes, which WPF does not need, on Mono.
[assembly: InternalsVisibleTo("ImageGear.ART.Windows.Controls.Tests")]
