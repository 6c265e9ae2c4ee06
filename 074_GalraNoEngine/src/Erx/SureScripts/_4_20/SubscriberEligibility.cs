/*
 * Holds an eligibility request type, starting empty, and a service date starting at the utility
 * default date.
 */
using System;

namespace GalraNo.Engine.Erx.SureScripts._4_20
{
    public class SubscriberEligibility
    {
        public SubscriberEligibility()
        {
            ServiceDate = Utility.DefaultDate();
            RequestType = string.Empty;
        }
        public string RequestType { get; set; }
        public DateTime ServiceDate { get; set; }
    }
}
