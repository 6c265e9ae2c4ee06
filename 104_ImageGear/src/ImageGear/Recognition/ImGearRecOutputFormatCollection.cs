/*
 * Lists the output formats reported by the native engine, loaded lazily on the first Count or
 * indexer read. Names for which B returns true are left out. ImGearRecOutputManager.Format uses
 * the same test to refuse them, so the list and the setter agree.
 */
using System.Collections;
using System.Text;

namespace ImageGear.Recognition
{
    public sealed class ImGearRecOutputFormatCollection
    {
        private ArrayList formats = new ArrayList();

        internal ImGearRecOutputFormatCollection()
        {
        }

        /// <summary>
        /// Returns true when name equals any of seven fixed names from the string table; string ==
        /// compares ordinally and is case-sensitive.
        /// </summary>
        internal static bool B(string name)
        {
            if (!(name == A.ABF.B(5351)) && !(name == A.ABF.B(5394)) && !(name == A.ABF.B(5433)) && !(name == A.ABF.B(5484)) && !(name == A.ABF.B(5545)) && !(name == A.ABF.B(5604)))
                return name == A.ABF.B(5643);
            return true;
        }

        /// <summary>
        /// An empty list marks the not-loaded state, so if every reported format is excluded the
        /// enumeration repeats on each access. Entries are added as they are read, and the
        /// extension comes from field C of the info structure the engine fills.
        /// </summary>
        private void EnsureLoaded()
        {
            if (this.formats.Count != 0)
                return;
            var stringBuilder = new StringBuilder(256);
            int num;
            for (int enumStatus = A.NativeMethods.RecGetFirstOutputFormat(stringBuilder, stringBuilder.Capacity); enumStatus == 0; enumStatus = A.NativeMethods.RecGetNextOutputFormat(stringBuilder, stringBuilder.Capacity))
            {
                string name = stringBuilder.ToString();
                if (!ImGearRecOutputFormatCollection.B(name))
                {
                    var fafC = new A.FAF();
                    num = A.NativeMethods.RecGetOutputFormatInfo(name, out fafC);
                    A.RecUtils.CheckError(num);
                    var recOutputFormat = new ImGearRecOutputFormat(name, fafC.C);
                    this.formats.Add(recOutputFormat);
                }
            }
        }

        public ImGearRecOutputFormat this[int index]
        {
            get
            {
                this.EnsureLoaded();
                return (ImGearRecOutputFormat)this.formats[index];
            }
        }

        public int Count
        {
            get
            {
                this.EnsureLoaded();
                return this.formats.Count;
            }
        }
    }
}
