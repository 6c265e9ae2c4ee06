using System;
using System.Collections;
using System.Collections.Generic;
using ImageGear.Core;
using ImageGear.Formats.Common;

namespace ImageGear.Formats.XMP
{
	/// <summary>
	/// Defines an XMP Array.
	/// </summary>
	/// <seealso cref="T:ImageGear.Formats.XMP.ImGearXMPProperty"/>
	/// <seealso cref="T:ImageGear.Formats.XMP.ImGearXMPValue"/>
	/// <seealso cref="T:ImageGear.Formats.XMP.ImGearXMPBag`1"/>
	/// <seealso cref="T:ImageGear.Formats.XMP.ImGearXMPSeq`1"/>
	/// <seealso cref="T:ImageGear.Formats.XMP.ImGearXMPRational"/>
	/// <seealso cref="T:ImageGear.Formats.XMP.ImGearXMPLangAlt"/>
	
	public class ImGearXMPArray<T> : IList<T> where T: ImGearXMPValue, new()
	{
		#region Fields

		/// <summary>
		/// Backs every IList member directly. Null elements and duplicate references are accepted,
		/// and equality checks in IndexOf, Contains and Remove use T's own Equals.
		/// </summary>
		private List<T> items;

		#endregion

		#region Public
		
		#region Constructors

		/// <summary>
		/// This constructor initializes a new instance of the <strong>ImGearXMPArray</strong> class.
		/// </summary>
		protected ImGearXMPArray()
		{
			this.items = new List<T>();
		}

		#endregion

		#region Methods

		#region Functions

		/// <summary>
		/// This function converts the value of the current ImGearXMPArray object to its equivalent string representation.
		/// </summary>
		/// <returns>
		/// A string that represents the current ImGearXMPArray object.
		/// </returns>
		
		public override string ToString()
		{
			// This delegates to object.ToString, so it gives the type name, not the contents.
			// ToArray is the method that yields per-element text.
			return base.ToString();
		}

		#endregion
		#endregion

		#region IList

		/// <summary>
		/// This function determines the index of a specific item in the <strong>ImGearXMPArray</strong> object.
		/// </summary>
		/// <param name="item">
		/// An object to locate in the <strong>ImGearXMPArray</strong> object.
		/// </param>
		/// <returns>
		/// The index of item if found in the list; otherwise, -1.
		/// </returns>
		
		public int IndexOf(T item)
		{
			return this.items.IndexOf(item);
		}

		/// <summary>
		/// This function inserts an item to the <strong>ImGearXMPArray</strong> object at the specified index.
		/// </summary>
		/// <param name="index">
		/// The zero-based index at which the item should be inserted.
		/// </param>
		/// <param name="item">
		/// The object to insert into the <strong>ImGearXMPArray</strong> object.
		/// </param>
		/// <exception cref="T:System.ArgumentOutOfRangeException">
		/// The <parmref parmref="index"/> parameter is not a valid index in the list.
		/// </exception>

		public void Insert(int index, T item)
		{
			// An index equal to Count is allowed and appends to the end. Anything outside 0
			// through Count throws ArgumentOutOfRangeException from List.
			this.items.Insert(index, item);
		}

		/// <summary>
		/// This function removes the item at the specified index from the <strong>System.Collections.Generic.IList`1</strong>.
		/// </summary>
		/// <param name="index">
		/// The zero-based index of the item to remove.
		/// </param>
		/// <exception cref="T:System.ArgumentOutOfRangeException">
		/// The <parmref parmref="index"/> parameter is not a valid index in the list.
		/// </exception>
		
		public void RemoveAt(int index)
		{
			this.items.RemoveAt(index);
		}

		/// <summary>
		/// This function returns or sets the item at the specified index from the <strong>System.Collections.Generic.IList`1</strong>.
		/// </summary>
		/// <param name="index">
		/// The zero-based index of the item to get or set.
		/// </param>
		/// <exception cref="T:System.ArgumentOutOfRangeException">
		/// The <parmref parmref="index"/> parameter is not a valid index in the list.
		/// </exception>
		/// <exception cref="T:System.NotSupportedException">
		/// The property is being set and the <strong>System.Collections.Generic.IList`1</strong> is read-only.
		/// </exception>

		public T this[int index]
		{
			get { return this.items[index]; }
			// This replaces the element at the index without validating it, so a null element can
			// be stored.
			set { this.items[index] = value; }
		}

		#endregion

		#region ICollection

		/// <summary>
		/// This function adds an item to the <strong>ImGearXMPArray</strong> object.
		/// </summary>
		/// <param name="item">
		/// The object to add to the <strong>ImGearXMPArray</strong> object.
		/// </param>
		/// <exception cref="T:System.NotSupportedException">
		/// The <strong>System.Collections.Generic.ICollection`1</strong> is read-only.
		/// </exception>
		
		public void Add(T item)
		{
			this.items.Add(item);
		}

		/// <summary>
		/// This function removes all items from the <strong>ImGearXMPArray</strong> object.
		/// </summary>
		/// <exception cref="T:System.NotSupportedException">
		/// The <strong>System.Collections.Generic.ICollection`1</strong> is read-only.
		/// </exception>

		public void Clear()
		{
			this.items.Clear();
		}

