using System.Collections;
using System.Collections.Generic;

namespace A
{
	/// <summary>
	/// The base of the SVG DOM's lists: an index beyond the list throws a DomException.
	/// </summary>
	internal class PAE<T> : IEnumerable<T>
	{
		private List<T> items = new List<T>();

		public uint H
		{
			get
			{
				return (uint)this.items.Count;
			}
		}

		public void I()
		{
			this.items.Clear();
		}

		public T J(T item)
		{
			this.I();
			return this.O(item);
		}

		public T K(uint index)
		{
			this.Check(index);
			return this.items[(int)index];
		}

		public T L(T item, uint index)
		{
			if (index > this.H)
			{
				throw new SharpVectors.Dom.DomException(CBE.O);
			}
			this.items.Insert((int)index, item);
			return item;
		}

		public T M(T item, uint index)
		{
			this.Check(index);
			this.items[(int)index] = item;
			return item;
		}

		public T N(uint index)
		{
			T item = this.K(index);
			this.items.RemoveAt((int)index);
			return item;
		}

		public T O(T item)
		{
			this.items.Add(item);
			return item;
		}

		private void Check(uint index)
		{
			if (index >= this.H)
			{
				throw new SharpVectors.Dom.DomException(CBE.O);
			}
		}

		public IEnumerator<T> GetEnumerator()
		{
			return this.items.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return this.items.GetEnumerator();
		}
	}
}
