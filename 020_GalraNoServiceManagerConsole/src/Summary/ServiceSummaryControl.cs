/*
 * Shows one ServiceControl panel for each service in the array, each inside a
 * SummaryContentControl followed by a splitter. Unlike the component summary, it does no grouping,
 * so services with duplicate names get separate panels. The title comes from the first service's
 * FriendlyName. A double-click on a server in any panel goes to one handler, which builds a
 * service/server tree path and selects it in the active ServiceManagerForm.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using GalraNo.ServiceManager.BL.Console.Discovery;
using GalraNo.ServiceManager.Console.Controls;
using GalraNo.ServiceManager.Console.Common;
using GalraNo.ServiceManager.Plugin.Framework;


namespace GalraNo.ServiceManager.Console.Summary
{
	public class ServiceSummaryControl : System.Windows.Forms.UserControl
	{
		private System.ComponentModel.IContainer components;
		private GalraNo.ServiceManager.Console.Controls.ContentArea contentArea1;
		private System.Windows.Forms.Label _titleLabel;
		private GalraNo.Controls.WinForms.Panels.GradientPanel gradientPanel1;
		private GalraNo.Controls.WinForms.Labels.GradientLabel gradientLabel6;
		private System.Windows.Forms.PictureBox pictureBox1;

		public ServiceSummaryControl()
		{
			InitializeComponent();
		}

		public GalraNo.ServiceManager.BL.Console.Discovery.Service[] Services
		{
			set
			{
				try
				{
					contentArea1.Clear();
					Title = string.Empty;
					// Both null and empty arrays return here, before the wait cursor is set,
					// leaving a blank title. This is also what makes value[0] below valid.
					if (value == null || value.Length == 0)
						return;
					Cursor.Current = Cursors.WaitCursor;
					foreach(GalraNo.ServiceManager.BL.Console.Discovery.Service service in value)
					{
						SummaryContentControl summaryControl = new SummaryContentControl();
						ServiceControl control = new ServiceControl();
						// Assigning Service fills the panel's grid before the panel is sized and
						// wrapped.
						control.Service = service;
						summaryControl.Size = new Size(control.Width, control.Size.Height + summaryControl.ToolStrip.Height);
						// The panel caption comes from the service's ToString.
						summaryControl.AddContent(control, ((GalraNo.ServiceManager.BL.Console.Discovery.Service)service).ToString());
						contentArea1.AddContent(summaryControl);
						GalraNo.Controls.WinForms.Splitter.NGSplitter splitter = new GalraNo.Controls.WinForms.Splitter.NGSplitter();
						splitter.ColorBegin = Color.White;
						splitter.ColorEnd = Color.White;
						splitter.Size = new Size(splitter.Width, 5);
						splitter.MinExtra = 50;
						splitter.MinSize = 50;
						contentArea1.AddContent(splitter);
						// Every panel reports to the same handler, which reads the service from
						// the server itself.
						control.ServerDoubleClickedEvent += new ServiceControl.ServerDoubleClickedEventHandler(OnServerDoubleClicked);
					}
					contentArea1.AllowResize = false;
					// Only the first element's FriendlyName is used. Three services headed by
					// "Mail" give "Mail Instances", and one gives "Mail Instance".
					Title = value[0].FriendlyName + " Instance" + (value.Length > 1 ? "s" : string.Empty);
					pictureBox1.Image = GlobalSettings.LargeImageList.Images[17];
					Cursor.Current = Cursors.Default;
				}
				catch(Exception e)
				{
					// Resets the cursor before rethrowing, so a failed build does not leave the
					// wait cursor showing.
					Cursor.Current = Cursors.Default;
					throw e;
				}
			}
		}

		private void OnServerDoubleClicked(object sender, GalraNo.ServiceManager.BL.Console.Discovery.Server server)
		{
			try
			{
				if (server != null)
				{
					// For example, a server "Srv1" of service "Mail" gives "Services\Mail\Srv1".
					// The path depends on server.Service being set.
					string path = string.Format(@"Services\{0}\{1}", server.Service.Name, server.Name);
					(Form.ActiveForm as ServiceManagerForm).SelectTreeViewNode(path);
				}
			}
			catch (Exception e)
			{
				// Selection failures are reported instead of escaping the event handler.
				ErrorHandler.HandleException(e, "Fail to handle server selection event.");
			}
		}

		public string Title
		{
			get { return _titleLabel.Text; }
			set { _titleLabel.Text = value; }
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		
		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this._titleLabel = new System.Windows.Forms.Label();
			this.gradientPanel1 = new GalraNo.Controls.WinForms.Panels.GradientPanel();
			this.pictureBox1 = new System.Windows.Forms.PictureBox();
			this.gradientLabel6 = new GalraNo.Controls.WinForms.Labels.GradientLabel();
			this.contentArea1 = new GalraNo.ServiceManager.Console.Controls.ContentArea();
			this.gradientPanel1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
			this.SuspendLayout();
			// 
			// _titleLabel
			// 
			this._titleLabel.AutoSize = true;
			this._titleLabel.BackColor = System.Drawing.Color.Transparent;
			this._titleLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 20.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this._titleLabel.Location = new System.Drawing.Point(64, 9);
			this._titleLabel.Name = "_titleLabel";
			this._titleLabel.Size = new System.Drawing.Size(242, 31);
			this._titleLabel.TabIndex = 5;
			this._titleLabel.Text = "Service Summary";
			// 
			// gradientPanel1
			// 
			this.gradientPanel1.ColorBegin = System.Drawing.Color.FromArgb(((byte)(192)), ((byte)(211)), ((byte)(243)));
			this.gradientPanel1.ColorEnd = System.Drawing.Color.White;
			this.gradientPanel1.Controls.Add(this.pictureBox1);
			this.gradientPanel1.Controls.Add(this._titleLabel);
			this.gradientPanel1.Controls.Add(this.gradientLabel6);
			this.gradientPanel1.Dock = System.Windows.Forms.DockStyle.Top;
			this.gradientPanel1.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
			this.gradientPanel1.Location = new System.Drawing.Point(0, 0);
			this.gradientPanel1.MatchParentSize = false;
			this.gradientPanel1.Name = "gradientPanel1";
			this.gradientPanel1.NGBorderBeginColor = System.Drawing.Color.Black;
			this.gradientPanel1.NGBorderWidth = 1;
			this.gradientPanel1.RoundedEdgeRadius = 0;
			this.gradientPanel1.Size = new System.Drawing.Size(517, 69);
			this.gradientPanel1.SpectRelIntensities = "0.0, 0.4, 0.5, 0.6, 1.0";
			this.gradientPanel1.SpectRelPositions = "0.0, 0.4, 0.5, 0.6, 1.0";
			this.gradientPanel1.TabIndex = 24;
			// 
			// pictureBox1
			// 
			this.pictureBox1.BackColor = System.Drawing.Color.Transparent;
			this.pictureBox1.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
			this.pictureBox1.Location = new System.Drawing.Point(6, 9);
			this.pictureBox1.Name = "pictureBox1";
			this.pictureBox1.Size = new System.Drawing.Size(52, 49);
			this.pictureBox1.TabIndex = 24;
			this.pictureBox1.TabStop = false;
			// 
			// gradientLabel6
			// 
			this.gradientLabel6.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.gradientLabel6.ColorBegin = System.Drawing.Color.FromArgb(((byte)(192)), ((byte)(211)), ((byte)(243)));
			this.gradientLabel6.ColorEnd = System.Drawing.Color.Black;
			this.gradientLabel6.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
			this.gradientLabel6.Location = new System.Drawing.Point(0, 66);
			this.gradientLabel6.MatchParentSize = false;
			this.gradientLabel6.Name = "gradientLabel6";
			this.gradientLabel6.NGBorderBeginColor = System.Drawing.Color.Black;
			this.gradientLabel6.NGBorderWidth = 1;
			this.gradientLabel6.RoundedEdgeRadius = 0;
			this.gradientLabel6.Size = new System.Drawing.Size(523, 3);
			this.gradientLabel6.SpectRelIntensities = "0.0, 0.4, 0.5, 0.6, 1.0";
			this.gradientLabel6.SpectRelPositions = "0.0, 0.4, 0.5, 0.6, 1.0";
			this.gradientLabel6.SpectrumCentering = GalraNo.Controls.WinForms.Drawing.SpectrumTypes.Horizontal;
			this.gradientLabel6.TabIndex = 17;
			this.gradientLabel6.WordWrap = true;
			// 
			// contentArea1
			// 
			this.contentArea1.AllowDrag = true;
			this.contentArea1.AllowResize = true;
			this.contentArea1.BackColor = System.Drawing.Color.White;
			this.contentArea1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.contentArea1.DrawShadow = true;
			this.contentArea1.GridSize = 50;
			this.contentArea1.Location = new System.Drawing.Point(0, 69);
			this.contentArea1.Lock = false;
			this.contentArea1.Name = "contentArea1";
			this.contentArea1.ShowDragGrid = false;
			this.contentArea1.Size = new System.Drawing.Size(517, 445);
			this.contentArea1.SnapToGrid = false;
			this.contentArea1.TabIndex = 23;
			// 
			// ServiceSummaryControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.contentArea1);
			this.Controls.Add(this.gradientPanel1);
			this.Name = "ServiceSummaryControl";
			this.Size = new System.Drawing.Size(517, 514);
			this.gradientPanel1.ResumeLayout(false);
			this.gradientPanel1.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion
	}
}
