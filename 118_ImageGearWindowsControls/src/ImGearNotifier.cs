using System;
using System.ComponentModel;

namespace ImageGear.Windows.Controls
{
    /// <summary>
    /// Tells when a dependency property of an object changes its value, until stopped.
    /// </summary>
    internal class ImGearNotifier
    {
        private readonly object source;

        private readonly DependencyPropertyDescriptor descriptor;

        public ImGearNotifier(object source, string propertyName)
        {
            this.source = source;
            descriptor = DependencyPropertyDescriptor.FromName(propertyName, source.GetType(), source.GetType());
            if (descriptor != null)
                descriptor.AddValueChanged(source, OnValueChanged);
        }

        public event EventHandler ValueChanged;

        public void Stop()
        {
            if (descriptor != null)
                descriptor.RemoveValueChanged(source, OnValueChanged);
        }

        private void OnValueChanged(object sender, EventArgs e)
        {
            EventHandler handler = ValueChanged;
            if (handler != null)
                handler(this, e);
        }
    }
}
