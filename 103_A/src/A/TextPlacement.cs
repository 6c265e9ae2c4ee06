/*
 * Records where a piece of text goes: a position, a rotation, optional XHE items, and whether it
 * is positioned. All values are set only by the constructors and exposed read-only. Both value
 * constructors replace a NaN or infinite rotation with 0, so Rotation is always finite. HasItems
 * is false for a null or empty list.
 */
using System.Collections.Generic;
using System.Windows;

namespace A
{
	internal sealed class TextPlacement
	{
		/// <summary>
		/// Leaves the origin point, rotation 0, null items and false for IsPositioned.
		/// </summary>
		public TextPlacement()
		{
		}

		public TextPlacement(Point position, double rotation)
		{
			if (double.IsNaN(rotation) || double.IsInfinity(rotation))
			{
				rotation = 0.0;
			}
			this.position = position;
			this.rotation = rotation;
		}

		public TextPlacement(Point position, double rotation, IList<XHE> items, bool isPositioned)
		{
			if (double.IsNaN(rotation) || double.IsInfinity(rotation))
			{
				rotation = 0.0;
			}
			this.position = position;
			this.rotation = rotation;
			this.items = items;
			this.isPositioned = isPositioned;
		}

		public bool HasItems
		{
			get
			{
				return this.items != null && this.items.Count != 0;
			}
		}

		public Point Position
		{
			get
			{
				return this.position;
			}
		}

		public double Rotation
		{
			get
			{
				return this.rotation;
			}
		}

		public bool IsPositioned
		{
			get
			{
				return this.isPositioned;
			}
		}

		public IList<XHE> Items
		{
			get
			{
				return this.items;
			}
		}

		public void Update(string text)
		{
		}

		private bool isPositioned;

		private Point position;

		private double rotation;

		private IList<XHE> items;
	}
}
