using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using ImageGear.ART;
using ImageGear.Core;
using ImageGear.Display;
using ImageGear.Windows.Controls;

namespace A
{
    /// <summary>
    /// The page view as the mark controller KEF, its mouse tools, the mark controllers and the
    /// context-menu handlers see it. The page view (118) hands its own in (VDF), so this part needs
    /// no reference to it.
    /// </summary>
    internal abstract class LEF : IImGearScrollableView
    {
        /// <summary>
        /// Redraws the marks; layout only when the marks stay the same.
        /// </summary>
        public abstract void JF(bool updateLayoutOnly);

        /// <summary>
        /// The view's page display.
        /// </summary>
        public abstract ImGearPresentationPageDisplay MF { get; }

        /// <summary>
        /// Asks the commands again whether they can run (a cut or copy enables paste).
        /// </summary>
        public abstract void OF();

        /// <summary>
        /// Clears a menu item's check before its state is worked out.
        /// </summary>
        public abstract void PF(ref MenuItem item);

        /// <summary>
        /// Copies one menu item or separator, without its children, for a fresh context menu.
        /// </summary>
        public abstract object QF(object source);

        /// <summary>
        /// Sets a copied menu item's check from the view's state.
        /// </summary>
        public abstract void RF(ref MenuItem item);

        /// <summary>
        /// A command parameter as a non-negative number, -1 when it is none.
        /// </summary>
        public abstract int SF(object parameter);

        /// <summary>
        /// The view's width and height, to which the mouse points are held.
        /// </summary>
        public abstract double UF { get; }

        public abstract double VF { get; }

        /// <summary>
        /// A mouse press on the marks begins and its release ends (the view takes and gives back
        /// the mouse).
        /// </summary>
        public abstract void WF();

        public abstract Cursor XF { get; set; }

        public abstract void ZF();

        /// <summary>
        /// Whether a new mark is drawn as a preview rather than as an in-progress mark on EH().
        /// </summary>
        public abstract bool CG();

        /// <summary>
        /// The size of a mark's handles, in device pixels.
        /// </summary>
        public abstract int DG();

        /// <summary>
        /// Whether marks are kept inside the image.
        /// </summary>
        public abstract bool EG();

        /// <summary>
        /// Whether a multi-point mark closes when the pointer comes back to its start, with the
        /// tolerance IG() and the shape threshold JG().
        /// </summary>
        public abstract bool HG();

        public abstract double IG();

        public abstract double JG();

        /// <summary>
        /// Whether the mark type goes back to none once a mark is made.
        /// </summary>
        public abstract bool LG();

        /// <summary>
        /// The type of mark the next press creates; Empty selects and edits marks.
        /// </summary>
        public abstract ImGearARTMarkType CH { get; set; }

        /// <summary>
        /// The name of the mark controller that creates the next mark (the view's
        /// CustomMarkController); empty when none.
        /// </summary>
        public abstract string DH { get; }

        /// <summary>
        /// The page that holds the mark being drawn.
        /// </summary>
        public abstract ImGearARTPage EH();

        /// <summary>
        /// New marks of these types, with the view's default look.
        /// </summary>
        public abstract ImGearARTProtractor AH();

        public abstract ImGearARTLine RG();

        public abstract ImGearARTPolygon SG();

        public abstract ImGearARTImage YG();

        public abstract ImGearARTRectangle CreateDefaultRectangle();

        public abstract ImGearARTText CreateDefaultText();

        public abstract ImGearARTPolyRuler CreateDefaultPolyRuler();

        public abstract ImGearARTRuler CreateDefaultRuler();

        public abstract ImGearARTEllipse CreateMarkEllipse();

        public abstract ImGearARTCurve CreateMarkCurve();

        public abstract ImGearARTPolyline CreateMarkPolylineController();

        public abstract ImGearARTPopupText CreateMarkPopupText();

        public abstract ImGearARTPoint CreateRubberBandMark();

        /// <summary>
        /// A new freehand line, drawn as a polyline.
        /// </summary>
        public abstract ImGearARTPolyline GetInProgressPolyline();

        /// <summary>
        /// Raises the view's MarkCreating event for a mark about to be added; a handler may
        /// replace the mark or cancel it.
        /// </summary>
        public abstract void RaiseMarkCreating(ImGearMarkCreatingEventArgs e);

        /// <summary>
        /// The panel over the page that a selection band is drawn on, and the band's style.
        /// </summary>
        public abstract Panel Viewer { get; }

        public abstract Style GetSelectionStyle();

        /// <summary>
        /// The element a text editor is placed over.
        /// </summary>
        public abstract UIElement ScrollableView { get; }

        // The mark commands, in the order the page view declares them.
        public abstract ICommand RH { get; }
        public abstract ICommand SH { get; }
        public abstract ICommand TH { get; }
        public abstract ICommand UH { get; }
        public abstract ICommand VH { get; }
        public abstract ICommand WH { get; }
        public abstract ICommand XH { get; }
        public abstract ICommand YH { get; }
        public abstract ICommand ZH { get; }
        public abstract ICommand AI { get; }
        public abstract ICommand BI { get; }
        public abstract ICommand CI { get; }

        public abstract void GetScrollParams(ImGearScrollBarType sbType, ref ImGearScrollInfo SI);

        public abstract void SetScrollParams(ImGearScrollBarType sbType, ImGearScrollInfo SI, bool bReadraw);

        public abstract bool IsScrollBarVisible(ImGearScrollBarType sbType);

        public abstract bool IsScrollBarEnabled(ImGearScrollBarType sbType);

        public abstract void ShowScrollBar(ImGearScrollBarType sbType, bool bState);

        public abstract void EnableScrollBar(ImGearScrollBarType sbType, bool bState);

        public abstract ImGearSize GetScrollBarDimensions(ImGearScrollBarType sbType);

        public abstract ImGearRectangle ClientRectangle { get; }
    }
}
