namespace A
{
  using System;
  using System.Collections;
  using ImageGear.Core;

  /// <summary>
  /// Represents a collection of pages in the ImageGear Powerpoint Filter.
  /// </summary>
  internal sealed class OAD : ImGearDocumentPageArray
  {
    // Store the number of the first page in the array.
    private int D;

    /// <summary>
    /// Set only through the internal setter of IsReadOnly; while true, every mutating member throws
    /// before touching the list.
    /// </summary>
    private bool E;

    /// <summary>
    /// Initializes a new instance of the <see cref="OAD"/> class that is
    /// empty and read-write.
    /// </summary>
    /// <param name="A">The number of the first page in the array.</param>
    internal OAD(int A) : this(new System.Collections.ArrayList(), A)
    {
    }

    /// <summary>
    /// Guards the lazy page load in the indexer so two threads cannot both create the same page.
    /// </summary>
    private object C = new object();

    /// <summary>
    /// The document whose pages the array holds; it loads the pages that are still null.
    /// </summary>
    internal ImGearDocument Document { get; set; }

    /// <summary>
    /// Takes the list as given without copying, so S can hand over a list of cloned pages it
    /// already built.
    /// </summary>
    private OAD(System.Collections.ArrayList A, int B)
    {
      this.A = A;
      // D is added to every index passed to GetPage, so index 0 of this array maps to page D of the
      // document.
      D = B;
    }

    /// <summary>
    /// Gets a value indicating whether the collection is read only.
    /// </summary>
    /// <value><see langword="true" /> if collection is read only;
    ///    otherwise, <see langword="false" />.</value>
    public bool R
    {
      get
      {
        return this.IsReadOnly;
      }
    }

    /// <summary>
    /// Gets a value that indicates whether access to the <see cref="ImGearDocumentPageArray"/>
    /// is read-only.
    /// </summary>
    /// <value><b>true</b> if access to the <see cref="ImGearDocumentPageArray"/> is read-only;
    ///    otherwise, <b>false</b>.</value>
    public bool IsReadOnly
    {
      get
      {
        return E;
      }
      internal set
      {
        E = value;
      }
    }

    /// <summary>
    /// Gets an IEnumerator that can iterate through the <see cref="ImGearDocumentPageArray"/>.
    /// </summary>
    /// <value>An IEnumerator that can iterate the <see cref="ImGearDocumentPageArray"/>.</value>
    internal override System.Collections.IEnumerator H
    {
      get
      {
        // A new enumerator on each call; it reads through the indexer, so enumerating loads every
        // page that is still null.
        return new PAD(this);
      }
    }

    /// <summary>
    /// Gets/Sets an individual page in the document.
    /// </summary>
    /// <param name="index">The zero-based index of the page within the
    ///    <see cref="ImGearDocumentPageArray"/>.</param>
    /// <value>ImGearPage object containing the data for a single page in the document.</value>
    /// <returns>
    /// ImGearPage object containing the page within the
    /// <see cref="ImGearDocumentPageArray"/> at the specified position.
    /// </returns>
    public override ImageGear.Core.ImGearPage this[int index]
    {
      get
      {
        // Check, load and return all run under one lock, so a caller never sees a slot filled
        // halfway.
        lock (this.C)
        {
          // A null slot means the page is not loaded yet; with D = 3, index 2 asks the document
          // for page 5.
          if (base[index] == null)
          {
            ImageGear.Formats.Office.ImGearPowerPointDocument A = this.Document as ImageGear.Formats.Office.ImGearPowerPointDocument;
            // Only a PowerPoint document can supply pages; for any other owner a null slot stays
            // null and null is returned.
            if (A != null)
            {
              base[index] = (ImageGear.Core.ImGearPage)A.GetPage(D + index);
            }
          }

          return base[index];
        }
      }

      set
      {
        // The read-only check comes before the write, so a rejected set leaves the slot unchanged.
        U();
        base[index] = value;
      }
    }

    /// <summary>
    /// Creates a new copy of this instance.
    /// </summary>
    /// <returns>The new <see cref="ImGearDocumentPageArray"/> containing the same
    ///    objects as this <see cref="ImGearDocumentPageArray"/>.</returns>
    public ImGearDocumentPageArray S()
    {
      ImGearPage A = null;
      System.Collections.ArrayList B = new System.Collections.ArrayList(this.A.Count);

      // Reads the list directly, not through the indexer, so copying never triggers a lazy load;
      // unloaded slots stay null in the copy.
      for (int i = 0; i < this.A.Count; i++)
      {
        A = (ImGearPage)this.A[i];
        B.Add(A == null ? null : A.Clone());
      }

      OAD C = new OAD(B, D);
      // The copy shares the same owning document, so its own null slots can still be loaded later
      // with the same D offset.
      C.Document = this.Document;
      C.IsReadOnly = this.IsReadOnly;

      return C;
    }

