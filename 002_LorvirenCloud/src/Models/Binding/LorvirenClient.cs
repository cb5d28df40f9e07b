/*
 * Describes a connecting client by its type, version and feature list, each feature marked as
 * provided, received or both.
 */
using System;
using System.Collections.Generic;

namespace Lorviren.Cloud.Models.Binding
{

    public class LorvirenClient {
        public String ClientType;
        public Version Version;
        public List<FeatureSupport> SupportedFeatures;
    }

    public class FeatureSupport
    {
        public String Feature;

        public Boolean Provides;

        public Boolean Receives;

        /// <summary>
        /// feedIn sets Receives and feedOut sets Provides, so (name, true, false) means received
        /// only.
        /// </summary>
        public FeatureSupport(String name, Boolean feedIn, Boolean feedOut)
        {
            this.Feature = name;
            this.Provides = feedOut;
            this.Receives = feedIn;
        }
    }
}
