/*
 * Extends WPF's TextCharacters with a Run reference to a VHD object, which is set in the
 * constructor and read-only afterwards.
 */
namespace A
{
    using System.Windows.Media.TextFormatting;

    internal class VFD : TextCharacters
    {
        public VFD(string characterString, int offsetToFirstChar, int length, TextRunProperties textRunProperties, VHD run) : base(characterString, offsetToFirstChar, length, textRunProperties)
        {
            this.Run = run;
        }

        public VHD Run { get; private set; }
    }
}
