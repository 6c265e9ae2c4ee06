using System.Windows;
using ImageGear.Core;
using ImGearVectorDisplayArguments = A.GPE;

namespace ImageGear.Display
{
	/// <summary>
	/// Draws a vector page for the WPF presentation display.
	/// </summary>
	internal static class ImGearVectorDisplay
	{
		/// <summary>
		/// A page that shows WPF content is drawn by the registered WPF renderer (NPE, which hands
		/// the content on or renders it into the canvas); any other page draws itself.
		/// </summary>
		public static void DrawToImGearVectorDisplay(this ImGearVectorPage page, ImGearVectorDisplayArguments args)
		{
			if (ImGearVectorPage.WpfRenderer != null && page.VB is UIElement)
				ImGearVectorPage.WpfRenderer.B(page, args);
			else
				page.LB(args);
		}
	}
}