		/// <summary>
		/// This function determines whether the <strong>ImGearXMPArray&lt;T&gt;</strong> object contains a specific value.
		/// </summary>
		/// <param name="item">
		/// The object to locate in the <strong>ImGearXMPArray&lt;T&gt;</strong> object.
		/// </param>
		/// <returns>
		/// true if item is found in the <strong>ImGearXMPArray&lt;T&gt;</strong> object; 
		/// otherwise, false.
		/// </returns>
		
		public bool Contains(T item)
		{
			return this.items.Contains(item);
		}

		/// <summary>
		/// This function copies the contents of the <strong>ImGearXMPArray&lt;T&gt;</strong> object to an array, 
		/// starting at particular array index.
		/// </summary>
		/// <param name="array">
		/// The one-dimensional array that is the destination of the elements copied 
		/// from <strong>ImGearXMPArray&lt;T&gt;</strong>. The array must have zero-based indexing.
		/// </param>
		/// <param name="arrayIndex">
		/// The zero-based index in array at which copying begins.
		/// </param>
		/// <exception cref="T:System.ArgumentNullException">
		/// <parmref parmref="array"/> is null.
		/// </exception>
		/// <exception cref="T:System.ArgumentOutOfRangeException">
		/// <parmref parmref="arrayIndex"/> is less than 0.
		/// </exception>
		/// <exception cref="T:System.ArgumentException">
		/// The number of elements in the source <strong>ImGearXMPArray&lt;T&gt;</strong> is 
		/// greater than the number of elements that the <parmref parmref="array"/> can contain.
		/// </exception>

		public void CopyTo(T[] array, int arrayIndex)
		{
			this.items.CopyTo(array, arrayIndex);
		}

		/// <summary>
		/// This function removes the first occurrence of a specific object from the
		/// <strong>ImGearXMPArray</strong> object.
		/// </summary>
		/// <param name="item">
		/// The object to remove from the <strong>ImGearXMPArray</strong> object.
		/// </param>
		/// <returns>
		/// true if item was successfully removed from the <strong>ImGearXMPArray&lt;T&gt;</strong> object; 
		/// otherwise, false. This method also returns false if item is not found in the <strong>ImGearXMPArray&lt;T&gt;</strong> object.
		/// </returns>
		/// <exception cref="T:System.NotSupportedException">
		/// The <strong>System.Collections.Generic.ICollection`1</strong> is read-only.
		/// </exception>

		public bool Remove(T item)
		{
			return this.items.Remove(item);
		}

		/// <summary>
		/// The function performs an iteration through a <strong>ImGearXMPArray</strong> object.
		/// </summary>
		/// <returns>
		/// An enumerator over the <strong>ImGearXMPValue</strong> derivatives in the array.
		/// </returns>
		/// <seealso cref="T:ImageGear.Formats.XMP.ImGearXMPBag`1"/>

		public IEnumerator<T> GetEnumerator()
		{
			// This is List's enumerator, so adding or removing items during enumeration throws
			// InvalidOperationException on the next move.
			return items.GetEnumerator();
		}

       #endregion

		/// <summary>
		/// The count property is a read-only value that gets the number of elements contained in the <strong>ImGearXMPArray&lt;T&gt;</strong> object.
		/// </summary>
		/// <value>
		/// The value of is the number of items contained in the <strong>ImGearXMPArray&lt;T&gt;</strong> object.
		/// </value>

		public int Count
		{
			get { return this.items.Count; }
		}

		/// <summary>
		/// The IsReadOnly property is a read-only value that gets a value that indicates whether the <strong>ImGearXMPArray</strong> object is read-only.
		/// </summary>
		/// <value>
		/// <strong>Always returns false</strong>
		/// </value>

		public bool IsReadOnly
		{
			get { return false; }
		}

		//-------------------------C# architecture--------------------------

		#region IEnumerable

		IEnumerator IEnumerable.GetEnumerator()
		{
			// Explicit implementation for non-generic callers. It enumerates the same list in the
			// same order.
			return this.items.GetEnumerator();
		}

		#endregion
		#endregion

		#region Internal

		#region Constructors
			
		/// <summary>
		/// Each string becomes a new T through its SetStringValue, keeping the input order and
		/// length. An empty array gives an empty list, and a null array is reported through
		/// ImGearException.
		/// </summary>
		internal ImGearXMPArray( string[] value )
		{
			if( value == null )
				ImGearException.ThrowError( ImGearErrorCodes.NullArgument );

			// The list is created only after the null check, so a null array never gets as far as
			// the loop.
			this.items = new List<T>();
			for( int i=0; i<value.Length; ++i )
			{
				T cur = new T();
				// The base SetStringValue hands the text to the value type's ParseElement.
				cur.SetStringValue( value[i] );
				this.items.Add( cur );
			}
		}

		#endregion

		#region Functions

		/// <summary>
		/// Gives one string per element, in the same order, using each element's ToString. A null
		/// element throws NullReferenceException here.
		/// </summary>
		internal string[] ToArray()
		{
			string[] strings = new string[this.items.Count];
			for( int i=0; i<this.items.Count; ++i )
				strings[i] = this.items[i].ToString();

			return strings;
		}

		#endregion

		#endregion
	}
}
