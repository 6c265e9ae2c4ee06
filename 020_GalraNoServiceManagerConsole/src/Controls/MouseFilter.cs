using System;
using System.Windows.Forms;

namespace GalraNo.ServiceManager.Console.Controls
{
	/// <summary>
	/// Swallows mouse clicks and keys while the tree refreshes, so the user cannot act on the
	/// application until the refresh is done.
	/// </summary>
	public class MouseFilter : IMessageFilter
	{
		private const int WM_KEYFIRST = 0x0100;
		private const int WM_KEYLAST = 0x0109;
		private const int WM_LBUTTONDOWN = 0x0201;
		private const int WM_MBUTTONDBLCLK = 0x0209;

		public bool PreFilterMessage(ref Message m)
		{
			return (m.Msg >= WM_LBUTTONDOWN && m.Msg <= WM_MBUTTONDBLCLK) || (m.Msg >= WM_KEYFIRST && m.Msg <= WM_KEYLAST);
		}
	}
}
