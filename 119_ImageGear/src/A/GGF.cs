using System;
using System.Windows.Input;
using System.Windows.Controls;

using ImageGear.Display;
using ImageGear.Windows.Controls;
using ImageGear.ART;
using ImageGear.Core;
using ImageGear.Windows.Controls.MarkPropertyGrid;
using TestControllers;

namespace A
{
    internal sealed class GGF : XEF
    {
        /// <summary>
        /// Holds the single running operation, or null. J starts a new one only while this is null,
        /// and EndOperation cancels it and clears it.
        /// </summary>
        AnnotatorMarkState currentOperation = null;
        /// <summary>
        /// Set by OnMarkCreated or by a double-click on a text mark. The next J finishes it if
        /// IsActive is true.
        /// </summary>
        TextInPlaceEditor textEditor = null;
        /// <summary>
        /// This field is static, so the guard in M is shared by every GGF instance. A nested M on
        /// any instance returns while EndOperation is running.
        /// </summary>
        static bool isEndingOperation = false;

        int currentPointId = -1;
        ImGearResizeType currentResizeType = ImGearResizeType.Point;

        public GGF(KEF owner, bool endOperation)
            : base(owner)
        {
            // On a new instance currentOperation is still null, so this only resets B. Passing
            // false keeps Q.CH unchanged.
            if (endOperation)
                EndOperation(false);

            T();
        }

        private void StartSelection(ImGearARTPage page)
        {
            currentOperation = new Drarivan.ImagineXpressSharePointKit.Web.SelectionLimiterStateController(this.O, page);
        }

        private void StartMove(ImGearARTPage page, ImGearARTMark mark)
        {
            currentOperation = new BlockMarkInteraction(this.O, page, mark);
        }

        /// <summary>
        /// Returns false only for auto-sized text and popup text marks, which makes J reset B.
        /// Otherwise a controller found by the mark's type name drives the resize with the point id
        /// and type captured by I. If no controller is found, no operation starts, but the result
        /// is still true.
        /// </summary>
        private bool StartResize(ImGearARTMark mark, ImGearResizeType resizeType, int pointId, ImGearARTPage page)
        {
            if (IsAutoSized(mark))
                return false;

            ImGearAnnotatorMarkController controller = ImGearAnnotatorMarkController.GetCustomController(mark.GetType().Name);

            if (controller != null)
            {
                ImGearAnnotatorMarkControllerData data = new ImGearAnnotatorMarkControllerData(controller);
                data.ResizeType = resizeType;
                data.PointId = pointId;
                currentOperation = new AnnotatorMarkStateResize(this.O, page, mark, controller, data);
            }
        
            return true;
        }

        /// <summary>
        /// Only ImGearARTText and ImGearARTPopupText marks with AutoSize true count as auto-sized.
        /// Every other mark returns false.
        /// </summary>
        private bool IsAutoSized(ImGearARTMark mark)
        {
            ImGearARTText text = mark as ImGearARTText;
            if (text != null)
            {
                if (text.AutoSize == true)
                    return true;
            }

            ImGearARTPopupText popupText = mark as ImGearARTPopupText;
            if (popupText != null)
            {
                if (popupText.AutoSize == true)
                    return true;
            }

            return false;
        }

        private void StartCreatingMark(ImGearARTMarkType markType, ImGearPoint startPoint)
        {
            // The controller is looked up by the name in Q.DH, not by markType. Without a
            // controller, currentOperation stays null and nothing is created.
            ImGearAnnotatorMarkController controller = ImGearAnnotatorMarkController.GetCustomController(this.Q.DH);

            if (controller != null)
            {
                controller.View = this.Q;
                controller.Display = this.Q.MF;
                currentOperation = new VEF(this.O, this.H, markType, startPoint, controller);

                VEF createOperation = (VEF)currentOperation;
                // Subscribing lets OnMarkCreated open an editor on the new mark once VEF raises Q.
                createOperation.Q += new VEF.UEF(OnMarkCreated);
            }
        }

