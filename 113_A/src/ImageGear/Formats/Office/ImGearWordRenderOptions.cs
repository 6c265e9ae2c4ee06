using System;

namespace ImageGear.Formats.Office
{
   /// <summary>
   /// Options for rendering DOC(X).
   /// </summary>
   [Flags]
   [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1008:EnumsShouldHaveZeroValue", Justification = "Default is more appropriate.")]
   [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1709:IdentifiersShouldBeCasedCorrectly", MessageId = "Im", Justification = "We have own naming rules.")]
   public enum ImGearWordRenderOptions
   {
      /// <summary>
      /// Read and render document as described in file. This is the default setting.
      /// </summary>
      Default = 0x0,
      /// <summary>
      /// Render header and footer as opaque.
      /// </summary>
      OpaqueHeadersFooters = 0x1,
   }
}
