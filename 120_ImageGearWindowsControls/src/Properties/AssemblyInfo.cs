using System.Runtime.CompilerServices;
using System.Windows;

// The DICOM tests reach the internal MPR line mark, which runs without WPF.
[assembly: InternalsVisibleTo("ImageGear.DICOM.Tests")]

// The visualizer's template is in this assembly's Themes/Generic.xaml.
[assembly: ThemeInfo(ResourceDictionaryLocation.None, ResourceDictionaryLocation.SourceAssembly)]
