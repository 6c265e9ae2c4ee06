using System;
using ImageGear.Core;

namespace ImageGear.Display
{
	/// <summary>
	/// A view a page display draws into: its client area and its scroll bars.
	/// </summary>
	public interface IImGearScrollableView
	{
		void GetScrollParams(ImGearScrollBarType sbType, ref ImGearScrollInfo SI);

		void SetScrollParams(ImGearScrollBarType sbType, ImGearScrollInfo SI, bool bReadraw);

		bool IsScrollBarVisible(ImGearScrollBarType sbType);

		bool IsScrollBarEnabled(ImGearScrollBarType sbType);

		void ShowScrollBar(ImGearScrollBarType sbType, bool bState);

		void EnableScrollBar(ImGearScrollBarType sbType, bool bState);

		ImGearSize GetScrollBarDimensions(ImGearScrollBarType sbType);

		ImGearRectangle ClientRectangle { get; }
	}
}
