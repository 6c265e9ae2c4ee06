using ImageGear.Formats.DICOM;
using Xunit;

namespace ImageGear.DICOM.Tests
{
    /// <summary>
    /// The default VOI window, which the DICOM writer stores for a page without display settings:
    /// it spans the whole range of the channel, signed or unsigned.
    /// </summary>
    public class VoiWindowTests
    {
        [Fact]
        public void DefaultWindowCoversTheChannelRange()
        {
            ImGearVOIWindow unsigned8 = ImGearVOIWindow.CreateFromChannelSpec(8, false);
            Assert.Equal(0, unsigned8.Min);
            Assert.Equal(255, unsigned8.Max);
            Assert.Equal(256, unsigned8.Width);

            ImGearVOIWindow signed12 = ImGearVOIWindow.CreateFromChannelSpec(12, true);
            Assert.Equal(-2048, signed12.Min);
            Assert.Equal(2047, signed12.Max);
            Assert.Equal(0, signed12.Center);
        }

        [Fact]
        public void WindowOfAnOddWidthReadsBackTheBoundsItWasMadeFrom()
        {
            ImGearVOIWindow window = ImGearVOIWindow.CreateFromMinMax(0, 254);
            Assert.Equal(255, window.Width);
            Assert.Equal(0, window.Min);
            Assert.Equal(254, window.Max);

            ImGearVOIWindow window64 = ImGearVOIWindow.CreateFromMinMax64(0, 254);
            Assert.Equal(0L, window64.Min64);
            Assert.Equal(254L, window64.Max64);
        }
    }
}
