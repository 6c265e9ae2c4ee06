namespace GalraNo.Manager.Api.PatientAllergy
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
                    resourceMan = new global::System.Resources.ResourceManager("GalraNo.Manager.Api.PatientAllergy.Resources", typeof(Resources).Assembly);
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
    }
}
