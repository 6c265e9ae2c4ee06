using System.Collections;

namespace ImageGear.Core
{
    /// <summary>
    /// The pages of a document, in order. A format that loads pages on demand derives from it
    /// and fills a slot when the page is first asked for.
    /// </summary>
    public abstract class ImGearDocumentPageArray : IEnumerable
    {
        protected ArrayList A = new ArrayList();

        public int Count
        {
            get { return A.Count; }
        }

        public virtual ImGearPage this[int index]
        {
            get { return (ImGearPage)A[index]; }
            set { A[index] = value; }
        }

        public virtual int Add(ImGearPage page)
        {
            return A.Add(page);
        }

        public virtual void Clear()
        {
            A.Clear();
        }

        public virtual void Insert(int index, ImGearPage page)
        {
            A.Insert(index, page);
        }

        public virtual void Remove(ImGearPage value)
        {
            A.Remove(value);
        }

        public virtual void RemoveAt(int index)
        {
            A.RemoveAt(index);
        }

        internal virtual IEnumerator H
        {
            get { return A.GetEnumerator(); }
        }

        public IEnumerator GetEnumerator()
        {
            return H;
        }
    }
}
