namespace ImageGear.Windows.Controls
{
    using System;
    using System.Windows;

    /// <summary>
    /// Watches one property of a source object for PageView (the m_*PropNotifier and
    /// m_*Binding fields): ValueChanged is raised when the property changes, until
    /// RemoveValueChanged detaches it. The watching is done by PageViewEventPropertyHelper.
    /// </summary>
    internal sealed class PropChangeNotifier
    {
        private PageViewEventPropertyHelper helper;
        private EventHandler valueChanged;

        public PropChangeNotifier(DependencyObject sourceObject, string propertyPath)
        {
            helper = new PageViewEventPropertyHelper(sourceObject, propertyPath);
            helper.ValueChanged += new EventHandler(helper_ValueChanged);
        }

        private void helper_ValueChanged(object sender, EventArgs e)
        {
            if (valueChanged != null)
                valueChanged(sender, e);
        }

        public event EventHandler ValueChanged
        {
            add { valueChanged += value; }
            remove { valueChanged -= value; }
        }

        /// <summary>
        /// Drops every handler and stops following the source.
        /// </summary>
        public void RemoveValueChanged()
        {
            valueChanged = null;
            helper.ValueChanged -= new EventHandler(helper_ValueChanged);
            helper.Unbind();
        }
    }
}
