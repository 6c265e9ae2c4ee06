using System.IO;
using AnnotationConversion;
using ImageGear.ART;
using ImageGear.Core;
using ImageGear.Formats;
using ImageGear.Windows.Controls;
using Xunit;

namespace ImageGear.DICOM.Tests
{
    /// <summary>
    /// The WPF MPR views' reference line (120) is a custom ART mark: registered under its user type
    /// as the MPR controller registers it, it goes through ART XML and comes back as a line mark.
    /// The mark is added the way ImGearARTPage.AddMark adds it after its licence check.
    /// </summary>
    public class MprLineMarkTests
    {
        static MprLineMarkTests()
        {
            string userType = typeof(ImGearMprLineMark).Name;
            if (ImGearARTCustomController.GetCustomMark(userType) == null)
            {
                ImGearARTCustomController.RegisterCustomMark(userType, typeof(ImGearMprLineMark));
            }
        }

        [Fact]
        public void LineSavedAsArtXmlLoadsBackAsAnMprLine()
        {
            ImGearMprLineMark line = new ImGearMprLineMark(new ImGearPoint(0, 40), new ImGearPoint(128, 40), new ImGearRGBQuad(255, 0, 0), IGMprLineResizeMode.Vertical);
            line.ViewType = IGMprViewType.Coronal;
            line.CoordChanged = false;
            line.Move(0, 5);
            Assert.True(line.CoordChanged);
            ImGearARTPage page = new ImGearARTPage();
            page.AddToGroupByName(new MarkEntry(line, ImGearARTCoordinatesType.Image, page.NextMarkId()), line.UserType);

            MemoryStream stream = new MemoryStream();
            ImGearART.SavePage(page, stream, 0, ImGearSavingModes.OVERWRITE, ImGearARTSaveType.XML);
            stream.Position = 0;
            ImGearARTPage loaded = ImGearART.LoadPage(stream, 0);

            ImGearMprLineMark back = Assert.IsType<ImGearMprLineMark>(loaded.MarkGet(0));
            Assert.Equal(new[] { 0, 45, 128, 45 }, new[] { back.StartPoint.X, back.StartPoint.Y, back.EndPoint.X, back.EndPoint.Y });
            Assert.Equal(IGMprViewType.Coronal, back.ViewType);
            Assert.Equal(IGMprLineResizeMode.Vertical, back.ResizeMode);
            Assert.Equal(255, back.Color.Red);
            Assert.False(back.CoordChanged);
        }
    }
}
