/*
 * Keeps the rectangle hit-testing, resizing and creation rules of
 * ImGearARTFormsRectangleController but changes the drag preview. DrawPreview copies the points
 * and draws only an outline in the half-transparent preview color. It does so because this class
 * declares its own static FillRectanglePreview with the same signature, which hides the base
 * method inside this class. DrawRectangle paints a gray filled rectangle with a black border.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using ImageGear.ART;
using ImageGear.ART.Forms;
using ImageGear.Core;
using ImageGear.Display;
using ImageGear.Windows.Forms;
using System.Drawing;
using System.Windows.Forms;


namespace A
{
	internal abstract class ImGearARTFormsRoController : ImGearARTFormsRectangleController
	{
        protected ImGearARTFormsRoController()
		{
		}

        public override void DrawPreview(IEnumerable<ImGearPoint> points, ImGearARTFormsPreviewData previewData)
        {
            FillRectanglePreview(previewData.Graphics, NormalizePoints(points));
        }

        /// <summary>
        /// Both shapes span the first two points inclusively, in either order. For example, (10,20)
        /// and (4,5) give X 4, Y 5, width 7 and height 16. At least two points are needed.
        /// </summary>
        protected static void DrawRectangle(Graphics gr, ImGearPoint[] points)
        {
            SolidBrush brush = new SolidBrush(Color.Gray);

            gr.FillRectangle(brush,
                Math.Min(points[0].X, points[1].X),
                Math.Min(points[0].Y, points[1].Y),
                Math.Abs(points[1].X - points[0].X) + 1,
                Math.Abs(points[1].Y - points[0].Y) + 1);

            Pen pen = new Pen(Color.Black);
            gr.DrawRectangle(pen,
                Math.Min(points[0].X, points[1].X),
                Math.Min(points[0].Y, points[1].Y),
                Math.Abs(points[1].X - points[0].X) + 1,
                Math.Abs(points[1].Y - points[0].Y) + 1);

            brush.Dispose();
            pen.Dispose();
        }

        protected static void FillRectanglePreview(Graphics gr, ImGearPoint[] points)
        {
            Pen pen = new Pen(ImGearARTFormsMarkController.DefaultPreviewColor);
            gr.DrawRectangle(pen,
                Math.Min(points[0].X, points[1].X),
                Math.Min(points[0].Y, points[1].Y),
                Math.Abs(points[1].X - points[0].X) + 1,
                Math.Abs(points[1].Y - points[0].Y) + 1);

            pen.Dispose();
        }
	}
}
