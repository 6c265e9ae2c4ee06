/*
 * Keeps a list of stored items, each pairing a kind and an object with unknown attributes and
 * elements, and finds entries by object identity. FindItem searches from the start and records the
 * match position; FindItemFrom resumes from that shared cursor, so FindItem must run first.
 */
using System;
using System.Collections.Generic;
namespace AnnotationConversion
{
	internal class StoredItem
	{
		private StoredItem.ItemKind type;
		private Object theObject;
		private Dictionary<string,string> unknownAttributes;
		private List<string> unknownElements;

		public StoredItem()
		{
			// Both collections start empty, not null, so callers can add to them directly.
			this.unknownAttributes = new Dictionary<string,string>();
			this.unknownElements = new List<string>();
		}

		public StoredItem.ItemKind Type
		{
			set
			{
				this.type = value;
			}

			get
			{
				return this.type;
			}
		}

		public object ItemObject
		{
			set
			{
				theObject = value;
			}

			get
			{
				return theObject;
			}
		}

		public Dictionary<string,string> UnknownAttributes
		{
			get
			{
				return unknownAttributes;
			}
			private set
			{
				unknownAttributes = value;
			}
		}

		public List<string> UnknownElements
		{
			get
			{
				return unknownElements;
			}
			private set
			{
				unknownElements = value;
			}
		}

		public enum ItemKind { Default, Alternate, Extended };
	}

	internal class ItemList : List<StoredItem>
	{
		/// <summary>
		/// -1 means no match; FindItem resets it on every call, FindItemFrom only on a hit.
		/// </summary>
		private int currentItem = -1;

        public ItemList()
            : base()
		{
		}

		public StoredItem FindItem( Object o )
		{
			ItemList.ObjectMatchFromStart ifc = new ItemList.ObjectMatchFromStart();
			ifc.searchObject = o;
			currentItem = FindIndex(ifc.Matches);

			if( currentItem >= 0 )
				return this[currentItem];
			return null;
		}

		public StoredItem FindItemFrom( Object o )
		{
			ItemList.ObjectMatchFromCurrent ifc = new ItemList.ObjectMatchFromCurrent();
			ifc.searchObject = o;
			// The search includes the current item itself and needs a prior FindItem hit, since -1
			// is no valid start index.
			int tmpCurrentItem = FindIndex(currentItem,ifc.Matches);

			if( tmpCurrentItem >= 0 )
			{
				currentItem = tmpCurrentItem;
				return this[currentItem];
			}
			return null;
		}

		public int GetCurrentIndex()
		{
			return currentItem;
		}

		private sealed class ObjectMatchFromStart
		{
			public object searchObject;

			public bool Matches(StoredItem node)
			{
				// Object == compares references, so only the same instance matches.
				return node.ItemObject == searchObject;
			}
		}

		private sealed class ObjectMatchFromCurrent
		{
			public object searchObject;

			public bool Matches(StoredItem node)
			{
				return node.ItemObject == searchObject;
			}
		}
	};
}
