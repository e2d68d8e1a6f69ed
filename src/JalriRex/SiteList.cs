using System;
using System.Runtime.Serialization;

namespace JalriRex
{
    /// <summary>
    /// Shape of the cached JSON file; the same contract is used for the download and for the local
    /// copy.
    /// </summary>
    [DataContract]
    public class SiteList
    {
        [DataMember(Name = "sites")]
        public string[] Sites { get; set; }

        /// <summary>
        /// Absent in the downloaded JSON; only the local copy gets a value.
        /// </summary>
        [DataMember(Name = "expiresOn")]
        public DateTimeOffset? ExpiresOn { get; set; }
    }
}
