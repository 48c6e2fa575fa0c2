using System;
using System.Collections.Generic;

namespace GoogleMobileAds.Api.Mediation
{
    // Defines additional parameters to be sent in a bid request to an 
    // Ad Network.
    public abstract class MediationExtras
    {
        // Key value pairs containing the mediation extras. 
        public Dictionary<String, String> Extras { get; protected set; }

        // Default constructor.
        protected MediationExtras() { }

        // Name of Android MediationExtrasBuilder implementer class for this 
        // MediationExtras.
        public abstract string AndroidMediationExtraBuilderClassName { get; }

        // Name of iOS MediationExtrasBuilder implementer class for this 
        // MediationExtras.
        public abstract string IOSMediationExtraBuilderClassName { get; }
    }
}
