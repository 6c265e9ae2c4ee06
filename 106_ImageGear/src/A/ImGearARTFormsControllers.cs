/*
 * Supplies the mouse-drawing controllers for several kinds of annotation mark: five built on a
 * rectangle and one built on a polygon. For a rectangle mark, CreateMark turns the first two drawn
 * points into a bounding rectangle that includes both ends. It then builds the mark, in most cases
 * by cloning the matching template held by the annotator so that its styling carries over, and
 * writes the rectangle into the mark's position and size. The image-reference controller instead
 * asks the user for a file and builds its mark from that path. UpdateBounds later copies an edited
 * rectangle back into the same four properties, and the polygon controller copies every drawn
 * point into its mark.
 */
using System;
using System.Collections.Generic;
using ImageGear.ART;
using System.Drawing;
using ImageGear.Core;
using ImageGear.ART.Forms;
using System.Windows.Forms;

namespace A
{
   /// <summary>
   /// Creates and resizes text-from-file marks. CreateMark reads only the first two normalized
   /// points, so it needs at least two, and both ends count toward the size: points (10,20) and
   /// (4,25) give left 4, top 20, width 10-4+1 = 7 and height 25-20+1 = 6.
   /// </summary>
   internal class ImGearARTFormsTextFromFileController : ImageGear.ART.Forms.ImGearARTFormsRectangleController
   {
      // Constructors
      public ImGearARTFormsTextFromFileController() { }

      // ImGearARTFormsMarkController interface
      public override ImGearARTMark CreateMark(IEnumerable<ImGearPoint> points,
                                                ImGearARTFormsCreateMarkData createData)
      {
         // convert points into ImGearPoint array
         ImGearPoint[] allPoints = ImGearARTFormsMarkController.NormalizePoints(points);

         // create the bounding rectangle
         ImGearRectangle boundRect = new ImGearRectangle(Math.Min(allPoints[0].X, allPoints[1].X),
                                                         Math.Min(allPoints[0].Y, allPoints[1].Y),
                                                         Math.Abs(allPoints[1].X - allPoints[0].X) + 1,
                                                         Math.Abs(allPoints[1].Y - allPoints[0].Y) + 1);

         // copy an instance of the text file template.
         ImGearARTTextFromFile currentMark = 
            (ImGearARTTextFromFile)createData.Annotator.Templates.TextFromFile.Clone();
         // The clone already carries the template's styling, so only the placement is overwritten
         // here, taken from the rectangle computed above.
         currentMark.X = boundRect.Left;
         currentMark.Width = boundRect.Width;
         currentMark.Y = boundRect.Top;
         currentMark.Height = boundRect.Height;

         // Under the legacy appearance setting, the new mark's text colour is forced to a fixed
         // RGB value in place of the template's colour; otherwise the template colour is kept.
         if (ImGearART.IsLegacyAppearanceModeEnabled)
         {
            currentMark.TextColor = new ImGearRGBQuad(255, 0, 0);
         }

         return currentMark;
      } // CreateMark

      /// <summary>
      /// Copies the new bounds straight into the mark without clamping or reordering. The cast
      /// throws InvalidCastException if the mark is not a text-from-file mark.
      /// </summary>
      public override void UpdateBounds(ImGearARTMark mark, 
                                        IImGearRectangle newBounds)
      {
         ImGearARTTextFromFile currentMark = (ImGearARTTextFromFile)mark;
         currentMark.X = newBounds.Left;
         currentMark.Y = newBounds.Top;
         currentMark.Width = newBounds.Width;
         currentMark.Height = newBounds.Height;
      } // UpdateBounds
   } // class ImGearARTFormsTextFromFileController

   /// <summary>
   /// Creates image-reference marks from a file the user picks. Unlike the other rectangle
   /// controllers, it builds the mark through its constructor rather than from an annotator
   /// template.
   /// </summary>
   internal class ImGearARTFormsImageRefController : ImGearARTFormsRectangleController
   {
      // Constructors
      public ImGearARTFormsImageRefController() { }

