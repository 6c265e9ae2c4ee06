using System;
using System.Drawing;
using ImageGear.Display;

namespace AnnotationConversion
{
	/// <summary>
	/// The drawing target of a burn-in or a view: the graphics, the view and, for a burn-in,
	/// the bitmap drawn into (AB).
	/// </summary>
	internal class DrawContext : IDrawTarget
	{
		private readonly Graphics graphics;

		private readonly IImGearScrollableView view;

		public DrawContext(Graphics graphics, IImGearScrollableView view)
		{
			this.graphics = graphics;
			this.view = view;
		}

		/// <summary>
		/// The bitmap a burn-in draws into, or null.
		/// </summary>
		public Bitmap AB;

		public IImGearScrollableView View
		{
			get { return view; }
		}

		public Graphics GetGraphics()
		{
			return graphics;
		}
	}
}