        /// <summary>
        /// Other mark types leave textEditor as it was.
        /// </summary>
        private void OnMarkCreated(Object sender, TEF e)
        {
            if (e.Mark is ImGearARTText)
            {
                textEditor = new TextInPlaceEditor(this.O, (ImGearARTText)e.Mark, this.Q, this.H);
            }
            else if (e.Mark is ImGearARTPopupText)
            {
                textEditor = new TextInPlaceEditor(this.O, (ImGearARTPopupText)e.Mark, this.Q, this.H);
            }
        }

        /// <summary>
        /// Cancel receives B's points before B.Reset clears them. B is reset even when no operation
        /// was running. Q.CH returns to Empty only when resetMarkType is true and O.J.LG() also
        /// returns true.
        /// </summary>
        private void EndOperation(bool resetMarkType)
        {
            if (currentOperation != null)
            {
                currentOperation.Cancel(this.B.Points, this.B.IsDoubleClick);
                currentOperation = null;
            }

            this.B.Reset();

            if (resetMarkType)
            {
                if (this.O.J.LG())
                {
                    this.Q.CH = ImGearARTMarkType.Empty;
                }
            }
        }

        public override void I(double x, double y)
        {
            // The method does nothing while an operation runs, so the cursor and the captured
            // resize data stay fixed for the whole drag.
            if (currentOperation != null)
                return;

            if (this.Q.CH == ImGearARTMarkType.Empty)
            {
                // Without view rights on this.H, the cursor is left unchanged.
                if (OEF.A(this.H, ImGearARTAccessRights.View) == false)
                    return;

                bool onSelectionPage = true;
                int markIndex = -1;
                // S is tried first. If it gives a negative index, R's index is used and the hit is
                // looked up on this.H instead of the page held by Q.MF.
                markIndex = S(x, y);
                if (markIndex < 0)
                {
                    markIndex = R(x, y);
                    onSelectionPage = false;
                }

                ImGearARTPage page = null;
                if (this.Q != null)
                {
                    if (this.Q.MF != null)
                    {
                        page = onSelectionPage ?
                            ((ImGearPageDisplay)this.Q.MF.InternalUseOnly()).InternalARTPage as ImGearARTPage : this.H;
                    }
                }

                if (markIndex >= 0)
                {
                    // Controller cursor handling applies only to a mark that is already selected
                    // on this.H, or to any hit on the Q.MF page. Other hits get the arrow cursor.
                    if (page.MarkIsSelected(markIndex) == true || onSelectionPage)
                    {
                        ImGearARTMark mark = page.MarkGet(markIndex);

                        ImGearAnnotatorMarkController controller = ImGearAnnotatorMarkController.GetCustomController(mark.GetType().Name);

                        if (controller == null)
                            return;

                        controller.View = this.Q;
                        controller.Display = this.Q.MF;
                        ImGearAnnotationPage previousPage = controller.Display.ARTPage;
                        // The display is pointed at the hit page just for ManageCursor, then
                        // restored to previousPage afterwards.
                        controller.Display.ARTPage = page;

                        ImGearAnnotatorMarkControllerData data = new ImGearAnnotatorMarkControllerData(controller);
                        // The hit tolerance comes from Q.DG(). For example, 4 gives 4 / 2.0 + 3 =
                        // 5.
                        data.ClickPrecision = this.Q.DG() / 2.0 + 3;
                        controller.ManageCursor(mark, new ImGearDoublePoint(x, y), data);

                        this.Q.XF = data.Cursor;
                        this.currentPointId = data.PointId;
                        this.currentResizeType = data.ResizeType;

                        controller.Display.ARTPage = previousPage;
                    }
                    else
                    {
                        this.Q.XF = Cursors.Arrow;
                    }
                }
                else
                {
                    this.Q.XF = Cursors.Arrow;
                }
            }
            else
            {
                // Whenever Q.CH is not Empty, the cross cursor is shown, whatever lies under the
                // point.
                this.Q.XF = Cursors.Cross;
            }
        }

