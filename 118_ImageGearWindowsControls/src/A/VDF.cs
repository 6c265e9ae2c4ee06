using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Shapes;

using ImageGear.ART;
using ImageGear.Core;
using ImageGear.Display;
using ImageGear.Windows.Controls;

namespace A
{
    /// <summary>
    /// The page view as its mark controller KEF and the context-menu mark handlers see it (LEF):
    /// each member answers from the view, its display, its mouse tool and its commands.
    /// </summary>
    internal class VDF : LEF
    {
        private readonly PageView view;
        private ImGearAnnotationTemplates templates;

        public VDF(PageView view)
        {
            this.view = view;
        }

        /// <summary>
        /// The default look of new marks, made on first use.
        /// </summary>
        private ImGearAnnotationTemplates Templates
        {
            get
            {
                if (templates == null)
                    templates = new ImGearAnnotationTemplates();
                return templates;
            }
        }

        public override ImGearPresentationPageDisplay MF
        {
            get { return view.Display; }
        }

        public override void JF(bool updateLayoutOnly)
        {
            view.UpdateAnnotations(updateLayoutOnly);
        }

        public override void OF()
        {
            view.OnCommandsUpdated();
        }

        public override void PF(ref MenuItem item)
        {
            view.PF(ref item);
        }

        /// <summary>
        /// Copies one menu item or separator, without its children.
        /// </summary>
        public override object QF(object source)
        {
            if (source is MenuItem)
                return view.CloneContextMenuItem((MenuItem)source);
            if (source is Separator)
                return view.CloneSeparator((Separator)source);
            return source;
        }

        public override void RF(ref MenuItem item)
        {
            view.SetMenuItemState(ref item);
        }

        public override int SF(object parameter)
        {
            return view.SF(parameter);
        }

        public override double UF
        {
            get { return view.ActualWidth; }
        }

        public override double VF
        {
            get { return view.ActualHeight; }
        }

        public override void WF()
        {
            view.CaptureMouse();
        }

        public override Cursor XF
        {
            get { return view.Cursor; }
            set { view.Cursor = value; }
        }

        public override void ZF()
        {
            view.ReleaseMouseCapture();
        }

        /// <summary>
        /// The view draws the mark being made on its in-progress display (InProgressMark), not as
        /// a preview.
        /// </summary>
        public override bool CG()
        {
            return false;
        }

        /// <summary>
        /// The handle size the view draws marks with; 0, as in its drawing, with no settings.
        /// </summary>
        public override int DG()
        {
            if (view.MouseToolSettings == null || view.MouseToolSettings.Annotation == null)
                return 0;
            return view.MouseToolSettings.Annotation.HandleSize;
        }

        /// <summary>
        /// Marks are kept on the page when the annotation tool's interaction area is the image;
        /// else (and with no settings) they are held to the view (UF, VF).
        /// </summary>
        public override bool EG()
        {
            if (view.MouseToolSettings == null || view.MouseToolSettings.Annotation == null)
                return false;
            return view.MouseToolSettings.Annotation.InteractionArea == ImGearInteractionArea.Image;
        }

        /// <summary>
        /// The view has no setting to close a multi-point mark where the pointer comes back on
        /// it: the mark ends with a double click. The tolerance and threshold are then not asked.
        /// </summary>
        public override bool HG()
        {
            return false;
        }

        public override double IG()
        {
            return DG();
        }

        public override double JG()
        {
            return 0;
        }

        /// <summary>
        /// The view's mouse tool stays on the mark type, so marks of a type are made one after
        /// another.
        /// </summary>
        public override bool LG()
        {
            return false;
        }

        public override ImGearARTMarkType CH
        {
            get { return view.SelectedMarkType; }
            set { view.SelectedMarkType = value; }
        }

        /// <summary>
        /// The name of the controller that creates the next mark: the annotator name of the mouse
        /// tool (ImGearLineMarkAnnotatorCB ...), the view's CustomMarkController for a custom
        /// mark, empty for a tool that makes no mark.
        /// </summary>
        public override string DH
        {
            get { return view.SelectedMarkAnnotator; }
        }

        public override ImGearARTPage EH()
        {
            return view.GetDisplayArtPage();
        }

