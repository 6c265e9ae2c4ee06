/*
 * Abstract base for inline items laid out on a text line. Each item carries a character position,
 * measured metrics, a lazily created list of decorations and a formatted flag. Subclasses supply
 * the text run used for formatting (HE) and a count (GE). Two dependency properties hold the
 * item's baseline alignment and text decorations. The vertical value EE is shifted by the metrics'
 * baseline once metrics exist.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media.TextFormatting;

namespace A
{
	internal abstract class RPC : PPC, QPC
	{
		public RPC(JSD element) : base(element)
		{
			this.Position = -1;
			this.Metrics = null;
			this.Decorations = null;
			this.IsFormatted = false;
		}

		/// <summary>
		/// Baseline alignment property; when nothing sets it, it reads BaselineAlignment.Baseline.
		/// </summary>
		public static readonly DependencyProperty R = DependencyProperty.Register(WLD.B(1637), typeof(BaselineAlignment), typeof(RPC), new PropertyMetadata(BaselineAlignment.Baseline));

		public static readonly DependencyProperty S = DependencyProperty.Register(WLD.B(1672), typeof(TextDecorationCollection), typeof(RPC), new PropertyMetadata(null));

		public int Position
		{
			get
			{
				return this.position;
			}
			set
			{
				this.position = value;
			}
		}

		public YID Metrics
		{
			get
			{
				return this.metrics;
			}
			set
			{
				this.metrics = value;
			}
		}

		public List<OPC> Decorations
		{
			get
			{
				return this.decorations;
			}
			private set
			{
				this.decorations = value;
			}
		}

		public bool IsFormatted
		{
			get
			{
				return this.isFormatted;
			}
			set
			{
				this.isFormatted = value;
			}
		}

		/// <summary>
		/// The list is created on the first add, so Decorations stays null for an item with no
		/// decorations and readers must allow for that. The same decoration can be added more than
		/// once.
		/// </summary>
		public void VF(OPC decoration)
		{
			if (this.Decorations == null)
			{
				this.Decorations = new List<OPC>();
			}
			this.Decorations.Add(decoration);
		}

		public virtual bool HasFixedPosition
		{
			get
			{
				return this.hasFixedPosition;
			}
			set
			{
				this.hasFixedPosition = value;
			}
		}

		public virtual bool IE
		{
			get
			{
				return false;
			}
		}

		public virtual bool JE
		{
			get
			{
				return false;
			}
		}

		/// <summary>
		/// Example: a base value of 20 with an ActualBaseline of 15 gives 5. Before Metrics is
		/// assigned, the base value is returned unchanged.
		/// </summary>
		public override double EE
		{
			get
			{
				double num = base.EE;
				if (this.Metrics != null)
				{
					num -= this.Metrics.ActualBaseline;
				}
				return num;
			}
		}

		public abstract TextRun HE(ExcelCore context);

		public abstract int GE { get; }

		private int position;

		private YID metrics;

		private List<OPC> decorations;

		private bool isFormatted;

		private bool hasFixedPosition;
	}
}
