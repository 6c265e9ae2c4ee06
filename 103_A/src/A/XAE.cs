namespace A
{
	/// <summary>
	/// The base of the SVG engine's DOM events. TB or UB initialises the event before it is
	/// dispatched; the dispatching JME sets its target, current target and phase.
	/// </summary>
	internal class XAE : DZD
	{
		private string type;

		private string namespaceUri;

		private bool canBubble;

		private bool cancelable;

		internal DSD target;

		internal DSD currentTarget;

		internal ushort phase;

		internal bool stopped;

		internal bool canceled;

		public XAE()
		{
		}

		public string I
		{
			get
			{
				return this.type;
			}
		}

		public string R
		{
			get
			{
				return this.namespaceUri;
			}
		}

		public DSD J
		{
			get
			{
				return this.target;
			}
		}

		public DSD K
		{
			get
			{
				return this.currentTarget;
			}
		}

		public ushort L
		{
			get
			{
				return this.phase;
			}
		}

		public bool M
		{
			get
			{
				return this.canBubble;
			}
		}

		public void P()
		{
			this.stopped = true;
		}

		/// <summary>
		/// Only a cancelable event can have its default action cancelled.
		/// </summary>
		public void Q()
		{
			if (this.cancelable)
			{
				this.canceled = true;
			}
		}

		public void TB(string eventType, bool canBubble, bool cancelable)
		{
			this.UB(null, eventType, canBubble, cancelable);
		}

		public void UB(string namespaceUri, string eventType, bool canBubble, bool cancelable)
		{
			this.namespaceUri = namespaceUri;
			this.type = eventType;
			this.canBubble = canBubble;
			this.cancelable = cancelable;
		}
	}
}
