/*
 * Lets users build marks from a chain of pointer positions. While points are being collected, they
 * are previewed as a line strip, which is drawn closed when the closing rule holds. A multi-click
 * with two or more points ends creation. After creation, hit-testing the mark's selection points
 * records which point the cursor is over, so a later resize can move that point. Device positions
 * are turned into zoom-independent image coordinates for subclasses.
 */
using System.Collections.Generic;
using System.Drawing;
using ImGearCore = ImageGear.Core;

namespace ImageGear.ART.Forms
{
	public abstract class ImGearARTFormsPolyController : ImGearARTFormsMarkController
	{
		protected ImGearARTFormsPolyController()
            : base()
        {
        }

        public override void ManageCursor(ImGearARTMark mark, ImGearCore.ImGearPoint mousePoint, ImGearARTFormsMarkControllerData markControllerData)
        {
	        // The counter advances in step with SelectionPoints, so PointId becomes the hit
	        // point's index. If no point is hit, PointId keeps its previous value.
	        int point_id = 0;

			foreach (ImGearCore.ImGearPoint point in ((ImGearARTSelection)mark).SelectionPoints)
			{
				if (ImGearARTFormsMarkController.UpdateCursor(point, mousePoint, markControllerData))
				{
					markControllerData.PointId = point_id;
					break;
				}
				point_id++;
			}
        }

        public override void DrawPreview(IEnumerable<ImGearCore.ImGearPoint> points, ImGearARTFormsPreviewData previewData)
        {
	        Draw(previewData.Graphics, previewData.Annotator, ImGearARTFormsMarkController.NormalizePoints(points));
        }

		public override bool CanCreateMark(IEnumerable<ImGearCore.ImGearPoint> points, ImGearARTFormsCreateMarkData createData)
		{
            ImGearCore.ImGearPoint[] points_array = ImGearARTFormsMarkController.NormalizePoints(points);
			// Clicks > 1 means creation completes only on a double or later click.
			return points_array.Length >= 2 && createData.MouseArgs.EventData.Clicks > 1;
		}

	    internal static bool IsPolyMarkClosed(ImGearARTForms annotator, IEnumerable<ImGearCore.ImGearPoint> points)
	    {
	        // A closed template decides outright. Otherwise, auto-close requires the last and
	        // first points to lie within PolyMarkPointRadiusThreshold of each other.
	        if (annotator.PolyMarkCurrentTemplateClosed)
	        {
	            return true;
	        }
	        
            if (annotator.IsPolylineAutoCloseEnabled)
	        {
	            ImGearCore.ImGearPoint[] points_array = ImGearARTFormsMarkController.NormalizePoints(points);
	            // Casting before subtracting keeps the squares in double. Example: first (0,0) and
	            // last (3,4) give distance 5, which counts as closed when the threshold is 5 or
	            // more. At least one point is required.
	            double distance_x = (double)points_array[points_array.Length - 1].X - points_array[0].X;
	            double distance_y = (double)points_array[points_array.Length - 1].Y - points_array[0].Y;
	            double distance = System.Math.Sqrt(distance_x * distance_x + distance_y * distance_y);

	            if (distance <= annotator.PolyMarkPointRadiusThreshold)
	            {
	                return true;
	            }
	        }
	        return false;
	    }

	    internal static ImGearCore.ImGearPoint[] ConvertPoints(ImGearARTForms annotator, ImGearCore.ImGearPoint[] points)
	    {
	        // The conversion runs on this new array, filled with the same coordinates as the
	        // input.
	        ImGearCore.ImGearPoint[] points_copy = new ImGearCore.ImGearPoint[points.Length];

	        for (int i = 0; i < points.Length; i++)
	        {
	            points_copy[i].X = points[i].X;
	            points_copy[i].Y = points[i].Y;
	        }
    
            // Convert points to the context of the image (i.e. independent of the zoom)
	        annotator.Page.ConvertCoordinates(annotator.PageView, annotator.PageView.Display, null, ImageGear.Display.ImGearCoordConvModes.DEVICE_TO_IMAGE, points_copy);

	        return points_copy;
	    }

	    internal static void Draw(Graphics graphics, ImGearARTForms annotator, ImGearCore.ImGearPoint[] points)
	    {
	        Pen draw_pen = new Pen(ImGearARTFormsMarkController.DefaultPreviewColor);

            System.Drawing.Point[] points_array = new System.Drawing.Point[points.Length];

	        int iter = 0;
	        foreach (ImGearCore.ImGearPoint point in points)
	        {
	            points_array[iter++] = new System.Drawing.Point(point.X, point.Y);
	        }
	        graphics.DrawLines(draw_pen, points_array);

	        // The preview passes device coordinates here, so its closing threshold is compared in
	        // screen units. The convex CreateMark tests image coordinates instead.
	        if (ImGearARTFormsPolyController.IsPolyMarkClosed(annotator, points))
	        {
	            graphics.DrawLine(draw_pen, points_array[points.Length - 1], points_array[0]);
	        }

	        draw_pen.Dispose();
	    }
	}
}
