/*
 * Drives interactive creation and resizing of protractor marks. Creation starts with a plain line
 * built from the template returned by View.AH(). Once more than two points exist, the line is
 * swapped for a protractor stored on the page from View.EH(), and later points move only its end
 * point. CanCreateMark refuses until more than three points exist.
 */
using ImageGear.ART;
using ImageGear.Core;
using ImageGear.Windows.Controls;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Collections.Generic;

namespace A {
	internal class ProtractorController : ImageGear.Windows.Controls.ImGearAnnotatorPolyController {
		public ProtractorController() {
		}
		

		public override void Resize(ImGearARTMark mark, ImGearPoint point, ImageGear.Windows.Controls.ImGearAnnotatorMarkControllerData markControllerData) {
			ImGearARTProtractor protractor = mark as ImGearARTProtractor;
			// Ids 0, 1 and 2 select StartPoint, HeadPoint and EndPoint; any other id leaves the
			// mark unchanged.
			if (markControllerData.PointId == 0) {
				protractor.StartPoint = point;
			}
			if (markControllerData.PointId == 1) {
				protractor.HeadPoint = point;
			}
			if (markControllerData.PointId == 2) {
				protractor.EndPoint = point;
			}
		}
		public override IImGearMarkEditorWindow GetPropertiesWindow() {
			return new NEF();
		}
		public override ImGearARTMark CreateInProgressMark(ImageGear.Windows.Controls.ImGearAnnotatorCreateMarkData createMarkData) {
			ImGearARTProtractor protractor = View.AH();
			// The line takes the template's colour, user data, visibility, opacity, style and
			// width, and DrawInProgressMark copies the same properties back onto the protractor.
			ImGearARTLine line = new ImGearARTLine(protractor.StartPoint, protractor.HeadPoint, protractor.Color);
			line.UserData = protractor.UserData;
			line.Visible = protractor.Visible;
			line.Opacity = protractor.Opacity;
			line.Style = protractor.Style;
			line.Width = protractor.Width;
			return line;
		}

		public override ImGearARTMark DrawInProgressMark(ImGearARTMark mark, IEnumerable<ImGearPoint> points, ImGearARTPresentationState presentationState, ImageGear.Windows.Controls.ImGearAnnotatorCreateMarkData createMarkData) {
			ImGearPoint[] temPts = CreatePointsArray(points);
			// Two points only reshape the line, running from the first point to the second.
			if (temPts.Length == 2) {
				((ImGearARTLine)mark).StartPoint = new ImGearPoint(temPts[0].X, temPts[0].Y);

				((ImGearARTLine)mark).EndPoint = new ImGearPoint(temPts[1].X, temPts[1].Y);

			}
			else if (temPts.Length > 2 && mark.Type == ImGearARTMarkType.ImAnnLine) {
				ImGearARTProtractor protractor = View.AH();
				protractor.StartPoint = new ImGearPoint(temPts[0].X, temPts[0].Y);
				protractor.HeadPoint = new ImGearPoint(temPts[1].X, temPts[1].Y);
				// EndPoint starts on the head point, so the second arm has zero length until a
				// later call moves it.
				protractor.EndPoint = new ImGearPoint(temPts[1].X, temPts[1].Y);
				protractor.Color = ((ImGearARTLine)mark).Color;
				protractor.UserData = ((ImGearARTLine)mark).UserData;
				protractor.Visible = ((ImGearARTLine)mark).Visible;
				protractor.Opacity = ((ImGearARTLine)mark).Opacity;
				protractor.Style = ((ImGearARTLine)mark).Style;
				protractor.Width = ((ImGearARTLine)mark).Width;
				// The page returned by View.EH() is emptied before the protractor is added. The
				// returned mark is read back from it, so later calls edit that stored instance.
				View.EH().RemoveMarks();
				int num = View.EH().AddMark(protractor, ImGearARTCoordinatesType.ImAnnPixels);
				return View.EH().MarkGet(num);
			}
			else if (temPts.Length > 2) {
				// From then on only the end point follows the newest point; a mark of any other
				// type is returned unchanged.
				if (mark.Type == ImGearARTMarkType.ImAnnProtractor) {
					((ImGearARTProtractor)mark).EndPoint = new ImGearPoint(temPts[temPts.Length - 1].X, temPts[temPts.Length - 1].Y);
				}
			}
			return mark;
		}

		public override bool CanCreateMark(IEnumerable<ImGearPoint> points, ImageGear.Windows.Controls.ImGearAnnotatorCreateMarkData createMarkData) {
			ImGearPoint[] temPts = CreatePointsArray(points);
			if (temPts.Length <= 3) {
				return false;
			}
			return true;
		}
	}
}