    /// <summary>
    /// Adds a page to the end of this <see cref="ImGearDocumentPageArray"/>.
    /// </summary>
    /// <param name="page">The <see cref="ImGearPage"/> object to be added
    ///    to the end of the <see cref="ImGearDocumentPageArray"/>. The value can be <b>null</b>.</param>
    /// <returns>The <see cref="ImGearDocumentPageArray"/> index at which <i>page</i> has been added.</returns>
    public override int Add(ImGearPage page)
    {
      U();
      return base.Add(page);
    }

    /// <summary>
    /// Removes all objects from this <see cref="ImGearDocumentPageArray"/>.
    /// </summary>
    public override void Clear()
    {
      U();
      base.Clear();
    }

    /// <summary>
    /// Inserts a page into this <see cref="ImGearDocumentPageArray"/> at the specified index.
    /// </summary>
    /// <param name="index">The zero-based <see cref="ImGearDocumentPageArray"/> index
    ///    at which page should be inserted.</param>
    /// <param name="page">The <see cref="ImGearPage"/> object to insert.
    ///    The value can be <b>null</b>.</param>
    public override void Insert(int index, ImGearPage page)
    {
      U();
      base.Insert(index, page);
    }

    /// <summary>
    /// Removes the first occurrence of a page from this <see cref="ImGearDocumentPageArray"/> .
    /// </summary>
    /// <param name="value">The <see cref="ImGearPage"/> object to remove from the
    ///    <see cref="ImGearDocumentPageArray"/>. The value can be <b>null</b>.</param>
    public override void Remove(ImGearPage value)
    {
      U();
      base.Remove(value);
    }

    /// <summary>
    /// Removes an element at the specified index from this
    /// <see cref="ImGearDocumentPageArray"/>.
    /// </summary>
    /// <param name="index">The zero-based index of the element to remove.</param>
    public override void RemoveAt(int index)
    {
      U();
      base.RemoveAt(index);
    }

    /// <summary>
    /// Releases resources held on <see cref="ImGearPage"/> instances in this
    /// <see cref="ImGearDocumentPageArray"/>.
    /// </summary>
    internal void T()
    {
      // Walks the raw list so that pages not yet loaded are skipped instead of being created just
      // to be released.
      System.Collections.IEnumerator A = this.A.GetEnumerator();

      try
      {
        while (A.MoveNext())
        {
          ImageGear.Formats.Office.ImGearPowerPointPage B = A.Current as ImageGear.Formats.Office.ImGearPowerPointPage;

          if (B != null)
          {
            B.GB();
          }
        }
      }
      finally
      {
        // The finally block disposes the enumerator even if releasing a page throws.
        IDisposable C = A as IDisposable;
        if (C != null)
        {
          C.Dispose();
        }
      }
    }

    /// <summary>
    /// Determines whether us is read only, if we are just throws the exception.
    /// </summary>
    private void U()
    {
      if (IsReadOnly)
      {
        throw new System.NotSupportedException(WLD.B(25278));
      }
    }
  }

  /// <summary>
  /// Represents implementation of IEnumerator interface to get objects from ImGearDocumentPageArray collection.
  /// </summary>
  [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.StyleCop.CSharp.MaintainabilityRules", "SA1402:FileMayOnlyContainASingleClass", Justification = "This is logical groupping.")]
  internal sealed class PAD : System.Collections.IEnumerator
  {
    private OAD A;
    private int B = -1;

    /// <summary>
    /// Initializes a new instance of the <see cref="PAD"/> class.
    /// </summary>
    /// <param name="A">The ImGearDocumentPageArray to enumerate.</param>
    internal PAD(OAD A)
    {
      this.A = A;
    }

    /// <summary>
    /// Gets the current element in the ImGearDocumentPageArray.
    /// </summary>
    /// <value>The current element in the collection.</value>
    public object Current
    {
      get
      {
        // Goes through the OAD indexer, so each page is loaded lazily as the enumeration reaches
        // it.
        return this.A[B];
      }
    }

    /// <summary>
    /// Advances the enumerator to the next element of the ImGearDocumentPageArray.
    /// </summary>
    /// <returns><b>true</b> if the enumerator was successfully advanced to the next element; <b>false</b> if
    ///    the enumerator has passed the end of the collection.</returns>
    public bool MoveNext()
    {
      // Count is read on every step, so items added during enumeration are visited; with Count 0
      // the first call returns false.
      if (B < A.Count - 1)
      {
        B++;
        return true;
      }

      return false;
    }

    /// <summary>
    /// Sets the enumerator to its initial position, which is before the first element in the collection.
    /// </summary>
    public void Reset()
    {
      B = -1;
    }
  }
} // namespace A
