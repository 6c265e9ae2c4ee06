/*
 * Drives interactive creation and resizing of polygon marks for the annotator. As points are
 * collected, DrawInProgressMark grows the in-progress polygon or moves its last vertices.
 * CanCreateMark allows the mark to be finished only on a double click once at least three points
 * exist.
 */
using ImageGear.ART;
using ImageGear.Core;
using ImageGear.Windows.Controls;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Collections.Generic;

namespace A {
	internal class PolygonController : ImageGear.Windows.Controls.ImGearAnnotatorPolyController {
		public PolygonController() {
		}


		public override void Resize(ImGearARTMark mark, ImGearPoint point, ImageGear.Windows.Controls.ImGearAnnotatorMarkControllerData markControllerData) {
			ImGearARTPolygon polygon = mark as ImGearARTPolygon;
			// PointId is used directly as the vertex index passed to SetPoint.
			polygon.SetPoint(markControllerData.PointId, point);
		}
		public override IImGearMarkEditorWindow GetPropertiesWindow() {
			return new NEF();
		}
		public override ImGearARTMark CreateInProgressMark(ImageGear.Windows.Controls.ImGearAnnotatorCreateMarkData createMarkData) {
			return View.SG();
		}

		public override ImGearARTMark DrawInProgressMark(ImGearARTMark mark, IEnumerable<ImGearPoint> points, ImGearARTPresentationState presentationState, ImageGear.Windows.Controls.ImGearAnnotatorCreateMarkData createMarkData) {
			ImGearPoint[] array = CreatePointsArray(points);
			// When the point list has outgrown the polygon, only the newest point is appended, so
			// 3 vertices and 4 points adds points[3]. Otherwise the last two vertices are
			// overwritten with the last two points, so 3 and 3 rewrites vertices 1 and 2.
			if (((ImGearARTPolygon)mark).SelectionPoints.Count < array.Length) {
				ImGearPoint[] array2 = new ImGearPoint[] {
					new ImGearPoint(array[array.Length - 1].X, array[array.Length - 1].Y)
				};
				((ImGearARTPolygon)mark).AddPoint(array2[0]);
			}
			else {
				((ImGearARTPolygon)mark).SetPoint(((ImGearARTPolygon)mark).SelectionPoints.Count - 2, new ImGearPoint(array[array.Length - 2].X, array[array.Length - 2].Y));
				((ImGearARTPolygon)mark).SetPoint(((ImGearARTPolygon)mark).SelectionPoints.Count - 1, new ImGearPoint(array[array.Length - 1].X, array[array.Length - 1].Y));
			}
			return mark;
		}

		public override bool CanCreateMark(IEnumerable<ImGearPoint> points, ImageGear.Windows.Controls.ImGearAnnotatorCreateMarkData createMarkData) {
			ImGearPoint[] array = CreatePointsArray(points);
			if (!createMarkData.IsDoubleClick || array.Length < 3) {
				return false;
			}
			return true;
		}
	}
}
