namespace ImageGear.Formats{
    public sealed class ImGearCommonFormats{
        
        private ImGearCommonFormats(){
        }
        
        /// <summary>
        /// Validates the licence first, then registers the same handlers in both filter lists.
        /// </summary>
        public static void Initialize(){
            ImageGear.Core.ImGearLicense.I(ImageGear.Internal.LicenseComponent.Formats, global::A.KBC.B(9731));
            AddFilters(ImGearFileFormats.Filters);
            AddFilters(ImGearFileFormats.M);
        }
        
        /// <summary>
        /// The order of registration here sets each handler's index in the list.
        /// </summary>
        private static void AddFilters(ImGearFileFilters filters){
            // HAC, another version's JPEG codec and filter in one class, is in no file: here they are
            // PZB and NVB, registered below.
            //int index1 = filters.Add(new global::A.HAC());
            filters.Add(new global::A.GTB());
            int index2 = filters.Add(new global::A.NVB());
            filters.Add(new global::A.MWB());
            int index3 = filters.Add(new global::A.MUB());
            int index4 = filters.Add(new global::A.ZWB());
            int index5 = filters.Add(new global::A.ESB());
            filters.Add(new global::A.VVB());
            filters.Add(new global::A.YZB());
        }
    }
}
