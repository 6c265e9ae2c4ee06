/*
 * Drives mouse interaction with ImageGear ART annotation marks on a page view: hit-testing and
 * selecting marks, moving and resizing them, rubber-band selection, a right-click menu, and
 * creating new marks through controllers looked up by mark-type name. Every mouse handler branches
 * on the action field, which changes only in SetAction and in the D-to-E step of OnMouseMove;
 * SetAction also picks or clears the controller and, for A, resets the point list and the active
 * mark. Pointer positions collect in _CurrentTool in device coordinates; GetPagePoints converts
 * them to image coordinates and VB thins them before they reach a controller, either for the
 * preview drawn in OnAfterDraw or for creation on a press or release. The ActiveMark setter ends
 * text editing on the mark it replaces, so each reset to A also closes an edit in progress. The
 * constructor subscribes OnAfterDraw to the view's paint event and Deactivate removes it.
 */
using System;
using System.Collections.Generic;
using ImageGear.Core;
using ImageGear.Windows.Forms;
using System.Windows.Forms;
using ImageGear.Display;
using System.Drawing;
using System.Drawing.Drawing2D;
using ImageGear.ART.Forms;

namespace A
{
    /// <summary>
    /// The handler works on inherited state it does not declare: PageView, Page, ToolBar,
    /// _CurrentTool, _ToolContext, _HotMark and InteractionArea, plus GetMarkId, whose result of -1
    /// means no mark is under the point. Being sealed, its overrides of SetCursor, the mouse
    /// handlers, Redraw, Deactivate and OnScroll are the final versions.
    /// </summary>
    sealed class OE : ImGearARTFormsInteractionHandler
    {
        /// <summary>
        /// selectionColor is the pen color of the dotted rubber-band rectangle. The constructor
        /// stores the forms object C, from which every controller data, preview data and creation
        /// data object is built. It hooks OnAfterDraw so previews and the selection rectangle paint
        /// after each view draw. It then calls SetAction(BE.A, MARK_UNKNOWN), so the handler starts
        /// with no controller, a fresh point list and no active mark, and only after that are
        /// popups closed.
        /// </summary>
        private Color selectionColor = Color.White; public OE(ImGearPageView A, ImageGear.ART.ImGearARTPage B, ImageGear.ART.Forms.ImGearARTForms C) : base(A, B) { artForms = C; A.AfterDrawEvent += new EventHandler<ImageGear.Windows.Forms.ImGearAfterDrawEventArgs>(OnAfterDraw); SetAction(BE.A, ImageGear.ART.ImGearARTMarkType.MARK_UNKNOWN); CloseOpenPopups(); }
        /// <summary>
        /// action is the mode every mouse handler switches on; assigning it outside SetAction skips
        /// the per-mode setup. controller and controllerData are set together by SelectController,
        /// while the other places that null controller leave controllerData as it was.
        /// controllerCustomData is an opaque value handed to preview and creation data and read
        /// back afterwards, so a controller's state from one frame or click reaches the next; it is
        /// dropped whenever the mode really changes. isResetting is static, so the scroll guard is
        /// shared by every instance.
        /// </summary>
        private BE action; private ImageGear.ART.Forms.ImGearARTRTFToolBar richTextToolBar; private ImageGear.ART.Forms.ImGearARTForms artForms; private ImageGear.ART.Forms.ImGearARTFormsMarkController controller; private ImageGear.ART.Forms.ImGearARTFormsMarkControllerData controllerData; private object controllerCustomData; private static bool isResetting;
        /// <summary>
        /// Before the active mark is replaced, any text-like mark that is currently active ends its
        /// edit session and reports TEXT_EDIT. The reads of ActiveMark inside the checks still
        /// return the old mark, because _HotMark is assigned only at the end. Assigning the same mark, or
        /// null, still ends editing. Several checks can match one mark if its type derives from
        /// more than one listed class.
        /// </summary>
        private ImageGear.ART.ImGearARTMark ActiveMark { get { return _HotMark; } set { if (_HotMark is ImageGear.ART.ImGearARTRichText) { if (richTextToolBar != null) { richTextToolBar.Hide(); } ((ImageGear.ART.ImGearARTRichText)ActiveMark).EndEdit(this.PageView); if (ToolBar.NotifyModifyMark != null) { ToolBar.NotifyModifyMark(Page, ActiveMark, ImageGear.ART.Forms.ImGearARTModifyReason.TEXT_EDIT); } } if (_HotMark is ImageGear.ART.ImGearARTText) { ((ImageGear.ART.ImGearARTText)ActiveMark).EndEdit(this.PageView); if (ToolBar.NotifyModifyMark != null) { ToolBar.NotifyModifyMark(Page, ActiveMark, ImageGear.ART.Forms.ImGearARTModifyReason.TEXT_EDIT); } } if (_HotMark is ImageGear.ART.ImGearARTTextCallout) { ((ImageGear.ART.ImGearARTTextCallout)ActiveMark).EndEdit(this.PageView); if (ToolBar.NotifyModifyMark != null) { ToolBar.NotifyModifyMark(Page, ActiveMark, ImageGear.ART.Forms.ImGearARTModifyReason.TEXT_EDIT); } } if (_HotMark is ImageGear.ART.ImGearARTTextFromFile) { ((ImageGear.ART.ImGearARTTextFromFile)ActiveMark).EndEdit(this.PageView); if (ToolBar.NotifyModifyMark != null) { ToolBar.NotifyModifyMark(Page, ActiveMark, ImageGear.ART.Forms.ImGearARTModifyReason.TEXT_EDIT); } } if (_HotMark is ImageGear.ART.ImGearARTTypedText) { ((ImageGear.ART.ImGearARTTypedText)ActiveMark).EndEdit(this.PageView); if (ToolBar.NotifyModifyMark != null) { ToolBar.NotifyModifyMark(Page, ActiveMark, ImageGear.ART.Forms.ImGearARTModifyReason.TEXT_EDIT); } } if (_HotMark is ImageGear.ART.ImGearARTTextStamp) { ((ImageGear.ART.ImGearARTTextStamp)ActiveMark).EndEdit(this.PageView); if (ToolBar.NotifyModifyMark != null) { ToolBar.NotifyModifyMark(Page, ActiveMark, ImageGear.ART.Forms.ImGearARTModifyReason.TEXT_EDIT); } } if (_HotMark is ImageGear.ART.ImGearARTNote) { ((ImageGear.ART.ImGearARTNote)ActiveMark).EndEdit(this.PageView); if (ToolBar.NotifyModifyMark != null) { ToolBar.NotifyModifyMark(Page, ActiveMark, ImageGear.ART.Forms.ImGearARTModifyReason.TEXT_EDIT); } } if (_HotMark is ImageGear.ART.ImGearARTPopupText) { ((ImageGear.ART.ImGearARTPopupText)ActiveMark).EndEdit(this.PageView); if (ToolBar.NotifyModifyMark != null) { ToolBar.NotifyModifyMark(Page, ActiveMark, ImageGear.ART.Forms.ImGearARTModifyReason.TEXT_EDIT); } } _HotMark = value; } }
        /// <summary>
        /// Acts only when mark is a selected encryption mark and page is not null; any other mark
        /// returns at once. It scans every mark on Page for a different encryption mark whose
        /// Applied flag is set and whose Bounds intersect this one. With no such overlap the mark
        /// encrypts page; otherwise it is decrypted. For example, a selected encryption mark
        /// dragged onto an applied one is left decrypted, while one dragged clear of all others is
        /// encrypted again. page is the image page passed by the caller, while Page is the ART page
        /// being scanned.
        /// </summary>
        private void ApplyEncryption(ImageGear.ART.ImGearARTMark mark, ImageGear.Core.ImGearPage page) { if (mark.Type != ImageGear.ART.ImGearARTMarkType.MARK_ENCRYPTION) { return; } if (!Page.MarkIsSelected(mark)) { return; } if (page == null) { return; } bool overlaps = false; ImageGear.ART.ImGearARTEncryption encryption = (ImageGear.ART.ImGearARTEncryption)mark; foreach (ImageGear.ART.ImGearARTMark other in Page) { if (other.Type == ImageGear.ART.ImGearARTMarkType.MARK_ENCRYPTION) { ImageGear.ART.ImGearARTEncryption otherEncryption = (ImageGear.ART.ImGearARTEncryption)other; if (otherEncryption != encryption) { if (otherEncryption.Applied) { if (otherEncryption.Bounds.IntersectsWith(encryption.Bounds)) { overlaps = true; break; } } } } } if (!overlaps) { encryption.Encrypt(page); } else { encryption.Decrypt(); } }
        /// <summary>
        /// Returns true when forms has no toolbar or when the toolbar's C is checked, and false
        /// otherwise. OnMouseUp uses the result to decide whether a stroke drawn with the
        /// poly-convex controller is built by the controller stored under the VF.B(2775) name
        /// instead.
        /// </summary>
        private static bool IsToolBarOptionChecked(ImageGear.ART.Forms.ImGearARTForms forms) { if (forms.ToolBar == null) { return true; } if (forms.ToolBar.C.Checked) { return true; } return false; }
        /// <summary>
        /// Custom marks are keyed by their UserType string. Every other mark is keyed by the name
        /// GetMarkTypeName gives its type, which is the empty string for types that switch does not
        /// list. The result is the key passed to GetCustomController.
        /// </summary>
        private static string GetControllerName(ImageGear.ART.ImGearARTMark mark) { string name = string.Empty; if (mark is ImageGear.ART.ImGearARTCustomMark) { name = (mark as ImageGear.ART.ImGearARTCustomMark).UserType; } else { name = GetMarkTypeName(mark.Type); } return name; }
        /// <summary>
        /// Looks up the controller registered for the active mark's name; when none is found
        /// nothing happens and ActiveMark is kept. Otherwise the controller's properties form is
        /// shown modally over the view, and only a result of OK reports ATTRIBUTE_CHANGE. The form
        /// is disposed whatever the result, and ActiveMark is then cleared, which also ends any
        /// text edit through the setter. The double-click path calls this directly, passing the
        /// mouse arguments as the event arguments.
        /// </summary>
        private void OnPropertiesClick(object sender, System.EventArgs e) { ImageGear.ART.Forms.ImGearARTFormsMarkController markController = ImageGear.ART.Forms.ImGearARTFormsMarkController.GetCustomController(GetControllerName(ActiveMark)); if (markController != null) { System.Windows.Forms.Form propertiesWindow = markController.GetPropertiesWindow(ActiveMark, this.PageView); if (propertiesWindow.ShowDialog(this.PageView) == System.Windows.Forms.DialogResult.OK) { if (ToolBar.NotifyModifyMark != null) { ToolBar.NotifyModifyMark(Page, ActiveMark, ImageGear.ART.Forms.ImGearARTModifyReason.ATTRIBUTE_CHANGE); } } propertiesWindow.Dispose(); ActiveMark = null; } }
        /// <summary>
        /// Selected marks are gathered into a list before CutMarks runs, so the page is not changed
        /// while its enumerator is in use. ActiveMark is cleared afterwards, which ends any text
        /// edit on it.
        /// </summary>
        private void OnCutClick(object sender, System.EventArgs e) { System.Collections.ArrayList marks = new System.Collections.ArrayList(); foreach (ImageGear.ART.ImGearARTMark mark in Page) { if (Page.MarkIsSelected(mark)) { marks.Add(mark); } } Page.CutMarks(marks); ActiveMark = null; this.PageView.Update(); }
        /// <summary>
        /// Gathers the selected marks the same way and passes them to CopyMarks; unlike cut and
        /// delete, the selection and ActiveMark are left as they are.
        /// </summary>
        private void OnCopyClick(object sender, System.EventArgs e) { System.Collections.ArrayList marks = new System.Collections.ArrayList(); foreach (ImageGear.ART.ImGearARTMark mark in Page) { if (Page.MarkIsSelected(mark)) { marks.Add(mark); } } Page.CopyMarks(marks); this.PageView.Update(); }
        /// <summary>
        /// NotifyDeleteMark fires once per selected mark during the scan, before RemoveMarks, so a
        /// handler still finds each mark on the page. With nothing selected, RemoveMarks receives
        /// an empty list and no notification fires.
        /// </summary>
        private void OnDeleteClick(object sender, System.EventArgs e) { System.Collections.ArrayList marks = new System.Collections.ArrayList(); foreach (ImageGear.ART.ImGearARTMark mark in Page) { if (Page.MarkIsSelected(mark)) { marks.Add(mark); if (ToolBar.NotifyDeleteMark != null) { ToolBar.NotifyDeleteMark(Page, mark); } } } Page.RemoveMarks(marks); ActiveMark = null; this.PageView.Update(); }
        /// <summary>
        /// Only ActiveMark changes its z-order, not every selected mark. The right press that opens
        /// the menu sets ActiveMark to the mark under the pointer.
        /// </summary>
        private void OnBringToFrontClick(object sender, System.EventArgs e) { Page.MarkBringToFront(ActiveMark); this.PageView.Update(); }
        /// <summary>
        /// Like bring-to-front, this acts on ActiveMark alone.
        /// </summary>
        private void OnSendToBackClick(object sender, System.EventArgs e) { Page.MarkSendToBack(ActiveMark); this.PageView.Update(); }
        /// <summary>
        /// Maps a mark type and an optional user type to a controller. MARK_UNKNOWN clears
        /// controller directly and leaves controllerData and controllerCustomData untouched, unlike
        /// a failed name lookup, which clears both.
        /// </summary>
        private void SelectController(ImageGear.ART.ImGearARTMarkType markType, string userType)
        {
            if (markType == ImageGear.ART.ImGearARTMarkType.MARK_UNKNOWN)
            {
                controller = null;
            }
            else
            {
                string name = userType;
                // A non-empty userType wins over the type name, so a custom tool is keyed by its
                // own string. With a null or empty one, for example MARK_LINE with an empty
                // userType, the key is the name GetMarkTypeName maps MARK_LINE to.
                if (name == null || name.Length == 0) { name = GetMarkTypeName(markType); }
                SelectController(name);
            }
        }
        /// <summary>
        /// Resolves the controller from a mark already on the page, as SetCursor does on every
        /// hover over a selected mark.
        /// </summary>
        private void SelectController(ImageGear.ART.ImGearARTMark mark) { string name = GetControllerName(mark); SelectController(name); }
        /// <summary>
        /// State changes only when the lookup returns a different controller. A newly found
        /// controller gets fresh controllerData wrapping artForms and the current custom data, and
        /// then the poly-mark closed flag is refreshed; a failed lookup clears both data fields.
        /// Finding the same controller again keeps the existing controllerData. As a result,
        /// repeated hover calls do not rebuild it, and the object ManageCursor was given is the one
        /// later passed to Resize.
        /// </summary>
        private void SelectController(string name) { ImageGear.ART.Forms.ImGearARTFormsMarkController markController = ImageGear.ART.Forms.ImGearARTFormsMarkController.GetCustomController(name); if (markController != controller) { controller = markController; if (markController != null) { controllerData = new ImageGear.ART.Forms.ImGearARTFormsMarkControllerData(artForms, controllerCustomData); UpdatePolyMarkClosedState(); } else { controllerData = null; controllerCustomData = null; } } }
        /// <summary>
        /// The closed-template flag follows the freehand template for ImGearARTFormsPolyConvexController and the polyline template
        /// for PolylineController. It is false when the template is null, and unchanged for other controllers.
        /// </summary>
        private void UpdatePolyMarkClosedState() { if (controller is ImGearARTFormsPolyConvexController) { artForms.PolyMarkCurrentTemplateClosed = false; if (artForms.Templates.Freehand != null) { artForms.PolyMarkCurrentTemplateClosed = artForms.Templates.Freehand.IsClosed; } } else if (controller is PolylineController) { artForms.PolyMarkCurrentTemplateClosed = false; if (artForms.Templates.Polyline != null) { artForms.PolyMarkCurrentTemplateClosed = artForms.Templates.Polyline.IsClosed; } } }
        /// <summary>
        /// Each listed type maps to the string VF.B returns for a fixed index, and any type not
        /// listed yields the empty string, which then serves as the lookup key. MARK_HIGHLIGHT_LINE
        /// maps to VF.B(2775), the same index OnMouseUp uses to fetch the alternate controller for
        /// poly-convex strokes.
        /// </summary>
        private static string GetMarkTypeName(ImageGear.ART.ImGearARTMarkType markType) { string name = ""; switch (markType) { case ImageGear.ART.ImGearARTMarkType.MARK_LINE: name = VF.B(3665); break; case ImageGear.ART.ImGearARTMarkType.MARK_POLYLINE: name = VF.B(3692); break; case ImageGear.ART.ImGearARTMarkType.MARK_RECTANGLE: name = VF.B(2710); break; case ImageGear.ART.ImGearARTMarkType.MARK_FREEHAND: name = VF.B(3640); break; case ImageGear.ART.ImGearARTMarkType.MARK_FILLED_RECTANGLE: name = VF.B(3509); break; case ImageGear.ART.ImGearARTMarkType.MARK_HIGHLIGHTER: name = VF.B(3540); break; case ImageGear.ART.ImGearARTMarkType.MARKX_TYPED_TEXT_OBJECT: name = VF.B(3803); break; case ImageGear.ART.ImGearARTMarkType.MARKX_TXT_FROM_FILE: name = VF.B(3759); break; case ImageGear.ART.ImGearARTMarkType.MARKX_STAMP: name = VF.B(3784); break; case ImageGear.ART.ImGearARTMarkType.MARKX_NOTE: name = VF.B(3736); break; case ImageGear.ART.ImGearARTMarkType.MARKX_FILLED_CIRCLE: name = VF.B(3482); break; case ImageGear.ART.ImGearARTMarkType.MARKX_WATERMARK_VECTOR: name = VF.B(3455); break; case ImageGear.ART.ImGearARTMarkType.MARK_HIGHLIGHT_LINE: name = VF.B(2775); break; case ImageGear.ART.ImGearARTMarkType.MARK_LINE_POINTER: name = VF.B(2807); break; case ImageGear.ART.ImGearARTMarkType.MARK_IMAGE: name = VF.B(3598); break; case ImageGear.ART.ImGearARTMarkType.MARK_IMAGE_FROM_FILE: name = VF.B(3571); break; case ImageGear.ART.ImGearARTMarkType.MARKX_WATERMARK_BITMAP: name = VF.B(3148); break; case ImageGear.ART.ImGearARTMarkType.MARKX_POLYGON: name = VF.B(3625); break; case ImageGear.ART.ImGearARTMarkType.MARKX_CALLOUT: name = VF.B(3340); break; case ImageGear.ART.ImGearARTMarkType.MARK_ENCRYPTION: name = VF.B(2890); break; case ImageGear.ART.ImGearARTMarkType.MARKX_MEASUREMENT: name = VF.B(2829); break; case ImageGear.ART.ImGearARTMarkType.MARKX_ARROW: name = VF.B(2869); break; case ImageGear.ART.ImGearARTMarkType.MARKX_TEXT_STAMP: name = VF.B(2911); break; case ImageGear.ART.ImGearARTMarkType.MARKX_HOTSPOT: name = VF.B(3822); break; case ImageGear.ART.ImGearARTMarkType.MARKX_AUDIO_NOTE: name = VF.B(3159); break; case ImageGear.ART.ImGearARTMarkType.MARKX_RICHTEXT: name = VF.B(3841); break; case ImageGear.ART.ImGearARTMarkType.MARKX_SOUND: name = VF.B(2719); break; case ImageGear.ART.ImGearARTMarkType.MARKX_HIGHLIGHT_RECT: name = VF.B(2730); break; case ImageGear.ART.ImGearARTMarkType.MARKX_TEXT_CALLOUT: name = VF.B(3721); break; case ImageGear.ART.ImGearARTMarkType.MARKX_LINKTOURL: name = VF.B(2818); break; case ImageGear.ART.ImGearARTMarkType.MARKX_LINKTOOBJECT: name = VF.B(2741); break; case ImageGear.ART.ImGearARTMarkType.MARKX_LINKTOFILE: name = VF.B(2760); break; case ImageGear.ART.ImGearARTMarkType.MARK_ELLIPSE: name = VF.B(3436); break; case ImageGear.ART.ImGearARTMarkType.MARK_FREEHAND_CLOSE: name = VF.B(2792); break; case ImageGear.ART.ImGearARTMarkType.MARKX_TEXT: name = VF.B(2701); break; case ImageGear.ART.ImGearARTMarkType.MARKX_CUSTOM_BASE: name = VF.B(5132); break; case ImageGear.ART.ImGearARTMarkType.MARKX_POPUP_TEXT: name = VF.B(3858); break; } return name; }
        /// <summary>
        /// Overload with an empty user type, so the controller is looked up by type name alone.
        /// </summary>
        private void SetAction(BE newAction, ImageGear.ART.ImGearARTMarkType markType) { SetAction(newAction, markType, string.Empty); }
        /// <summary>
        /// The routine that changes modes together with their setup. The switch runs while action
        /// still holds the previous mode, which the A case needs in order to see whether a resize
        /// is ending; action takes the new value only at the end. Modes not listed in the switch, B
        /// and F, only record the new value. So entering F keeps the controller SetCursor chose
        /// while hovering, and Resize then uses it.
        /// </summary>
        private void SetAction(BE newAction, ImageGear.ART.ImGearARTMarkType markType, string userType)
        {
            // Custom data belongs to one gesture: a repeated SetAction with the same mode keeps
            // it, and a real change drops it. Example: going from C to A after a mark is created
            // drops whatever the creating controller stored.
            if (action != newAction) { controllerCustomData = null; }
            switch (newAction)
            {
                case BE.A:
                    {
                        // When leaving resize (F), the current controller is given the active mark
                        // through EndResizeBounds. This happens before the controller and ActiveMark are cleared
                        // below.
                        if (action == BE.F)
                        {
                            if (controller != null) { controller.EndResizeBounds(ActiveMark); }
                            // Every call in this class that enters A passes MARK_UNKNOWN, so this
                            // call only nulls controller, which the next step does in every case
                            // anyway.
                            SelectController(markType, userType);
                        }
                        controller = null;
                        // The point list is replaced with a new ImageGear.ART.Forms.ImGearARTFormsLinePointCollection built from _ToolContext and 1.
                        _CurrentTool = new ImageGear.ART.Forms.ImGearARTFormsLinePointCollection(_ToolContext, 1);
                        // Clearing ActiveMark runs the setter, which ends editing on a text-like
                        // mark and reports TEXT_EDIT. A caller that wants a mark to stay in edit
                        // mode must assign ActiveMark after this reset, as the creation path in
                        // OnMouseUp does.
                        ActiveMark = null;
                        // The toolbar is touched only when present. If a tool button is still
                        // pressed, it is reset to MARK_UNKNOWN and the select button is focused.
                        // Focus then returns to the view in either case, so keyboard input goes to
                        // the page view.
                        if (ToolBar != null)
                        {
                            if (ToolBar.Button != ImageGear.ART.ImGearARTMarkType.MARK_UNKNOWN)
                            {
                                ToolBar.Button = ImageGear.ART.ImGearARTMarkType.MARK_UNKNOWN;
                                ToolBar.btnSelect.Focus();
                            }
                            this.PageView.Focus();
                        }
                    }
                    break;
                case BE.C:
                    {
                        // Picks the controller for the chosen tool. _CurrentTool is not reset
                        // here, so the press that started creation stays in the list as the first
                        // point.
                        SelectController(markType, userType);
                    }
                    break;
                case BE.D:
                case BE.E:
                    {
                        // Moves are applied to marks directly, so no controller is kept while in D
                        // or E.
                        controller = null;
                    }
                    break;
            }
            // Assigned last so the cases above can compare against the old mode.
            action = newAction;
        }
        /// <summary>
        /// Builds an image-space copy of _CurrentTool. When there are more than two points and the
        /// last equals the one before, the last is dropped; a press adds a point where the
        /// cursor-tracking last entry may already sit, so the final two often match. Example:
        /// device points (5,5), (20,9), (20,9) give two points before conversion. With only two
        /// points a duplicate is kept, so a pair always survives. The array is converted from
        /// device to image coordinates in place.
        /// </summary>
        private ImageGear.Core.ImGearPoint[] GetPagePoints() { int count = _CurrentTool.Count; if (count > 2) { if (_CurrentTool[count - 1].X == _CurrentTool[count - 2].X && _CurrentTool[count - 1].Y == _CurrentTool[count - 2].Y) { count--; } } ImageGear.Core.ImGearPoint[] points = new ImageGear.Core.ImGearPoint[count]; for (int i = 0; i < count; i++) { points[i].X = _CurrentTool[i].X; points[i].Y = _CurrentTool[i].Y; } this.Page.ConvertCoordinates(this.PageView, this.PageView.Display, ImageGear.Display.ImGearCoordConvModes.DEVICE_TO_IMAGE, points); return points; }
        /// <summary>
        /// Thins a point sequence: a point is skipped when both its X and Y lie within 1 of the
        /// last kept point, so it is compared with the last kept point, not with the previous
        /// input. The sentinel at int.MaxValue lets the first point of ordinary coordinates
        /// through. Example: (0,0), (1,1), (2,0), (5,5) keeps (0,0), (2,0) and (5,5). Each kept
        /// point is copied into a new ImGearPoint, and an empty input gives an empty array.
        /// </summary>
        internal static ImageGear.Core.ImGearPoint[] VB(IEnumerable<ImageGear.Core.ImGearPoint> points) { List<ImageGear.Core.ImGearPoint> result = new List<ImageGear.Core.ImGearPoint>(); ImageGear.Core.ImGearPoint last = new ImageGear.Core.ImGearPoint(int.MaxValue, int.MaxValue); int tolerance = 1; foreach (ImageGear.Core.ImGearPoint point in points) { if (Math.Abs(last.X - point.X) <= tolerance && Math.Abs(last.Y - point.Y) <= tolerance) { continue; } result.Add(new ImageGear.Core.ImGearPoint(point)); last = point; } return result.ToArray(); }
        /// <summary>
        /// Draws only once two points exist, using the first two entries in device coordinates. The
        /// corner comes from Math.Min on each axis, and the size is widened by 1, so a drag of zero
        /// still draws a 1-pixel box. Example: (10,10) and (4,20) give a rectangle at (4,10) with
        /// size 7 by 11.
        /// </summary>
        private void DrawSelectionRectangle(System.Drawing.Graphics graphics) { if (_CurrentTool.Count > 1) { System.Drawing.Pen pen = new System.Drawing.Pen(selectionColor); pen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dot; graphics.DrawRectangle(pen, Math.Min(_CurrentTool[0].X, _CurrentTool[1].X), Math.Min(_CurrentTool[0].Y, _CurrentTool[1].Y), Math.Abs(_CurrentTool[1].X - _CurrentTool[0].X) + 1, Math.Abs(_CurrentTool[1].Y - _CurrentTool[0].Y) + 1); } }
        /// <summary>
        /// Runs after each paint of the view. While creating with a controller, the thinned points
        /// are drawn as a preview, but only when at least two remain. The custom data the preview
        /// leaves behind is stored even when no preview ran, so the next frame or click sees it. In
        /// B the dotted selection rectangle is drawn instead, and other modes draw nothing.
        /// </summary>
        private void OnAfterDraw(object sender, ImageGear.Windows.Forms.ImGearAfterDrawEventArgs e)
        {
            if (controller != null && action == BE.C)
            {
                ImageGear.ART.Forms.ImGearARTFormsPreviewData previewData = new ImageGear.ART.Forms.ImGearARTFormsPreviewData(e.graphics, artForms, controllerCustomData);
                // Preview points are taken straight from _CurrentTool in device coordinates,
                // without GetPagePoints, and thinned with VB.
                ImageGear.Core.ImGearPoint[] points = VB(_CurrentTool.GetPoints());
                if (points != null && points.Length > 1) { controller.DrawPreview(points, previewData); }
                controllerCustomData = previewData.CustomData;
            }
            else
            {
                if (action == BE.B)
                {
                    DrawSelectionRectangle(e.graphics);
                }
            }
        }

