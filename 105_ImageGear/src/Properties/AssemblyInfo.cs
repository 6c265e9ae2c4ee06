using System.Runtime.CompilerServices;

// The WinForms annotation part draws, selects and edits marks through the page's internal mark
// entries and drawing state.
[assembly: InternalsVisibleTo("ImageGear.ART.Forms")]

// The part's tests add marks the way AddMark does after its licence check.
[assembly: InternalsVisibleTo("ImageGear.ART.Tests")]
[assembly: InternalsVisibleTo("ImageGear.ART.Forms.Tests")]
[assembly: InternalsVisibleTo("ImageGear.DICOM.Tests")]
[assembly: InternalsVisibleTo("ImageGear.ART.Windows.Controls.Tests")]

// The WPF display part hit-tests popup marks by the size their icon is shown at.
[assembly: InternalsVisibleTo("ImageGear.Display")]

// The DICOM part's presentation states convert text marks' font sizes.
[assembly: InternalsVisibleTo("ImageGear.Formats.DICOM")]
