/*
 * Carries a component-control change to event subscribers. The notifier packs a ComponentControl
 * and four integers into ComponentControlEventArgs and passes them to every handler attached to
 * ComponentControlChanged, with itself as sender.
 */
using System;

namespace ImageGear.Web
{
	/// <summary>
	/// Control and Fourth are fixed at construction, while a handler can change First, Second and
	/// Third after the event is raised.
	/// </summary>
	internal class ComponentControlEventArgs : EventArgs
	{
		private ComponentControl _control;
		private int _fourth;
		private int _second;
		private int _third;
		private int _first;

		internal ComponentControlEventArgs(ComponentControl control, int first, int second, int third, int fourth)
		{
			_control = control;
			_fourth = fourth;
			_second = second;
			_third = third;
			_first = first;
		}

		internal ComponentControl Control
		{
			get { return _control; }
		}

		internal int Fourth
		{
			get { return _fourth; }
		}

		internal int Second
		{
			get { return _second; }
			set { _second = value; }
		}

		internal int First
		{
			get { return _first; }
			set { _first = value; }
		}

		internal int Third
		{
			get { return _third; }
			set { _third = value; }
		}
	}

	internal class ComponentControlNotifier
	{
		public ComponentControlNotifier()
		{
		}

		internal event ComponentControlEventHandler ComponentControlChanged;

		internal void RaiseComponentControlChanged(ComponentControl control, int first, int second, int third, int fourth)
		{
			ComponentControlEventArgs args = new ComponentControlEventArgs(control, first, second, third, fourth);
			OnComponentControlChanged(args);
		}

		internal void OnComponentControlChanged(ComponentControlEventArgs e)
		{
			// With no handler attached the event field is null, so the call is skipped and the
			// arguments are dropped.
			if (ComponentControlChanged != null)
			{
				ComponentControlChanged(this, e);
			}
		}
	}
}
