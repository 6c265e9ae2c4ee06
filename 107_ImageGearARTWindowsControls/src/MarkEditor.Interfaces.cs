using System.Windows;

using ImageGear.Windows.Controls;

namespace ImageGear.ART.Windows.Controls
{
	/// <summary>
	///  Defines the minimum set of members for a mark editor.
	/// </summary>
	internal interface IMarkEditor
	{
		/// <summary>
		/// Gets or sets the mark that is being edited.
		/// </summary>
		ImGearARTMark Mark { get; set; }

		/// <summary>
		/// Gets or sets the page view.
		/// </summary>
		PageView PageView { get; set; }
	}

	/// <summary>
	/// Defines the minimum set of members for a mark editor UI.
	/// </summary>
	internal interface IMarkEditorWindow : IMarkEditor
	{
		/// <summary>
		/// Shows the mark editor window.
		/// </summary>
		void Show();

		/// <summary>
		/// Sets the margin from the page view corner.
		/// </summary>
		/// <param name="margin"></param>
		void SetMargin(Thickness margin);
	}
}