        public override void J(double x, double y)
        {
            this.Q.WF();

            // A press while the editor is active commits the editing. EndOperation(true) may then
            // reset Q.CH, and B restarts at this press.
            if (textEditor != null)
            {
                if (textEditor.IsActive == true)
                {
                    textEditor.FinishEditing();
                    textEditor = null;

                    EndOperation(true);
                    this.B.SetFirstPoint(x, y);
                }
            }

            if (currentOperation is VEF)
            {
                // For these six mark types, IsMarkCompleted decides whether this press closes the
                // mark. If it does, the last point is replaced by the press and the creation
                // finishes. Otherwise the point is simply appended.
                if (this.Q.CH == ImGearARTMarkType.Text ||
                    this.Q.CH == ImGearARTMarkType.PopupText ||
                    this.Q.CH == ImGearARTMarkType.Static ||
                    this.Q.CH == ImGearARTMarkType.Symbol ||
                    this.Q.CH == ImGearARTMarkType.Timestamp ||
                    this.Q.CH == ImGearARTMarkType.Frame)
                {
                    if (IsMarkCompleted(x, y) == true)
                    {
                        this.B.RemoveLastPoint();
                        this.B.AddPoint(x, y, true);
                        currentOperation.Finish(this.B.Points, this.B.IsDoubleClick);
                    }
                    else
                    {
                        this.B.AddPoint(x, y, true);
                    }
                }
                else
                {
                    this.B.AddPoint(x, y, true);
                }
            }
            else
            {
                this.B.AddPoint(x, y, true);
            }

            bool onSelectionPage = true;
            int markIndex = -1;
            markIndex = S(x, y);

            if (markIndex < 0)
            {
                markIndex = R(x, y);
                onSelectionPage = false;
            }

            // B.IsDoubleClick marks a double-click; with no mark type active it opens the editor on
            // an existing text or popup text mark.
            if (this.B.IsDoubleClick == true)
            {
                // The editor opens only for hits found through R, which index this.H. The early
                // return keeps the press from also selecting or moving the mark.
                if (this.Q.CH == ImGearARTMarkType.Empty &&
                    onSelectionPage == false && markIndex != -1)
                {
                    ImGearARTMark mark = this.H.MarkGet(markIndex);

                    ImGearARTText text = mark as ImGearARTText;
                    ImGearARTPopupText popupText = mark as ImGearARTPopupText;

                    if (mark != null)
                    {
                        if (text != null)
                        {
                            EndOperation(true);
                            textEditor =
                                new TextInPlaceEditor(this.O, text, this.Q, this.H);

                            return;
                        }
                        else if (popupText != null)
                        {
                            EndOperation(true);
                            textEditor =
                                new TextInPlaceEditor(this.O, popupText, this.Q, this.H);

                            return;
                        }
                    }
                }
            }

            // A press while an operation runs only adds its point. No second operation is started.
            if (currentOperation == null)
            {
                // An empty Q.DH leads to hit handling on existing marks. A non-empty Q.DH leads to
                // StartCreatingMark with type Q.CH.
                if (this.Q.DH.Length <= 0)
                {
                    try
                    {
                        if (markIndex != -1)
                        {
                            ImGearARTPage page = null;
                            if (this.Q != null)
                            {
                                if (this.Q.MF != null)
                                {
                                    page = onSelectionPage ?
                                        ((ImGearPageDisplay)this.Q.MF.InternalUseOnly()).InternalARTPage as ImGearARTPage : this.H;
                                }
                            }

                            ImGearARTMark selectedMark = page.MarkGet(markIndex);

                            // For marks on this.H, O.P first gets the page with a null mark
                            // whenever P is false, then gets the hit mark together with P.
                            if (onSelectionPage == false)
                            {
                                if (this.P == false)
                                {
                                    this.O.P(page, null, false);
                                }

                                this.O.P(page, selectedMark, this.P);
                            }

                            page.MarkBringToFront(selectedMark);

                            if (this.Q.XF == Cursors.Arrow ||
                                this.Q.XF == Cursors.SizeAll)
                            {
                                this.Q.XF = Cursors.SizeAll;

                                // Hits on this.H pass a null mark to StartMove. Only hits on the
                                // Q.MF page pass the mark itself.
                                StartMove(page, onSelectionPage ? selectedMark : null);
                                this.B.SetFirstPoint(x, y);
                            }
                            else if (StartResize(selectedMark, this.currentResizeType, this.currentPointId, page) == false)
                            {
                                // A resize that cannot start, such as on an auto-sized mark,
                                // clears B so no drag points collect.
                                this.B.Reset();
                            }

                            T();

                            ImGearARTPopupText openedPopup = selectedMark as ImGearARTPopupText;
                            if (openedPopup != null)
                                openedPopup.IsOpen = true;
                        }
                        else
                        {
                            T();

                            if (this.Q != null)
                            {
                                if (this.Q.MF != null)
                                {
                                    // EndOperation(false) runs only when Q.MF's internal page is
                                    // an ImGearARTPage. Q.CH is kept, so the empty-space click
                                    // does not change the active type.
                                    if (((ImGearPageDisplay)this.Q.MF.InternalUseOnly()).InternalARTPage is ImGearARTPage)
                                    {
                                        EndOperation(false);
                                    }
                                }
                            }

                            if (this.Q != null)
                            {
                                if (this.Q.MF != null)
                                {
                                    if (this.Q.MF.ARTPage != null)
                                    {
                                        this.O.P(this.Q.MF.ARTPage as ImGearARTPage, null, false);
                                        // A click on empty space clears the selection and starts
                                        // rubber-band selection from the press point.
                                        StartSelection(this.H);
                                        this.B.SetFirstPoint(x, y);
                                    }
                                }
                            }
                        }
                    }
                    catch (ImGearARTAccessDeniedException)
                    {
                        this.B.Reset();
                    }

                    this.Q.JF(true);

                    return;
                }
                else
                {
                    if (this.Q != null)
                    {
                        if (this.Q.MF != null)
                        {
                            if (this.Q.MF.ARTPage != null)
                            {
                                this.O.P(this.Q.MF.ARTPage as ImGearARTPage, null, false);
                            }
                        }
                    }

                    T();

                    // Coordinates are truncated to int. For example, (10.7, 4.2) becomes (10, 4).
                    StartCreatingMark(this.Q.CH, new ImGearPoint((int)x, (int)y));
                }
            }
        }

