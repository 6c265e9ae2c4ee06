/*
 * An Annotator whose selected tool is stored in the toolbar's Button rather than in the annotator
 * itself, so assigning a different ToolBar changes what Tool reports.
 */
using System;
using System.Windows.Controls;
using System.Windows;
using ImageGear.Windows.Controls;

namespace ImageGear.ART.Windows.Controls
{
	[Obsolete("This class will be removed from the public API in a future release. The annotation user interface can now be accessed directly through the PageView control by referencing the ImageGear.Windows.Controls.Art.dll assembly.")]
	public class ToolBarAnnotator : Annotator
	{
		private ToolBar toolBar;

		public ToolBarAnnotator(PageView pageView, ToolBar toolBar)
			: base(pageView)
		{
			this.toolBar = toolBar;
		}

		internal ToolBarAnnotator(PageView pageView, ToolBar toolBar, IMarkEditor propertyEditor)
			: base(pageView, propertyEditor)
		{
			this.toolBar = toolBar;
		}


		public override ImGearARTMarkType Tool
		{
			// With no toolbar, Tool reads as mark type 0 and any assignment is ignored.
			get { return toolBar != null ? toolBar.Button : 0; }
			set { if (toolBar != null) toolBar.Button = value; }
		}

		public ToolBar ToolBar
		{
			get { return toolBar; }
			set { toolBar = value; }
		}
	}
}
