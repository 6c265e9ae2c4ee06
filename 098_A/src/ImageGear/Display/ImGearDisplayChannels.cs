using System.Collections.ObjectModel;
using System.ComponentModel;

namespace ImageGear.Display
{
	/// <summary>
	/// The channels of a page a display shows. It tells when a channel is added, removed or
	/// replaced; each channel tells when it is shown or hidden.
	/// </summary>
	public class ImGearDisplayChannels : Collection<ImGearDisplayChannel>, INotifyPropertyChanged
	{
		public event PropertyChangedEventHandler PropertyChanged;

		protected override void InsertItem(int index, ImGearDisplayChannel item)
		{
			base.InsertItem(index, item);
			OnPropertyChanged("Item[]");
		}

		protected override void RemoveItem(int index)
		{
			base.RemoveItem(index);
			OnPropertyChanged("Item[]");
		}

		protected override void SetItem(int index, ImGearDisplayChannel item)
		{
			base.SetItem(index, item);
			OnPropertyChanged("Item[]");
		}

		protected override void ClearItems()
		{
			base.ClearItems();
			OnPropertyChanged("Item[]");
		}

		protected void OnPropertyChanged(string name)
		{
			PropertyChangedEventHandler handler = PropertyChanged;
			if (handler != null)
			{
				handler(this, new PropertyChangedEventArgs(name));
			}
		}
	}

	/// <summary>
	/// One channel of a displayed page: whether the display shows it.
	/// </summary>
	public class ImGearDisplayChannel : INotifyPropertyChanged
	{
		private bool visible = true;

		public event PropertyChangedEventHandler PropertyChanged;

		public bool Visible
		{
			get { return visible; }
			set
			{
				if (visible == value)
					return;
				visible = value;
				PropertyChangedEventHandler handler = PropertyChanged;
				if (handler != null)
				{
					handler(this, new PropertyChangedEventArgs("Visible"));
				}
			}
		}
	}
}