      // ImGearARTFormsMarkController interface
      public override ImGearARTMark CreateMark(System.Collections.Generic.IEnumerable<ImGearPoint> points,
                                                ImGearARTFormsCreateMarkData createData)
      {
         // convert points into ImGearPoint array
         ImGearPoint[] allPoints = ImGearARTFormsMarkController.NormalizePoints(points);

         // create the bounding rectangle
         ImGearRectangle boundRect = new ImGearRectangle(Math.Min(allPoints[0].X, allPoints[1].X),
                                                         Math.Min(allPoints[0].Y, allPoints[1].Y),
                                                         Math.Abs(allPoints[1].X - allPoints[0].X) + 1,
                                                         Math.Abs(allPoints[1].Y - allPoints[0].Y) + 1);

         // open the file dialog
         OpenFileDialog openDlg = new OpenFileDialog();
         // The title, the filter list and the default extension come from the VF.B lookup by
         // number rather than from literal strings.
         openDlg.Title = VF.B(5045);
         openDlg.Filter = VF.B(5086);
         openDlg.DefaultExt = VF.B(5125);
         // OpenFileDialog filter indexes start at 1, so this selects the first filter in the list.
         // RestoreDirectory makes the dialog put the process's current directory back after it
         // closes.
         openDlg.FilterIndex = 1;
         openDlg.RestoreDirectory = true;

         // The dialog blocks until it is closed, and any result other than OK, such as Cancel,
         // yields null, so no mark is created.
         if (DialogResult.OK == openDlg.ShowDialog())
         {
            // The chosen path and the rectangle computed before the dialog opened go into the
            // constructor. The orientation is derived from the annotator page's orientation
            // through the inherited GetTransposeOrientation.
            ImGearARTImageRef mark = new ImGearARTImageRef((IImGearRectangle)boundRect, openDlg.FileName);
            mark.Orientation = GetTransposeOrientation(createData.Annotator.Page.Orientation.Value);

            return mark;
         }
         else
         {
            openDlg.Dispose();
            return null;
         }
      } // CreateMark

      public override void UpdateBounds(ImGearARTMark mark, 
                                        IImGearRectangle newBounds)
      {
         ImGearARTImageRef currentMark = (ImGearARTImageRef)mark;
         currentMark.X = newBounds.Left;
         currentMark.Y = newBounds.Top;
         currentMark.Width = newBounds.Width;
         currentMark.Height = newBounds.Height;
      } // UpdateBounds
   } // class ImGearARTFormsImageRefController

   /// <summary>
   /// Creates and resizes image marks from the annotator's image template, using the same inclusive
   /// two-point bounds as the other rectangle controllers.
   /// </summary>
   internal class ImGearARTFormsImageController : ImGearARTFormsRectangleController
   {
      // Constructors
      public ImGearARTFormsImageController() { }

      // ImGearARTFormsMarkController interface
      public override ImGearARTMark CreateMark(System.Collections.Generic.IEnumerable<ImGearPoint> points,
                                                ImGearARTFormsCreateMarkData createData)
      {
         // convert points into ImGearPoint array
         ImGearPoint[] allPoints = ImGearARTFormsMarkController.NormalizePoints(points);

         // create the bounding rectangle
         ImGearRectangle boundRect = new ImGearRectangle(Math.Min(allPoints[0].X, allPoints[1].X),
                                                         Math.Min(allPoints[0].Y, allPoints[1].Y),
                                                         Math.Abs(allPoints[1].X - allPoints[0].X) + 1,
                                                         Math.Abs(allPoints[1].Y - allPoints[0].Y) + 1);

         // copy an instance of the current image template
         ImGearARTImage currentMark = (ImGearARTImage)createData.Annotator.Templates.Image.Clone();
         currentMark.X = boundRect.Left;
         currentMark.Width = boundRect.Width;
         currentMark.Y = boundRect.Top;
         currentMark.Height = boundRect.Height;
         // Unlike the text-from-file, pin-up and audio marks, an image mark also takes an
         // orientation derived from the page's current orientation.
         currentMark.Orientation = GetTransposeOrientation(createData.Annotator.Page.Orientation.Value);

         return currentMark;
      } // CreateMark

