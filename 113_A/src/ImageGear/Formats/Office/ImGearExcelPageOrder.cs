namespace ImageGear.Formats.Office
{
   /// <summary>
   /// Defines the page order for files that would take more than one printed page when the Microsoft Excel file is set to <see cref="ImGearFileFormats.XLSX"/> or <see cref="ImGearFileFormats.XLS"/>.
   /// </summary>
   public enum ImGearExcelPageOrder
   {
      /// <summary>
      /// Top to bottom first.
      /// </summary>
      DownThenOver,

      /// <summary>
      /// Left to right first.
      /// </summary>
      OverThenDown
   }
}
