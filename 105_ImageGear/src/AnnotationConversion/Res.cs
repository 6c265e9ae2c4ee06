using System;

namespace AnnotationConversion
{
    /// <summary>
    /// The assembly's message resources by key. The resources are not part of this build, so a
    /// message is known by its key, which is what GetString returns.
    /// </summary>
    internal static class Res
    {
        public static string GetString(string key)
        {
            return key;
        }
    }
}
