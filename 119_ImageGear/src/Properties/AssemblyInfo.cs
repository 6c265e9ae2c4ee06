using System.Runtime.CompilerServices;

// The page view (118) hands its face LEF to the mark controller KEF and builds the menu handlers.
[assembly: InternalsVisibleTo("ImageGear.Windows.Controls")]

// The tests call the mark controller's selection behind the licence check.
[assembly: InternalsVisibleTo("ImageGear.ART.Windows.Controls.Tests")]

// 107's mark property grid uses this part's row (PropertyItem) and its range attribute.
[assembly: InternalsVisibleTo("ImageGear.ART.Windows.Controls")]
