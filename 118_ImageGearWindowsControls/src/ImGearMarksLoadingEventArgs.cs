/*
 * Event data that exposes a thumbnail page read-only through Item, assignable only via the
 * internal _item field, and a publicly settable ARTPage.
 */
using System;

using ImageGear.ART;

namespace ImageGear.Windows.Controls
{
	public class ImGearMarksLoadingEventArgs : EventArgs
	{
		internal ImGearThumbnailPage _item;
		ImGearARTPage _artPage;
		public ImGearMarksLoadingEventArgs()
		{

		}
		public ImGearThumbnailPage Item
		{
			get
			{
				return _item;
			}
		}
		public ImGearARTPage ARTPage
		{
			get
			{
				return _artPage;
			}
			set
			{
				_artPage = value;
			}
		}
	}
}
