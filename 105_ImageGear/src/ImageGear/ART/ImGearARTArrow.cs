/*
 * Represents an arrow annotation by wrapping an internal line mark whose start end carries the
 * arrow head. The constructors build that line and set its start head, which is POINTER by default
 * or a head type restored from stored data. When legacy appearance mode is on, they give the line
 * round caps and express highlighting through its IsHighlighter flag instead of a reduced opacity.
 * Each public property first checks an access right (View to read; Edit or Resize to write),
 * forwards to the line, and raises OnPropertyChanged with the old and new value only when the
 * value actually changes. Move, Rotate, Flip and Scale change the line and then raise the matching
 * mark event.
 */
using System;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Security.Permissions;

using System.Drawing.Drawing2D;
using System.Xml.Serialization;
using System.Windows.Forms;


using ImageGear.Core;
using ImageGear.Display;
using ImageGear.Formats;
using AnnotationConversion;

namespace ImageGear.ART
{
#region public class ImGearARTArrow : ImGearARTMark
public class ImGearARTArrow : ImGearARTMark
{
#region internal ImGearARTLine LineMark
/// <summary>
/// Holds all of the arrow's geometry and style; every property, drawing call and storage call below
/// is forwarded to it.
/// </summary>
internal ImGearARTLine LineMark = null;
#endregion

#region internal ImGearARTArrow(MarkData data)
internal ImGearARTArrow(MarkData data) : base()
{
    LineMark = new ImGearARTLine(data);
    // POINTER is the default head, and it is kept unless a stored head type is restored below.
    LineMark.StartHeadType = ImGearARTLineHeadType.POINTER;

    bool headTypeRestored = false;
    // Only the first StyledPolylineBlock among the stored values is examined; the loop stops there
    // whether or not its Mode could be used.
    foreach (NamedValue storedProperty in data.Values)
    {
        StyledPolylineBlock propertyWithOldLineHeadType =
            storedProperty.Value as StyledPolylineBlock;
        if (propertyWithOldLineHeadType != null)
        {
            // A Mode that is not a defined head type is ignored, which leaves the default head in
            // place.
            if (Enum.IsDefined(typeof(ImGearARTLineHeadType),
                propertyWithOldLineHeadType.Mode) == false)
            {
                break;
            }

            LineMark.StartHeadType = (ImGearARTLineHeadType)
                propertyWithOldLineHeadType.Mode;
            headTypeRestored = true;
            break;
        }
    }

    // In legacy mode, a head that was not restored from the data becomes SOLID instead of POINTER,
    // and caps are always round.
    if (IsLegacyAppearanceModeEnabled)
    {
        if (headTypeRestored == false)
        {
            LineMark.StartHeadType = ImGearARTLineHeadType.SOLID;
        }
        LineMark.CapStyle = ImGearARTCapStyle.Round;
    }
}
#endregion

#region public ImGearARTArrow(ImGearPoint startPoint, ImGearPoint endPoint, IImGearRGBQuad color)
public ImGearARTArrow(
    ImGearPoint startPoint,
    ImGearPoint endPoint,
    IImGearRGBQuad color)
    : base()
{
    LineMark = new ImGearARTLine(
        startPoint,
        endPoint,
        color);
    LineMark.StartHeadType = ImGearARTLineHeadType.POINTER;

    if (IsLegacyAppearanceModeEnabled)
    {
        LineMark.CapStyle = ImGearARTCapStyle.Round;
    }
}
#endregion

#region public ImGearARTArrow(ImGearPoint startPoint, ImGearPoint endPoint, IImGearRGBQuad color, int width, bool isHighlighted)
public ImGearARTArrow(ImGearPoint startPoint,
    ImGearPoint endPoint,
    IImGearRGBQuad color,
    int width,
    bool isHighlighted)
            : base()
{
    // Outside legacy mode, a highlighted arrow is drawn with MarkData.HighlighterOpacity;
    // otherwise it gets 255, fully opaque. In legacy mode the opacity stays 255, and the
    // IsHighlighter flag set below marks the highlight instead.
    int opacity = (isHighlighted && !IsLegacyAppearanceModeEnabled)
        ? MarkData.HighlighterOpacity
        : 255;
    LineMark = new ImGearARTLine(
        startPoint,
        endPoint,
        color,
        ImGearARTPenStyle.SOLID,
        width,
        opacity);
    LineMark.StartHeadType = ImGearARTLineHeadType.POINTER;

    if (IsLegacyAppearanceModeEnabled)
    {
        LineMark.IsHighlighter = isHighlighted;
        LineMark.CapStyle = ImGearARTCapStyle.Round;
    }
}
#endregion

#region public ImGearARTArrow(ImGearPoint startPoint, ImGearPoint endPoint, IImGearRGBQuad color, int width, bool isHighlighted, ImGearARTLineHeadType headType, int headAngle, int headLength)
public ImGearARTArrow(ImGearPoint startPoint, ImGearPoint endPoint, IImGearRGBQuad color,
    int width, bool isHighlighted,
    ImGearARTLineHeadType headType, int headAngle, int headLength)
    : base()
{
    int opacity = (isHighlighted && !IsLegacyAppearanceModeEnabled) ?
        MarkData.HighlighterOpacity : 255;
    // The head fill uses the line color, and the end head is NONE with zero angle and length, so
    // only the start point carries a head.
    LineMark = new ImGearARTLine(startPoint, endPoint, color, ImGearARTPenStyle.SOLID, width, opacity, color,
        headType, headAngle, headLength, ImGearARTLineHeadType.NONE, 0, 0);

    if (IsLegacyAppearanceModeEnabled)
    {
        LineMark.IsHighlighter = isHighlighted;
        LineMark.CapStyle = ImGearARTCapStyle.Round;
    }
}
#endregion

#region abstract public override ImGearARTSelectionType SelectionType { get; }
/// <summary>
/// Reads go through a View access check before the line is consulted.
/// </summary>
public override ImGearARTSelectionType SelectionType
{
    get
    {
        CheckAccess(ImGearARTAccessRights.View);
        return LineMark.SelectionType;
    }
}
#endregion

#region abstract public override ReadOnlyCollection<ImGearPoint> SelectionPoints { get; }
public override ReadOnlyCollection<ImGearPoint> SelectionPoints
{
    get
    {
        CheckAccess(ImGearARTAccessRights.View);
        return LineMark.SelectionPoints;
    }
}
#endregion

#region public override object UserData { get; set; }
public override object UserData
{
    get
    {
        CheckAccess(ImGearARTAccessRights.View);
        return LineMark.UserData;
    }

    set
    {
        CheckAccess(ImGearARTAccessRights.Edit);
        if (LineMark.UserData != value)
        {
            // The old value is read through the property itself, which repeats the View check.
            object oldValue = this.UserData;
            LineMark.UserData = value;
            OnPropertyChanged("UserData", oldValue, value);
        }
    }
}
#endregion

#region public override bool Visible {get; set;}
public override bool Visible
{
    get
    {
        CheckAccess(ImGearARTAccessRights.View);
        return LineMark.Visible;
    }

    set
    {
        CheckAccess(ImGearARTAccessRights.Edit);
        if (LineMark.Visible != value)
        {
            bool oldValue = LineMark.Visible;
            LineMark.Visible = value;
            OnPropertyChanged("Visible", oldValue, value);
        }
    }
}
#endregion

#region abstract public override ImGearARTMarkType Type { get; }
public override ImGearARTMarkType Type
{
    get
    {
        CheckAccess(ImGearARTAccessRights.View);
        return ImGearARTMarkType.ARROW;
    }
}
#endregion

#region public override ImGearRectangle Bounds { get; }
public override ImGearRectangle Bounds
{
    get
    {
        CheckAccess(ImGearARTAccessRights.View);
        return LineMark.Bounds;
    }
}
#endregion

#region public ImGearPoint StartPoint { get; set; }
public ImGearPoint StartPoint
{
    get
    {
        CheckAccess(ImGearARTAccessRights.View);
        return LineMark.StartPoint;
    }

    set
    {
        // Changing an end point needs Resize rights rather than Edit.
        CheckAccess(ImGearARTAccessRights.Resize);
        ImGearPoint startPoint = LineMark.StartPoint;
        // Points are compared by coordinates, so assigning a point equal to the current one raises
        // no change event.
        if (startPoint.X != value.X || LineMark.StartPoint.Y != value.Y)
        {
            ImGearPoint oldValue = LineMark.StartPoint;
            LineMark.StartPoint = value;
            OnPropertyChanged("StartPoint", oldValue, value);
        }
    }
}
#endregion

#region public ImGearPoint EndPoint { get; set; }
public ImGearPoint EndPoint
{
    get
    {
        CheckAccess(ImGearARTAccessRights.View);
        return LineMark.EndPoint;
    }

    set
    {
        CheckAccess(ImGearARTAccessRights.Resize);
        ImGearPoint endPoint = LineMark.EndPoint;
        if (endPoint.X != value.X || LineMark.EndPoint.Y != value.Y)
        {
            ImGearPoint oldValue = LineMark.EndPoint;
            LineMark.EndPoint = value;
            OnPropertyChanged("EndPoint", oldValue, value);
        }
    }
}
#endregion

#region public IImGearRGBQuad Color { get; set; }
public IImGearRGBQuad Color
{
    get
    {
        CheckAccess(ImGearARTAccessRights.View);
        return LineMark.Color;
    }

    set
    {
        CheckAccess(ImGearARTAccessRights.Edit);
        // Colors are compared by reference, so a different color object with the same components
        // still counts as a change.
        if ((object)LineMark.Color != (object)value)
        {
            IImGearRGBQuad oldValue = LineMark.Color;
            LineMark.Color = value;
            // The head fill follows the line color, so the head and the shaft stay the same color.
            LineMark.HeadFillColor = value;
            OnPropertyChanged("Color", oldValue, value);
        }
    }
}
#endregion

#region public int Width { get; set; }
public int Width
{
    get
    {
        CheckAccess(ImGearARTAccessRights.View);
        return LineMark.Width;
    }

    set
    {
        CheckAccess(ImGearARTAccessRights.Edit);
        if (LineMark.Width != value)
        {
            int oldValue = LineMark.Width;
            LineMark.Width = value;
            OnPropertyChanged("Width", oldValue, value);
        }
    }
}
#endregion

#region public bool Highlight { get; set; }
public bool Highlight
{
    get
    {
        CheckAccess(ImGearARTAccessRights.View);
        // Outside legacy mode, highlighting is read from opacity: any opacity below 255 reads as
        // highlighted, so 128 gives true and 255 gives false.
        if (IsLegacyAppearanceModeEnabled == false)
            return LineMark.Opacity < 255;
        return LineMark.IsHighlighter;
    }

    set
    {
        CheckAccess(ImGearARTAccessRights.Edit);
        if (IsLegacyAppearanceModeEnabled == false)
        {
            // true maps to MarkData.HighlighterOpacity and false maps to 255. The old value is
            // derived from the current opacity in the same way the getter does it.
            int highlighterOpacity = (value) ?
                MarkData.HighlighterOpacity : 255;
            if (LineMark.Opacity != highlighterOpacity)
            {
                bool oldValue = (LineMark.Opacity < 255);
                LineMark.Opacity = highlighterOpacity;
                OnPropertyChanged("Highlight", oldValue, value);
            }
        }
        else
        {
            if (LineMark.IsHighlighter != value)
            {
                bool oldValue = LineMark.IsHighlighter;
                LineMark.IsHighlighter = value;
                OnPropertyChanged("Highlight", oldValue, value);
            }
        }
    }
}
#endregion

#region public ImGearARTLineHeadType HeadType { get; set; }
/// <summary>
/// Gets or sets the head type of the arrow (at the start point of the line).
/// </summary>
public ImGearARTLineHeadType HeadType
{
    get
    {
        CheckAccess(ImGearARTAccessRights.View);
        return LineMark.StartHeadType;
    }
    set
    {
        CheckAccess(ImGearARTAccessRights.Edit);
        if (LineMark.StartHeadType != value)
        {
            ImGearARTLineHeadType oldValue = LineMark.StartHeadType;
            LineMark.StartHeadType = value;
            OnPropertyChanged("HeadType", oldValue, value);
        }
    }
}
#endregion

#region public int HeadAngle { get; set; }
public int HeadAngle
{
    get
    {
        CheckAccess(ImGearARTAccessRights.View);
        // Head angle and length are the line's start-head values, matching where the constructors
        // place the head.
        return LineMark.StartHeadAngle;
    }

    set
    {
        CheckAccess(ImGearARTAccessRights.Edit);
        if (LineMark.StartHeadAngle != value)
        {
            int oldValue = LineMark.StartHeadAngle;
            LineMark.StartHeadAngle = value;
            OnPropertyChanged("HeadAngle", oldValue, value);
        }
    }
}
#endregion

#region public int HeadLength { get; set; }
public int HeadLength
{
    get
    {
        CheckAccess(ImGearARTAccessRights.View);
        return LineMark.StartHeadLength;
    }

    set
    {
        CheckAccess(ImGearARTAccessRights.Edit);
        if (LineMark.StartHeadLength != value)
        {
            int oldValue = LineMark.StartHeadLength;
            LineMark.StartHeadLength = value;
            OnPropertyChanged("HeadLength", oldValue, value);
        }
    }
}
#endregion

#region internal override void SaveData(MarkData data)
/// <summary>
/// The line is temporarily given this mark's type (ARROW) so the saved data records an arrow. Its
/// own type is then restored so the line keeps behaving as a line afterwards.
/// </summary>
internal override void SaveData(MarkData data)
{
    ImGearARTMarkType oldType = LineMark.Type;
    LineMark.InitializeType(this.Type);
    LineMark.SaveData(data);
    LineMark.InitializeType(oldType);
}
#endregion

#region internal override object GetStorageValue()
internal override object GetStorageValue()
{
    return LineMark.GetStorageValue();
}
#endregion

#region internal override void Draw(ViewState viewState, Graphics gr)
internal override void Draw(ViewState viewState, Graphics gr)
{
    LineMark.Draw(viewState, gr);
}
#endregion

#region internal override void InitializeType(ImGearARTMarkType value)
/// <summary>
/// Left empty because Type always reports ARROW, and the line's type is only switched temporarily
/// inside SaveData.
/// </summary>
internal override void InitializeType(ImGearARTMarkType value)
{
}
#endregion

#region public override void Move(int offsetX, int offsetY)
public override void Move(int offsetX, int offsetY)
{
    CheckAccess(ImGearARTAccessRights.Move);
    LineMark.Move(offsetX, offsetY);
    // Change events are raised only for a non-zero offset. Move(0, 0) still runs the access check
    // and forwards to the line, but it notifies nothing.
    if (offsetX != 0 || offsetY != 0)
    {
        OnPropertyChanged("StartPoint");
        OnPropertyChanged("EndPoint");
        OnMarkMoved(offsetX, offsetY);
    }
}
#endregion

#region public override void Rotate(ImGearPoint center, ImGearRotationValues rotationAngle)
public override void Rotate(ImGearPoint center, ImGearRotationValues rotationAngle)
{
    // Forwards to the line and always raises the rotated event; no point change events are raised
    // here.
    LineMark.Rotate(center, rotationAngle);
    OnMarkRotated(center, rotationAngle);
}
#endregion

#region public override void Flip(ImGearPoint center, ImGearFlipModes flipMode)
public override void Flip(ImGearPoint center, ImGearFlipModes flipMode)
{
    LineMark.Flip(center, flipMode);
    OnMarkFlipped(center, flipMode);
}
#endregion

#region public override void Scale(double scaleX, double scaleY)
public override void Scale(double scaleX, double scaleY)
{
    // The scaled values are written through the public setters, so each one raises its own change
    // event. When grouping can be started, these changes are recorded as one history step, and
    // grouping is ended only if this call started it.
    bool groupingStarted = TryBeginGroupingHistory();
    // scale start point
    this.StartPoint = ScalePoint(LineMark.StartPoint, scaleX, scaleY);
    // scale end point
    this.EndPoint = ScalePoint(LineMark.EndPoint, scaleX, scaleY);
    // scale head length
    this.HeadLength = ScaleSizeCeiling(LineMark.StartHeadLength, scaleX, scaleY);
    // scale line width
    this.Width = ScaleSizeCeiling(LineMark.Width, scaleX, scaleY);

    if (groupingStarted)
    {
        TryEndGroupingHistory();
    }

    // Raised only after the grouped history is closed.
    OnMarkScaled(scaleX, scaleY);
}
#endregion

#region public override ImGearRectangle GetRenderBounds(IImGearPageDisplay pageDisplay)
public override ImGearRectangle GetRenderBounds(IImGearPageDisplay pageDisplay)
{
    return LineMark.GetRenderBounds(pageDisplay);
}
#endregion

#region internal override void Refresh()
internal override void Refresh()
{
    LineMark.Refresh();
}
#endregion

#region internal override void Attach(LoadEventsHolder holder)
internal override void Attach(LoadEventsHolder holder)
{
    LineMark.Attach(holder);
}
#endregion
}
#endregion
}
