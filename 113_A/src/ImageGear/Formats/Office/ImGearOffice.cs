/*
 * Creates new format filter objects for spreadsheet, presentation and word-processing documents.
 * The static constructor runs ImGearPresentation.Initialize once, before any factory method first
 * executes.
 */
namespace ImageGear.Formats.Office
{
    using A;
    using ImageGear.Display;

    public static class ImGearOffice
    {
        static ImGearOffice()
        {
            ImGearPresentation.Initialize();
        }

        public static IImGearFormat CreateExcelFormat()
        {
            return new ExcelFormatFilter();
        }

        public static IImGearFormat CreatePowerPointFormat()
        {
            return new PowerPointFormatFilter();
        }

        public static IImGearFormat CreateWordFormat()
        {
            return new WordFormatFilter();
        }
    }
}
