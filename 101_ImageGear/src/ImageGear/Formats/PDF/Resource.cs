using System.Resources;

namespace ImageGear.Formats.PDF
{
    /// <summary>
    /// The strings of the PDF component by name, from its resource (Resource.resx). A name the
    /// resource does not hold comes back as itself.
    /// </summary>
    internal static class Resource
    {
        private static readonly ResourceManager resources = new ResourceManager("ImageGear.Formats.PDF.Resource", typeof(Resource).Assembly);

        internal static string GetString(string name)
        {
            return resources.GetString(name) ?? name;
        }
    }
}
