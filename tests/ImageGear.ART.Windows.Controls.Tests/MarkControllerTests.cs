using AnnotationConversion;
using ImageGear.ART;
using ImageGear.Core;
using ImageGear.Windows.Controls;
using Xunit;

namespace ImageGear.ART.Windows.Controls.Tests
{
	// The WPF page view works its marks through the mark controller KEF (119). Its selection and
	// its registering of the mark editors need no WPF, so they run here; the marks are added the
	// way AddMark adds them after its licence check.
	public class MarkControllerTests
	{
		static ImGearARTMark Add(ImGearARTPage page, ImGearARTMark mark)
		{
			page.AddToGroupByName(new MarkEntry(mark, ImGearARTCoordinatesType.IMAGE_COORD, page.NextMarkId()), "Marks");
			return mark;
		}

		// A click (the tool clears the selection first) selects the clicked mark; a Ctrl-click toggles it.
		[Fact]
		public void ClickSelectsOneMarkAndCtrlClickTogglesAnother()
		{
			ImGearARTPage page = new ImGearARTPage();
			ImGearARTMark first = Add(page, new ImGearARTRectangle(new ImGearRectangle(10, 5, 8, 6), new ImGearRGBQuad(255, 0, 0)));
			ImGearARTMark second = Add(page, new ImGearARTLine(new ImGearPoint(2, 20), new ImGearPoint(30, 20), new ImGearRGBQuad(0, 0, 255)));
			global::A.KEF controller = new global::A.KEF(null);

			// A plain click: the selection is cleared, then the clicked mark is selected.
			controller.P(page, null, false);
			controller.P(page, first, false);
			Assert.True(page.MarkIsSelected(first));

			// Ctrl-click adds a mark, and a second Ctrl-click on it takes it out again.
			controller.P(page, second, true);
			Assert.True(page.MarkIsSelected(first));
			Assert.True(page.MarkIsSelected(second));
			controller.P(page, second, true);
			Assert.True(page.MarkIsSelected(first));
			Assert.False(page.MarkIsSelected(second));

			// A click on empty space clears the selection.
			controller.P(page, null, false);
			Assert.False(page.MarkIsSelected(first));
		}
	
		// The page view registers its mark editors through KEF: the controller a mouse tool
		// creates marks with (named by SelectedMarkAnnotator) is the one its marks are edited with
		// (found by the mark's type name).
		[Fact]
		public void EditorsAreFoundByTheToolNameAndByTheMarkTypeName()
		{
			new global::A.KEF(null).H();

			ImGearAnnotatorMarkController rectangle = ImGearAnnotatorMarkController.GetCustomController("ImGearRectangleMarkAnnotatorCB");
			Assert.NotNull(rectangle);
			Assert.Same(rectangle, ImGearAnnotatorMarkController.GetCustomController(typeof(ImGearARTRectangle).Name));
			Assert.NotSame(rectangle, ImGearAnnotatorMarkController.GetCustomController(typeof(ImGearARTEllipse).Name));
			// A freehand line is drawn by its own tool but is a polyline, edited as one.
			Assert.NotSame(ImGearAnnotatorMarkController.GetCustomController("ImGearFreehandMarkAnnotatorCB"),
				ImGearAnnotatorMarkController.GetCustomController(typeof(ImGearARTPolyline).Name));
			Assert.Same(ImGearAnnotatorMarkController.GetCustomController("ImGearPolylineMarkAnnotatorCB"),
				ImGearAnnotatorMarkController.GetCustomController(typeof(ImGearARTPolyline).Name));
		}
	}
}
