using ImageGear.Formats.PDF;

namespace A // IMPLEMENTATION SPECIFIC
{
  // base of the converter patches
  internal abstract class PreflightPatch
  {
    protected PreflightPatch()
    {
    }

    /// <summary>
    /// Composite format string; {0} takes the value to be named.
    /// </summary>
    public static string FontProgramNameFormat = "Font_Program_{0}";
    
    public virtual void ApplyPatch(ImGearPDFPreflightReport report, ImGearPDFDocument document, ImGearPDFPreflightConvertOptions options, int index)
    {
    }
  } // abstract class PreflightPatch

} // namespace A
