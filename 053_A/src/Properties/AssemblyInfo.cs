using System.Runtime.CompilerServices;

// The WPF page view and thumbnail list set the presentation display's internal scale.
[assembly: InternalsVisibleTo("ImageGear.Windows.Controls")]
