/*
 * Read-only value naming one output format the engine supports, with the file extension the engine
 * gives for it by default.
 */
namespace ImageGear.Recognition
{
    public struct ImGearRecOutputFormat
    {
        private string name;
        private string defaultFileExtension;

        internal ImGearRecOutputFormat(string name, string defaultFileExtension)
        {
            this.name = name;
            this.defaultFileExtension = defaultFileExtension;
        }

        public string Name => this.name;

        public string DefaultFileExtension => this.defaultFileExtension;
    }
}
