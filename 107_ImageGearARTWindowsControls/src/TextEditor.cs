using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using ImageGear.Core;
using ImageGear.Display;
using ImageGear.Windows.Controls;

namespace ImageGear.ART.Windows.Controls
{
	/// <summary>
	/// Edits a text mark in place: a text box in a popup over the mark's bounds on the page view.
	/// EndEdit (or closing the popup) writes the text back to the mark and raises ModifyMark.
	/// </summary>
	internal class TextEditor
	{
		private readonly Annotator _annotator;
		private readonly ImGearARTText _text;
		private readonly PageView _pageView;
		private readonly Popup _popup;
		private readonly TextBox _textBox;
		private bool _ended;

		public TextEditor(Annotator annotator, ImGearARTText text, PageView pageView, ImGearARTPage page)
		{
			_annotator = annotator;
			_text = text;
			_pageView = pageView;

			// The bounds may have negative width or height, so the corners are sorted after
			// converting them to view coordinates.
			ImGearRectangle bounds = text.Bounds;
			ImGearPoint[] points = new ImGearPoint[] {
				new ImGearPoint(bounds.Left, bounds.Top),
				new ImGearPoint(bounds.Right, bounds.Bottom)
			};
			page.ConvertCoordinates(pageView, pageView.Display, ImGearCoordConvModes.IMAGE_TO_DEVICE, points);

			_textBox = new TextBox();
			_textBox.Text = text.ActualText;
			_textBox.AcceptsReturn = true;
			_textBox.TextWrapping = TextWrapping.Wrap;
			_textBox.Width = Math.Abs(points[1].X - points[0].X) + 1;
			_textBox.Height = Math.Abs(points[1].Y - points[0].Y) + 1;

			_popup = new Popup();
			_popup.PlacementTarget = pageView;
			_popup.Placement = PlacementMode.Relative;
			_popup.HorizontalOffset = Math.Min(points[0].X, points[1].X);
			_popup.VerticalOffset = Math.Min(points[0].Y, points[1].Y);
			_popup.StaysOpen = false;
			_popup.Child = _textBox;
			_popup.Closed += delegate { EndEdit(); };
			_popup.IsOpen = true;
			_textBox.Focus();
		}

		public bool IsActive
		{
			get { return _popup.IsOpen; }
		}

		public void EndEdit()
		{
			if (_ended)
				return;
			_ended = true;
			_popup.IsOpen = false;
			if (_text.ActualText != _textBox.Text)
			{
				_text.ActualText = _textBox.Text;
				_annotator.FireModifyEvent(new ModifyMarkEventArgs(_text, ModifyReason.TextEdit));
			}
			_pageView.UpdateAnnotations(true);
		}
	}
}
