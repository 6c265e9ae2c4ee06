/*
 * Supplies the designer smart-tag actions for a viewer control and passes each chosen action to
 * the owning ViewerDesigner, which does the actual project configuration. GetSortedActionItems
 * builds the action list once and caches it. The list shows only the IIS 6 and IIS 7 entries, so
 * the other public handlers are never offered through it. Every handler except OnWebConfigured
 * does nothing unless HttpContext.Current is null, which is the case outside a live web request.
 * The handlers report results through modal message boxes.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Windows.Forms;
using System.Web;
using System.Security.Permissions;

namespace ImageGear.Web.UI
{
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class ViewerControlActionList : DesignerActionList
	{
		/// <summary>
		/// Built on the first call to GetSortedActionItems and reused afterwards, so items added to
		/// it later would stay in the list.
		/// </summary>
		DesignerActionItemCollection m_DesignerActionItemCollection =null;
		ViewerDesigner m_parent = null;

		/// <summary>
		/// Passing the parent's Component to the base class makes the actions apply to the
		/// component being designed.
		/// </summary>
		public ViewerControlActionList(ViewerDesigner parent):base(parent.Component)
		{
			m_parent = parent;
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public override DesignerActionItemCollection GetSortedActionItems()
		{
			if(this.m_DesignerActionItemCollection == null)
			{
				m_DesignerActionItemCollection = new DesignerActionItemCollection();

				// The item finds its handler by method name through reflection, so renaming
				// OnPreII7Config silently breaks this entry; true also lists it as a designer
				// verb.
				m_DesignerActionItemCollection.Add(new DesignerActionMethodItem(this,"OnPreII7Config", "1. Configure For IIS 6", true));
				int index = m_DesignerActionItemCollection.Add(new DesignerActionMethodItem(this,"OnII7IntegratedAppPool", "2. Configure For IIS 7", true));
			}

			return m_DesignerActionItemCollection;
		}

		#region ActionPanelMethods
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void OnPreII7Config()
		{
			if(HttpContext.Current == null)
			{
				// IIS 6 settings are applied only when the parent reports that the project is not
				// set up for IIS 7; otherwise the user is only told to use the other option.
				if(!m_parent.IsIIS7())
				{
					m_parent.ConfigIIS6();
				}
				else
				{
					DialogResult result = MessageBox.Show("This project is configured for IIS 7.  Please remove reference to System.Web and use the configure for IIS 7 option instead.",
						"Drarivan ImagXpress", MessageBoxButtons.OK, MessageBoxIcon.Information);
				}
			}
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public void OnII7IntegratedAppPool()
		{
			if(HttpContext.Current == null)
			{
				// A project already on the integrated pipeline is left unchanged and only a notice
				// is shown.
				if(m_parent.IsII7Integrated())
				{
					MessageBox.Show("This project is configured to use the IIS 7 integrated pipeline. If you are experiencing server errors, please reference System.Web and use the configure for IIS 6 option instead.", "Drarivan ImagXpress", MessageBoxButtons.OK, MessageBoxIcon.Information);

				}
				else
				{
					DialogResult result = MessageBox.Show("This project is configured to use the IIS 7 classic pipeline. If you are experiencing server errors, please right click on the project and select 'Set as Startup Project' and build the project again. If problems persist please contact Drarivan support.",
						"Drarivan ImagXpress", MessageBoxButtons.OK, MessageBoxIcon.Information);

					// The message box is modal, so this reconfiguration runs only after the user
					// dismisses it.
					m_parent.ConfigIIS7IntegratedAppPool();
				}
			}

		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public void OnConfigDefaultFileProvider()
		{
			if(HttpContext.Current == null)
				m_parent.ConfigWithProvider("Drarivan.ImagXpressViewerSdk.AsyncDefaultFileProvider",
					"Drarivan.Viewer_000XXXXXXXXXXXXXXXXXXXXXXXXXXXXXX");
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public void OnConfigDefaultSqlProvider()
		{
			if(HttpContext.Current == null)
				m_parent.ConfigWithProvider("Drarivan.ImagXpressViewerSdk.AsyncDefaultSqlStorageProvider",
					"Drarivan.Viewer_000XXXXXXXXXXXXXXXXXXXXXXXXXXXXXX");

		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public void OnConfigDefaultErrorLog()
		{
			if(HttpContext.Current == null)
				m_parent.ConfigWithErrorLog();
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public void OnConfigurationDrarivanImageGearComponent()
		{
			if(HttpContext.Current == null)
				m_parent.ConfigureDrarivanImageGearComponent();
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public void OnConfigurationDrarivanImageGearPdfComponent()
		{
			if(HttpContext.Current == null)
				m_parent.ConfigureDrarivanImageGearPdfComponent();
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public void OnConfigurationDrarivanImagXpress()
		{
			if(HttpContext.Current == null)
				m_parent.ConfigureDrarivanImagXpress();
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public void OnAspServiceConfigured()
		{
			if(HttpContext.Current == null)
			{
				// A true result means the async service already exists, so it is not added a
				// second time.
				if(!m_parent.VerifyAspWasCreated())
					m_parent.AddViewerAsyncServiceConfigured();
				else
				{
					DialogResult result = MessageBox.Show("The viewer async service is already configured.",
						"Drarivan ImagXpress", MessageBoxButtons.OK, MessageBoxIcon.Information);
				}

			}
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public void OnWebConfigured()
		{
			// Unlike the other handlers, this one has no HttpContext check; any exception is shown
			// to the user as its message instead of reaching the designer.
			try
			{
				m_parent.AddViewerAsyncWebConfigured();
			}
			catch(Exception e)
			{
				DialogResult result = MessageBox.Show(e.Message);
			}
		}

		#endregion

	}


}
