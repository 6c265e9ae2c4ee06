namespace ImageGear.Windows.Forms
{
	using System;
	using System.Windows.Forms;
	using ImageGear.Formats;

	/// <summary>
	/// Shows and edits the control parameters of the registered filters; the values typed are
	/// converted to the type of the value they replace.
	/// </summary>
	internal class IGControlParamsBox : IGDialogBox
	{
		private readonly ComboBox filter = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList };
		private readonly DataGridView parameters = new DataGridView { AllowUserToAddRows = false, AllowUserToDeleteRows = false, RowHeadersVisible = false };

		public IGControlParamsBox(ImGearFormats formatToSelect)
			: base("Filters Control Parameters", false)
		{
			AddRow("Filter", filter);
			AddRow("Parameters", parameters);
			parameters.Columns.Add("Name", "Name");
			parameters.Columns.Add("Value", "Value");
			parameters.Columns[0].ReadOnly = true;
			parameters.Columns[1].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
			foreach (IImGearFormat format in ImGearFileFormats.Filters)
			{
				int index = filter.Items.Add(format.FullName);
				if (format.ID == formatToSelect)
					filter.SelectedIndex = index;
			}
			filter.SelectedIndexChanged += new EventHandler(this.filter_SelectedIndexChanged);
			parameters.CellValidating += new DataGridViewCellValidatingEventHandler(this.parameters_CellValidating);
			if (filter.SelectedIndex < 0 && filter.Items.Count > 0)
				filter.SelectedIndex = 0;
			else
				filter_SelectedIndexChanged(this, EventArgs.Empty);
		}

		private ImGearControlParameters Selected
		{
			get { return filter.SelectedIndex < 0 ? null : ImGearFileFormats.Filters[filter.SelectedIndex].Parameters; }
		}

		private void filter_SelectedIndexChanged(object sender, EventArgs e)
		{
			parameters.Rows.Clear();
			if (Selected == null)
				return;
			foreach (ImGearControlParameter parameter in Selected)
				parameters.Rows.Add(parameter.Name, parameter.Value);
		}

		private void parameters_CellValidating(object sender, DataGridViewCellValidatingEventArgs e)
		{
			if (e.ColumnIndex != 1 || Selected == null)
				return;
			ImGearControlParameter parameter = Selected[e.RowIndex];
			string text = Convert.ToString(e.FormattedValue);
			try
			{
				parameter.Value = parameter.Value == null || parameter.Value is string ? text : Convert.ChangeType(text, parameter.Value.GetType());
			}
			catch (Exception exception)
			{
				MessageBox.Show(this, exception.Message, parameter.Name);
				e.Cancel = true;
			}
		}
	} // class IGControlParamsBox
} // namespace ImageGear.Windows.Forms
