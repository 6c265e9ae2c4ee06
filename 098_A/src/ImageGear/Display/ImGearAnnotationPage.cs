using System;
using System.ComponentModel;

namespace ImageGear.Display
{
	/// <summary>
	/// An annotation page that a page display shows over its page; the ART page derives from it.
	/// It tells when one of its properties changes.
	/// </summary>
	public abstract class ImGearAnnotationPage : INotifyPropertyChanged
	{
		public event PropertyChangedEventHandler PropertyChanged;

		protected void OnPropertyChanged(string name)
		{
			PropertyChangedEventHandler handler = PropertyChanged;
			if (handler != null)
			{
				handler(this, new PropertyChangedEventArgs(name));
			}
		}
	}
}