        // New marks are copies of the view's templates.
        public override ImGearARTProtractor AH() { return (ImGearARTProtractor)Templates.Protractor.Clone(); }
        public override ImGearARTLine RG() { return (ImGearARTLine)Templates.Line.Clone(); }
        public override ImGearARTPolygon SG() { return (ImGearARTPolygon)Templates.Polygon.Clone(); }
        public override ImGearARTImage YG() { return (ImGearARTImage)Templates.Image.Clone(); }
        public override ImGearARTRectangle CreateDefaultRectangle() { return (ImGearARTRectangle)Templates.Rectangle.Clone(); }
        public override ImGearARTText CreateDefaultText() { return (ImGearARTText)Templates.Text.Clone(); }
        public override ImGearARTRuler CreateDefaultRuler() { return (ImGearARTRuler)Templates.Ruler.Clone(); }
        public override ImGearARTPolyRuler CreateDefaultPolyRuler() { return (ImGearARTPolyRuler)Templates.PolyRuler.Clone(); }
        public override ImGearARTEllipse CreateMarkEllipse() { return (ImGearARTEllipse)Templates.Ellipse.Clone(); }
        public override ImGearARTCurve CreateMarkCurve() { return (ImGearARTCurve)Templates.Curve.Clone(); }
        public override ImGearARTPolyline CreateMarkPolylineController() { return (ImGearARTPolyline)Templates.Polyline.Clone(); }
        public override ImGearARTPopupText CreateMarkPopupText() { return (ImGearARTPopupText)Templates.PopupText.Clone(); }
        public override ImGearARTPoint CreateRubberBandMark() { return (ImGearARTPoint)Templates.Point.Clone(); }
        public override ImGearARTPolyline GetInProgressPolyline() { return (ImGearARTPolyline)Templates.Freehand.Clone(); }

        public override void RaiseMarkCreating(ImGearMarkCreatingEventArgs e)
        {
            view.RaiseMarkCreating(e);
        }

        public override UIElement ScrollableView
        {
            get { return view; }
        }

        public override Panel Viewer
        {
            get { return view.Canvas; }
        }

        /// <summary>
        /// The look of the select tool's rectangle (its style, else its stroke), for the band of a
        /// mark selection.
        /// </summary>
        public override Style GetSelectionStyle()
        {
            ImGearSelectSettings select = (view.MouseToolSettings == null || view.MouseToolSettings.Select == null)
                ? new ImGearSelectSettings() : view.MouseToolSettings.Select;
            Rectangle band = select.RectangleElement;
            if (band.Style != null)
                return band.Style;
            Style style = new Style(typeof(Rectangle));
            style.Setters.Add(new Setter(Shape.StrokeProperty, band.Stroke));
            style.Setters.Add(new Setter(Shape.StrokeThicknessProperty, band.StrokeThickness));
            style.Setters.Add(new Setter(Shape.StrokeDashArrayProperty, band.StrokeDashArray));
            return style;
        }

        // The mark commands, in the order PageViewCommands declares them.
        public override ICommand RH { get { return view.SetMarkThicknessCommand; } }
        public override ICommand SH { get { return view.SetMarkStartHeadTypeCommand; } }
        public override ICommand TH { get { return view.SetMarkEndHeadTypeCommand; } }
        public override ICommand UH { get { return view.SetMarkStyleCommand; } }
        public override ICommand VH { get { return view.SetMarkPrecisionCommand; } }
        public override ICommand WH { get { return view.SetMarkOrientationCommand; } }
        public override ICommand XH { get { return view.SetMarkImageFitModeCommand; } }
        public override ICommand YH { get { return view.SetMarkClosedCommand; } }
        public override ICommand ZH { get { return view.SetMarkStartLengthCommand; } }
        public override ICommand AI { get { return view.SetMarkEndLengthCommand; } }
        public override ICommand BI { get { return view.SetMarkTextBorderShadingCommand; } }
        public override ICommand CI { get { return view.SetMarkPinAlignmentCommand; } }

        public override void GetScrollParams(ImGearScrollBarType sbType, ref ImGearScrollInfo SI)
        {
            view.GetScrollParams(sbType, ref SI);
        }

        public override void SetScrollParams(ImGearScrollBarType sbType, ImGearScrollInfo SI, bool bReadraw)
        {
            view.SetScrollParams(sbType, SI, bReadraw);
        }

        public override bool IsScrollBarVisible(ImGearScrollBarType sbType)
        {
            return view.IsScrollBarVisible(sbType);
        }

        public override bool IsScrollBarEnabled(ImGearScrollBarType sbType)
        {
            return view.IsScrollBarEnabled(sbType);
        }

        public override void ShowScrollBar(ImGearScrollBarType sbType, bool bState)
        {
            view.ShowScrollBar(sbType, bState);
        }

        public override void EnableScrollBar(ImGearScrollBarType sbType, bool bState)
        {
            view.EnableScrollBar(sbType, bState);
        }

        public override ImGearSize GetScrollBarDimensions(ImGearScrollBarType sbType)
        {
            return view.GetScrollBarDimensions(sbType);
        }

        public override ImGearRectangle ClientRectangle
        {
            get { return view.ClientRectangle; }
        }
    }
}
