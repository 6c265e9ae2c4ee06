/*
 * Lets a user drag the end points of an existing TDB line mark, along only the axes its ResizeMode
 * allows. The controller's other duties are switched off: no toolbar button, no preview drawing
 * and no properties window. It also never creates a mark, so these line marks come only from code
 * that builds TDB objects directly.
 */
using ImageGear.ART;
using ImageGear.ART.Forms;
using ImageGear.Core;
using ImageGear.Dicom.Forms;
using ImageGear.Windows.Forms;
using System.Collections.Generic;
using System.Windows.Forms;
namespace A
{
    internal class MprLineMarkController : ImGearARTFormsPolyController
    {
        public override ImGearARTFormsToolbarButtonInfo ToolbarInfo
        {
            get
            {
                return null;
            }
        }

        public override void DrawPreview(IEnumerable<ImGearPoint> points, ImGearARTFormsPreviewData previewData)
        {
        }

        /// <summary>
        /// PointId 0 edits the start point and any other id edits the end point. An axis that is
        /// not enabled in ResizeMode keeps its old value. With Horizontal only, start (10,20) and
        /// pointer (35,50) give start (35,20). A mark that is not a TDB, or whose mode is None, is
        /// left unchanged.
        /// </summary>
        public override void Resize(ImGearARTMark mark, ImGearPoint point, ImGearARTFormsMarkControllerData markControllerData)
        {
            TDB tDB = mark as TDB;
            if (tDB == null || tDB.ResizeMode == IGMprLineResizeMode.None)
            {
                return;
            }
            int num;
            int num2;
            if (markControllerData.PointId == 0)
            {
                num = tDB.StartPoint.X;
                num2 = tDB.StartPoint.Y;
            }
            else
            {
                num = tDB.EndPoint.X;
                num2 = tDB.EndPoint.Y;
            }
            if ((tDB.ResizeMode & IGMprLineResizeMode.Horizontal) != IGMprLineResizeMode.None)
            {
                num = point.X;
            }
            if ((tDB.ResizeMode & IGMprLineResizeMode.Vertical) != IGMprLineResizeMode.None)
            {
                num2 = point.Y;
            }
            if (markControllerData.PointId == 0)
            {
                tDB.StartPoint = new ImGearPoint(num, num2);
                return;
            }
            tDB.EndPoint = new ImGearPoint(num, num2);
        }

        public override bool CanCreateMark(IEnumerable<ImGearPoint> points, ImGearARTFormsCreateMarkData createData)
        {
            return false;
        }

        public override Form GetPropertiesWindow(ImGearARTMark mark, ImGearPageView view)
        {
            return null;
        }

        public override ImGearARTMark CreateMark(IEnumerable<ImGearPoint> points, ImGearARTFormsCreateMarkData createData)
        {
            return null;
        }
    }
}
