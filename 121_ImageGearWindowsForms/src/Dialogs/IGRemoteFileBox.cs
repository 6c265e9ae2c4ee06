namespace ImageGear.Windows.Forms
{
	using System;
	using System.Windows.Forms;

	/// <summary>
	/// Asks for a remote file (its URL, the account and proxy to reach it) and the format to use.
	/// </summary>
	internal class IGRemoteFileBox : IGDialogBox
	{
		private readonly TextBox url = new TextBox();
		private readonly TextBox userName = new TextBox();
		private readonly TextBox password = new TextBox { UseSystemPasswordChar = true };
		private readonly TextBox domain = new TextBox();
		private readonly TextBox proxy = new TextBox();
		private readonly ComboBox format = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList };

		public IGRemoteFileBox(IGLoadingFormat[] formats)
			: this(Array.ConvertAll(formats, f => f.Name))
		{
		}

		public IGRemoteFileBox(IGSavingFormat[] formats)
			: this(Array.ConvertAll(formats, f => f.Name))
		{
		}

		private IGRemoteFileBox(string[] names)
			: base("Remote File", true)
		{
			AddRow("URL", url);
			AddRow("User name", userName);
			AddRow("Password", password);
			AddRow("Domain", domain);
			AddRow("Proxy (host[:port])", proxy);
			AddRow("Format", format);
			format.Items.AddRange(names);
			if (format.Items.Count > 0)
				format.SelectedIndex = 0;
		}

		/// <summary>
		/// The chosen file with its account and proxy.
		/// </summary>
		public ImGearFile File
		{
			get
			{
				ImGearRemoteFile file = new ImGearRemoteFile(url.Text);
				file.UserName = userName.Text;
				file.Password = password.Text;
				file.Domain = domain.Text;
				file.UseProxy = proxy.Text.Length > 0;
				string[] parts = proxy.Text.Split(':');
				file.ProxyAddress = parts[0];
				int port;
				if (parts.Length > 1 && int.TryParse(parts[1], out port))
					file.ProxyPort = port;
				return file;
			}
		}

		public int FormatIndex
		{
			get { return format.SelectedIndex; }
		}

		protected override bool Accept()
		{
			return Uri.IsWellFormedUriString(url.Text, UriKind.Absolute);
		}
	} // class IGRemoteFileBox
} // namespace ImageGear.Windows.Forms
