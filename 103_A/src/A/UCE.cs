using System.Collections.Generic;
using System.Windows.Media;

namespace A
{
	/// <summary>
	/// The context of one rendering pass of the SVG engine: S its settings, V its font
	/// substitutions, the names its drawings took (OB, PB), and the stack of the drawing groups
	/// being filled (HB pushes one, FB gives the top, GB pops it).
	/// </summary>
	internal sealed class UCE
	{
		private bool fragment;

		private RJE settings;

		private Stack<DrawingGroup> groups = new Stack<DrawingGroup>();

		private HashSet<string> names = new HashSet<string>();

		private KZD fonts = new KZD();

		private QXD links;

		private LZD third;

		public UCE(bool fragment, RJE settings)
		{
			this.fragment = fragment;
			this.settings = settings ?? new RJE();
		}

		public RJE S
		{
			get
			{
				return this.settings;
			}
		}

		/// <summary>
		/// Whether the text of a text element that stands under the element named by entry 4874 is
		/// drawn in this pass.
		/// </summary>
		public bool N { get; set; }

		/// <summary>
		/// Whether the drawings made carry the runtime information of their elements (QGE).
		/// </summary>
		public bool Y { get; set; }

		/// <summary>
		/// The font substitutions of the pass.
		/// </summary>
		public KZD V
		{
			get
			{
				return this.fonts;
			}
		}

		/// <summary>
		/// Takes the visitors of the pass: links (QXD), fonts (a null one keeps the current one) and
		/// the third (LZD).
		/// </summary>
		public void KB(QXD links, KZD fonts, LZD third)
		{
			this.links = links;
			if (fonts != null)
			{
				this.fonts = fonts;
			}
			this.third = third;
		}

		/// <summary>
		/// Whether a drawing of the pass already has the name; PB registers one.
		/// </summary>
		public bool OB(string name)
		{
			return this.names.Contains(name);
		}

		public void PB(string name)
		{
			this.names.Add(name);
		}

		public DrawingGroup FB()
		{
			return this.groups.Count == 0 ? null : this.groups.Peek();
		}

		public DrawingGroup GB()
		{
			return this.groups.Count == 0 ? null : this.groups.Pop();
		}

		public void HB(DrawingGroup group)
		{
			this.groups.Push(group);
		}
	}
}
