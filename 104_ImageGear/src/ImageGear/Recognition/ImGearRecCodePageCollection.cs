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
        /// Filled once from the engine's enumeration; a return code of 0 moves to the next entry
        /// and any other code ends the loop. An empty result is enumerated again on every access.
        /// </summary>
        private void EnsureLoaded()
        {
            if (this.codePages.Count != 0)
                return;
            var stringBuilder1 = new StringBuilder(256);
            var stringBuilder2 = new StringBuilder(256);
            var loaded = new ArrayList();
            int num1;
            for (int num2 = A.NativeMethods.kRecGetFirstCodePage(stringBuilder1, stringBuilder1.Capacity); num2 == 0; num2 = A.NativeMethods.kRecGetNextCodePage(stringBuilder1, stringBuilder1.Capacity))
            {
                string str1 = stringBuilder1.ToString();
                // Each name is looked up for its description and type, and a failed lookup throws
                // partway, and nothing from this enumeration is kept.
                num1 = A.NativeMethods.kRecGetCodePageInfo(str1, stringBuilder2, stringBuilder2.Capacity, out var recOutputCodePageType);
                A.RecUtils.CheckError(num1);
                string str2 = stringBuilder2.ToString();
                var recCodePage = new ImGearRecCodePage(str1, str2, recOutputCodePageType);
                loaded.Add(recCodePage);
            }
            this.codePages = loaded;
        }

        public ImGearRecCodePage this[int index]
        {
            get
            {
                this.EnsureLoaded();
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
