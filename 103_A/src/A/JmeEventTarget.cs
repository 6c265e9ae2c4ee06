namespace A
{
	using System.Collections.Generic;
	using System.Xml;

	/// <summary>
	/// The event target that the SVG engine's DOM nodes pass their DSD and ESD calls to, with the
	/// node as target. HE sends an event down from the outermost ancestor that is an event target
	/// to the node (capture), runs the node's own listeners, then, for a bubbling event, goes back
	/// up (bubble).
	/// </summary>
	internal sealed class JME
	{
		private sealed class Registration
		{
			public string NamespaceUri;

			public string Type;

			public FZD Listener;

			public bool UseCapture;
		}

		private readonly XmlNode node;

		private readonly List<Registration> listeners = new List<Registration>();

		public JME(XmlNode node)
		{
			this.node = node;
		}

		public void FE(string type, FZD listener, bool useCapture)
		{
			this.IE(null, type, listener, useCapture, null);
		}

		public void GE(string type, FZD listener, bool useCapture)
		{
			this.JE(null, type, listener, useCapture);
		}

		/// <summary>
		/// Returns false when a listener cancelled the event's default action.
		/// </summary>
		public bool HE(DZD evt)
		{
			XAE e = (XAE)evt;
			e.target = this.node as DSD;
			e.stopped = false;
			List<ESD> ancestors = new List<ESD>();
			for (XmlNode parent = this.node.ParentNode; parent != null; parent = parent.ParentNode)
			{
				ESD ancestor = parent as ESD;
				if (ancestor != null)
				{
					ancestors.Add(ancestor);
				}
			}
			e.phase = 1;
			for (int i = ancestors.Count - 1; i >= 0 && !e.stopped; i--)
			{
				ancestors[i].ME(e);
			}
			if (!e.stopped)
			{
				e.phase = 2;
				this.ME(e);
			}
			if (e.M)
			{
				e.phase = 3;
				for (int i = 0; i < ancestors.Count && !e.stopped; i++)
				{
					ancestors[i].ME(e);
				}
			}
			e.phase = 0;
			e.currentTarget = null;
			return !e.canceled;
		}

		/// <summary>
		/// A listener already added for the same namespace, type and phase is not added twice. The
		/// event group is not kept: listeners of all groups run alike.
		/// </summary>
		public void IE(string namespaceUri, string type, FZD listener, bool useCapture, object eventGroup)
		{
			if (this.Find(namespaceUri, type, listener, useCapture) < 0)
			{
				Registration registration = new Registration();
				registration.NamespaceUri = namespaceUri;
				registration.Type = type;
				registration.Listener = listener;
				registration.UseCapture = useCapture;
				this.listeners.Add(registration);
			}
		}

		public void JE(string namespaceUri, string type, FZD listener, bool useCapture)
		{
			int index = this.Find(namespaceUri, type, listener, useCapture);
			if (index >= 0)
			{
				this.listeners.RemoveAt(index);
			}
		}

		/// <summary>
		/// True when this node or one of its ancestors listens for the event.
		/// </summary>
		public bool KE(string namespaceUri, string type)
		{
			if (this.LE(namespaceUri, type))
			{
				return true;
			}
			for (XmlNode parent = this.node.ParentNode; parent != null; parent = parent.ParentNode)
			{
				DSD ancestor = parent as DSD;
				if (ancestor != null && ancestor.LE(namespaceUri, type))
				{
					return true;
				}
			}
			return false;
		}

		public bool LE(string namespaceUri, string type)
		{
			foreach (Registration registration in this.listeners)
			{
				if (registration.NamespaceUri == namespaceUri && registration.Type == type)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Runs the listeners of this node that match the event: capturing ones while capturing,
		/// the others while bubbling, all of them at the target. Listeners added by a listener wait
		/// for the next event.
		/// </summary>
		public void ME(DZD evt)
		{
			XAE e = (XAE)evt;
			e.currentTarget = this.node as DSD;
			foreach (Registration registration in this.listeners.ToArray())
			{
				if (registration.NamespaceUri != e.R || registration.Type != e.I)
				{
					continue;
				}
				if ((e.L == 1 && !registration.UseCapture) || (e.L == 3 && registration.UseCapture))
				{
					continue;
				}
				registration.Listener.NE(e);
			}
		}

		private int Find(string namespaceUri, string type, FZD listener, bool useCapture)
		{
			for (int i = 0; i < this.listeners.Count; i++)
			{
				Registration registration = this.listeners[i];
				if (registration.NamespaceUri == namespaceUri && registration.Type == type
					&& registration.Listener == listener && registration.UseCapture == useCapture)
				{
					return i;
				}
			}
			return -1;
		}
	}
}
