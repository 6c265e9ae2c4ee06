using System.Windows;
using SharpVectors.Runtime;

namespace A
{
	/// <summary>
	/// The runtime information the text renderer attaches to the drawings it makes when the pass
	/// asks for it (UCE.Y): the id, the kind and the title of the element drawn.
	/// </summary>
	internal static class QGE
	{
		public static readonly DependencyProperty IdProperty = DependencyProperty.RegisterAttached("Id", typeof(string), typeof(QGE));

		public static readonly DependencyProperty TypeProperty = DependencyProperty.RegisterAttached("Type", typeof(SvgObjectType), typeof(QGE));

		public static readonly DependencyProperty TitleProperty = DependencyProperty.RegisterAttached("Title", typeof(string), typeof(QGE));

		public static void SetId(DependencyObject element, string id)
		{
			element.SetValue(IdProperty, id);
		}

		public static void SetType(DependencyObject element, SvgObjectType type)
		{
			element.SetValue(TypeProperty, type);
		}

		public static void SetTitle(DependencyObject element, string title)
		{
			element.SetValue(TitleProperty, title);
		}
	}
}
