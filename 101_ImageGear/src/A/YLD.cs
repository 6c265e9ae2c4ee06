using System;
using System.Collections;

namespace A
{
    /// <summary>
    /// A temporary storage of the PDF component: its entries (ZLD) hold the data of image
    /// streams while they are built, and the documents the engine saved.
    /// </summary>
    internal class YLD : IDisposable
    {
        private readonly ArrayList entries = new ArrayList();

        /// <summary>A new empty entry; the name is not used.</summary>
        public ZLD JC(string name)
        {
            ZLD entry = new ZLD();
            entries.Add(entry);
            return entry;
        }

        /// <summary>Takes entry into the storage.</summary>
        public void NC(ZLD entry)
        {
            if (!entries.Contains(entry))
            {
                entries.Add(entry);
            }
        }

        /// <summary>Removes entry and releases its data.</summary>
        public void LC(ZLD entry)
        {
            entries.Remove(entry);
            entry.Release();
        }

        public void Dispose()
        {
            foreach (ZLD entry in entries)
            {
                entry.Release();
            }
            entries.Clear();
        }
    }
}
