using System;
using System.ComponentModel;
using System.Reflection;

namespace ImageGear.Windows.Controls.MarkPropertyGrid
{
	/// <summary>
	/// One row of the mark property grid: a property of the mark wrapper with its value, its
	/// category and range attributes. Setting Value writes through to the wrapper.
	/// </summary>
	internal class PropertyItem : INotifyPropertyChanged
	{
		private readonly object instance;
		private readonly PropertyInfo property;
		private object value;
		private readonly bool readOnly;

		public PropertyItem(object instance, object value, PropertyInfo property, bool readOnly)
		{
			this.instance = instance;
			this.value = value;
			this.property = property;
			this.readOnly = readOnly;
			INotifyPropertyChanged source = instance as INotifyPropertyChanged;
			if (source != null)
			{
				source.PropertyChanged += new PropertyChangedEventHandler(Instance_PropertyChanged);
			}
		}

		public event PropertyChangedEventHandler PropertyChanged;

		public event EventHandler<ExceptionEventArgs> ValueError;

		public string Name
		{
			get { return property.Name; }
		}

		public string DisplayName
		{
			get
			{
				DisplayNameAttribute attribute = GetAttribute<DisplayNameAttribute>();
				return attribute != null ? attribute.DisplayName : property.Name;
			}
		}

		public string Category
		{
			get
			{
				CategoryAttribute attribute = GetAttribute<CategoryAttribute>();
				return attribute != null ? attribute.Category : "Misc";
			}
		}

		public Type PropertyType
		{
			get { return property.PropertyType; }
		}

		public bool CanWrite
		{
			get { return !readOnly && property.CanWrite; }
		}

		public double MinValue
		{
			get
			{
				ArtMarkPropertyWrapper.MinMaxValueAttribute attribute = GetAttribute<ArtMarkPropertyWrapper.MinMaxValueAttribute>();
				return attribute != null ? attribute.Min : 0;
			}
		}

		public double MaxValue
		{
			get
			{
				ArtMarkPropertyWrapper.MinMaxValueAttribute attribute = GetAttribute<ArtMarkPropertyWrapper.MinMaxValueAttribute>();
				return attribute != null ? attribute.Max : 100;
			}
		}

		/// <summary>
		/// A value the wrapper rejects raises ValueError and is not kept.
		/// </summary>
		public object Value
		{
			get { return value; }
			set
			{
				if (!CanWrite)
				{
					return;
				}
				try
				{
					property.SetValue(instance, value, null);
					this.value = property.GetValue(instance, null);
				}
				catch (TargetInvocationException ex)
				{
					OnValueError(ex.InnerException ?? ex);
					return;
				}
				catch (Exception ex)
				{
					OnValueError(ex);
					return;
				}
				OnPropertyChanged("Value");
			}
		}

		public T GetAttribute<T>() where T : Attribute
		{
			return GetAttribute<T>(property);
		}

		public static T GetAttribute<T>(PropertyInfo property) where T : Attribute
		{
			return (T)Attribute.GetCustomAttribute(property, typeof(T), true);
		}

		private void Instance_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// Another row or the page changed the wrapper; the shown value is read again.
			if (e.PropertyName != property.Name && !string.IsNullOrEmpty(e.PropertyName))
			{
				return;
			}
			object newValue = property.GetValue(instance, null);
			if (!Equals(newValue, value))
			{
				value = newValue;
				OnPropertyChanged("Value");
			}
		}

		private void OnValueError(Exception ex)
		{
			if (ValueError != null)
			{
				ValueError(this, new ExceptionEventArgs(ex));
			}
		}

		private void OnPropertyChanged(string name)
		{
			if (PropertyChanged != null)
			{
				PropertyChanged(this, new PropertyChangedEventArgs(name));
			}
		}
	}
}
