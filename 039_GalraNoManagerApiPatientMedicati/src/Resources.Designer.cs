namespace GalraNo.Manager.Api.PatientMedication
{
    /// <summary>
    /// The manager's messages (Resources.resx).
    /// </summary>
    internal class Resources {

        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("GalraNo.Manager.Api.PatientMedication.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        internal static string ExceptionEncounterAddPermsDenied {
            get {
                return ResourceManager.GetString("ExceptionEncounterAddPermsDenied", resourceCulture);
            }
        }

        internal static string ExceptionEncounterNotAvailable {
            get {
                return ResourceManager.GetString("ExceptionEncounterNotAvailable", resourceCulture);
            }
        }

        internal static string NO_PERMISSION {
            get {
                return ResourceManager.GetString("NO_PERMISSION", resourceCulture);
            }
        }
    }
}
