/*
 * MarkEntry pairs an annotation mark with its coordinate type, a numeric id and a selection flag.
 * MarkEntryList keeps entries in an ArrayList whose order serves as z-order. ApplyOrder rearranges
 * that list to follow a semicolon-separated id string.
 */
using System;
using ImageGear.Core;
using System.Collections;

using ImageGear.ART;

namespace AnnotationConversion
{
	internal class MarkEntry
	{
		public MarkEntry(ImGearARTMark mark, ImGearARTCoordinatesType coordinatesType, int id)
		{
            Mark = mark;
            CoordinatesType = coordinatesType;
            Id = id;
			// The id is also written onto the mark, so the entry and its mark report the same
			// number.
			mark.Id = id;
		}

		// unique number of annotation
		public int Id;
		// annotation itself
		public ImGearARTMark Mark;
		
		// type of coordinates
        public ImGearARTCoordinatesType CoordinatesType;

        private bool selected;
		// indicates if this mark is selected
		public bool Selected 
		{
			get { return selected; }
			set { selected = value; }
		}
	}
	
	// array list like collection to support Z-order
	internal class MarkEntryList : IEnumerable
	{
		internal ArrayList items = new ArrayList();

		public MarkEntryList()
		{
		}

		// sort collection to have z-order the same as in string ID
		// string format: "id1; id2; .....; idN"
		internal void ApplyOrder(string order)
		{
			if(order.Length == 0)
				return;

			string [] ids = order.Split(new char[] { ';'});

			// Ids beyond the entry count are ignored, and entries not named keep their relative
			// order after the named ones.
			int n = Math.Min(ids.Length, this.items.Count);

			for (int i = 0; i < n; i++)
			{
				object annotationFound = null;

				// The search starts at i because slots before i are already placed. For ids
				// [5,7,9] and order "9;5", 9 moves to slot 0, giving [9,5,7], and 5 then stays in
				// slot 1.
				for (int j = i; j < this.items.Count; j++)
				{
					int id = -1;
					try 
					{
						// Text that fails to parse becomes -1, so that slot matches only an entry
						// whose id is -1.
						id = System.Int32.Parse(ids[i]);
					}
					catch (Exception)
					{
						id = -1;
					}
					
					if (((MarkEntry)this.items[j]).Id == id)
					{
						annotationFound = this.items[j];
						break;
					}
				}
				
				if (annotationFound != null)
				{
					this.items.Remove(annotationFound);
					this.items.Insert(i, annotationFound);
				}
			}
		}

		internal int Add(MarkEntry entry)
		{
			return this.items.Add(entry);
		}

		internal void InsertAt(int index, MarkEntry entry)
		{
			this.items.Insert(index, entry);
		}

		public void RemoveAt(int index)
		{
			// An out-of-range index is ignored rather than thrown.
			if (index >= 0 && index < this.items.Count) 
			{
				this.items.RemoveAt(index);
			}
		}

		public void Clear()
		{
			if (this.items != null) 
			{
				this.items.Clear();
			}
		}

		public bool Remove(object entry)
		{
			for (int i = 0; i < this.items.Count; i++) 
			{
				// Matches by reference, not by id.
				if(this.items[i] == entry) 
				{
					this.items.RemoveAt(i);
					return true;
				}
			}
			return false;
		}

		internal MarkEntry Get(int index)
		{
			MarkEntry entry = (MarkEntry)this.items[index];
			return entry;
		}

		public MarkEntry this[int index] 
		{
			get 
			{
				return (MarkEntry)this.items[index];
			}
		}

		public int Count
		{
			get 
			{
				return this.items.Count;
			}
		}

		public IEnumerator GetEnumerator()
		{
			return items.GetEnumerator();
		}
	}
}
