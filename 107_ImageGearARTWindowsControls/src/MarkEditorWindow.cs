using System.Windows;
using ImageGear.Windows.Controls;

namespace ImageGear.ART.Windows.Controls
{
	/// <summary>
	/// The default mark property window: a MarkEditor in a tool window, closed by its Close
	/// button.
	/// </summary>
	internal class MarkEditorWindow : Window, IMarkEditorWindow
	{
		private readonly MarkEditor _editor = new MarkEditor();

		public MarkEditorWindow()
		{
			WindowStyle = WindowStyle.ToolWindow;
			SizeToContent = SizeToContent.WidthAndHeight;
			WindowStartupLocation = WindowStartupLocation.Manual;
			_editor.IsCloseButtonVisible = true;
			_editor.RequestClose += delegate { Close(); };
			Content = _editor;
		}

		public ImGearARTMark Mark
		{
			get { return _editor.Mark; }
			set
			{
				_editor.Mark = value;
				Title = value != null ? value.Type.ToString() : string.Empty;
			}
		}

		public PageView PageView
		{
			get { return _editor.PageView; }
			set { _editor.PageView = value; }
		}

		public void SetMargin(Thickness margin)
		{
			Left = margin.Left;
			Top = margin.Top;
		}
	}
}