        #region IImGearARTFormsMouseHandler Members

        /// <summary>
        /// Chooses the pointer for a hover at (A, B) in device coordinates, and through it the
        /// gesture a later press starts. A pressed tool button always shows a cross, and an empty
        /// spot shows an arrow. Over a mark, the controller is consulted only when the mark is
        /// selected or the display has an ImGearARTPage as its ARTPage; otherwise the arrow is
        /// shown.
        /// </summary>
        public override void SetCursor(int A, int B)
        {
            if (ToolBar.Button != ImageGear.ART.ImGearARTMarkType.MARK_UNKNOWN)
            {
                this.PageView.Cursor = Cursors.Cross;
                return;
            }
            int idx = GetMarkId(A, B);

            if (idx < 0)
            {
                this.PageView.Cursor = Cursors.Arrow;
                return;
            }

            bool  isVectorTXTMarksOn = ((this.PageView.Display != null) && (this.PageView.Display.ARTPage is ImageGear.ART.ImGearARTPage));
                

            if (Page.MarkIsSelected(idx) || isVectorTXTMarksOn)
            {
                ImageGear.ART.ImGearARTMark mrk = Page.MarkGet(idx);

                // Picks the hovered mark's controller; controllerData is rebuilt only when that
                // controller differs from the current one.
                SelectController(mrk);

                if (controllerData != null)
                {
                    // SizeAll is the default that the controller's ManageCursor may replace.
                    // OnMouseDown treats SizeAll or Arrow as the start of a move and any other
                    // cursor as the start of a resize.
                    controllerData.Cursor = Cursors.SizeAll;
                }
                if (controller != null)
                {
                    controller.ManageCursor(mrk, new ImGearPoint(A, B), controllerData);
                    // controllerData is not null here, because SelectController builds it whenever
                    // it installs a non-null controller.
                    PageView.Cursor = controllerData.Cursor;
                }
            }
            else
            {
                this.PageView.Cursor = Cursors.Arrow;
            }
        }