      public override void UpdateBounds(ImGearARTMark mark, 
                                        IImGearRectangle newBounds)
      {
         ImGearARTImage currentMark = (ImGearARTImage) mark;
         currentMark.X = newBounds.Left;
         currentMark.Y = newBounds.Top;
         currentMark.Width = newBounds.Width;
         currentMark.Height = newBounds.Height;
      } // UpdateBounds
   } // class ImGearARTFormsImageController

   /// <summary>
   /// Builds polygon marks from every drawn point, previews them while they are being drawn, and
   /// moves single vertices on resize.
   /// </summary>
   internal class ImGearARTFormsPolygonController : ImGearARTFormsPolyController
   {
      // Constructors
      public ImGearARTFormsPolygonController() { }

      // ImGearARTFormsMarkController interface
      public override ImGearARTMark CreateMark(IEnumerable<ImGearPoint> points,
                                                ImGearARTFormsCreateMarkData createData)
      {
         // convert points into ImGearPoint array
         ImGearPoint[] allPoints = ImGearARTFormsMarkController.NormalizePoints(points);

         // insert the points into a ImGearARTPolygon mark
         ImGearARTPolygon currentMark = (ImGearARTPolygon)createData.Annotator.Templates.Polygon.Clone();
         // The cloned template may already hold points. Removing all of them first leaves the mark
         // with exactly the drawn vertices in drawing order, instead of the template's points
         // followed by the new ones.
         currentMark.RemovePoints(0, currentMark.Points.Length);
         foreach (ImGearPoint point in allPoints)
         {
            currentMark.AddPoint(point);
         }

         return currentMark;
      } // CreateMark

      /// <summary>
      /// The preview goes through DrawRegion, so two points show as a line and three or more as a
      /// filled shape.
      /// </summary>
      public override void DrawPreview(IEnumerable<ImGearPoint> points,
                                        ImGearARTFormsPreviewData previewData)
      {
          // convert points into ImGearPoint array
          ImGearPoint[] allPoints = ImGearARTFormsMarkController.NormalizePoints(points);
          DrawRegion(previewData.Graphics, allPoints);
      } // DrawPreview

      /// <summary>
      /// Resizing moves only the vertex whose index the controller data holds in PointId and leaves
      /// every other vertex in place.
      /// </summary>
      public override void Resize(ImGearARTMark mark, ImGearPoint point,
                                   ImGearARTFormsMarkControllerData markControllerData)
      {
         ImGearARTPolygon polygonMark = (ImGearARTPolygon)mark;
         polygonMark.SetPoint(markControllerData.PointId, point);
      } // Resize

      // This function takes a graphics context and a set of image points and draws region.
      // The points list will always have 2 or more elements.
      internal static void DrawRegion(Graphics graphics, ImGearPoint[] points)
      {
         // test for 2 points
         if (points.Length == 2)
         {
            // Exactly two points enclose no area, so they are drawn as a single line in the
            // default preview colour.
            Pen pen = new Pen(ImGearARTFormsMarkController.DefaultPreviewColor);
            graphics.DrawLine(pen, points[0].X, points[0].Y, points[1].X, points[1].Y);
            pen.Dispose();
         }
         else
         {
            // 3 or more points, so use FillPolygon
            Point[] devicePoints = new Point[points.Length];
            // With three or more points, each vertex is copied into a System.Drawing Point array,
            // which is the form FillPolygon takes; i walks that array in the same order as the
            // input.
            int i = 0;
            foreach (ImGearPoint q in points)
            {
               devicePoints[i++] = new Point(q.X, q.Y);
            }
            // Like the pen above, this brush is created for one call and disposed right after
            // drawing.
            SolidBrush brush = new SolidBrush(ImGearARTFormsMarkController.DefaultPreviewColor);
            graphics.FillPolygon(brush, devicePoints);
            brush.Dispose();
         }
      } // DrawRegion
   } // class ImGearARTFormsPolygonController

   /// <summary>
   /// Creates and resizes pin-up text marks from the annotator's pin-up template, using the same
   /// inclusive two-point bounds.
   /// </summary>
   internal class ImGearARTFormsPinUpController : ImageGear.ART.Forms.ImGearARTFormsRectangleController
   {
      // Constructors
      public ImGearARTFormsPinUpController() { }

