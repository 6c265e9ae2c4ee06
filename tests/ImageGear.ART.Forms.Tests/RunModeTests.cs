using System.Reflection;
using System.Windows.Forms;
using AnnotationConversion;
using ImageGear.ART;
using ImageGear.ART.Forms;
using ImageGear.Core;
using ImageGear.Windows.Forms;
using Xunit;

// Mono's WinForms drives the windows of one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ImageGear.ART.Forms.Tests
{
    /// <summary>
    /// A button mark clicked on a page in a WinForms view, with the annotator in run mode. The
    /// mark is put on the page the way AddMark does after its licence check.
    /// </summary>
    public class RunModeTests
    {
        private static void Mouse(Control view, string handler, MouseButtons buttons, int x, int y)
        {
            typeof(Control).GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(view, new object[] { new MouseEventArgs(buttons, 1, x, y, 0) });
        }

        [Fact]
        public void ButtonMarkIsPressedOnMouseDownAndRunsItsActionOnRelease()
        {
            using (Form form = new Form())
            {
                ImGearPageView view = new ImGearPageView();
                view.Size = new System.Drawing.Size(200, 150);
                form.Controls.Add(view);
                // A 40 x 30 page fits the 200 x 150 view five times enlarged.
                view.Page = new ImGearRasterPage(40, 30, new ImGearColorSpace(ImGearColorSpaceIDs.RGB), new int[] { 8, 8, 8 }, true);
                form.Show();
                ImGearARTPage page = new ImGearARTPage();
                ImGearARTButton button = new ImGearARTButton(new ImGearRectangle(10, 10, 10, 6), "Go");
                page.AddToGroupByName(new MarkEntry(button, ImGearARTCoordinatesType.IMAGE_COORD, page.NextMarkId()), "Marks");

                ImGearARTForms annotator = new ImGearARTForms(view, page);
                annotator.Mode = ImGearARTModes.RUN;
                ImGearARTMark pressed = null;
                annotator.ButtonAction = delegate(ImGearARTMark mark) { pressed = mark; };

                Mouse(view, "OnMouseDown", MouseButtons.Left, 70, 60);
                Assert.Equal(ImGearARTButtonState.Down, button.State);
                Assert.Null(pressed);
                Mouse(view, "OnMouseUp", MouseButtons.Left, 70, 60);

                Assert.Equal(ImGearARTButtonState.Up, button.State);
                Assert.Same(button, pressed);
            }
        }
    }
}
