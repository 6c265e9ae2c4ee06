/*
 * Gives lazy, cached access to the assembly's embedded resource table and holds an optional
 * culture for lookups.
 */
namespace A
{
    using System.CodeDom.Compiler;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Globalization;
    using System.Resources;
    using System.Runtime.CompilerServices;
    using System.Security;

    [CompilerGenerated, DebuggerNonUserCode, GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "2.0.0.0")]
    internal class WEF
    {
        private static ResourceManager resourceManager;
        private static CultureInfo resourceCulture;

        internal WEF()
        {
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static ResourceManager ResourceManager
        {
            get
            {
                // Built on first access and cached in a static field, so later calls share one
                // manager.
                if (object.ReferenceEquals(resourceManager, null))
                {
                    ResourceManager manager = new ResourceManager(YEF.B(0x1c1e), typeof(WEF).Assembly);
                    resourceManager = manager;
                }
                return resourceManager;
            }
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static CultureInfo Culture
        {
            get
            {
                // Stays null until a caller sets it.
                return resourceCulture;
            }
            set
            {
                resourceCulture = value;
            }
        }
    }
}
