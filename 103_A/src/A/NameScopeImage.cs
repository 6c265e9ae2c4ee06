/*
 * Lets an Image act as its own name scope, keeping names in a dictionary and setting each
 * registered object's Name to match.
 */
namespace A
{
    using System.Collections.Generic;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Markup;

    internal sealed class NameScopeImage : System.Windows.Controls.Image, INameScope
    {
        private Dictionary<string, object> names;

        public NameScopeImage()
        {
            this.names = new Dictionary<string, object>();
        }

        object INameScope.FindName(string name)
        {
            object scopedElement = null;
            this.names.TryGetValue(name, out scopedElement);
            return scopedElement;
        }

        void INameScope.RegisterName(string name, object scopedElement)
        {
            // A duplicate name replaces the earlier object instead of throwing.
            this.names[name] = scopedElement;
            DependencyObject element = scopedElement as DependencyObject;
            if (element != null)
            {
                element.SetValue(FrameworkElement.NameProperty, name);
            }
        }

        void INameScope.UnregisterName(string name)
        {
            // Stores null rather than removing the key, so FindName then returns null.
            this.names[name] = null;
        }
    }
}