        public override void K(double x, double y)
        {
            this.Q.ZF();

            // With no running operation there is nothing to finish. Only Q.ZF() has run by this
            // point.
            if (currentOperation == null)
                return;

            bool updateAll = true;

            if (currentOperation is VEF)
            {
                VEF createOperation = currentOperation as VEF;

                // When DB returns false, the creation stays in currentOperation and keeps
                // collecting points on later presses.
                if (createOperation.DB(this.B.Points, this.B.IsDoubleClick) == false)
                    return;

                if (createOperation.Z == true)
                {
                    // With Z true, a double-click over at least three points drops the last point
                    // B holds. Fewer points are kept as they are.
                    if (this.B.IsDoubleClick == true && this.B.Points.Length >= 3)
                    {
                        this.B.RemoveLastPoint();
                    }
                }

                if (createOperation.AB == true)
                {
                    this.B.RemoveLastPoint();
                }

                // CB true switches both later Q.JF calls to false.
                if (createOperation.CB == true)
                {
                    updateAll = false;
                }

                // This refresh happens only when Q.CG() is false or the type is PolyRuler, and
                // never for OleObject.
                if (this.Q.CG() == false ||
                    this.Q.CH == ImGearARTMarkType.PolyRuler)
                {
                    if (this.Q.CH != ImGearARTMarkType.OleObject)
                    {
                        this.Q.JF(updateAll);
                    }
                }
            }

            // Both values are read before EndOperation, because EndOperation may reset Q.CH to
            // Empty.
            bool wasCreating = currentOperation is VEF;
            ImGearARTMarkType endedMarkType = this.Q.CH;

            EndOperation(true);
            I(x, y);

            // This second refresh runs after moves, selections and resizes. After a creation it
            // runs only when Q.CG() is true and the type was not PolyRuler, which avoids doubling
            // the earlier refresh.
            if ((this.Q.CG() == true &&
                endedMarkType != ImGearARTMarkType.PolyRuler) ||
                !wasCreating)
            {
                this.Q.JF(updateAll);
            }
        }

