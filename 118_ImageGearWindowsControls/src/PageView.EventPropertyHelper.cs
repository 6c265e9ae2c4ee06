/*
 * Turns changes of one property on another dependency object into a plain ValueChanged event. The
 * constructor binds the helper's own Value property one way to the given path on the source. Each
 * time the binding pushes a different value, the property-changed callback raises ValueChanged
 * with the source as sender. Handlers are added and removed without locks, and Unbind detaches the
 * binding when notifications are no longer wanted.
 */
namespace ImageGear.Windows.Controls
{
	using System;
	using System.ComponentModel;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Data;

    internal sealed class PageViewEventPropertyHelper : DependencyObject
    {
        #region Fields
        /// <summary>
        /// WPF runs the callback only when the effective value actually changes, so a source update
        /// to an equal value raises no event; the first value delivered during the constructor's
        /// SetBinding arrives before any handler can subscribe and is not reported.
        /// </summary>
        public static readonly DependencyProperty ValueProperty =
            DependencyProperty.Register("Value",
            typeof(object), typeof(PageViewEventPropertyHelper),
            new PropertyMetadata(null,(
                new PropertyChangedCallback(OnPropertyChanged))));

        /// <summary>
        /// Read back through SourceObject, which reports a collected target as null.
        /// </summary>
        private WeakReference _sourceObject;
        private EventHandler _valueChanged;

        #endregion


        #region Ctor
        public PageViewEventPropertyHelper(DependencyObject sourceObject, string propertyPath)
            : this(sourceObject, new PropertyPath(propertyPath))
        {
        }

        public PageViewEventPropertyHelper(DependencyObject sourceObject, DependencyProperty property)
            : this(sourceObject, new PropertyPath(property))
        {
        }

        public PageViewEventPropertyHelper(DependencyObject sourceObject, PropertyPath PropertyPath)
        {
            if (sourceObject == null)
            {
                throw new ArgumentNullException(global::A.AEF.B(3767));
            }
            if (PropertyPath == null)
            {
                throw new ArgumentNullException(global::A.AEF.B(3796));
            }

            _sourceObject = new WeakReference(sourceObject);

            Binding binding = new Binding();
            binding.Path = PropertyPath;
            // OneWay lets data flow only from the source into Value; writing Value directly sets a
            // local value, which replaces the binding and ends further notifications.
            binding.Mode = BindingMode.OneWay;
            binding.Source = sourceObject;

            BindingOperations.SetBinding(this, PageViewEventPropertyHelper.ValueProperty, binding);
        }

        #endregion

        private static void OnPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // The callback is registered only for this class's Value property, so d is always a
            // helper.
            PageViewEventPropertyHelper self = (PageViewEventPropertyHelper)d;
            // Notify the other side that the property has changed.
            if (self._valueChanged != null)
            {
                // Handlers get neither the old nor the new value and must read Value themselves;
                // the sender is null once the source has been collected.
                self._valueChanged(self.SourceObject, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Gets/sets the local value of the target property
        /// </summary>
		[Description("Returns/sets the value of the property"), Category("Behavior"), Bindable(true)]
        public object Value
        {
            get
            {
                return GetValue(ValueProperty);
            }
            set
            {
                SetValue(ValueProperty, value);
            }
        }

        /// <summary>
        /// Gets the source object.
        /// </summary>
        /// <value>The source object.</value>
        public DependencyObject SourceObject
        {
            get
            {
                try
                {
                    if (!_sourceObject.IsAlive)
                    {
                        return null;
                    }
                    // The target can be collected between the IsAlive check and this read, in
                    // which case Target is null and the cast yields null; any exception is also
                    // reported as null.
                    return (DependencyObject)_sourceObject.Target;
                }
                catch
                {
                    return null;
                }
            }
        }

        public event EventHandler ValueChanged
        {
            // Compare-and-swap loop: combine against a snapshot and publish only if the field
            // still holds that snapshot, otherwise retry with the value another thread stored, so
            // concurrent subscriptions are not lost.
            add
            {
                EventHandler originalValueChanged;
                EventHandler currentValueChanged = _valueChanged;
                do
                {
                    originalValueChanged = currentValueChanged;
                    EventHandler value2 = (EventHandler)Delegate.Combine(originalValueChanged, value);
                    currentValueChanged = System.Threading.Interlocked.CompareExchange<EventHandler>(ref _valueChanged, value2, originalValueChanged);
                }
                while (currentValueChanged != originalValueChanged);
            }
            // Same retry loop as add; removing a handler that was never added leaves the
            // invocation list unchanged.
            remove
            {
                EventHandler originalValueChanged;
                EventHandler currentValueChanged = _valueChanged;
                do
                {
                    originalValueChanged = currentValueChanged;
                    EventHandler value2 = (EventHandler)Delegate.Remove(originalValueChanged, value);
                    currentValueChanged = System.Threading.Interlocked.CompareExchange<EventHandler>(ref _valueChanged, value2, originalValueChanged);
                }
                while (currentValueChanged != originalValueChanged);
            }
        }

        public void Unbind()
        {
            // Clearing the binding returns Value to its null default; if the bound value was not
            // null, that change runs the callback and handlers get one final ValueChanged.
            BindingOperations.ClearBinding(this, PageViewEventPropertyHelper.ValueProperty);
        }
    }
}
