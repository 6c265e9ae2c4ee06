using ImageGear.ART.Forms;
using ImageGear.Core;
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
    }
}