        public override void L(double x, double y)
        {
            // The point is clamped to 0..Q.UF and 0..Q.VF, both truncated to int. For example,
            // with Q.UF = 800, x = -5 becomes 0 and x = 812.4 becomes 800.
            ImGearPoint[] bounds = new ImGearPoint[2];

            bounds[0].X = 0;
            bounds[0].Y = 0;
            bounds[1].X = (int)this.Q.UF;
            bounds[1].Y = (int)this.Q.VF;

            if (x < bounds[0].X)
                x = bounds[0].X;

            if (y < bounds[0].Y)
                y = bounds[0].Y;

            if (x > bounds[1].X)
                x = bounds[1].X;

            if (y > bounds[1].Y)
                y = bounds[1].Y;

            I(x, y);

            // A point equal to B's last point changes nothing, so repeated events at one spot do
            // no work.
            if (this.B.Points.Length > 0)
            {
                if (this.B.Points[this.B.Points.Length - 1].X == x)
                {
                    if (this.B.Points[this.B.Points.Length - 1].Y == y)
                    {
                        return;
                    }
                }
            }

            this.B.SetLastPoint(x, y);

            if (currentOperation != null)
            {
                // A resize first receives the held Ctrl (L) and Shift (M) keys before the new points.
                if (currentOperation is AnnotatorMarkStateResize)
                    ((AnnotatorMarkStateResize)currentOperation).SetControlShift(this.O.L, this.O.M);
                // Finish is called with false for the double-click flag on every drag step.
                currentOperation.Finish(this.B.Points, false); 
                
                if (currentOperation is VEF)
                {
                    VEF createOperation = currentOperation as VEF;

                    if (createOperation.Y == ImGearARTMarkType.Polygon)
                    {
                        // A polygon being created gets an extra point after each Finish, unless
                        // IsMarkCompleted reports it closed.
                        if (IsMarkCompleted(x, y) == false)
                        {
                            this.B.AddPoint(x, y, false);
                        }
                    }
                }

                if (currentOperation is BlockMarkInteraction)
                {
                    // A move restarts B at the current point after every step.
                    this.B.SetFirstPoint(x, y);
                }
            }
        }

        private bool IsMarkCompleted(double x, double y)
        {
            bool completed = false;
            // This returns false unless Q.HG() is true. RemoveLoop gets the first mark of Q.EH()
            // when Q.CG() is false, otherwise null, and may change mark through ref.
            if (this.Q.HG() == true)
            {
                ImGearARTMark mark = null;
                if (this.Q.CG() == false)
                {
                    mark = this.Q.EH().MarkGet(0);
                }

                completed = this.B.RemoveLoop(x, y, this.Q.IG(), this.Q.JG(), ref mark, this.Q.CH);
            }

            return completed;
        }

        public override void N()
        {
            // A pending creation is closed off before the base N runs.
            FinishPendingMark();
            base.N();
        }

        /// <summary>
        /// Drops a creation in progress through HB instead of Cancel, then clears B and refreshes.
        /// Any operation that is not a VEF is left running.
        /// </summary>
        public void CB()
        {
            VEF createOperation = currentOperation as VEF;
            if (createOperation != null)
            {
                createOperation.HB();
                currentOperation = null;

                this.B.Reset();

                if (this.O.J.LG())
                {
                    this.Q.CH = ImGearARTMarkType.Empty;
                }

                this.Q.JF(true);
            }
        }

        internal override void M(Object sender, System.EventArgs e)
        {
            // The guard stops a re-entrant M from running EndOperation a second time while the
            // first call is still active.
            if (isEndingOperation == true)
                return;

            isEndingOperation = true;
            EndOperation(true);
            isEndingOperation = false;
        }

        private void FinishPendingMark()
        {
            VEF createOperation = currentOperation as VEF;
            if (createOperation != null)
            {
                // Only creations with Z or BB set are ended here. The last point is removed first,
                // so Cancel in EndOperation receives the points without it.
                if (createOperation.Z == true || createOperation.BB == true)
                {
                    this.B.RemoveLastPoint();
                    EndOperation(true);
                    this.Q.JF(true);
                }
            }
        }
    }
}
