/*
 * Registers a BiModal format: BP sets its label, description and extensions, CO recognizes a file
 * by peeking its first six bytes, and XO saves through the base routine BR with a fixed last
 * argument of 2.
 */
using ImageGear.Core;

namespace ImageGear.Formats.Advanced
{
  class BGB : AGB
  {
    public BGB()
    {
    }

    internal override void BP()
    {
      Advbase = ImGearFormats.BiModal;
      Advlabel = BPL;
      Advdescr = BPD;
      Advexts = BPE;
    }

    public override bool CO(XZ ios)
    {
      bool result = false;

      if (ios.RB(4))
      {
        byte[] sig = ios.PC(6);
        // Byte 4 is skipped, so any value there still matches, while byte 5 must be 0x02.
        if (sig[0] == 0x38 && sig[1] == 0x42 && sig[2] == 0x50 &&
            sig[3] == 0x53                     && sig[5] == 0x02)
        {
          result = true;
        }
      }

      return result;
    }

    public override void XO(ImageGear.Core.ImGearRasterPage rp, XZ ios, int compress, ImageGear.Formats.ImGearCompressions s, ImageGear.Formats.ImGearSavingModes savingMode, ImageGear.Formats.ImGearSaveOptions pSO, TU uCallback)
    {
      base.BR(rp,ios,compress,s, savingMode, pSO, uCallback, 2);
    }

  }
}
