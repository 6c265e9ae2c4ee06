/*
 * Declares what a page view supplies to the annotation tools. This covers display refresh and
 * selection, zoom and scale, the cursor, and the default look of new marks (color, opacity, fill,
 * line width, font). It also covers a factory method for each mark kind and a command for each
 * tool and edit action. A second namespace adds public types: a window that shows an editor for a
 * mark at a position, the delegate for mark-creating events, and the resize directions.
 */
using ImageGear.ART;
using ImageGear.Core;
using ImageGear.Display;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace ImageGear.Windows.Controls.Internal
{
    internal interface IArtPageView : IImGearScrollableView
    {
        void UpdateDisplay(bool updateAll);

        void RefreshDisplay();

        void ClearSelection();

        /// <summary>
        /// The menu is passed by reference, so an implementation may replace the item the caller
        /// holds, not only change its children.
        /// </summary>
        void AddContextMenuItems(ref MenuItem menu);

        void RemoveContextMenuItems(ref MenuItem menu);

        object GetMarkObject(object item);

        int GetMarkIndex(object item);

        ImGearPage Page { get; set; }

        ImGearPresentationPageDisplay PageDisplay { get; set; }

        ImGearZoomInfo GetZoomInfo();

        Canvas MarkCanvas { get; }

        double ScaleX { get; }

        double ScaleY { get; }

        void UpdateCursor();

        Cursor ViewCursor { get; set; }

        void BeginMarkCreation();

        void EndMarkCreation();

        Color GetMarkColor();

        /// <summary>
        /// Returned as a byte, so opacity ranges from 0 to 255.
        /// </summary>
        byte GetMarkOpacity();

        bool GetFillEnabled();

        double GetLineWidth();

        bool GetHighlightEnabled();

        int GetFontSize();

        bool GetBold();

        bool GetItalic();

        Style GetEditorStyle();

        ImGearPage GetSourcePage();

        bool IsReadOnly();

        bool IsEditing();

        int GetPageNumber();

        double GetRotationAngle();

        ImGearARTMarkType CurrentMarkType { get; set; }

        string CurrentText { get; }

        ImGearARTText CreateText();

        ImGearARTRectangle CreateRectangle();

        ImGearARTEllipse CreateEllipse();

        ImGearARTLine CreateLine();

        ImGearARTPolygon CreatePolygon();

        ImGearARTPolyline CreatePolyline();

        ImGearARTPolyRuler CreatePolyRuler();

        ImGearARTPoint CreatePoint();

        ImGearARTCurve CreateCurve();

        /// <summary>
        /// A freehand line is an ImGearARTPolyline, which is why FreehandPointTracker casts
        /// freehand marks to that class when cutting loops.
        /// </summary>
        ImGearARTPolyline CreateFreehandLine();

        ImGearARTImage CreateImage();

        ImGearARTRuler CreateRuler();

        ImGearARTProtractor CreateProtractor();

        ImGearARTPopupText CreatePopupText();

        ImGearARTPage GetArtPage();

        void SetModified(bool modified);

        /// <summary>
        /// Passed by reference, so the implementation can replace the arguments object the caller
        /// then reads.
        /// </summary>
        void OnMarkCreating(ref ImGearMarkCreatingEventArgs args);

        ICommand SelectToolCommand { get; }

        ICommand TextToolCommand { get; }

        ICommand RectangleToolCommand { get; }

        ICommand EllipseToolCommand { get; }

        ICommand LineToolCommand { get; }

        ICommand PolygonToolCommand { get; }

        ICommand PolylineToolCommand { get; }

        ICommand PolyRulerToolCommand { get; }

        ICommand PointToolCommand { get; }

        ICommand CurveToolCommand { get; }

        ICommand FreehandToolCommand { get; }

        ICommand ImageToolCommand { get; }

        ICommand RulerToolCommand { get; }

        ICommand ProtractorToolCommand { get; }

        ICommand PopupTextToolCommand { get; }

        ICommand DeleteCommand { get; }

        ICommand CutCommand { get; }

        ICommand CopyCommand { get; }

        ICommand PasteCommand { get; }

        ICommand SelectAllCommand { get; }

        ICommand BringToFrontCommand { get; }

        ICommand SendToBackCommand { get; }

        ICommand PropertiesCommand { get; }

    }
}
namespace ImageGear.Windows.Controls
{
    public interface IImGearMarkEditorWindow
    {
        void Show(ImageGear.ART.ImGearARTMark mark, System.Windows.Point position);
    }
    /// <summary>
    /// Follows the sender-and-arguments pattern, so it can back a .NET event.
    /// </summary>
    public delegate void ImGearMarkCreatingEventHandler(object sender, ImGearMarkCreatingEventArgs e);
    /// <summary>
    /// Eight compass directions for edges and corners plus Point; with no explicit values they run
    /// from 0 (West) to 8 (Point).
    /// </summary>
    public enum ImGearResizeType
    {
        West,
        East,
        North,
        South,
        NorthWest,
        SouthWest,
        NorthEast,
        SouthEast,
        Point,
    }
}