      // ImGearARTFormsMarkController interface
      public override ImGearARTMark CreateMark(IEnumerable<ImGearPoint> points,
                                                ImGearARTFormsCreateMarkData createData)
      {
         // convert points into ImGearPoint array
         ImGearPoint[] allPoints = ImGearARTFormsMarkController.NormalizePoints(points);

         // create the bounding rectangle
         ImGearRectangle boundRect = new ImGearRectangle(Math.Min(allPoints[0].X, allPoints[1].X),
                                                         Math.Min(allPoints[0].Y, allPoints[1].Y),
                                                         Math.Abs(allPoints[1].X - allPoints[0].X) + 1,
                                                         Math.Abs(allPoints[1].Y - allPoints[0].Y) + 1);

         // copy an instance of the current pinup template
         ImGearARTPinUpText currentMark =
            (ImGearARTPinUpText)createData.Annotator.Templates.PinUp.Clone();
         currentMark.X = boundRect.Left;
         currentMark.Width = boundRect.Width;
         currentMark.Y = boundRect.Top;
         currentMark.Height = boundRect.Height;

         // In legacy appearance mode the text colour is set to a fixed RGB value and the font size
         // to 6, overriding the template; otherwise the template's values stay.
         if (ImGearART.IsLegacyAppearanceModeEnabled)
         {
            currentMark.TextColor = new ImGearRGBQuad(255, 0, 0);
            currentMark.FontSize = 6;
         }

         return currentMark;
      } // CreateMark

      public override void UpdateBounds(ImGearARTMark mark, 
                                        IImGearRectangle newBounds)
      {
         ImGearARTPinUpText currentMark = (ImGearARTPinUpText)mark;
         currentMark.X = newBounds.Left;
         currentMark.Y = newBounds.Top;
         currentMark.Width = newBounds.Width;
         currentMark.Height = newBounds.Height;
      } // UpdateBounds
   } // class ImGearARTFormsPinUpController

   /// <summary>
   /// Creates and resizes audio marks from the annotator's audio template. It changes only position
   /// and size, with no orientation or appearance adjustments.
   /// </summary>
   internal class ImGearARTFormsAudioController : ImGearARTFormsRectangleController
   {
      // Constructors
      public ImGearARTFormsAudioController() { }

      // ImGearARTFormsMarkController interface
      public override ImGearARTMark CreateMark(IEnumerable<ImGearPoint> points,
                                                ImGearARTFormsCreateMarkData createData)
      {
         // convert points into ImGearPoint array
         ImGearPoint[] allPoints = ImGearARTFormsMarkController.NormalizePoints(points);

         // create the bounding rectangle
         ImGearRectangle boundRect = new ImGearRectangle(Math.Min(allPoints[0].X, allPoints[1].X),
                                                         Math.Min(allPoints[0].Y, allPoints[1].Y),
                                                         Math.Abs(allPoints[1].X - allPoints[0].X) + 1,
                                                         Math.Abs(allPoints[1].Y - allPoints[0].Y) + 1);

         // copy an instance of the current audio template
         ImGearARTAudio currentMark =
            (ImGearARTAudio)createData.Annotator.Templates.Audio.Clone();
         currentMark.X = boundRect.Left;
         currentMark.Width = boundRect.Width;
         currentMark.Y = boundRect.Top;
         currentMark.Height = boundRect.Height;

         return currentMark;
      } // CreateMark

      /// <summary>
      /// As in the other controllers, a mark of any other type makes the cast throw
      /// InvalidCastException.
      /// </summary>
      public override void UpdateBounds(ImGearARTMark mark, 
                                        IImGearRectangle newBounds)
      {
         ImGearARTAudio currentMark = (ImGearARTAudio)mark;
         currentMark.X = newBounds.Left;
         currentMark.Y = newBounds.Top;
         currentMark.Width = newBounds.Width;
         currentMark.Height = newBounds.Height;
      } // UpdateBounds
   } // class ImGearARTFormsAudioController
}
