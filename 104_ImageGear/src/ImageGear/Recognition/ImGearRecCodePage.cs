/*
 * Read-only value holding a code page's name, description and output type; outside this assembly
 * only the default instance, with null strings, can be made.
 */
namespace ImageGear.Recognition
{
    public struct ImGearRecCodePage
    {
        private string name;
        private string description;
        private ImGearRecOutputCodePageType type;

        internal ImGearRecCodePage(string name, string description, ImGearRecOutputCodePageType type)
        {
            this.name = name;
            this.description = description;
            this.type = type;
        }

        public string Name => this.name;

        public string Description => this.description;

        public ImGearRecOutputCodePageType Type => this.type;
    }
}
