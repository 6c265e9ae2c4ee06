/*
 * Keeps one shared registry that maps a user type name to the controller object that handles that
 * kind of annotation mark, and defines the virtual hooks each controller can override. The static
 * constructor fills the registry with twenty built-in controllers; RegisterCustomController adds
 * more and GetCustomController looks them up, each under a lock on the dictionary. The base hooks
 * draw no preview, change no cursor, create no mark and refuse creation. Shared helpers copy point
 * sequences, combine page and display orientations, and hit-test a small square around one page
 * point for the cursor.
 */
using System; 
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Drawing;

using ImageGear.Core;
using ImageGear.ART;
using ImageGear.Display;
using ImageGear.Windows.Forms;
using System.Windows.Forms;

namespace ImageGear.ART.Forms
{
    public abstract class ImGearARTFormsMarkController
    {
        /// <summary>
        /// Shared by every controller and keyed by user type name. Registration and lookups lock
        /// this dictionary, so registering while other threads read it is covered.
        /// </summary>
        private static Dictionary<String, ImGearARTFormsMarkController> s_customControllers = new Dictionary<String, ImGearARTFormsMarkController>();

        /// <summary>
        /// The built-in controllers, under the names the edit mode looks a mark type up by.
        /// </summary>
        static ImGearARTFormsMarkController()
        {
            // Dictionary.Add throws on a repeated key, so the twenty built-in keys must all
            // differ. A throw here would make the type initializer fail, and every later use of
            // this class would then throw.
            s_customControllers.Add(A.VF.B(3665), new A.LineController());
            s_customControllers.Add(A.VF.B(3692), new A.PolylineController());
            s_customControllers.Add(A.VF.B(2710), new A.RectangleMarkController());
            s_customControllers.Add(A.VF.B(3640), new A.ImGearARTFormsPolyConvexController());
            s_customControllers.Add(A.VF.B(3509), new ImGearARTFormsFilledRectangleController());
            s_customControllers.Add(A.VF.B(3803), new global::ART.Forms.ImGearARTFormsTypedTextController());
            s_customControllers.Add(A.VF.B(3759), new A.ImGearARTFormsTextFromFileController());
            s_customControllers.Add(A.VF.B(3736), new ImGearARTFormsNoteController());
            s_customControllers.Add(A.VF.B(3598), new A.ImGearARTFormsImageController());
            s_customControllers.Add(A.VF.B(3571), new A.ImGearARTFormsImageRefController());
            s_customControllers.Add(A.VF.B(3625), new A.ImGearARTFormsPolygonController());
            s_customControllers.Add(A.VF.B(2890), new A.EncryptionController());
            s_customControllers.Add(A.VF.B(2829), new A.RulerController());
            s_customControllers.Add(A.VF.B(2869), new ImGearARTFormsArrowController());
            s_customControllers.Add(A.VF.B(2911), new A.TextStampController());
            s_customControllers.Add(A.VF.B(3822), new ImGearARTFormsHotSpotController());
            s_customControllers.Add(A.VF.B(3159), new A.ImGearARTFormsAudioController());
            s_customControllers.Add(A.VF.B(3841), new A.ImGearARTFormsRichTextController());
            s_customControllers.Add(A.VF.B(2701), new ImGearARTFormsTextController());
            s_customControllers.Add(A.VF.B(3858), new A.ImGearARTFormsPopupController());
        }

      
        protected ImGearARTFormsMarkController()
        {
        }

        #region properties
        public virtual ImGearARTFormsToolbarButtonInfo ToolbarInfo
        {
            get
            {
                return null;
            }
        }
            

        /// <summary>
        /// Returns the shared dictionary itself, the same instance that RegisterCustomController
        /// adds to; reading through this property takes no lock.
        /// </summary>
        internal static IDictionary<String, ImGearARTFormsMarkController> CustomControllers => s_customControllers;

        internal static Color DefaultPreviewColor
        {
            get
            {
                // Gray with alpha 127 of 255, so anything drawn with it shows the page through at
                // about half strength.
                return Color.FromArgb(127, Color.Gray);
            }
        }
        #endregion

        #region member functions
        public static void RegisterCustomController(String userType
            , ImGearARTFormsMarkController controller)
        {
            // The duplicate check and the Add run under one lock, so two threads cannot both pass
            // the check for the same name. GetCustomController locks the same object again, which
            // works because a thread can re-enter a lock it already holds.
            lock (s_customControllers)
            {
                if (GetCustomController(userType) != null)
                {
                    ImGearException.ThrowError(ImGearErrorCodes.GeneralDuplicateKey, SR.GetString(SR.IDS_cntDuplicateCustomController));
                }

                // A null userType passes the check above, because lookup returns null for it, and
                // Add then throws ArgumentNullException. A null controller is stored, but lookups
                // for its name then return null, as if the name were absent.
                s_customControllers.Add(userType, controller);
            }
        }


        public static ImGearARTFormsMarkController GetCustomController(String userType)
        {
            // This check comes before the lock because ContainsKey throws on a null key. Keys use
            // the dictionary's default comparer, so names match ordinally and with case.
            if (userType == null)
                return null;

            lock (s_customControllers)
            {
                if (s_customControllers.ContainsKey(userType))
                {
                    return s_customControllers[userType];
                }

                return null;
            }
        }


        /// <summary>
        /// By default no mark can be created until a subclass allows it; CreateMark likewise
        /// returns null here.
        /// </summary>
        public virtual bool CanCreateMark(IEnumerable<ImGearPoint> points, ImGearARTFormsCreateMarkData createData)
        {
            return false;
        }


