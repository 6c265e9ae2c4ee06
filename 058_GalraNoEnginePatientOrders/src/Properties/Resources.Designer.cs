namespace GalraNo.Engine.PatientOrders.Properties {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {
        private static global::System.Resources.ResourceManager resourceMan;
        private static global::System.Globalization.CultureInfo resourceCulture;
        internal Resources() {
        }
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("GalraNo.Engine.PatientOrders.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        internal static string EmptyPersonGuid1 {
            get {
                return ResourceManager.GetString("EmptyPersonGuid1", resourceCulture);
            }
        }
        internal static string EmptyOrderGuid1 {
            get {
                return ResourceManager.GetString("EmptyOrderGuid1", resourceCulture);
            }
        }
        internal static string EmptyFilterObject1 {
            get {
                return ResourceManager.GetString("EmptyFilterObject1", resourceCulture);
            }
        }
        internal static string InternalErrorNullResultsList1 {
            get {
                return ResourceManager.GetString("InternalErrorNullResultsList1", resourceCulture);
            }
        }
    }
}
