/*
 * Holds ad targeting options as settable properties. Each is a reference or nullable type, so
 * unset options stay null.
 */
using System;
using System.Collections.Generic;

namespace GoogleMobileAds.Api
{
    // Represents an ad targeting request.
    public class AdRequest
    {
        public List<String> TestDevices { get; set; }

        public String TagForChildDirectedTreatment { get; set; }

        public Gender? Gender { get; set; }

        public DateTime? Birthday { get; set; }

        /// <summary>
        /// A set, so a repeated keyword is kept once.
        /// </summary>
        public HashSet<String> Keywords { get; set; }

        public String ContentURL { get; set; }
    }
}
