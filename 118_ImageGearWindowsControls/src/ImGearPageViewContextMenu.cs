/*
 * A context menu that carries two extra dependency properties, a list of page items and an
 * annotation item collection. Both are registered with null defaults and are filled per instance
 * in the constructor.
 */
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;

namespace ImageGear.Windows.Controls
{
	public class ImGearPageViewContextMenu : ContextMenu
	{
		/// <summary>
		/// Creating the collections here gives each menu its own instances instead of a shared
		/// default. Without these lines both getters return null.
		/// </summary>
		public ImGearPageViewContextMenu()
		{
			PageItems = new ObservableCollection<object>();
			AnnotationItems = new Windows.Controls.ImGearAnnotationItems();
		}

		public static readonly DependencyProperty PageItemsProperty =
				DependencyProperty.Register("PageItems", typeof(ObservableCollection<object>), typeof(ImGearPageViewContextMenu), new PropertyMetadata(null));

		public static readonly DependencyProperty AnnotationItemsProperty =
				DependencyProperty.Register("AnnotationItems", typeof(ImGearAnnotationItems), typeof(ImGearPageViewContextMenu), new PropertyMetadata(null));

		public ObservableCollection<object> PageItems
		{
			get { return (ObservableCollection<object>)GetValue(PageItemsProperty); }
			set { SetValue(PageItemsProperty, value); }
		}

		public ImGearAnnotationItems AnnotationItems
		{
			get { return (ImGearAnnotationItems)GetValue(AnnotationItemsProperty); }
			set { SetValue(AnnotationItemsProperty, value); }
		}
	}
}
