/*
 * A list of page views that raises Changed after each Add, Clear and successful Remove. Lookups,
 * copying and enumeration go straight to the inner list and raise nothing.
 * ImGearMprAxialController keeps one of these per linked view type and uses Changed to create or
 * remove its reference-line mark.
 */
using ImageGear.Windows.Forms;
using System;
using System.Collections.Generic;
using System.Windows.Forms;
namespace A
{
    internal class PageViewCollection : ICollection<ImGearPageView>, IEnumerable<ImGearPageView>, System.Collections.IEnumerable
    {
        public delegate void ChangedHandler(object sender, EventArgs e);

        private ChangedHandler changed;

        private readonly List<ImGearPageView> items = new List<ImGearPageView>();

        public event ChangedHandler Changed
        {
            add
            {
                ChangedHandler c = this.changed;
                ChangedHandler d;
                // Add and remove retry with Interlocked.CompareExchange until no other thread has
                // replaced the delegate between the read and the write, so concurrent
                // subscriptions are not lost. Combine and Remove build new delegates rather than
                // editing the stored one.
                do
                {
                    d = c;
                    ChangedHandler value2 = (ChangedHandler)System.Delegate.Combine(d, value);
                    c = System.Threading.Interlocked.CompareExchange<ChangedHandler>(ref this.changed, value2, d);
                }
                while ((object)c != (object)d);
            }
            remove
            {
                ChangedHandler c = this.changed;
                ChangedHandler d;
                do
                {
                    d = c;
                    ChangedHandler value2 = (ChangedHandler)System.Delegate.Remove(d, value);
                    c = System.Threading.Interlocked.CompareExchange<ChangedHandler>(ref this.changed, value2, d);
                }
                while ((object)c != (object)d);
            }
        }

        public int Count
        {
            get
            {
                return this.items.Count;
            }
        }

        public bool IsReadOnly
        {
            get
            {
                return false;
            }
        }

        public IEnumerator<ImGearPageView> GetEnumerator()
        {
            return this.items.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }

        public void Add(ImGearPageView item)
        {
            this.items.Add(item);
            this.OnChanged();
        }

        /// <summary>
        /// Clear raises Changed even when the list was already empty.
        /// </summary>
        public void Clear()
        {
            this.items.Clear();
            this.OnChanged();
        }

        public bool Contains(ImGearPageView item)
        {
            return this.items.Contains(item);
        }

        public void CopyTo(ImGearPageView[] array, int arrayIndex)
        {
            this.items.CopyTo(array, arrayIndex);
        }

        /// <summary>
        /// Changed fires only when an item was actually removed; removing an absent item raises
        /// nothing and returns false.
        /// </summary>
        public bool Remove(ImGearPageView item)
        {
            if (this.items.Remove(item))
            {
                this.OnChanged();
                return true;
            }
            return false;
        }

        private void OnChanged()
        {
            // The handler is copied to a local so a concurrent unsubscribe cannot turn it null
            // between the check and the call.
            ChangedHandler c = this.changed;
            if (c != null)
            {
                c(this, new System.EventArgs());
            }
        }
    }
}