        /// <summary>
        /// A left press records a point and then acts on the mode. A right press opens the mark
        /// menu or cancels creation. Other buttons are ignored. Coordinates in B are device
        /// coordinates.
        /// </summary>
        public override void OnMouseDown(object A, System.Windows.Forms.MouseEventArgs B)
        {
            int idx = -1;
            switch (B.Button)
            {
                case System.Windows.Forms.MouseButtons.Left:
                    // A single click stores the press position. For the closed-shape tools listed,
                    // a press while creating first tries to roll the stroke back to an earlier
                    // point, and the point is added only when no rollback happened.
                    if (B.Clicks == 1)
                    {
                        if (action == BE.C
                            && (ToolBar.Button == ImageGear.ART.ImGearARTMarkType.MARK_FREEHAND_CLOSE
                                || ToolBar.Button == ImageGear.ART.ImGearARTMarkType.MARK_HIGHLIGHT_LINE
                                || ToolBar.Button == ImageGear.ART.ImGearARTMarkType.MARK_ELLIPSE
                                || ToolBar.Button == ImageGear.ART.ImGearARTMarkType.MARKX_HIGHLIGHT_RECT
                                || ToolBar.Button == ImageGear.ART.ImGearARTMarkType.MARKX_FILLED_CIRCLE
                                || ToolBar.Button == ImageGear.ART.ImGearARTMarkType.MARKX_WATERMARK_VECTOR
                                ))
                        {
                            if (TryRollbackPolyMark(B.X, B.Y) == false)
                            {
                                _CurrentTool.Add(new System.Drawing.Point(B.X, B.Y));
                            }
                        }
                        else
                        {
                            _CurrentTool.Add(new System.Drawing.Point(B.X, B.Y));
                        }
                    }
                    else
                    {
                        // Any press other than a single click goes to _CurrentTool.RemoveLast.
                        _CurrentTool.RemoveLast();
                    }

                    switch (action)
                    {
                        case BE.A:
                            {
                                // With no tool button pressed, a press selects a mark and starts a
                                // move or resize; with one pressed, it begins creating that tool's
                                // mark.
                                if (ToolBar.Button == ImageGear.ART.ImGearARTMarkType.MARK_UNKNOWN)
                                {
                                    idx = GetMarkId(B.X, B.Y);
                                    CloseOpenPopups();
                                    if (idx != -1)
                                    {
                                        // Assigning ActiveMark here ends any text edit on the
                                        // previous active mark before the new one is stored.
                                        ActiveMark = Page.MarkGet(idx);
                                        // When J is false, all other marks are deselected so only
                                        // the hit mark stays selected; when J is true, the hit
                                        // mark is added to the current selection.
                                        if (!J)
                                        {
                                            Page.SelectMarks(false);
                                        }
                                        if (ActiveMark as ImageGear.ART.ImGearARTPopupText != null)
                                            (ActiveMark as ImageGear.ART.ImGearARTPopupText).IsOpen = true;
                                        Page.MarkSelect(ActiveMark, true);
                                        // Every left press on a mark also lifts it to the top of
                                        // the z-order.
                                        Page.MarkBringToFront(ActiveMark);
                                        // On a double click, the RemoveLast above has already run.
                                        // Text-like marks begin in-place editing, and every other
                                        // type opens the properties form through
                                        // OnPropertiesClick.
                                        if (B.Clicks == 2)
                                        {
                                            
                                            switch (ActiveMark.Type)
                                            {
                                                case ImageGear.ART.ImGearARTMarkType.MARKX_RICHTEXT:
                                                    {
                                                        // A new rich-text toolbar is created and stored on
                                                        // each double click; the ActiveMark setter hides the
                                                        // stored one when this mark is later replaced.
                                                        richTextToolBar = new ImGearARTRTFToolBar(PageView, ActiveMark as ImageGear.ART.ImGearARTRichText);
                                                        richTextToolBar.Show();
                                                        (ActiveMark as ImageGear.ART.ImGearARTRichText).BeginEdit(this.PageView, this.PageView.Display);

                                                    }
                                                    break;
                                                case ImageGear.ART.ImGearARTMarkType.MARKX_TEXT:
                                                    {
                                                        (ActiveMark as ImageGear.ART.ImGearARTText).BeginEdit(this.PageView, this.PageView.Display);

                                                    }
                                                    break;
                                                case ImageGear.ART.ImGearARTMarkType.MARKX_TEXT_CALLOUT:
                                                    {
                                                        (ActiveMark as ImageGear.ART.ImGearARTTextCallout).BeginEdit(this.PageView, this.PageView.Display);

                                                    }
                                                    break;
                                                case ImageGear.ART.ImGearARTMarkType.MARKX_NOTE:
                                                    {
                                                        (ActiveMark as ImageGear.ART.ImGearARTNote).BeginEdit(this.PageView, this.PageView.Display);

                                                    }
                                                    break;
                                                case ImageGear.ART.ImGearARTMarkType.MARKX_TXT_FROM_FILE:
                                                    {
                                                        (ActiveMark as ImageGear.ART.ImGearARTTextFromFile).BeginEdit(this.PageView, this.PageView.Display);

                                                    }
                                                    break;
                                                case ImageGear.ART.ImGearARTMarkType.MARKX_STAMP:
                                                    {
                                                        (ActiveMark as ImageGear.ART.ImGearARTTextStamp).BeginEdit(this.PageView, this.PageView.Display);

                                                    }
                                                    break;
                                                case ImageGear.ART.ImGearARTMarkType.MARKX_TYPED_TEXT_OBJECT:
                                                    {
                                                        (ActiveMark as ImageGear.ART.ImGearARTTypedText).BeginEdit(this.PageView, this.PageView.Display);

                                                    }
                                                    break;
                                                case ImageGear.ART.ImGearARTMarkType.MARKX_POPUP_TEXT:
                                                    {
                                                        (ActiveMark as ImageGear.ART.ImGearARTPopupText).BeginEdit(this.PageView, this.PageView.Display);

                                                    }
                                                    break;
                                                default:
                                                    // If no controller is registered under the mark's
                                                    // name, nothing is shown.
                                                    OnPropertiesClick(A, B);
                                                    break;
                                            }


                                        }
                                        else
                                        {
                                            // The cursor set by the hover handler decides the
                                            // gesture. The plain move cursor or the arrow starts a
                                            // move and anchors _CurrentTool[0] at the press; any
                                            // controller-specific cursor starts a resize.
                                            if (this.PageView.Cursor == Cursors.SizeAll || this.PageView.Cursor == Cursors.Arrow)
                                            {
                                                this.PageView.Cursor = Cursors.SizeAll;
                                                // Entering D nulls the controller. The first move
                                                // event turns D into E. A press and release with no
                                                // movement returns to A in OnMouseUp with no MOVE
                                                // report.
                                                SetAction(BE.D, ImageGear.ART.ImGearARTMarkType.MARK_UNKNOWN);
                                                // OnMouseMove measures each drag step from this
                                                // anchor and then moves the anchor to the pointer.
                                                _CurrentTool[0] = new Point(B.X, B.Y);
                                            }
                                            else
                                            {
                                                // F has no case in SetAction's switch. So the
                                                // controller and controllerData picked while
                                                // hovering stay in place for the Resize calls in
                                                // OnMouseMove, and for EndResizeBounds when the mode
                                                // returns to A.
                                                SetAction(BE.F, ImageGear.ART.ImGearARTMarkType.MARK_UNKNOWN);
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // An empty-area press that _ToolContext.IsOutsideArea rejects clears the
                                        // selection. Rubber-band selection (B) is used only when
                                        // the display has no internal ART page.
                                        if (!_ToolContext.IsOutsideArea(new Point(B.X, B.Y)))
                                        {
                                            Page.SelectMarks(false);
                                            // Same test SetCursor uses: true when the display
                                            // exists and its ARTPage is an ImGearARTPage.
                                            bool isVectorTXTMarksOn = ((this.PageView.Display != null) && (this.PageView.Display.ARTPage is ImageGear.ART.ImGearARTPage));
                                            if (isVectorTXTMarksOn)
                                            {
                                                SetAction(BE.A, ImageGear.ART.ImGearARTMarkType.MARK_UNKNOWN);
                                            }
                                            else
                                            {
                                                SetAction(BE.B, ImageGear.ART.ImGearARTMarkType.MARK_UNKNOWN);
                                            }
                                        }
                                        else
                                        {
                                            SetAction(BE.A, ImageGear.ART.ImGearARTMarkType.MARK_UNKNOWN);
                                        }
                                    }

                                    // Repaints after any press made with no tool button, so
                                    // selection changes show at once.
                                    this.PageView.Update();
                                }
                                else
                                {
                                    // Starting a new mark deselects everything and closes popups
                                    // first.
                                    Page.SelectMarks(false);
                                    CloseOpenPopups();
                                    // The tool button and its user type choose the controller. The
                                    // press was already stored in _CurrentTool above, so it
                                    // becomes the first point of the new mark.
                                    SetAction(BE.C, ToolBar.Button, ToolBar.UserType);
                                }
                            }
                            break;
                        case BE.C:
                            {
                                ImageGear.ART.ImGearARTMark newMark = null;
                                // Each further press while creating converts the collected points
                                // and asks the controller whether a mark can be made. If the raw
                                // points are refused, the mode stays C and the press only adds a
                                // point, which is how multi-click shapes grow. If the raw points
                                // pass but the VB-thinned ones fail, creation is abandoned and the
                                // mode returns to A.
                                ImageGear.Core.ImGearPoint[] points = GetPagePoints();
                                CloseOpenPopups();
                                if (controller != null)
                                {
                                    ImageGear.ART.Forms.ImGearARTFormsMouseEventArgs mouseArgs = new ImGearARTFormsMouseEventArgs(null, B);
                                    ImageGear.ART.Forms.ImGearARTFormsCreateMarkData createData = new ImGearARTFormsCreateMarkData(mouseArgs, artForms, controllerCustomData);
                                    if (controller.CanCreateMark(points, createData))
                                    {
                                        ImageGear.Core.ImGearPoint[] filteredPoints = VB(points);
                                        if (controller.CanCreateMark(filteredPoints, createData))
                                        {
                                            newMark = controller.CreateMark(filteredPoints, createData);
                                        }
                                        else
                                        {
                                            newMark = null;
                                            SetAction(BE.A, ImageGear.ART.ImGearARTMarkType.MARK_UNKNOWN);
                                            this.PageView.Update();
                                        }
                                    }
                                    // The custom data is read back whether or not a mark was
                                    // created, so the controller's state from this press reaches
                                    // the next one.
                                    controllerCustomData = createData.CustomData;
                                }
                                if (newMark != null)
                                {
                                    // NotifyPreCreateMark receives the mark before it is on the
                                    // page.
                                    if (ToolBar.NotifyPreCreateMark != null)
                                        ToolBar.NotifyPreCreateMark(Page, newMark);

                                    ImageGear.ART.Forms.ImGearARTFormsMarkCreatingEventArgs creatingArgs = new ImageGear.ART.Forms.ImGearARTFormsMarkCreatingEventArgs(newMark);
                                    // creatingArgs goes to artForms.X. If its Cancel is set
                                    // afterwards, the mark is never added and the mode returns to
                                    // A.
                                    artForms.X(creatingArgs);
                                    if (creatingArgs.Cancel)
                                    {
                                        SetAction(BE.A, ImageGear.ART.ImGearARTMarkType.MARK_UNKNOWN);
                                        this.PageView.Update();
                                    }
                                    else
                                    {
                                        try
                                        {
                                            // AddMark returns an index, and MarkGet fetches the
                                            // mark as the page holds it; that mark is what gets
                                            // selected and reported from here on.
                                            newMark = Page.MarkGet(Page.AddMark(newMark, ImageGear.ART.ImGearARTCoordinatesType.CT_PAGE));
                                        }
                                        catch (ImageGear.ART.ImGearARTAccessDeniedException)
                                        {
                                            // When the add is denied, creation ends: the mode goes
                                            // back to A, the view repaints, and no created-mark
                                            // notification fires.
                                            SetAction(BE.A, ImageGear.ART.ImGearARTMarkType.MARK_UNKNOWN);
                                            this.PageView.Update();
                                            return;
                                        }

                                        // The new mark is selected only when there is no access
                                        // controller or it grants Edit.
                                        if (Page.AccessController == null || Page.AccessController.IsAccessAllowed(ImageGear.ART.ImGearARTAccessRights.Edit))
                                        {
                                            Page.MarkSelect(newMark, true);
                                        }
                                        // The mode returns to A before NotifyCreateMark and
                                        // artForms.Y, so those run with the point list reset and
                                        // no gesture in progress.
                                        SetAction(BE.A, ImageGear.ART.ImGearARTMarkType.MARK_UNKNOWN);
                                        this.PageView.Update();
                                        if (ToolBar.NotifyCreateMark != null)
                                            ToolBar.NotifyCreateMark(Page, newMark);
                                        ImageGear.ART.Forms.ImGearARTFormsMarkCreatedEventArgs createdArgs = new ImageGear.ART.Forms.ImGearARTFormsMarkCreatedEventArgs(newMark);
                                        artForms.Y(createdArgs);
                                    }
                                }
                            }
                            break;
                    }
                    break;
                case System.Windows.Forms.MouseButtons.Right:
                    {
                        switch (action)
                        {
                            case BE.A:
                                // In A, a right press on a mark selects it like a left press but
                                // without lifting it to the front, and then shows the menu at the
                                // pointer. A right press on empty space does nothing.
                                idx = GetMarkId(B.X, B.Y);
                                if (idx != -1)
                                {
                                    ActiveMark = Page.MarkGet(idx);
                                    if (!J)
                                    {
                                        Page.SelectMarks(false);
                                    }
                                    Page.MarkSelect(ActiveMark, true);
                                    if (ActiveMark as ImageGear.ART.ImGearARTPopupText != null)
                                        (ActiveMark as ImageGear.ART.ImGearARTPopupText).IsOpen = true;
                                    this.PageView.Update();
                                    // Menu entries wired to handlers act on the current selection
                                    // or on ActiveMark. The VF.B(3939) and VF.B(5212) entries have
                                    // no handler and do nothing when chosen.
                                    ContextMenu menu = new ContextMenu(); menu.MenuItems.Add(VF.B(3978), new System.EventHandler(OnCutClick)); menu.MenuItems.Add(VF.B(3985), new System.EventHandler(OnCopyClick)); menu.MenuItems.Add(VF.B(4005), new System.EventHandler(OnDeleteClick)); menu.MenuItems.Add(VF.B(3939)); menu.MenuItems.Add(VF.B(5145), new System.EventHandler(OnBringToFrontClick)); menu.MenuItems.Add(VF.B(5170), new System.EventHandler(OnSendToBackClick)); menu.MenuItems.Add(VF.B(3939)); menu.MenuItems.Add(VF.B(5191), new System.EventHandler(OnPropertiesClick)); menu.MenuItems.Add(VF.B(3939)); menu.MenuItems.Add(VF.B(5212)); menu.Show(this.PageView, new Point(B.X, B.Y));
                                }
                                break;
                            case BE.C:
                                {
                                    // While creating, a right press cancels: the reset to A
                                    // discards the partial point list, and nothing is added.
                                    SetAction(BE.A, ImageGear.ART.ImGearARTMarkType.MARK_UNKNOWN);
                                    this.PageView.Update();
                                }
                                break;
                        }
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Finishes whatever the press started: it ends a click or a move, completes a resize,
        /// creates a mark from the collected points, or selects the marks enclosed by the rubber
        /// band. Modes without a case here, A included, ignore the release.
        /// </summary>
        public override void OnMouseUp(object A, System.Windows.Forms.MouseEventArgs B)
        {
            ImageGear.Core.ImGearPoint[] arr_Pnts = null;
            switch (action)
            {
                case BE.D:
                    {
                        // D on release means the mouse never moved, so there is nothing to report.
                        SetAction(BE.A, ImageGear.ART.ImGearARTMarkType.MARK_UNKNOWN);
                        this.PageView.Update();
                    }
                    break;
                case BE.E:
                    {
                        // The move is settled in two passes. Every selected encryption mark is
                        // decrypted first, and only then is each one re-applied, so every overlap
                        // check in ApplyEncryption runs after all the moved marks have been
                        // decrypted.
                        foreach (ImageGear.ART.ImGearARTMark Annotation in Page)
                        {
                            if (Annotation.Type == ImageGear.ART.ImGearARTMarkType.MARK_ENCRYPTION)
                            {
                                if (Page.MarkIsSelected(Annotation))
                                {
                                    (Annotation as ImageGear.ART.ImGearARTEncryption).Decrypt();
                                }
                            }
                        }
                        foreach (ImageGear.ART.ImGearARTMark Annotation in Page)
                        {
                            if (Annotation.Type == ImageGear.ART.ImGearARTMarkType.MARK_ENCRYPTION)
                            {
                                if (Page.MarkIsSelected(Annotation))
                                {
                                    ApplyEncryption(Annotation, PageView.Page);
                                }
                            }
                        }
                        // MOVE is reported once, for ActiveMark alone, even when several selected
                        // marks moved.
                        if (ToolBar.NotifyModifyMark != null && ActiveMark != null)
                        {
                            ToolBar.NotifyModifyMark(Page, ActiveMark, ImageGear.ART.Forms.ImGearARTModifyReason.MOVE);
                        }
                        SetAction(BE.A, ImageGear.ART.ImGearARTMarkType.MARK_UNKNOWN);
                        this.PageView.Update();
                    }
                    break;
                case BE.F:
                    {
                        // ApplyEncryption returns at once unless the resized mark is a selected
                        // encryption mark.
                        ApplyEncryption(ActiveMark, PageView.Page);
                        if (ToolBar.NotifyModifyMark != null)
                        {
                            ToolBar.NotifyModifyMark(Page, ActiveMark, ImageGear.ART.Forms.ImGearARTModifyReason.RESIZE);
                        }
                        SetAction(BE.A, ImageGear.ART.ImGearARTMarkType.MARK_UNKNOWN);
                        this.PageView.Update();
                    }
                    break;
                case BE.C:
                    {
                        ImageGear.ART.ImGearARTMark mrk = null;

                        // Without Create rights, the release returns at once and the mode stays C.
                        if (Page.AccessController != null)
                        {
                            if (!Page.AccessController.IsAccessAllowed(ImageGear.ART.ImGearARTAccessRights.Create))
                                return;
                        }

                        // The same two CanCreateMark checks as on a press follow: first the raw
                        // converted points, then the VB-thinned ones.
                        arr_Pnts = GetPagePoints();
                        
                        if (controller != null)
                        {
                            ImageGear.ART.Forms.ImGearARTFormsMouseEventArgs mouseArgs = new ImGearARTFormsMouseEventArgs(null, B);
                            ImageGear.ART.Forms.ImGearARTFormsCreateMarkData createData = new ImGearARTFormsCreateMarkData(mouseArgs, artForms, controllerCustomData);
                            if (controller.CanCreateMark(arr_Pnts, createData))
                            {
                                ImageGear.Core.ImGearPoint[] filteredPoints = VB(arr_Pnts);
                                if (controller.CanCreateMark(filteredPoints, createData))
                                {
                                    
                                        // For the freehand controller, when the toolbar option is on, or
                                        // when there is no toolbar, the mark is created by the
                                        // controller registered under the highlight-line name
                                        // instead.
                                        if (controller is ImGearARTFormsPolyConvexController)
                                        {
                                            // Example: with no toolbar, IsToolBarOptionChecked is
                                            // true, so a poly-convex stroke is built by the
                                            // controller fetched under VF.B(2775). If no
                                            // controller is registered under that name, no mark is
                                            // made and the mode stays C.
                                            if (IsToolBarOptionChecked(artForms))
                                            {
                                                ImageGear.ART.Forms.ImGearARTFormsMarkController highlightController = ImGearARTFormsMarkController.GetCustomController(VF.B(2775));
                                                if (highlightController != null)
                                                {
                                                    mrk = highlightController.CreateMark(filteredPoints, createData);
                                                }
                                            }
                                            else
                                            {
                                                mrk = controller.CreateMark(filteredPoints, createData);
                                            }
                                        }
                                        else
                                        {
                                            mrk = controller.CreateMark(filteredPoints, createData);
                                        } 
                                    
                                }
                                else
                                {
                                    mrk = null;
                                    SetAction(BE.A, ImageGear.ART.ImGearARTMarkType.MARK_UNKNOWN);
                                    this.PageView.Update();
                                }
                            }
                            // The custom data is saved whether or not a mark was made.
                            controllerCustomData = createData.CustomData;
                        }
                        if (mrk != null)
                        {
                            if (ToolBar.NotifyPreCreateMark != null)
                                ToolBar.NotifyPreCreateMark(Page, mrk);

                            ImageGear.ART.Forms.ImGearARTFormsMarkCreatingEventArgs creatingArgs = new ImageGear.ART.Forms.ImGearARTFormsMarkCreatingEventArgs(mrk);
                            // What gets added below is creatingArgs.Mark, read after artForms.X
                            // returns.
                            artForms.X(creatingArgs);
                            if (creatingArgs.Cancel)
                            {
                                SetAction(BE.A, ImageGear.ART.ImGearARTMarkType.MARK_UNKNOWN);
                                this.PageView.Update();
                                return;
                            }

                            try
                            {
                                mrk = Page.MarkGet(Page.AddMark(creatingArgs.Mark, ImageGear.ART.ImGearARTCoordinatesType.CT_PAGE));
                            }
                            catch (ImageGear.ART.ImGearARTAccessDeniedException)
                            {
                                SetAction(BE.A, ImageGear.ART.ImGearARTMarkType.MARK_UNKNOWN);
                                this.PageView.Update();
                                // This break leaves the action switch, which ends the method with
                                // no selection and no notifications.
                                break;
                            }

                            if (Page.AccessController == null || Page.AccessController.IsAccessAllowed(ImageGear.ART.ImGearARTAccessRights.Edit))
                            {
                                Page.MarkSelect(mrk, true);
                            }

                            // The step after creation follows the pressed tool button, not the new
                            // mark's type. Encryption marks are applied to the image at once. The
                            // text-like types are deselected and opened for editing. Anything else
                            // simply returns to A.
                            switch (ToolBar.Button)
                            {
                                case ImageGear.ART.ImGearARTMarkType.MARK_ENCRYPTION:
                                    {
                                        (mrk as ImageGear.ART.ImGearARTEncryption).Encrypt(PageView.Page);
                                        SetAction(BE.A, ImageGear.ART.ImGearARTMarkType.MARK_UNKNOWN);
                                    }
                                    break;
                                case ImageGear.ART.ImGearARTMarkType.MARKX_RICHTEXT:
                                    {
                                        Page.MarkSelect(mrk, false);
                                        SetAction(BE.A, ImageGear.ART.ImGearARTMarkType.MARK_UNKNOWN);
                                        richTextToolBar = new ImageGear.ART.Forms.ImGearARTRTFToolBar(PageView, mrk as ImageGear.ART.ImGearARTRichText);
                                        richTextToolBar.Show();
                                        (mrk as ImageGear.ART.ImGearARTRichText).BeginEdit(this.PageView, this.PageView.Display);
                                        // For text types, SetAction(BE.A) runs before BeginEdit
                                        // and this assignment, because that reset clears
                                        // ActiveMark and would end the edit. Assigning the new
                                        // mark afterwards means the setter ends its edit when the
                                        // active mark next changes.
                                        ActiveMark = mrk;
                                    }
                                    break;
                                case ImageGear.ART.ImGearARTMarkType.MARKX_TEXT:
                                    {
                                        Page.MarkSelect(mrk, false);
                                        SetAction(BE.A, ImageGear.ART.ImGearARTMarkType.MARK_UNKNOWN);
                                        (mrk as ImageGear.ART.ImGearARTText).BeginEdit(this.PageView, this.PageView.Display);
                                        ActiveMark = mrk;
                                    }
                                    break;
                                case ImageGear.ART.ImGearARTMarkType.MARKX_TEXT_CALLOUT:
                                    {
                                        Page.MarkSelect(mrk, false);
                                        SetAction(BE.A, ImageGear.ART.ImGearARTMarkType.MARK_UNKNOWN);
                                        (mrk as ImageGear.ART.ImGearARTTextCallout).BeginEdit(this.PageView, this.PageView.Display);
                                        ActiveMark = mrk;
                                    }
                                    break;
                                case ImageGear.ART.ImGearARTMarkType.MARKX_NOTE:
                                    {
                                        Page.MarkSelect(mrk, false);
                                        SetAction(BE.A, ImageGear.ART.ImGearARTMarkType.MARK_UNKNOWN);
                                        (mrk as ImageGear.ART.ImGearARTNote).BeginEdit(this.PageView, this.PageView.Display);
                                        ActiveMark = mrk;
                                    }
                                    break;
                                case ImageGear.ART.ImGearARTMarkType.MARKX_TYPED_TEXT_OBJECT:
                                    {
                                        Page.MarkSelect(mrk, false);
                                        SetAction(BE.A, ImageGear.ART.ImGearARTMarkType.MARK_UNKNOWN);
                                        (mrk as ImageGear.ART.ImGearARTTypedText).BeginEdit(this.PageView, this.PageView.Display);
                                        ActiveMark = mrk;
                                    }
                                    break;
                                case ImageGear.ART.ImGearARTMarkType.MARKX_POPUP_TEXT:
                                    {
                                        Page.MarkSelect(mrk, false);
                                        SetAction(BE.A, ImageGear.ART.ImGearARTMarkType.MARK_UNKNOWN);
                                        (mrk as ImageGear.ART.ImGearARTPopupText).BeginEdit(this.PageView, this.PageView.Display);
                                        ActiveMark = mrk;
                                    }
                                    break;
                               
                                default:
                                    SetAction(BE.A, ImageGear.ART.ImGearARTMarkType.MARK_UNKNOWN);
                                    break;
                            }
                            // The repaint is requested before NotifyCreateMark and artForms.Y run.
                            this.PageView.Update();
                            if (ToolBar.NotifyCreateMark != null)
                                ToolBar.NotifyCreateMark(Page, mrk);

                            ImageGear.ART.Forms.ImGearARTFormsMarkCreatedEventArgs createdArgs = new ImageGear.ART.Forms.ImGearARTFormsMarkCreatedEventArgs(mrk);
                            artForms.Y(createdArgs);
                        }
                        
                    }
                    break;
                case BE.B:
                    {
                        // The first two converted points are the rubber band's corners.
                        arr_Pnts = GetPagePoints();
                        
                        foreach (ImageGear.ART.ImGearARTMark mr in Page)
                        {
                            if (arr_Pnts.Length > 1)
                            {
                                // A mark is selected only when its Bounds lie wholly inside the
                                // rectangle; partial overlap does not count. Example: corners
                                // (10,10) and (100,80) select a mark with bounds from (20,20) to
                                // (50,50), but not one whose left edge is at 5. The selection was
                                // cleared at the press, so the result is the enclosed marks alone.
                                if (mr.Bounds.Left >= Math.Min(arr_Pnts[0].X, arr_Pnts[1].X) && mr.Bounds.Top >= Math.Min(arr_Pnts[0].Y, arr_Pnts[1].Y) && mr.Bounds.Right <= Math.Max(arr_Pnts[0].X, arr_Pnts[1].X) && mr.Bounds.Bottom <= Math.Max(arr_Pnts[0].Y, arr_Pnts[1].Y))
                                {
                                    Page.MarkSelect(mr, true);
                                }
                            }
                        }
                        SetAction(BE.A, ImageGear.ART.ImGearARTMarkType.MARK_UNKNOWN);
                        this.PageView.Update();
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// A move with no button pressed updates the cursor, and every move overwrites the last
        /// stored point with the pointer. The mode then decides: A stops there, D and E drag the
        /// selection, F resizes, and C extends freehand strokes. The view is repainted at the end,
        /// with a limited rectangle only after a drag step.
        /// </summary>
        public override void OnMouseMove(object A, System.Windows.Forms.MouseEventArgs B)
        {
            if (B.Button == System.Windows.Forms.MouseButtons.None)
            {
                SetCursor(B.X, B.Y);
            }

            // The last stored point always tracks the cursor. During a move, _CurrentTool[0] is the previous
            // position and this entry is the current one.
            _CurrentTool[_CurrentTool.Count - 1] = new Point(B.X, B.Y);
            ImageGear.Core.IImGearRectangle invalidationRectangle = null;

            switch (action)
            {
                case BE.A:
                    return;
                case BE.D:
                case BE.E:
                    {
                        // The first move after a press on a mark switches D to E without going
                        // through SetAction, which is how OnMouseUp tells a click from a drag.
                        action = BE.E;

                        ImageGear.Core.ImGearPoint[] arr_pnts = GetPagePoints();
                        int n_dX = 0;
                        int n_dY = 0;

                        // Variable to hold the Invalidation Rect, so that during PAN or ZOOM OUT, 
                        // the old Markup rectangle gets erased
                        ImageGear.Core.ImGearRectangle oldInvalidationRect = null;
                        ImageGear.Core.IImGearRectangle oldBounds = null;
                        
                        if (arr_pnts.Length > 1)
                        {
                            // The step is the image-space difference between the previous and
                            // current cursor positions, not the total since the press, because
                            // _CurrentTool[0] is reset after each step.
                            n_dX = arr_pnts[1].X - arr_pnts[0].X;
                            n_dY = arr_pnts[1].Y - arr_pnts[0].Y;
                            
                            foreach (ImageGear.ART.ImGearARTMark mrk in Page)
                            {
                                if (Page.MarkIsSelected(mrk))
                                {
                                    // The render bounds of every selected mark are joined into one
                                    // rectangle before anything moves, so it covers the area the
                                    // marks leave behind.
                                    oldBounds = mrk.GetRenderBounds(PageView.Display);

                                    if (oldInvalidationRect != null)
                                    {
                                        oldInvalidationRect.Join(new ImageGear.Core.ImGearPoint(oldBounds.Left, oldBounds.Top));
                                        oldInvalidationRect.Join(new ImageGear.Core.ImGearPoint(oldBounds.Right, oldBounds.Bottom));
                                    }
                                    else
                                    {
                                        oldInvalidationRect = new ImGearRectangle(oldBounds);
                                    }
                                }
                            }

                            // Inside the image, _ToolContext.ClampOffset may adjust the step in place against the
                            // joined old bounds.
                            if (InteractionArea == ImGearARTInteractionArea.Image)
                                _ToolContext.ClampOffset(oldInvalidationRect, ref n_dX, ref n_dY);
                            else if (InteractionArea == ImGearARTInteractionArea.Unbound)
                            {
                                // get the effective movement at the end of the Image area
                                // so that it can be added to the movement made elsewhere
                                ImageGear.Core.IImGearPoint org_INtersect = _ToolContext.ClampPoint(arr_pnts[1]);
                                // Outside the image, the gap between the cursor and the point _ToolContext.B
                                // returns is added to the step. It is added only on an axis that
                                // already moved, so a stationary axis is not pushed.
                                int absoluteMoveX = org_INtersect.X - arr_pnts[1].X;
                                int absoluteMoveY = org_INtersect.Y - arr_pnts[1].Y;

                                // Example: with n_dX = -5, arr_pnts[1].X = -15 and a returned X of
                                // 0, absoluteMoveX is 15 and the step becomes 10. A zero n_dY
                                // stays zero whatever absoluteMoveY is.
                                if ((absoluteMoveX != 0) && (n_dX != 0))
                                {
                                    n_dX += absoluteMoveX;
                                }

                                if ((absoluteMoveY != 0) && (n_dY != 0))
                                {
                                    n_dY += absoluteMoveY;
                                }
                            }
                        }

                        // any move, either movement made or due to pan / zoom out
                        if ((n_dX != 0) || (n_dY != 0))
                        {
                            // Marks are moved one by one, and only those the access controller
                            // allows to move. A selected mark that is refused stays put, although
                            // its bounds were still part of the joined rectangle.
                            foreach (ImageGear.ART.ImGearARTMark mrk in Page)
                            {
                                if (Page.AccessController == null || Page.AccessController.IsAccessAllowed(ImageGear.ART.ImGearARTAccessRights.Move, mrk))
                                {
                                    if (Page.MarkIsSelected(mrk))
                                    {
                                        mrk.Move(n_dX, n_dY);
                                    }
                                }
                            }

                            // The invalidation rectangle is computed only when something moved;
                            // otherwise it stays null for the final Update.
                            invalidationRectangle = CalculateRectangleInvalidation(oldInvalidationRect, n_dX, n_dY);
                        }

                        // Moving the anchor to the pointer makes the next step relative to this
                        // one.
                        _CurrentTool[0] = new Point(B.X, B.Y);
                        
                    }
                    break;
                case BE.F:
                    {
                        // There is no resize without a controller, or for auto-size text marks.
                        if ((controller != null) && (IsAutoSizeText(ActiveMark) == false))
                        {
                            ImageGear.Core.ImGearPoint[] arr_pnts = GetPagePoints();
                            // arr_pnts[1] is the current cursor in image coordinates. This relies
                            // on _CurrentTool holding at least two points while resizing.
                            ImageGear.Core.ImGearPoint org_MousePosition = new ImageGear.Core.ImGearPoint( arr_pnts[1]);

                            // ActiveMark is resized toward the pointer in image space, using the
                            // same controllerData object that ManageCursor was given during the
                            // hover.
                            controller.Resize(ActiveMark, org_MousePosition, controllerData);
                        }
                    }
                    break;
                case BE.C:
                    {
                        // Only freehand adds a point on each move. For other tools only the
                        // tracked last entry follows the pointer, and the preview in OnAfterDraw
                        // draws it.
                        if (ToolBar.Button == ImageGear.ART.ImGearARTMarkType.MARK_FREEHAND)
                        {
                            // checks if the freehand loops back on itself
                            if (TryRollbackPolyMark(B.X, B.Y) == false)
                            {
                                // this is added to have smoother freehand
                                _CurrentTool.Add(new System.Drawing.Point(B.X, B.Y));
                            }
                        }
                    }
                    break;
            }
            // Update receives null except after a drag step.
            this.PageView.Update(invalidationRectangle);
        }

        /// <summary>
        /// Builds a device-space repaint rectangle for one drag step from Invalidation, the joined
        /// pre-move bounds, treated as image coordinates. Offset shifts Invalidation itself, so the
        /// caller's rectangle is changed.
        /// </summary>
        ImageGear.Core.IImGearRectangle CalculateRectangleInvalidation(ImageGear.Core.IImGearRectangle Invalidation,
            int dX, int dY)
        {
            ImageGear.Core.ImGearPoint[] arr_Points = new ImageGear.Core.ImGearPoint[2];
            arr_Points[0] = new ImageGear.Core.ImGearPoint(Invalidation.Left, Invalidation.Top);
            arr_Points[1] = new ImageGear.Core.ImGearPoint(Invalidation.Right, Invalidation.Bottom);

            // The first rectangle is the old bounds converted to device coordinates.
            Page.ConvertCoordinates(this.PageView, this.PageView.Display, ImGearCoordConvModes.IMAGE_TO_DEVICE, arr_Points);

            ImGearRectangle old = new ImGearRectangle(arr_Points[0], arr_Points[1]);

            // The second rectangle is the same bounds shifted by twice the step in the opposite
            // direction, then converted.
            Invalidation.Offset(-(dX * 2), -(dY * 2));
            arr_Points[0].X = Invalidation.Left;
            arr_Points[0].Y = Invalidation.Top;

            arr_Points[1].X = Invalidation.Right;
            arr_Points[1].Y = Invalidation.Bottom;
            Page.ConvertCoordinates(this.PageView, this.PageView.Display , ImGearCoordConvModes.IMAGE_TO_DEVICE , arr_Points);

            ImGearRectangle updatedInvalidation = new ImGearRectangle(arr_Points[0], arr_Points[1]);

            int border = 8;

            int left, top, right, bottom;

            // The result spans both rectangles plus an 8-pixel border, with left and top clamped
            // at 0 but right and bottom not clamped. Example, if image and device coordinates
            // match: old (100,100)-(200,150) with dX 5 and dY 0 gives the shifted
            // (90,100)-(190,150), so the result is (82,92)-(208,158).
            left = Math.Max(0, Math.Min(old.Left, updatedInvalidation.Left) - border);
            top = Math.Max(0, Math.Min(old.Top, updatedInvalidation.Top) - border);
            right = Math.Max(old.Right, updatedInvalidation.Right) + border;
            bottom = Math.Max(old.Bottom, updatedInvalidation.Bottom) + border;

            updatedInvalidation.Left = left;
            updatedInvalidation.Top = top;
            updatedInvalidation.Right = right;
            updatedInvalidation.Bottom = bottom;

            return updatedInvalidation;
        }

        #endregion

        /// <summary>
        /// Rolls a stroke back when the pointer returns close to an earlier point and the loop
        /// formed since that point is thin enough. It returns true after trimming, and the caller
        /// then skips adding the new point.
        /// </summary>
        private bool TryRollbackPolyMark(int x, int y)
        {
            bool retVal = false;

            if (artForms.IsPolyMarkAutoRollbackEnabled)
            {
                // Scans from the newest point back to index 1, so index 0 is never a rollback
                // target. The first close point whose loop passes the ratio test ends the scan; a
                // close point that fails it lets the scan continue to older points.
                for (int i = _CurrentTool.Count - 1; i > 0; i--)
                {
                    // Closeness is the Manhattan distance, compared with
                    // PolyMarkPointRadiusThreshold; a point 3 away on X and 4 on Y counts as 7.
                    float dist = Math.Abs(x - _CurrentTool[i].X) + Math.Abs(y - _CurrentTool[i].Y);

                    if (dist <= artForms.PolyMarkPointRadiusThreshold)
                    {
                        //Compute Area of polygon
                        double a = ComputePolygonArea(i);
                        //Compute Perimeter of polygon
                        double p = ComputePolygonPerimeter(i);
                        //Compute Ratio of squared Perimeter to Area
                        double ratio = (p * p) / a;

                        // The ratio grows as the loop gets thinner. With the three points of the
                        // area example, p is 20 and a is 100, so the ratio is 4. A collinear loop
                        // has area 0 and an infinite ratio, which passes any finite threshold; if
                        // p is also 0, the ratio is NaN and fails the test.
                        if (ratio > artForms.PolyMarkAutoRollbackThreshold)
                        {
                            retVal = true;
                            // Trim is called with the index of the matching point, and the scan
                            // ends.
                            _CurrentTool.Trim(i);
                            break;
                        }
                    }
                }
            }

            return retVal;
        }

        /// <summary>
        /// True only for an ImGearARTText or ImGearARTPopupText mark whose AutoSize is set. Null or
        /// any other type gives false, which keeps resizing enabled in OnMouseMove.
        /// </summary>
        private bool IsAutoSizeText(ImageGear.ART.ImGearARTMark mark)
        {
            ImageGear.ART.ImGearARTText art = mark as ImageGear.ART.ImGearARTText;
            if (art != null  && art.AutoSize)
            {
                return true;
            }

            ImageGear.ART.ImGearARTPopupText popup = mark as ImageGear.ART.ImGearARTPopupText;
            if (popup != null && popup.AutoSize)
            {
                return true;
            }
            return false;

        }
        /// <summary>
        /// Fan (shoelace) area of the points from startIndex to the last one. Every cross product
        /// is taken relative to _CurrentTool[0], not _CurrentTool[startIndex]. For example, with _CurrentTool[0] at (0,0) and points
        /// (10,0), (10,10), (0,10) from startIndex, the sum is 100 + 100 = 200, so the area is 100.
        /// </summary>
        private double ComputePolygonArea(int startIndex)
        {
            double output = 0;

            // Pairs each point with the next one. The segment from the last point back to the
            // first is never added, because the fan anchor _CurrentTool[0] closes the shape implicitly.
            for (int i = startIndex; i + 1 < _CurrentTool.Count; i++)
            {
                double a = _CurrentTool[i].X - _CurrentTool[0].X;
                double b = _CurrentTool[i].Y - _CurrentTool[0].Y;

                double c = _CurrentTool[i + 1].X - _CurrentTool[0].X;
                double d = _CurrentTool[i + 1].Y - _CurrentTool[0].Y;

                // Cross product of the two vectors relative to the anchor, equal to twice the
                // signed area of the triangle they span with it.
                double res = a * d - c * b;

                output += res;
            }

            // The absolute value makes the result independent of drawing direction: the same
            // points traced the other way sum to -200 and still give an area of 100.
            return Math.Abs(output / 2);
        }

        /// <summary>
        /// Sums the segments from startIndex to the last point, without the segment back to
        /// startIndex. Example: (0,0), (3,4), (3,0) from index 0 give 5 + 4 = 9. A startIndex at
        /// the last point gives 0.
        /// </summary>
        private double ComputePolygonPerimeter(int startIndex)
        {
            double retVal = 0;

            for (int i = startIndex; i + 1 < _CurrentTool.Count; i++)
            {
                retVal += ComputeSegmentLength(i);
            }

            return retVal;
        }
        
        /// <summary>
        /// Euclidean length between point index and index + 1. The caller must keep index + 1 below
        /// _CurrentTool.Count.
        /// </summary>
        private double ComputeSegmentLength(int index)
        {
            double fX, fY;

            fX = _CurrentTool[index].X - _CurrentTool[index + 1].X;
            fX *= fX;

            fY = _CurrentTool[index].Y - _CurrentTool[index + 1].Y;
            fY *= fY;

            // Example: (0,0) and (3,4) give the square root of 9 + 16, which is 5.
            return Math.Sqrt(fX + fY);
        }

        /// <summary>
        /// Redraws the view, with the marks and whatever is being drawn.
        /// </summary>
        public override void Redraw()
        {
            this.PageView.Update();
        }

        #region IImGearARTFormsMouseHandler Members

        /// <summary>
        /// Clears the controller first, then ActiveMark, which ends any text edit and reports it,
        /// and finally unhooks OnAfterDraw. Removal works with a new delegate because delegates
        /// compare equal when they share target and method.
        /// </summary>
        public override void Deactivate()
        {
            controller = null;
            ActiveMark = null;
            this.PageView.AfterDrawEvent -= new EventHandler<ImageGear.Windows.Forms.ImGearAfterDrawEventArgs>(OnAfterDraw);
        }
        #endregion

        /// <summary>
        /// Scrolling cancels any gesture by returning to A, which discards the collected points
        /// and, when a resize was in progress, calls EndResizeBounds. The flag makes a scroll
        /// raised during that reset return at once, and because it is static it is shared by every
        /// instance.
        /// </summary>
        internal override void OnScroll(object A, System.EventArgs B) { if (isResetting) { return; } isResetting = true; SetAction(BE.A, ImageGear.ART.ImGearARTMarkType.MARK_UNKNOWN); isResetting = false; }
    }

}
