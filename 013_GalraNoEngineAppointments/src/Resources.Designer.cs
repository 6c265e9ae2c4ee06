namespace GalraNo.Engine.Appointments {
    /// <summary>
    ///   The messages of the appointment checks, read from Resources.resx.
    /// </summary>
    internal class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("GalraNo.Engine.Appointments.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }
        
        internal static string AddingApptError {
            get {
                return ResourceManager.GetString("AddingApptError");
            }
        }
        
        internal static string UpdatingApptError {
            get {
                return ResourceManager.GetString("UpdatingApptError");
            }
        }
        
        internal static string DeletingApptError {
            get {
                return ResourceManager.GetString("DeletingApptError");
            }
        }
        
        internal static string ApptIsNull {
            get {
                return ResourceManager.GetString("ApptIsNull");
            }
        }
        
        internal static string ApptDateRequired {
            get {
                return ResourceManager.GetString("ApptDateRequired");
            }
        }
        
        internal static string ApptDurationRequired {
            get {
                return ResourceManager.GetString("ApptDurationRequired");
            }
        }
        
        internal static string ApptEventIdRequired {
            get {
                return ResourceManager.GetString("ApptEventIdRequired");
            }
        }
        
        internal static string ApptPersonIdRequired {
            get {
                return ResourceManager.GetString("ApptPersonIdRequired");
            }
        }
        
        internal static string ApptLocationIdRequired {
            get {
                return ResourceManager.GetString("ApptLocationIdRequired");
            }
        }
        
        internal static string ApptRoomTooLong {
            get {
                return ResourceManager.GetString("ApptRoomTooLong");
            }
        }
        
        internal static string ApptStatusTooLong {
            get {
                return ResourceManager.GetString("ApptStatusTooLong");
            }
        }
        
        internal static string ApptResourcesRequired {
            get {
                return ResourceManager.GetString("ApptResourcesRequired");
            }
        }
        
        internal static string ApptUniqueIdRequired {
            get {
                return ResourceManager.GetString("ApptUniqueIdRequired");
            }
        }
        
        internal static string ValidResourcesRequired {
            get {
                return ResourceManager.GetString("ValidResourcesRequired");
            }
        }
        
        internal static string ValidEventIdRequired {
            get {
                return ResourceManager.GetString("ValidEventIdRequired");
            }
        }
        
        internal static string ValidApptIdRequired {
            get {
                return ResourceManager.GetString("ValidApptIdRequired");
            }
        }
        
        internal static string CannotDeleteAppt {
            get {
                return ResourceManager.GetString("CannotDeleteAppt");
            }
        }
        
        internal static string CannotUnlinkAppt {
            get {
                return ResourceManager.GetString("CannotUnlinkAppt");
            }
        }
    }
}
