/*
 * Represents a text callout annotation by wrapping an internal text mark that holds the text, its
 * rectangle and the callout. Each public property checks an access right (View to read; Edit, Move
 * or Resize to write), forwards to the text mark, and raises OnPropertyChanged with old and new
 * values only when the value changes. The Callout getter subscribes this mark to the returned
 * callout, so later changes made on that callout are re-raised as changes of this mark. Scale
 * rewrites position, size, font size, callout anchor and callout line width through the public
 * setters within one grouped history step.
 */
using System;
using System.ComponentModel;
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
#region public class ImGearARTTextCallout : ImGearARTMark
public class ImGearARTTextCallout : ImGearARTMark
{
#region internal ImGearARTText TextMark
/// <summary>
/// All of the callout's state lives here; drawing, storage and editing are forwarded to it.
/// </summary>
internal ImGearARTText TextMark = null;
#endregion

#region internal ImGearARTTextCallout(MarkData data)
internal ImGearARTTextCallout(MarkData data) : base()
{
	// The text mark restores the text, rectangle and callout from the stored data.
	TextMark = new ImGearARTText(data);
}
#endregion

#region public ImGearARTTextCallout(IImGearRectangle rect, string text, IImGearRGBQuad textColor, ImGearARTCallout callout)
public ImGearARTTextCallout(IImGearRectangle rect, string text,
	IImGearRGBQuad textColor, ImGearARTCallout callout)
{
	TextMark = new ImGearARTText(rect, text, textColor);

	// The callout is attached after the text mark is built, unlike the font overload, which passes
	// it to the text mark's constructor.
	TextMark.Callout = callout;
}
#endregion

#region public ImGearARTTextCallout(IImGearRectangle rect, string text, IImGearRGBQuad textColor, string fontName, float fontSize, ImGearARTFontStyles fontStyle, ImGearARTCallout callout)
public ImGearARTTextCallout(IImGearRectangle rect, string text,
	IImGearRGBQuad textColor, string fontName, float fontSize,
	ImGearARTFontStyles fontStyle, ImGearARTCallout callout)
{
	// Builds direct text with the given font, and hands the callout to the text mark's constructor
	// together with the font settings.
	TextMark = new ImGearARTText(rect, text, textColor, ImGearARTTextType.DIRECT_TEXT, -1, null, null, false, 255,
		fontName, fontSize, fontStyle, null, callout);
}
#endregion

#region abstract public override ImGearARTSelectionType SelectionType { get; }
public override ImGearARTSelectionType SelectionType
{
	get
	{
		CheckAccess(ImGearARTAccessRights.View);
		return TextMark.SelectionType;
	}
}
#endregion

#region public override object UserData { get; set; }
public override object UserData
{
	get
	{
		CheckAccess(ImGearARTAccessRights.View);
		return TextMark.UserData;
	}

	set
	{
		CheckAccess(ImGearARTAccessRights.Edit);
		if (TextMark.UserData != value)
		{
			// The old value is read through the property, which repeats the View check.
			object oldValue = this.UserData;
			TextMark.UserData = value;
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
		return TextMark.Visible;
	}

	set
	{
		CheckAccess(ImGearARTAccessRights.Edit);
		if (TextMark.Visible != value)
		{
			bool oldValue = TextMark.Visible;
			TextMark.Visible = value;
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
		return ImGearARTMarkType.CALLOUT;
	}
}
#endregion

#region public string Text { get; set; }
public string Text
{
	get
	{
		CheckAccess(ImGearARTAccessRights.View);
		return TextMark.Text;
	}

	set
	{
		CheckAccess(ImGearARTAccessRights.Edit);
		if (TextMark.Text != value)
		{
			string oldValue = TextMark.Text;
			TextMark.Text = value;
			OnPropertyChanged("Text", oldValue, value);
		}
	}
}
#endregion

#region public IImGearRGBQuad TextColor { get; set; }
public IImGearRGBQuad TextColor
{
	get
	{
		CheckAccess(ImGearARTAccessRights.View);
		return TextMark.TextColor;
	}

	set
	{
		CheckAccess(ImGearARTAccessRights.Edit);
		// Colors are compared by reference, so a new color object with the same components still
		// raises a change.
		if ((object)TextMark.TextColor != (object)value)
		{
			IImGearRGBQuad oldValue = TextMark.TextColor;
			TextMark.TextColor = value;
			OnPropertyChanged("TextColor", oldValue, value);
		}
	}
}
#endregion

#region public int X { get; set; }
public int X
{
	get
	{
		CheckAccess(ImGearARTAccessRights.View);
		return TextMark.X;
	}

	set
	{
		// Position changes need Move rights, while Width and Height below need Resize.
		CheckAccess(ImGearARTAccessRights.Move);
		if (TextMark.X != value)
		{
			int oldValue = TextMark.X;
			TextMark.X = value;
			OnPropertyChanged("X", oldValue, value);
		}
	}
}
#endregion

#region public int Y { get; set; }
public int Y
{
	get
	{
		CheckAccess(ImGearARTAccessRights.View);
		return TextMark.Y;
	}

	set
	{
		CheckAccess(ImGearARTAccessRights.Move);
		if (TextMark.Y != value)
		{
			int oldValue = TextMark.Y;
			TextMark.Y = value;
			OnPropertyChanged("Y", oldValue, value);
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
		return TextMark.Width;
	}

	set
	{
		CheckAccess(ImGearARTAccessRights.Resize);
		if (TextMark.Width != value)
		{
			int oldValue = TextMark.Width;
			TextMark.Width = value;
			OnPropertyChanged("Width", oldValue, value);
		}
	}
}
#endregion

#region public int Height { get; set; }
public int Height
{
	get
	{
		CheckAccess(ImGearARTAccessRights.View);
		return TextMark.Height;
	}

	set
	{
		CheckAccess(ImGearARTAccessRights.Resize);
		if (TextMark.Height != value)
		{
			int oldValue = TextMark.Height;
			TextMark.Height = value;
			OnPropertyChanged("Height", oldValue, value);
		}
	}
}
#endregion

#region public override ImGearRectangle Bounds { get; }
public override ImGearRectangle Bounds
{
	get
	{
		CheckAccess(ImGearARTAccessRights.View);
		return TextMark.Bounds;
	}
}
#endregion

#region public override ImGearRectangle HitTestBounds { get; }
public override ImGearRectangle HitTestBounds
{
	get
	{
		CheckAccess(ImGearARTAccessRights.View);
		return TextMark.HitTestBounds;
	}
}
#endregion

#region public string FontName { get; set; }
public string FontName
{
	get
	{
		CheckAccess(ImGearARTAccessRights.View);
		return TextMark.FontName;
	}

	set
	{
		CheckAccess(ImGearARTAccessRights.Edit);
		if (TextMark.FontName != value)
		{
			string oldValue = TextMark.FontName;
			TextMark.FontName = value;
			OnPropertyChanged("FontName", oldValue, value);
		}
	}
}
#endregion

#region public float FontSize { get; set; }
public float FontSize
{
	get
	{
		CheckAccess(ImGearARTAccessRights.View);
		return TextMark.FontSize;
	}

	set
	{
		CheckAccess(ImGearARTAccessRights.Edit);
		if (TextMark.FontSize != value)
		{
			float oldValue = TextMark.FontSize;
			TextMark.FontSize = value;
			OnPropertyChanged("FontSize", oldValue, value);
		}
	}
}
#endregion

#region public ImGearARTFontStyles FontStyleART { get; set; }
public ImGearARTFontStyles FontStyleART
{
	get
	{
		CheckAccess(ImGearARTAccessRights.View);
		return TextMark.FontStyleART;
	}

	set
	{
		CheckAccess(ImGearARTAccessRights.Edit);
		if (TextMark.FontStyleART != value)
		{
			ImGearARTFontStyles oldValue = TextMark.FontStyleART;
			TextMark.FontStyleART = value;
			OnPropertyChanged("FontStyleART", oldValue, value);
		}
	}
}
#endregion

#region public bool FontDisablePPM { get; set; }
public bool FontDisablePPM
{
	get
	{
		CheckAccess(ImGearARTAccessRights.View);
		return TextMark.FontDisablePPM;
	}

	set
	{
		CheckAccess(ImGearARTAccessRights.Edit);
		if (TextMark.FontDisablePPM != value)
		{
			bool oldValue = TextMark.FontDisablePPM;
			TextMark.FontDisablePPM = value;
			OnPropertyChanged("FontDisablePPM", oldValue, value);
		}
	}
}
#endregion

#region public ImGearARTCallout Callout { get; set; }
public ImGearARTCallout Callout
{
	get
	{
		CheckAccess(ImGearARTAccessRights.View);
		// Each read adds both handlers to the returned callout again. Through them, edits made
		// directly on that callout object are reported as changes of this mark.
		ImGearARTCallout ret = TextMark.Callout;
		if (ret != null)
		{
			ret.PropertyChanged += new PropertyChangedEventHandler(
				Callout_PropertyChanged);
			ret.ARTPropertyChanged += new ARTPropertyChangedEventHandler(
				Callout_ARTPropertyChanged);
		}

		return ret;
	}

	set
	{
		CheckAccess(ImGearARTAccessRights.Edit);
		// Callouts are compared by reference, so assigning the same callout object raises nothing.
		if ((object)TextMark.Callout != (object)value)
		{
			ImGearARTCallout oldValue = TextMark.Callout;
			TextMark.Callout = value;
			OnPropertyChanged("Callout", oldValue, value);
		}
	}
}
#endregion

#region private void Callout_PropertyChanged(object sender, PropertyChangedEventArgs e)
/// <summary>
/// Forwards a callout change only when the sender wraps the same XmlCallout as the current callout,
/// so events from a callout that has since been replaced are ignored. Ignores events when the current
/// callout is null.
/// </summary>
private void Callout_PropertyChanged(object sender, PropertyChangedEventArgs e)
{
	if (TextMark.Callout != null &&
		(object)((ImGearARTCallout)sender).XmlCallout == (object)TextMark.Callout.XmlCallout)
	{
		OnPropertyChanged("Callout");
	}
}
#endregion

#region private void Callout_ARTPropertyChanged(object sender, ImGearARTPropertyChangedEventArgs e)
private void Callout_ARTPropertyChanged(object sender, ImGearARTPropertyChangedEventArgs e)
{
	if (TextMark.Callout != null &&
		(object)((ImGearARTCallout)sender).XmlCallout == (object)TextMark.Callout.XmlCallout)
	{
		// The callout's property name is prefixed, so a change of X on the callout arrives as
		// "Callout.X" with the callout's old and new values.
		OnPropertyChanged("Callout." + e.PropertyName,
			e.OldPropertyValue, e.NewPropertyValue);
	}
}
#endregion

#region internal override void SaveData(MarkData data)
internal override void SaveData(MarkData data)
{
	TextMark.SaveData(data);
}
#endregion

#region internal override object GetStorageValue()
internal override object GetStorageValue()
{
	return TextMark.GetStorageValue();
}
#endregion

#region internal override void Draw(ViewState viewState, Graphics gr)
internal override void Draw(ViewState viewState, Graphics gr)
{
	// Drawing and selection drawing both delegate to the text mark, which owns the rectangle and
	// the callout.
	TextMark.Draw(viewState, gr);
}
#endregion

#region internal override void DrawSelection(ViewState viewState, Graphics gr)
internal override void DrawSelection(ViewState viewState, Graphics gr)
{
	TextMark.DrawSelection(viewState, gr);
}
#endregion

#region internal override void InitializeType(ImGearARTMarkType value)
/// <summary>
/// Left empty because Type always reports CALLOUT.
/// </summary>
internal override void InitializeType(ImGearARTMarkType value)
{
}
#endregion

#region public override void Move(int offsetX, int offsetY)
public override void Move(int offsetX, int offsetY)
{
	CheckAccess(ImGearARTAccessRights.Move);
	TextMark.Move(offsetX, offsetY);
	// Only an axis that actually moved gets a change event, so Move(5, 0) raises X but not Y. The
	// moved event itself is raised even for a zero offset.
	if (offsetX != 0)
		OnPropertyChanged("X");
	if (offsetY != 0)
		OnPropertyChanged("Y");

	OnMarkMoved(offsetX, offsetY);
}
#endregion

#region public override void Rotate(ImGearPoint center, ImGearRotationValues rotationAngle)
public override void Rotate(ImGearPoint center, ImGearRotationValues rotationAngle)
{
	TextMark.Rotate(center, rotationAngle);
	OnMarkRotated(center, rotationAngle);
}
#endregion

#region public override void Flip(ImGearPoint center, ImGearFlipModes flipMode)
public override void Flip(ImGearPoint center, ImGearFlipModes flipMode)
{
	TextMark.Flip(center, flipMode);
	OnMarkFlipped(center, flipMode);
}
#endregion

#region public override void Scale(double scaleX, double scaleY)
public override void Scale(double scaleX, double scaleY)
{
	// Each setter below raises its own change event; grouping collects them into one history step
	// when it can be started here.
	bool groupingStarted = TryBeginGroupingHistory();
	try
	{
	ImGearRectangle bounds = TextMark.Bounds;
	// Scaling the rectangle as a whole keeps left, top, width and height consistent before they
	// are written back.
	bounds = ScaleRectangle(bounds, scaleX, scaleY);

	// These are written through the setters, so the Move and Resize access checks apply and each
	// change is reported.
	this.X = bounds.Left;
	this.Y = bounds.Top;
	this.Width = bounds.Width;
	this.Height = bounds.Height;
	// Font size uses ScaleSize, unlike the callout line width, which uses ScaleSizeCeiling.
	this.FontSize = ScaleSize(TextMark.FontSize, scaleX, scaleY);
	// Reading this.Callout goes through the getter, while TextMark.Callout supplies the values
	// being scaled. The anchor X and Y are scaled together as one point.
	if (this.Callout != null)
	{
		if (TextMark.Callout != null)
		{
			ImGearPoint position = new ImGearPoint(TextMark.Callout.X, TextMark.Callout.Y);
			position = ScalePoint(position, scaleX, scaleY);

			this.Callout.X = position.X;
			this.Callout.Y = position.Y;
			if (Callout.Line != null)
			{
				if (TextMark.Callout.Line != null)
				{
					this.Callout.Line.Width = ScaleSizeCeiling(TextMark.Callout.Line.Width, scaleX, scaleY);
				}
			}
		}
	}

	}
	finally
	{
		// Grouping is ended in finally, so the history group is closed even when a setter throws.
		// OnMarkScaled below runs only when no exception escaped.
		if (groupingStarted)
		{
			TryEndGroupingHistory();
		}
	}
	OnMarkScaled(scaleX, scaleY);
}
#endregion

#region public override ImGearRectangle GetRenderBounds(IImGearPageDisplay pageDisplay)
public override ImGearRectangle GetRenderBounds(IImGearPageDisplay pageDisplay)
{
	return TextMark.GetRenderBounds(pageDisplay);
}
#endregion

#region public ImGearSize GetAutoFitSize(IImGearScrollableView pageView, IImGearPageDisplay pageDisplay, ImGearARTTextAutoFitMode autoFitMode)
public ImGearSize GetAutoFitSize(IImGearScrollableView pageView,
	IImGearPageDisplay pageDisplay, ImGearARTTextAutoFitMode autoFitMode)
{
	// Forwarded directly to the text mark, which measures the size for the given view, display and
	// fit mode.
	return TextMark.GetAutoFitSize(pageView, pageDisplay, autoFitMode);
}
#endregion

#region public int GetOverflowedTextLength(IImGearScrollableView pageView, IImGearPageDisplay pageDisplay)
public int GetOverflowedTextLength(IImGearScrollableView pageView,
	IImGearPageDisplay pageDisplay)
{
	return TextMark.GetOverflowedTextLength(pageView, pageDisplay);
}
#endregion

#region internal override void Refresh()
internal override void Refresh()
{
	TextMark.Refresh();
}
#endregion

#region internal override void Attach(LoadEventsHolder holder)
internal override void Attach(LoadEventsHolder holder)
{
	TextMark.Attach(holder);
}
#endregion

#region public bool BeginEdit(IImGearScrollableView pageView, ImGearPageDisplay pageDisplay)
public bool BeginEdit(IImGearScrollableView pageView, ImGearPageDisplay pageDisplay)
{
	CheckAccess(ImGearARTAccessRights.Edit);

	// Needs Edit rights; the result is whatever the text mark's BeginEdit reports.
	return TextMark.BeginEdit(pageView, pageDisplay);
}
#endregion

#region public void EndEdit(IImGearScrollableView pageView)
public void EndEdit(IImGearScrollableView pageView)
{
	CheckAccess(ImGearARTAccessRights.Edit);

	// The text is captured before editing ends, so the event carries the text from before and
	// after. The Text change event is raised even if the text is unchanged.
	string oldText = TextMark.Text;
	TextMark.EndEdit(pageView);
	OnPropertyChanged("Text", oldText, TextMark.Text);
}
#endregion
}
#endregion
}
