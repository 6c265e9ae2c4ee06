/*
 * Creates button annotation marks from a dragged pair of points and resizes existing button marks,
 * building on the rectangle controller.
 */
using System;
using System.Collections.Generic;
using ImageGear.ART;
using ImageGear.ART.Forms;
using ImageGear.Core;

namespace A
{
	internal class ButtonMarkController : ImGearARTFormsRectangleController
	{
		public ButtonMarkController()
		{
		}

		public override ImGearARTMark CreateMark(IEnumerable<ImGearPoint> points, ImGearARTFormsCreateMarkData createData)
		{
			ImGearPoint[] array = ImGearARTFormsMarkController.NormalizePoints(points);
			// Width and height add 1, so both end points lie inside the mark: points (10,5) and
			// (4,8) give left 4, top 5, width 7 and height 4.
			ImGearRectangle imGearRectangle = new ImGearRectangle(Math.Min(array[0].X, array[1].X), Math.Min(array[0].Y, array[1].Y), Math.Abs(array[1].X - array[0].X) + 1, Math.Abs(array[1].Y - array[0].Y) + 1);
			// Starts from a Clone of the annotator's button template, then sets only its position
			// and size.
			ImGearARTButton imGearARTButton = (ImGearARTButton)((ImGearARTMark)createData.Annotator.Templates.Button).Clone();
			imGearARTButton.X = imGearRectangle.Left;
			imGearARTButton.Width = imGearRectangle.Width;
			imGearARTButton.Y = imGearRectangle.Top;
			imGearARTButton.Height = imGearRectangle.Height;

			return imGearARTButton;
		}

		public override void UpdateBounds(ImGearARTMark mark, IImGearRectangle newBounds)
		{
			// The direct cast throws for any mark that is not an ImGearARTButton.
			ImGearARTButton imGearARTButton = (ImGearARTButton)mark;
			imGearARTButton.X = newBounds.Left;
			imGearARTButton.Y = newBounds.Top;
			imGearARTButton.Width = newBounds.Width;
			imGearARTButton.Height = newBounds.Height;

		}
	}

}
