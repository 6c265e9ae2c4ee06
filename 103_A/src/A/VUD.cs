using System.Windows;
using SharpVectors.Runtime;

namespace A
{
	/// <summary>
	/// The values the SVG converters attach to the drawings they make: the key of the element a
	/// drawing came from, its link action and target location, its colour and its parts id.
	/// </summary>
	internal static class VUD
	{
		public static readonly DependencyProperty KeyProperty = DependencyProperty.RegisterAttached("Key", typeof(string), typeof(VUD));

		public static readonly DependencyProperty ActionProperty = DependencyProperty.RegisterAttached("Action", typeof(SvgLinkAction), typeof(VUD));

		public static readonly DependencyProperty LocationProperty = DependencyProperty.RegisterAttached("Location", typeof(string), typeof(VUD));

		public static readonly DependencyProperty ColorProperty = DependencyProperty.RegisterAttached("Color", typeof(string), typeof(VUD));

		public static readonly DependencyProperty PartsIdProperty = DependencyProperty.RegisterAttached("PartsId", typeof(string), typeof(VUD));

		public static void SetKey(DependencyObject element, string key)
		{
			element.SetValue(KeyProperty, key);
		}

		public static void SetAction(DependencyObject element, SvgLinkAction action)
		{
			element.SetValue(ActionProperty, action);
		}

		public static void SetLocation(DependencyObject element, string location)
		{
			element.SetValue(LocationProperty, location);
		}

		public static void SetColor(DependencyObject element, string color)
		{
			element.SetValue(ColorProperty, color);
		}

		public static void SetPartsId(DependencyObject element, string partsId)
		{
			element.SetValue(PartsIdProperty, partsId);
		}
	}
}
