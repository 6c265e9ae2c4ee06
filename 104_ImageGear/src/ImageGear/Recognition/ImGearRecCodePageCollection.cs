/*
 * Lists the code pages the native recognition engine reports, loading them lazily on the first
 * read of Count or the indexer. Loading walks the native first/next enumeration and asks for each
 * name's description and type. It then swaps the finished list in, so callers see either the full
 * set or nothing.
 */
using System.Collections;
using System.Text;

namespace ImageGear.Recognition
{
    public sealed class ImGearRecCodePageCollection
    {
        private ArrayList codePages = new ArrayList();

        internal ImGearRecCodePageCollection()
        {
        }

        /// <summary>
        /// An empty list doubles as the not-yet-loaded mark, so if the engine reports no code pages
        /// the enumeration runs again on every access.
        /// </summary>
        private void EnsureLoaded()
        {
            if (this.codePages.Count != 0)
                return;
            var nameBuilder = new StringBuilder(256);
            var descriptionBuilder = new StringBuilder(256);
            var loaded = new ArrayList();
            int num;
            // The first/next calls fill nameBuilder and return zero while a name was produced; any
            // other status ends the loop without raising an error. Both builders are reused across
            // iterations, and the text is read with ToString right after each call.
            for (int enumStatus = A.NativeMethods.kRecGetFirstCodePage(nameBuilder, nameBuilder.Capacity); enumStatus == 0; enumStatus = A.NativeMethods.kRecGetNextCodePage(nameBuilder, nameBuilder.Capacity))
            {
                string name = nameBuilder.ToString();
                // Each name is looked up for its description and type, and a failed lookup throws
                // partway, and nothing from this enumeration is kept.
                num = A.NativeMethods.kRecGetCodePageInfo(name, descriptionBuilder, descriptionBuilder.Capacity, out var recOutputCodePageType);
                A.RecUtils.CheckError(num);
                string description = descriptionBuilder.ToString();
                var recCodePage = new ImGearRecCodePage(name, description, recOutputCodePageType);
                loaded.Add(recCodePage);
            }
            this.codePages = loaded;
        }

        public ImGearRecCodePage this[int index]
        {
            get
            {
                this.EnsureLoaded();
                // An index outside 0..Count-1 makes ArrayList throw ArgumentOutOfRangeException.
                return (ImGearRecCodePage)this.codePages[index];
            }
        }

        public int Count
        {
            get
            {
                this.EnsureLoaded();
                return this.codePages.Count;
            }
        }
    }
}
