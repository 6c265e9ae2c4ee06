/*
 * Shows a small fixed-size dialog with a caption, one text box and two buttons. The first button
 * returns OK and the second returns Cancel. One constructor is for plain or masked text entry. The
 * other puts the dialog into find mode, where the first button gets a different label and each
 * click calls a callback while the dialog stays open. The starting position returned by the
 * callback is stored and passed to the next call. DlgText reads the text box at any time.
 */
using A;

namespace ImageGear.ART.Forms
{
	/// <summary>
	/// Simple form used for reading text from the user
	/// </summary>
	public class InputBox : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Button m_Button1;
		private System.Windows.Forms.Button m_Button2;
		private System.Windows.Forms.TextBox m_textBox;
		private System.Windows.Forms.Label m_label;
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Receives the dialog and the current start position, and returns the start position to
		/// use on the next click.
		/// </summary>
		public delegate int FindProc(InputBox dialog, int startPosition);
		FindProc m_findProc;
		int m_startPosition;

		#region Constructors

		public InputBox(string title, string caption, string text, bool isPassword)
		{
			InitializeComponent();

			this.Text = title;
			m_label.Text = caption;
			m_textBox.Text = text;
			if (isPassword)
			{
				// Masks the typed characters with asterisks; DlgText still returns the real text.
				m_textBox.PasswordChar = '*';
			}
		}

		public InputBox(string title, string caption, string findText, FindProc findCallback, int startPosition)
		{
			InitializeComponent();

			this.Text = title;
			m_label.Text = caption;
			m_textBox.Text = findText;
			// This button label is also the test m_Button1_Click uses to recognize find mode.
			m_Button1.Text = VF.B(4039);
			m_findProc = findCallback;
			m_startPosition = startPosition;
		}
		#endregion

		#region Properties
		/// <summary>
		/// Returns the text entered by the user 
		/// </summary>
		public string DlgText { get { return m_textBox.Text; } }
		#endregion

		#region Standard

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Disposes the components container only during explicit disposal, before the base
			// form cleans up.
			if( disposing )
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(InputBox));
			this.m_label = new System.Windows.Forms.Label();
			this.m_textBox = new System.Windows.Forms.TextBox();
			this.m_Button1 = new System.Windows.Forms.Button();
			this.m_Button2 = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// m_label
			// 
			this.m_label.Location = new System.Drawing.Point(8, 8);
			this.m_label.Name = VF.B(5225);
			this.m_label.Size = new System.Drawing.Size(304, 64);
			this.m_label.TabIndex = 0;
			this.m_label.Text = VF.B(5246);
			// 
			// m_textBox
			// 
			this.m_textBox.Location = new System.Drawing.Point(8, 88);
			this.m_textBox.Name = VF.B(5253);
			this.m_textBox.Size = new System.Drawing.Size(384, 20);
			this.m_textBox.TabIndex = 1;
			this.m_textBox.Text = VF.B(5246);
			// 
			// m_Button1
			// 
			this.m_Button1.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.m_Button1.Location = new System.Drawing.Point(320, 8);
			this.m_Button1.Name = VF.B(5268);
			this.m_Button1.Size = new System.Drawing.Size(72, 24);
			this.m_Button1.TabIndex = 2;
			this.m_Button1.Text = VF.B(5279);
			this.m_Button1.Click += new System.EventHandler(this.m_Button1_Click);
			// 
			// m_Button2
			// 
			this.m_Button2.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.m_Button2.Location = new System.Drawing.Point(320, 40);
			this.m_Button2.Name = VF.B(5284);
			this.m_Button2.Size = new System.Drawing.Size(72, 24);
			this.m_Button2.TabIndex = 3;
			this.m_Button2.Text = VF.B(5212);
			// 
			// InputBox
			// 
			this.AcceptButton = this.m_Button1;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(402, 120);
			this.Controls.Add(this.m_Button2);
			this.Controls.Add(this.m_Button1);
			this.Controls.Add(this.m_textBox);
			this.Controls.Add(this.m_label);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject(VF.B(5303))));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = VF.B(5324);
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = VF.B(5246);
			this.ResumeLayout(false);

		}
		#endregion

		#endregion

		#region Handlers
		/// <summary>
		/// Outside find mode, or when no callback was given, nothing is done here, and the button's
		/// OK result closes the dialog.
		/// </summary>
		private void m_Button1_Click(object sender, System.EventArgs e)
		{
			if (m_Button1.Text == VF.B(4039))
			{
				if (m_findProc != null)
				{
					// Setting DialogResult to None keeps the dialog open even though the button
					// itself is set to OK.
					DialogResult = System.Windows.Forms.DialogResult.None;
					// Carries the position forward so that repeated clicks continue from where the
					// last search left off.
					m_startPosition = m_findProc(this, m_startPosition);
				}
			}
		}
		#endregion
	}
}