        public virtual void Resize(ImGearARTMark mark, ImGearPoint point, ImGearARTFormsMarkControllerData markControllerData)
        {
        }

        public virtual void DrawPreview(IEnumerable<ImGearPoint> points, ImGearARTFormsPreviewData previewData)
        {
        }

        public virtual void ManageCursor(ImGearARTMark mark, ImGearPoint mousePoint, ImGearARTFormsMarkControllerData markControllerData)
        {

        }

        /// <summary>
        /// Image marks get no properties window, and null is returned for them. Any other mark type
        /// gets a new ImGearARTPropertyDialog for the view and the mark on every call.
        /// </summary>
        public virtual Form GetPropertiesWindow(ImGearARTMark mark, ImGearPageView view)
        {
            if (mark.Type != ImGearARTMarkType.Image)
            {
                ImGearARTPropertyDialog form = new ImGearARTPropertyDialog(view, mark);
                return form;
            }
            else return null;
        }

        public virtual ImGearARTMark CreateMark(IEnumerable<ImGearPoint> points, ImGearARTFormsCreateMarkData createData)
        {
            return null;
        }
        #endregion


        /// <summary>
        /// Only copies: each point is rebuilt with the ImGearPoint copy constructor into a new
        /// array in the same order, with no sorting or reshaping. An empty sequence gives an empty
        /// array.
        /// </summary>
        internal static ImGearPoint[] NormalizePoints(IEnumerable<ImGearPoint> pointArray)
        {
            // clone the array to prevent from screwing up the original
            List<ImGearPoint> points = new List<ImGearPoint>();
            foreach (var point in pointArray)
            {
                points.Add(new ImGearPoint(point));
            }
           return points.ToArray();
        }

        /// <summary>
        /// Combines the annotator page's orientation with the display's, then combines that with
        /// the orientation of the page the view holds. TOP_LEFT stands in when the view has no
        /// page. The rectangle controller uses the result to turn a handle on screen into the side
        /// of the mark's bounds that should move.
        /// </summary>
        internal static ImGearOrientationModes GetCumulativeOrientation(ImGearARTFormsMarkControllerData markControllerData)
        {
            ImGearOrientation pageDisplayOrien = ImGearOrientation.Combine(
                markControllerData.Annotator.Page.Orientation,
                markControllerData.Annotator.PageView.Display.Orientation);

            IImGearOrientation pageOrien = new ImGearOrientation(ImGearOrientationModes.TOP_LEFT);

            if (markControllerData.Annotator.PageView.Page != null)
            {
                pageOrien = markControllerData.Annotator.PageView.Page.Orientation;
            }

            return ImGearOrientation.Combine(pageDisplayOrien, pageOrien).Value;

        }

        internal virtual void EndResizeBounds(ImGearARTMark mark)
        {
        }

        /// <summary>
        /// Builds the four corners of a square reaching ClickPrecision on each side of point, in
        /// page coordinates. For example, point (100,50) with precision 3 gives (97,47), (97,53),
        /// (103,47) and (103,53).
        /// </summary>
        protected static bool UpdateCursor(ImGearPoint point, ImGearPoint mousePoint, ImGearARTFormsMarkControllerData markControllerData)
        {
            ImGearPoint[] translatedPoints = new ImGearPoint[4];

            translatedPoints[0].X = point.X - markControllerData.ClickPrecision;
            translatedPoints[0].Y = point.Y - markControllerData.ClickPrecision;
            translatedPoints[1].X = point.X - markControllerData.ClickPrecision;
            translatedPoints[1].Y = point.Y + markControllerData.ClickPrecision;
            translatedPoints[2].X = point.X + markControllerData.ClickPrecision;
            translatedPoints[2].Y = point.Y - markControllerData.ClickPrecision;
            translatedPoints[3].X = point.X + markControllerData.ClickPrecision;
            translatedPoints[3].Y = point.Y + markControllerData.ClickPrecision;

            using (Graphics graphics = markControllerData.Annotator.PageView.CreateGraphics())
            {
                markControllerData.Annotator.Page.ConvertCoordinates(
                    markControllerData.Annotator.PageView,
                    markControllerData.Annotator.PageView.Display,
                    graphics,
                    ImGearCoordConvModes.PageToControl, translatedPoints);
            }

            var comparer = new A.ImGearARTFormsPointComparer();
            // The corners are converted because mousePoint is in control space, and sorted because
            // rotation or flipping can reorder them. The test then takes element 0 as the low
            // corner and element 3 as the high one. On a hit it sets ResizeType to Point and the
            // cursor to a hand; on a miss it changes nothing.
            Array.Sort(translatedPoints, comparer);

            if ((mousePoint.X >= translatedPoints[0].X) && (mousePoint.X <= translatedPoints[3].X) &&
                (mousePoint.Y >= translatedPoints[0].Y) && (mousePoint.Y <= translatedPoints[3].Y))
            {
                markControllerData.ResizeType = ImGearARTFormsResizeType.Point;
                markControllerData.Cursor = Cursors.Hand;
                return true;
            }

            return false;
        }
    }

}

namespace A
{
    /// <summary>
    /// Keeps nothing of its argument, so the attribute carries no data.
    /// </summary>
    public class AssemblyInfoAttribute : Attribute
    {
        public AssemblyInfoAttribute(string str)
        {
        }
    }

}
