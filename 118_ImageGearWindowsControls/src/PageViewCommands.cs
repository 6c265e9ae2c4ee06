/*
 * Builds this control's right-click menu on demand and exposes lazily created commands that change
 * properties of annotation marks. When the menu opens, the control hit-tests the cursor against
 * the annotation canvas. For a found mark, CreateContextMenuPage stores a mark-specific handler in
 * U and fills a fresh menu T with copies of the matching annotation items. Otherwise T gets copies
 * of the page items. The declared menu's own items follow in either case. Each command's execute
 * path checks the parameter's type and forwards it to U, doing nothing while U is null. Closing
 * the menu clears both U and T.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using ImageGear.ART;
using ImageGear.Display;
using ImageGear.Core;

namespace ImageGear.Windows.Controls
{
    public partial class PageView
    {
        #region ICommand SetMarkThicknessCommand {get;}

        /// <summary>
        /// Gets a command that can be used to change the PenWidth 
        /// of the customizable annotations.
        /// </summary>
        public ICommand SetMarkThicknessCommand
        {
            get
            {
                // The command is created on the first read and kept in JB, so every binding to
                // this property shares one instance; SelectMarkByIndex and CanSelectMarkByIndex
                // are its execute and can-execute delegates.
                if (JB == null)
                {
                    JB = new ImGearDelegateCommand(SelectMarkByIndex, CanSelectMarkByIndex, this);
                }
                return JB;
            }
        }

        #endregion

        #region ICommand SetMarkStartHeadTypeCommand {get;}

        /// <summary>
        /// Gets a command that can be used 
        /// to setup the Line mark's start head type.
        /// </summary>
        public ICommand SetMarkStartHeadTypeCommand
        {
            get
            {
                // Created once on first access and cached in KB; later reads return the same
                // object.
                if (KB == null)
                {
                    KB = new ImGearDelegateCommand(SetMarkStartHeadType, CanSetMarkStartHeadType, this);
                }
                return KB;
            }
        }

        /// <summary>
        /// Execute delegate: any parameter that is not a boxed ImGearARTLineHeadType, null
        /// included, is ignored. A valid one reaches the typed overload only when
        /// AnnotationsAreAvailable returns true.
        /// </summary>
        void SetMarkStartHeadType(object obj)
        {
            if (!(obj is ImGearARTLineHeadType))
                return;
            if (this.AnnotationsAreAvailable())
            {
                SetMarkStartHeadType((ImGearARTLineHeadType)obj);
            }
        }

        /// <summary>
        /// The head type goes to U; while U is null, for example after OnContextMenuClosing has
        /// run, nothing happens.
        /// </summary>
        void SetMarkStartHeadType(ImGearARTLineHeadType headType)
        {
            if (U != null)
            {
                U.SetStartHeadType(headType);
            }
        }

        /// <summary>
        /// The parameter is never inspected. The command is enabled whenever a display with an
        /// annotation page exists, even if U is null and executing would change nothing.
        /// </summary>
        bool CanSetMarkStartHeadType(object obj)
        {
            if (this.Display == null || this.Display.ARTPage == null)
                return false;
            return true;
        }

        #endregion

        #region ICommand SetMarkEndHeadTypeCommand {get;}

        /// <summary>
        /// Gets a command that can be used 
        /// to setup the Line mark's end head type.
        /// </summary>
        public ICommand SetMarkEndHeadTypeCommand
        {
            get
            {
                // Lazily created and cached in LB, following the same pattern as the start head
                // type command.
                if (LB == null)
                {
                    LB = new ImGearDelegateCommand(SetMarkEndHeadType, CanSetMarkEndHeadType, this);
                }
                return LB;
            }
        }

        /// <summary>
        /// Same gate as the start head type: the wrong parameter type or unavailable annotations
        /// end the call silently.
        /// </summary>
        void SetMarkEndHeadType(object obj)
        {
            if (!(obj is ImGearARTLineHeadType))
                return;
            if (this.AnnotationsAreAvailable())
            {
                SetMarkEndHeadType((ImGearARTLineHeadType)obj);
            }
        }

        /// <summary>
        /// Uses U's end-head setter; a null U makes this a no-op.
        /// </summary>
        void SetMarkEndHeadType(ImGearARTLineHeadType headType)
        {
            if (U != null)
            {
                U.SetEndHeadType(headType);
            }
        }

        /// <summary>
        /// Availability depends only on Display and Display.ARTPage being non-null.
        /// </summary>
        bool CanSetMarkEndHeadType(object obj)
        {
            if (this.Display == null || this.Display.ARTPage == null)
                return false;
            return true;
        }

        #endregion

        #region ICommand SetMarkStyleCommand {get;}

        /// <summary>
        /// Gets a command that can be used to change the Pen
        /// of the customizable annotations.
        /// </summary>
        public ICommand SetMarkStyleCommand
        {
            get
            {
                // Cached in MB after the first read.
                if (MB == null)
                {
                    MB = new ImGearDelegateCommand(SetMarkStyle, CanSetMarkStyle, this);
                }
                return MB;
            }
        }

        /// <summary>
        /// Only a boxed ImGearARTPenStyle passes; anything else, including null, returns without
        /// effect.
        /// </summary>
        void SetMarkStyle(object obj)
        {
            if (!(obj is ImGearARTPenStyle))
                return;
            if (this.AnnotationsAreAvailable())
            {
                SetMarkStyle((ImGearARTPenStyle)obj);
            }
        }

        /// <summary>
        /// The pen style reaches U through SetPenStyle, and only when U has been set.
        /// </summary>
        void SetMarkStyle(ImGearARTPenStyle markStyle)
        {
            if (U != null)
            {
                U.SetPenStyle(markStyle);
            }
        }

        /// <summary>
        /// Enabled whenever an annotation page is displayed, regardless of the parameter.
        /// </summary>
        bool CanSetMarkStyle(object obj)
        {
            if (this.Display == null || this.Display.ARTPage == null)
                return false;
            return true;
        }

        #endregion

        #region ICommand SetMarkPrecisionCommand {get;}

        /// <summary>
        /// Gets a command that can be used 
        /// to change the Precision of the customizable annotations.
        /// </summary>
        public ICommand SetMarkPrecisionCommand
        {
            get
            {
                // Cached in NB after the first read.
                if (NB == null)
                {
                    NB = new ImGearDelegateCommand(SetMarkPrecision, CanSetMarkPrecision, this);
                }
                return NB;
            }
        }

        void SetMarkPrecision(object obj)
        {
            // The int result of SF(obj) decides the outcome. Any negative value stops the command,
            // so only zero or positive numbers reach U. A result of 3 is forwarded as
            // SetNumericOption(3), while -1 returns at once.
            int precision = SF(obj);
            if(precision < 0)
                return;
            if (this.AnnotationsAreAvailable())
            {
                SetMarkPrecision(precision);
            }
        }

        /// <summary>
        /// Precision maps to U's first numeric option; the start and end length commands use the
        /// second and third.
        /// </summary>
        void SetMarkPrecision(int precision)
        {
            if (U != null)
            {
                U.SetNumericOption(precision);
            }
        }

        /// <summary>
        /// Same enablement rule as the other commands: a display with an annotation page.
        /// </summary>
        bool CanSetMarkPrecision(object obj)
        {
            if (this.Display == null || this.Display.ARTPage == null)
                return false;
            return true;
        }

        #endregion

        #region ICommand SetMarkOrientationCommand {get;}

        /// <summary>
        /// Gets a command that can be used 
        /// to change the Orientation of the ImageMark only.
        /// This command nothing does to the other marks types.
        /// </summary>
        public ICommand SetMarkOrientationCommand
        {
            get
            {
                // Cached in OB after the first read.
                if (OB == null)
                {
                    OB = new ImGearDelegateCommand(SetMarkOrientation, CanSetMarkOrientation, this);
                }
                return OB;
            }
        }

        void SetMarkOrientation(object obj)
        {
            // The parameter must be a boxed ImGearOrientationModes value; other types and null are
            // ignored.
            if (!(obj is ImGearOrientationModes))
                return;
            if (this.AnnotationsAreAvailable())
            {
                SetMarkOrientation((ImGearOrientationModes)obj);
            }
        }

        /// <summary>
        /// The mode goes to U.SetOrientation unchanged; nothing happens while U is null.
        /// </summary>
        void SetMarkOrientation(ImGearOrientationModes mode)
        {
            if (U != null)
            {
                U.SetOrientation(mode);
            }
        }

        bool CanSetMarkOrientation(object obj)
        {
            if (this.Display == null || this.Display.ARTPage == null)
                return false;
            return true;
        }

        #endregion

        #region ICommand SetMarkImageFitModeCommand {get;}

        /// <summary>
        /// Gets a command that can be used 
        /// to change the FitMode of the ImageMark only.
        /// This command nothing does to the other marks types.
        /// </summary>
        public ICommand SetMarkImageFitModeCommand
        {
            get
            {
                // Cached in PB after the first read.
                if (PB == null)
                {
                    PB = new ImGearDelegateCommand(SetMarkImageFitMode, CanSetMarkImageFitMode, this);
                }
                return PB;
            }
        }

        void SetMarkImageFitMode(object obj)
        {
            // Only a boxed ImGearFitModes value continues past this check.
            if (!(obj is ImGearFitModes))
                return;
            if (this.AnnotationsAreAvailable())
            {
                SetMarkImageFitMode((ImGearFitModes)obj);
            }
        }

        /// <summary>
        /// The fit mode is handed to U as-is when U is set.
        /// </summary>
        void SetMarkImageFitMode(ImGearFitModes mode)
        {
            if (U != null)
            {
                U.SetFitMode(mode);
            }
        }

        bool CanSetMarkImageFitMode(object obj)
        {
            if (this.Display == null || this.Display.ARTPage == null)
                return false;
            return true;
        }

        #endregion

        #region ICommand SetMarkClosedCommand {get;}

        /// <summary>
        /// Gets a command that can be used 
        /// to change the Closed property of the ImGearARTCurve mark only.
        /// This command nothing does to the other marks types.
        /// </summary>
        public ICommand SetMarkClosedCommand
        {
            get
            {
                // Cached in QB after the first read.
                if (QB == null)
                {
                    QB = new ImGearDelegateCommand(SetMarkClosed, CanSetMarkClosed, this);
                }
                return QB;
            }
        }

        void SetMarkClosed(object obj)
        {
            // Only a boxed bool is accepted. A menu item bound through AddCheckedBinding passes
            // its IsChecked value here, which is a bool and so passes this check.
            if (!(obj is bool))
                return;
            if (this.AnnotationsAreAvailable())
            {
                SetMarkClosed((bool)obj);
            }
        }

        /// <summary>
        /// The closed state maps to U's first toggle option.
        /// </summary>
        void SetMarkClosed(bool isClosed)
        {
            if (U != null)
            {
                U.SetToggleOption(isClosed);
            }
        }

        bool CanSetMarkClosed(object obj)
        {
            if (this.Display == null || this.Display.ARTPage == null)
                return false;
            return true;
        }

        #endregion

        #region ICommand SetMarkStartLengthCommand {get;}

        /// <summary>
        /// Gets a command that can be used 
        /// to change the Line mark's start length.
        /// </summary>
        public ICommand SetMarkStartLengthCommand
        {
            get
            {
                // Cached in RB after the first read.
                if (RB == null)
                {
                    RB = new ImGearDelegateCommand(SetMarkStartLength, CanSetMarkStartLength, this);
                }
                return RB;
            }
        }

        void SetMarkStartLength(object obj)
        {
            // A negative result from SF(obj) aborts the command. Zero and positive lengths go on
            // to the annotation check and then to U.
            int length = SF(obj);
            if (length < 0)
                return;
            if (this.AnnotationsAreAvailable())
            {
                SetMarkStartLength(length);
            }
        }

        /// <summary>
        /// The start length is sent as U's second numeric option.
        /// </summary>
        void SetMarkStartLength(int length)
        {
            if (U != null)
            {
                U.SetSecondNumericOption(length);
            }
        }

        bool CanSetMarkStartLength(object obj)
        {
            if (this.Display == null || this.Display.ARTPage == null)
                return false;
            return true;
        }

        #endregion

        #region ICommand SetMarkEndLengthCommand {get;}

        /// <summary>
        /// Gets a command that can be used 
        /// to change the Line mark's end length.
        /// </summary>
        public ICommand SetMarkEndLengthCommand
        {
            get
            {
                // Cached in SB after the first read.
                if (SB == null)
                {
                    SB = new ImGearDelegateCommand(SetMarkEndLength, CanSetMarkEndLength, this);
                }
                return SB;
            }
        }

        void SetMarkEndLength(object obj)
        {
            // Same screening as the start length: a result below 0 means no change.
            int length = SF(obj);
            if (length < 0)
                return;
            if (this.AnnotationsAreAvailable())
            {
                SetMarkEndLength(length);
            }
        }

        /// <summary>
        /// The end length is sent as U's third numeric option.
        /// </summary>
        void SetMarkEndLength(int length)
        {
            if (U != null)
            {
                U.SetThirdNumericOption(length);
            }
        }

        bool CanSetMarkEndLength(object obj)
        {
            if (this.Display == null || this.Display.ARTPage == null)
                return false;
            return true;
        }

        #endregion

        #region ICommand SetMarkTextBorderShadingCommand {get;}

        /// <summary>
        /// Gets a command that can be used 
        /// to change the text border's background color.
        /// </summary>
        public ICommand SetMarkTextBorderShadingCommand
        {
            get
            {
                // Cached in TB after the first read.
                if (TB == null)
                {
                    TB = new ImGearDelegateCommand(SetMarkTextBorderShading, CanSetMarkTextBorderShading, this);
                }
                return TB;
            }
        }

        void SetMarkTextBorderShading(object obj)
        {
            // Requires a boxed bool; for example a checked item bound by AddCheckedBinding
            // delivers true.
            if (!(obj is bool))
                return;
            if (this.AnnotationsAreAvailable())
            {
                SetMarkTextBorderShading((bool)obj);
            }
        }

        /// <summary>
        /// The flag is passed unchanged to U's second toggle option: true means the parameter
        /// name's transparent background, false the opposite.
        /// </summary>
        void SetMarkTextBorderShading(bool backgroundIsTransparent)
        {
            if (U != null)
            {
                U.SetSecondToggleOption(backgroundIsTransparent);
            }
        }

        bool CanSetMarkTextBorderShading(object obj)
        {
            if (this.Display == null || this.Display.ARTPage == null)
                return false;
            return true;
        }

        #endregion

        #region ICommand SetMarkPinAlignmentCommand {get;}

        /// <summary>
        /// Gets a command that can be used 
        /// to change the PopupText's PinAlignment.
        /// </summary>
        public ICommand SetMarkPinAlignmentCommand
        {
            get
            {
                // Cached in UB after the first read.
                if (UB == null)
                {
                    UB = new ImGearDelegateCommand(SetMarkPinAlignment, CanSetMarkPinAlignment, this);
                }
                return UB;
            }
        }

        void SetMarkPinAlignment(object obj)
        {
            // Only a boxed ImGearARTPinAlignment value proceeds.
            if (!(obj is ImGearARTPinAlignment))
                return;
            if (this.AnnotationsAreAvailable())
            {
                SetMarkPinAlignment((ImGearARTPinAlignment)obj);
            }
        }

        /// <summary>
        /// The alignment is applied through U when U is set.
        /// </summary>
        void SetMarkPinAlignment( ImGearARTPinAlignment pinAlignment )
        {
            if (U != null)
            {
                U.SetPinAlignment(pinAlignment);
            }
        }

        bool CanSetMarkPinAlignment(object obj)
        {
            if (this.Display == null || this.Display.ARTPage == null)
                return false;
            return true;
        }

        #endregion

        #region ContextMenuPage

        /// <summary>
        /// Chooses a handler for the mark's type, stores it in U, and appends to T one built object
        /// per configured item for that type, followed by the common annotation items. Callers must
        /// have created T and must ensure ContextMenu is an ImGearPageViewContextMenu, as
        /// OnContextMenuOpening does before calling.
        /// </summary>
        void CreateContextMenuPage(ImGearARTPage page, ImGearARTMark mark)
        {
            // A null mark adds nothing to T and leaves U as it was.
            if (mark != null)
            {
                // A direct cast, so a ContextMenu of any other type would throw here; the only
                // caller checks the type first.
                ImGearPageViewContextMenu imGearPageContextMenu = (ImGearPageViewContextMenu)this.ContextMenu;

                // Each case replaces U with a handler built from L and the mark cast to its
                // concrete class. It then walks the item collection of the same name in
                // AnnotationItems, adding one built object per entry.
                switch (mark.Type)
                {
                    case ImGearARTMarkType.Line:
                        {
                            U = new global::A.LineMenuHandler(L, (ImGearARTLine)mark);
                            for (int i = 0; i < imGearPageContextMenu.AnnotationItems.Line.Count; i++)
                                T.Items.Add(U.BuildMenuObject(imGearPageContextMenu.AnnotationItems.Line[i]));
                        }
                        break;
                    case ImGearARTMarkType.Polyline:
                        {
                            U = new global::A.YFF(L, (ImGearARTPolyline)mark);
                            for (int i = 0; i < imGearPageContextMenu.AnnotationItems.Polyline.Count; i++)
                                T.Items.Add(U.BuildMenuObject(imGearPageContextMenu.AnnotationItems.Polyline[i]));
                        }
                        break;
                    case ImGearARTMarkType.Protractor:
                        {
                            U = new global::A.AGF(L, (ImGearARTProtractor)mark);
                            for (int i = 0; i < imGearPageContextMenu.AnnotationItems.Protractor.Count; i++)
                                T.Items.Add(U.BuildMenuObject(imGearPageContextMenu.AnnotationItems.Protractor[i]));
                        }
                        break;
                    case ImGearARTMarkType.Ruler:
                        {
                            U = new global::A.CGF(L, (ImGearARTRuler)mark);
                            for (int i = 0; i < imGearPageContextMenu.AnnotationItems.Ruler.Count; i++)
                                T.Items.Add(U.BuildMenuObject(imGearPageContextMenu.AnnotationItems.Ruler[i]));
                        }
                        break;
                    case ImGearARTMarkType.Curve:
                        {
                            U = new global::A.CurveMenuHandler(L, (ImGearARTCurve)mark);
                            for (int i = 0; i < imGearPageContextMenu.AnnotationItems.Curve.Count; i++)
                                T.Items.Add(U.BuildMenuObject(imGearPageContextMenu.AnnotationItems.Curve[i]));
                        }
                        break;
                    case ImGearARTMarkType.Ellipse:
                        {
                            U = new global::A.EllipseMenuHandler(L, (ImGearARTEllipse)mark);
                            for (int i = 0; i < imGearPageContextMenu.AnnotationItems.Ellipse.Count; i++)
                                T.Items.Add(U.BuildMenuObject(imGearPageContextMenu.AnnotationItems.Ellipse[i]));
                        }
                        break;
                    case ImGearARTMarkType.Image:
                        {
                            U = new global::A.ImageMenuHandler(L, (ImGearARTImage)mark);
                            for (int i = 0; i < imGearPageContextMenu.AnnotationItems.Image.Count; i++)
                                T.Items.Add(U.BuildMenuObject(imGearPageContextMenu.AnnotationItems.Image[i]));
                        }
                        break;
                    case ImGearARTMarkType.Point:
                        {
                            // Point marks use the general MarkMenuHandler with the uncast mark,
                            // since no Point-specific class is created here.
                            U = new global::A.MarkMenuHandler(L, mark);
                            for (int i = 0; i < imGearPageContextMenu.AnnotationItems.Point.Count; i++)
                                T.Items.Add(U.BuildMenuObject(imGearPageContextMenu.AnnotationItems.Point[i]));
                        }
                        break;
                    case ImGearARTMarkType.Polygon:
                        {
                            U = new global::A.XFF(L, (ImGearARTPolygon)mark);
                            for (int i = 0; i < imGearPageContextMenu.AnnotationItems.Polygon.Count; i++)
                                T.Items.Add(U.BuildMenuObject(imGearPageContextMenu.AnnotationItems.Polygon[i]));
                        }
                        break;
                    case ImGearARTMarkType.PolyRuler:
                        {
                            U = new global::A.ZFF(L, (ImGearARTPolyRuler)mark);
                            for (int i = 0; i < imGearPageContextMenu.AnnotationItems.PolyRuler.Count; i++)
                                T.Items.Add(U.BuildMenuObject(imGearPageContextMenu.AnnotationItems.PolyRuler[i]));
                        }
                        break;
                    case ImGearARTMarkType.Rectangle:
                        {
                            U = new global::A.BGF(L, (ImGearARTRectangle)mark);
                            for (int i = 0; i < imGearPageContextMenu.AnnotationItems.Rectangle.Count; i++)
                                T.Items.Add(U.BuildMenuObject(imGearPageContextMenu.AnnotationItems.Rectangle[i]));
                        }
                        break;
                    case ImGearARTMarkType.Text:
                        {
                            U = new global::A.DGF(L, (ImGearARTText)mark);
                            for (int i = 0; i < imGearPageContextMenu.AnnotationItems.Text.Count; i++)
                                T.Items.Add(U.BuildMenuObject(imGearPageContextMenu.AnnotationItems.Text[i]));
                        }
                        break;
                    case ImGearARTMarkType.PopupText:
                        {
                            U = new global::A.EGF(L, (ImGearARTPopupText)mark);
                            for (int i = 0; i < imGearPageContextMenu.AnnotationItems.PopupText.Count; i++)
                                T.Items.Add(U.BuildMenuObject(imGearPageContextMenu.AnnotationItems.PopupText[i]));
                        }
                        break;
                    // Custom marks are looked up by their runtime Type.Name, which has no
                    // namespace. Two custom classes with the same simple name in different
                    // namespaces therefore share one item collection.
                    case ImGearARTMarkType.Custom:
                        {
                            U = new global::A.MarkMenuHandler(L, mark);
                            if ( imGearPageContextMenu.AnnotationItems.Custom != null )
                            {
                                // A missing dictionary or a missing key leaves the custom mark
                                // with only the common items added below.
                                if (imGearPageContextMenu.AnnotationItems.Custom.ContainsKey(mark.GetType().Name))
                                {
                                    ImGearCustomMarkMenuItemCollection customMarkCollection = null;
                                    if (imGearPageContextMenu.AnnotationItems.Custom.TryGetValue(mark.GetType().Name, out customMarkCollection))
                                        for (int i = 0; i < customMarkCollection.Count; i++)
                                            T.Items.Add(U.BuildMenuObject(customMarkCollection[i]));
                                }
                            }
                        }
                        break;
                    // An unlisted mark type does not assign U, so U keeps whatever value it had
                    // before the call.
                    default:
                        break;
                }

                // This covers the default branch when U was still null: a handler built without a
                // mark, so ContextMenuMark returns whatever that handler's GetMark gives.
                if (U == null)
                {
                    U = new global::A.MarkMenuHandler(L);
                }

                // Common items always come after the type-specific ones. For example, a Line with
                // three line items and two common items yields five entries in that order.
                for (int i = 0; i < imGearPageContextMenu.AnnotationItems.Common.Count; i++)
                    T.Items.Add(U.BuildMenuObject(imGearPageContextMenu.AnnotationItems.Common[i]));
            }
        }

        /// <summary>
        /// Gets a context menu page's mark. Return null is there is no any of the mark in the contexetious place. 
        /// </summary>
        public ImGearARTMark ContextMenuMark
        {
            // Null whenever no handler is set, which includes the time before any menu has opened
            // and every time after a menu closes.
            get
            {
                if (U != null)
                    return U.GetMark();
                return null;
            }
        }
                
        /// <summary>
        /// Replaces the built-in menu display. A new ContextMenu T is assembled from copies of the
        /// declared ContextMenu's items, adjusted for whatever mark lies under the cursor, and then
        /// opened.
        /// </summary>
        protected override void OnContextMenuOpening(ContextMenuEventArgs e)
        {
            // An event that is already handled, or a control with no ContextMenu, gets the default
            // behavior and no custom menu.
            if (e.Handled || ContextMenu == null)
            {
                base.OnContextMenuOpening(e);
                return;
            }

            // Marking the event handled stops WPF from opening the ContextMenu attached to the
            // control. Only T, built below, is shown.
            e.Handled = true;

            // We don't have to free it manually because it will be disposed by Garbage Collector.
            T = new System.Windows.Controls.ContextMenu();
            // Setting the DataContext to the control lets bindings in the declared and copied
            // items resolve against this PageView; T inherits the same context.
            this.ContextMenu.DataContext = (object)this;
            T.DataContext = ContextMenu.DataContext;

            // The cursor position is relative to this control, in WPF device-independent units,
            // and is read once for all hit tests.
            Point position = System.Windows.Input.Mouse.GetPosition(this);
            // With no Display, T is never opened, and because the event is already handled no menu
            // appears at all.
            if (Display != null)
            {
                // A value of -1 means no mark has been found yet and stays the marker for "none"
                // after the search.
                int markIndex = -1;

                // Only the specialized menu type contributes mark or page items; a plain
                // ContextMenu just has its own items copied below.
                if (this.ContextMenu is ImGearPageViewContextMenu)
                {
                    bool markMenuCreated = false;

                    if (Display.ARTPage != null)
                    {
                        ImGearARTPage page = (ImGearARTPage)Display.ARTPage;
                        // Nine probe points: the cursor first, then one and two units left and
                        // right, then one and two units up and down. A click at (100,50) tries
                        // (100,50), (99,50), (101,50), (98,50), (102,50), (100,49), (100,51),
                        // (100,48) and finally (100,52).
                        ImGearDoublePoint[] points =
                        {
                            new ImGearDoublePoint(position.X, position.Y),
                            new ImGearDoublePoint(position.X-1, position.Y),
                            new ImGearDoublePoint(position.X+1, position.Y),
                            new ImGearDoublePoint(position.X-2, position.Y),
                            new ImGearDoublePoint(position.X+2, position.Y),
                            new ImGearDoublePoint(position.X, position.Y-1),
                            new ImGearDoublePoint(position.X, position.Y+1),
                            new ImGearDoublePoint(position.X, position.Y-2),
                            new ImGearDoublePoint(position.X, position.Y+2)
                        };
                        // The first probe that returns a non-negative index wins, so a mark under
                        // the cursor itself takes priority over one at an offset.
                        foreach ( ImGearDoublePoint point in points )
                        {
                            markIndex = Display.HitTestCanvas( point, this, Canvas, 0, 0 );
                            if ( markIndex >= 0 )
                                break;
                        }

                        // A found index still needs annotations to be available. Without them
                        // markMenuCreated stays false and the page items are used as if nothing
                        // was hit.
                        if ( markIndex != -1 )
                        {
                            if (this.AnnotationsAreAvailable())
                            {
                                ImGearARTMark mark = page.MarkGet(markIndex);
                                CreateContextMenuPage(page, mark);
                                markMenuCreated = true;
                            }
                        }
                    }

                    // Page items appear only when no mark menu was built, so one menu never
                    // contains both mark and page entries.
                    if (!markMenuCreated && ((ImGearPageViewContextMenu)ContextMenu).PageItems != null )
                    {
                        // Copies are added instead of the declared items because a WPF element can
                        // have only one logical parent, and the originals remain in the attached
                        // ContextMenu.
                        for (int nItemIndex = 0; nItemIndex < ((ImGearPageViewContextMenu)ContextMenu).PageItems.Count; nItemIndex++)
                            T.Items.Add(CloneContextMenuItem((object)((ImGearPageViewContextMenu)ContextMenu).PageItems[nItemIndex]));
                    }
                }

                // The declared menu's own items are appended last on every opening, after the mark
                // or page entries.
                if (ContextMenu.Items != null)
                {
                    for( int i = 0; i < ContextMenu.Items.Count; i++)
                        T.Items.Add(CloneContextMenuItem(ContextMenu.Items[i]));
                }

                // T is opened only here, after all items are in place.
                T.IsOpen = true;
            }
        }

        /// <summary>
        /// Dropping U and T ends the menu session. ContextMenuMark returns null afterwards, and the
        /// command overloads that check U do nothing until the next opening.
        /// </summary>
        protected override void OnContextMenuClosing(ContextMenuEventArgs e)
        {
            U = null;
            T = null;
            base.OnContextMenuClosing(e);
        }

        /// <summary>
        /// V is set before OnRequerySuggested is raised with empty arguments, so the flag already
        /// holds true while that runs.
        /// </summary>
        internal void OnCommandsUpdated()
        {
            V = true;
            OnRequerySuggested(EventArgs.Empty);
        }

        /// <summary>
        /// Binds the item's CommandParameter to its own IsChecked, two-way via a Self relative
        /// source. The bool commands in this class then receive the checked state, which passes
        /// their `is bool` check.
        /// </summary>
        internal void AddCheckedBinding(ref MenuItem command)
        {
            Binding b = new Binding();

            b.RelativeSource = new RelativeSource(RelativeSourceMode.Self);
            b.Path = new PropertyPath(MenuItem.IsCheckedProperty);
            b.Mode = BindingMode.TwoWay;

            BindingExpressionBase expression = command.SetBinding(MenuItem.CommandParameterProperty, b);
        }

        /// <summary>
        /// Makes a new MenuItem by copying properties one by one from the source. Child items are
        /// not copied here; the object overload adds them.
        /// </summary>
        internal MenuItem CloneContextMenuItem(MenuItem m)
        {
            // The source's DataContext is overwritten first, so the copy made below also ends up
            // with this control as its DataContext.
            m.DataContext = (object)this;
            MenuItem item = new MenuItem();

            item.Header = m.Header;
            item.Command = m.Command;
            item.CommandParameter = m.CommandParameter;

            item.AllowDrop = m.AllowDrop;
            item.Background = m.Background;
            item.BorderBrush = m.BorderBrush;
            item.BorderThickness = m.BorderThickness;
            item.Clip = m.Clip;
            item.Cursor = m.Cursor;
            item.DataContext = m.DataContext;
            item.DisplayMemberPath = m.DisplayMemberPath;
            item.Effect = m.Effect;
            item.FlowDirection = m.FlowDirection;
            item.FontFamily = m.FontFamily;
            item.FontSize = m.FontSize;
            item.FontStretch = m.FontStretch;
            item.FontStyle = m.FontStyle;
            item.FontWeight = m.FontWeight;
            // This reads the new item's IsEnabled before IsEnabled is copied further down, so it
            // reflects the new item's own state at that point, not the source's.
            if (item.IsEnabled)
                item.Foreground = m.Foreground;
            item.HeaderTemplate = m.HeaderTemplate;
            item.Height = m.Height;
            item.HorizontalAlignment = m.HorizontalAlignment;
            item.HorizontalContentAlignment = m.HorizontalContentAlignment;
            item.Icon = m.Icon;
            item.IsEnabled = m.IsEnabled;
            item.IsHitTestVisible = m.IsHitTestVisible;
            item.ItemContainerStyle = m.ItemContainerStyle;
            item.ItemsPanel = m.ItemsPanel;
            item.ItemsSource = m.ItemsSource;
            item.ItemTemplate = m.ItemTemplate;
            item.Language = m.Language;
            item.MaxHeight = m.MaxHeight;
            item.MaxWidth = m.MaxWidth;
            item.MinHeight = m.MinHeight;
            item.MinWidth = m.MinWidth;
            item.Opacity = m.Opacity;
            item.OpacityMask = m.OpacityMask;
            item.RenderTransform = m.RenderTransform;
            item.RenderTransformOrigin = m.RenderTransformOrigin;
            item.Style = m.Style;
            item.TabIndex = m.TabIndex;
            item.Tag = m.Tag;
            // A null source template leaves the new item's default template in place instead of
            // clearing it.
            if(m.Template != null)
                item.Template = m.Template;
            item.VerticalAlignment = m.VerticalAlignment;
            item.VerticalContentAlignment = m.VerticalContentAlignment;
            item.Visibility = m.Visibility;
            item.Width = m.Width;

            // Padding is assigned only when some side is non-zero. An all-zero source keeps the
            // new item's style-provided value instead of overriding it with a local zero; Margin
            // below follows the same rule.
            if (m.Padding.Bottom != 0 || m.Padding.Left != 0 || m.Padding.Right != 0 || m.Padding.Top != 0)
                item.Padding = m.Padding;
            if (m.Margin.Bottom != 0 || m.Margin.Left != 0 || m.Margin.Right != 0 || m.Margin.Top != 0)
                item.Margin = m.Margin;
            item.IsCheckable = m.IsCheckable;

            item.AlternationCount = m.AlternationCount;
            item.BindingGroup = m.BindingGroup;
            item.ClipToBounds = m.ClipToBounds;
            item.CommandTarget = m.CommandTarget;
            item.ContextMenu = m.ContextMenu;
            item.Focusable = m.Focusable;
            item.FocusVisualStyle = m.FocusVisualStyle;
            item.ForceCursor = m.ForceCursor;
            item.GroupStyleSelector = m.GroupStyleSelector;
            item.HeaderStringFormat = m.HeaderStringFormat;
            item.HeaderTemplateSelector = m.HeaderTemplateSelector;
            item.InputGestureText = m.InputGestureText;
            item.InputScope = m.InputScope;
            item.IsChecked = m.IsChecked;
            item.ItemBindingGroup = m.ItemBindingGroup;
            item.ItemContainerStyleSelector = m.ItemContainerStyleSelector;
            item.ItemStringFormat = m.ItemStringFormat;
            item.ItemTemplateSelector = m.ItemTemplateSelector;
            item.LayoutTransform = m.LayoutTransform;
            item.OverridesDefaultStyle = m.OverridesDefaultStyle;
            item.RenderSize = m.RenderSize;
            item.SnapsToDevicePixels = m.SnapsToDevicePixels;
            item.StaysOpenOnClick = m.StaysOpenOnClick;
            item.ToolTip = m.ToolTip;
            item.Uid = m.Uid;

            return item;
        }

        /// <summary>
        /// Builds a new Separator with the source's visual and layout properties, using the same
        /// approach as the MenuItem copy.
        /// </summary>
        internal Separator CloneSeparator(Separator s)
        {
            // The source's DataContext becomes this control before it is copied.
            s.DataContext = (object)this;
            Separator item = new Separator();

            item.AllowDrop = s.AllowDrop;
            // A null Background on the source leaves the new separator's default background as it
            // is.
            if (s.Background != null)
                item.Background = s.Background;
            item.BorderBrush = s.BorderBrush;
            item.BorderThickness = s.BorderThickness;
            item.Clip = s.Clip;
            item.Cursor = s.Cursor;
            item.DataContext = s.DataContext;
            item.Effect = s.Effect;
            item.FlowDirection = s.FlowDirection;
            item.FontFamily = s.FontFamily;
            item.FontSize = s.FontSize;
            item.FontStretch = s.FontStretch;
            item.FontStyle = s.FontStyle;
            item.FontWeight = s.FontWeight;
            item.Foreground = s.Foreground;
            item.Height = s.Height;
            item.HorizontalAlignment = s.HorizontalAlignment;
            item.HorizontalContentAlignment = s.HorizontalContentAlignment;
            item.IsEnabled = s.IsEnabled;
            item.IsHitTestVisible = s.IsHitTestVisible;
            item.Language = s.Language;
            item.MaxHeight = s.MaxHeight;
            item.MaxWidth = s.MaxWidth;
            item.MinHeight = s.MinHeight;
            item.MinWidth = s.MinWidth;
            item.Opacity = s.Opacity;
            item.OpacityMask = s.OpacityMask;
            item.RenderTransform = s.RenderTransform;
            item.RenderTransformOrigin = s.RenderTransformOrigin;
            item.Style = s.Style;
            item.TabIndex = s.TabIndex;
            item.Tag = s.Tag;
            if (s.Template != null)
                item.Template = s.Template;
            item.VerticalAlignment = s.VerticalAlignment;
            item.VerticalContentAlignment = s.VerticalContentAlignment;
            item.Visibility = s.Visibility;
            item.Width = s.Width;
            // As in the MenuItem copy, Margin and Padding are set only when some side differs from
            // zero, so an all-zero source keeps style defaults.
            if (s.Margin.Bottom != 0 || s.Margin.Left != 0 || s.Margin.Right != 0 || s.Margin.Top != 0)
                item.Margin = s.Margin;
            if (s.Padding.Bottom != 0 || s.Padding.Left != 0 || s.Padding.Right != 0 || s.Padding.Top != 0)
                item.Padding = s.Padding;

            item.BindingGroup = s.BindingGroup;
            item.ClipToBounds = s.ClipToBounds;
            item.ContextMenu = s.ContextMenu;
            item.Focusable = s.Focusable;
            item.FocusVisualStyle = s.FocusVisualStyle;
            item.ForceCursor = s.ForceCursor;
            item.InputScope = s.InputScope;
            item.LayoutTransform = s.LayoutTransform;
            item.OverridesDefaultStyle = s.OverridesDefaultStyle;
            item.RenderSize = s.RenderSize;
            item.SnapsToDevicePixels = s.SnapsToDevicePixels;
            item.ToolTip = s.ToolTip;
            item.Uid = s.Uid;

            return item;
        }

        /// <summary>
        /// Recursively copies a menu entry. A MenuItem is copied with its whole subtree of
        /// MenuItems and Separators, a Separator is copied directly, and any other object becomes a
        /// new MenuItem.
        /// </summary>
        internal object CloneContextMenuItem(object m)
        {
            if (m is MenuItem)
            {
                MenuItem item = CloneContextMenuItem((MenuItem)m);
                // RF is applied to the top-level copy before its children are added.
                RF(ref item);

                // Only MenuItem and Separator children are carried over; children of any other
                // type are left out of the copy.
                foreach (object n in ((MenuItem)m).Items)
                {
                    if (n is MenuItem)
                    {
                        // Nested MenuItems go back through this same overload, so submenus at any
                        // depth are copied together with their own children.
                        object i = CloneContextMenuItem(n);
                        item.Items.Add(i);
                    }
                    else if (n is Separator)
                        item.Items.Add(CloneSeparator((Separator)n));
                }
                return item;
            }
            else if (m is Separator)
            {
                return CloneSeparator((Separator)m);
            }

            // For an object that is neither a MenuItem nor a Separator, the result is a new
            // MenuItem whose only set property is a Header returned by A.AEF.B(3307).
            MenuItem mi = new MenuItem();
            mi.Header = global::A.AEF.B(3307);
            return mi;
        }

        #endregion
    }
}
