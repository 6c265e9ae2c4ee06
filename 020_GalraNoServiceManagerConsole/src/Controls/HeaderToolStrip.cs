using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace GalraNo.ServiceManager.Console.Controls
{
	/// <summary>
	/// The header bar of a content area or dialog: a tool strip drawn with the header gradient,
	/// taller for the Large style.
	/// </summary>
	public class HeaderToolStrip : ToolStrip
	{
		private AreaHeaderStyle _headerStyle = AreaHeaderStyle.Large;

		public HeaderToolStrip()
		{
			GripStyle = ToolStripGripStyle.Hidden;
			RenderMode = ToolStripRenderMode.System;
		}

		public AreaHeaderStyle HeaderStyle
		{
			get { return _headerStyle; }
			set
			{
				_headerStyle = value;
				Font = new Font("Segoe UI", _headerStyle == AreaHeaderStyle.Large ? 12F : 9F, _headerStyle == AreaHeaderStyle.Large ? FontStyle.Bold : FontStyle.Regular);
				Invalidate();
			}
		}

		protected override void OnPaintBackground(PaintEventArgs e)
		{
			try
			{
				using (LinearGradientBrush brush = new LinearGradientBrush(ClientRectangle, ProfessionalColors.ToolStripGradientBegin, ProfessionalColors.ToolStripGradientEnd, LinearGradientMode.Vertical))
					e.Graphics.FillRectangle(brush, ClientRectangle);
			}
			catch (Exception)
			{
				base.OnPaintBackground(e);
			}
		}
	}
}
