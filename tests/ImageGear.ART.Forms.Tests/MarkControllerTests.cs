using System.Windows.Forms;
using ImageGear.ART.Forms;
using ImageGear.Core;
using ImageGear.Windows.Forms;
using Xunit;

namespace ImageGear.ART.Forms.Tests
{
    /// <summary>
    /// The mark controllers as the image processor (004) registers its custom ones.
    /// </summary>
    public class MarkControllerTests
    {
        private class EditController : ImGearARTFormsMarkController
        {
        }

        [Fact]
        public void CustomControllerIsFoundByNameAndCannotBeRegisteredTwice()
        {
            ImGearARTFormsMarkController controller = new EditController();
            Assert.Null(ImGearARTFormsMarkController.GetCustomController("TestMark"));
            ImGearARTFormsMarkController.RegisterCustomController("TestMark", controller);

            Assert.Same(controller, ImGearARTFormsMarkController.GetCustomController("TestMark"));
            Assert.Null(ImGearARTFormsMarkController.GetCustomController(null));
            ImGearException error = Assert.Throws<ImGearException>(
                () => ImGearARTFormsMarkController.RegisterCustomController("TestMark", new EditController()));
            Assert.Equal(ImGearErrorCodes.GeneralDuplicateKey, error.ErrorCode);
            Assert.Same(controller, ImGearARTFormsMarkController.GetCustomController("TestMark"));
        }

        // The properties window as the edit mode opens it for the active mark, on a 40 x 30 page
        // shown in a WinForms view.
        private static Form PropertiesWindow(Form form, ImGearARTMark mark)
        {
            ImGearPageView view = new ImGearPageView();
            view.Size = new System.Drawing.Size(200, 150);
            form.Controls.Add(view);
            view.Page = new ImGearRasterPage(40, 30, new ImGearColorSpace(ImGearColorSpaceIDs.RGB), new int[] { 8, 8, 8 }, true);
            form.Show();
            return new EditController().GetPropertiesWindow(mark, view);
        }

        [Fact]
        public void PropertiesOfALineWithSquareHeadsShowTheSquareAtBothEnds()
        {
            using (Form form = new Form())
            {
                ImGearARTLine line = new ImGearARTLine(new ImGearPoint(2, 2), new ImGearPoint(20, 12), new ImGearRGBQuad(255, 0, 0));
                line.StartHeadType = ImGearARTLineHeadType.SQUARE;
                line.EndHeadType = ImGearARTLineHeadType.SQUARE;

                using (Form properties = PropertiesWindow(form, line))
                {
                    Assert.Equal(9, ((ComboBox)properties.Controls.Find("comboStartHeadType", true)[0]).SelectedIndex);
                    Assert.Equal(9, ((ComboBox)properties.Controls.Find("comboEndHeadType", true)[0]).SelectedIndex);
                }
                Assert.Equal(ImGearARTLineHeadType.SQUARE, line.EndHeadType);
            }
        }

        [Fact]
        public void RulerWhoseLabelNamesNoUnitShowsInchesAndTakesANewUnit()
        {
            using (Form form = new Form())
            {
                ImGearARTRuler ruler = new ImGearARTRuler(new ImGearPoint(2, 2), new ImGearPoint(20, 12), new ImGearRGBQuad(255, 0, 0));
                ruler.Label = "";

                using (Form properties = PropertiesWindow(form, ruler))
                {
                    ComboBox unit = (ComboBox)properties.Controls.Find("comboRulerMeasureUnit", true)[0];
                    Assert.Equal(ImGearARTMeasurementUnit.Inch, unit.SelectedItem);
                    Assert.Equal("", ruler.Label);
                    unit.SelectedItem = ImGearARTMeasurementUnit.Centimeter;
                }
                Assert.Equal(ImGearARTMeasurementUnit.Centimeter.Abbreviation, ruler.Label);
            }
        }
    }
}
