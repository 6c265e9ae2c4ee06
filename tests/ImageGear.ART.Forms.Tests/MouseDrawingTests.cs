using System.Reflection;
using System.Windows.Forms;
using ImageGear.ART;
using ImageGear.ART.Forms;
using ImageGear.Core;
using ImageGear.Windows.Forms;
using Xunit;

namespace ImageGear.ART.Forms.Tests
{
    /// <summary>
    /// A mark drawn with the mouse on a page in a WinForms view, through the annotator's edit
    /// mode. The new mark goes to the page through AddMark, whose licence check refuses it here.
    /// </summary>
    public class MouseDrawingTests
    {
        // What the window system does on a mouse message: the view's protected OnMouse* raise its
        // mouse events.
        private static void Mouse(Control view, string handler, MouseButtons buttons, int x, int y)
        {
            try
            {
                typeof(Control).GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Instance)
                    .Invoke(view, new object[] { new MouseEventArgs(buttons, 1, x, y, 0) });
            }
            catch (TargetInvocationException e)
            {
                throw e.InnerException;
            }
        }

        [Fact]
        public void LineDrawnWithTheMouseIsMadeFromTheDraggedPointsAndAddingItNeedsALicence()
        {
            using (Form form = new Form())
            {
                ImGearPageView view = new ImGearPageView();
                view.Size = new System.Drawing.Size(200, 150);
                form.Controls.Add(view);
                // A 40 x 30 page fits the 200 x 150 view five times enlarged.
                view.Page = new ImGearRasterPage(40, 30, new ImGearColorSpace(ImGearColorSpaceIDs.RGB), new int[] { 8, 8, 8 }, true);
                form.Show();

                ImGearARTForms annotator = new ImGearARTForms(view, new ImGearARTPage());
                annotator.Templates.Line = new ImGearARTLine(new ImGearPoint(0, 0), new ImGearPoint(1, 1), new ImGearRGBQuad(255, 0, 0));
                annotator.ToolBar.Button = ImGearARTMarkType.MARK_LINE;
                ImGearARTLine drawn = null;
                annotator.MarkCreating += delegate(object sender, ImGearARTFormsMarkCreatingEventArgs e) { drawn = (ImGearARTLine)e.Mark; };

                Mouse(view, "OnMouseMove", MouseButtons.None, 20, 20);
                Mouse(view, "OnMouseDown", MouseButtons.Left, 20, 20);
                Mouse(view, "OnMouseMove", MouseButtons.Left, 60, 40);
                Mouse(view, "OnMouseMove", MouseButtons.Left, 100, 80);
                ImGearException refused = Assert.Throws<ImGearException>(() => Mouse(view, "OnMouseUp", MouseButtons.Left, 100, 80));

                Assert.Equal(ImGearErrorCodes.PRODUCT_NOT_LICENSED, refused.ErrorCode);
                Assert.Equal(new[] { 4, 4, 20, 16 }, new[] { drawn.StartPoint.X, drawn.StartPoint.Y, drawn.EndPoint.X, drawn.EndPoint.Y });
                Assert.Equal(255, drawn.Color.Red);
            }
        }
    }
}
