/*
 * Plain data classes that Newtonsoft.Json fills from a software update description: one parameter
 * set holding a list of versions, each with release notes in several languages. Nothing here
 * validates or converts values, so dates, hashes and status stay as strings, and a key missing
 * from the JSON leaves its property null.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace JaldeMex.XXSoftware.BusinessLogic
{
    /// <summary>
    /// parameters for Software Update
    /// </summary>
    public class SWUpdateParameters
    {
        [JsonProperty("name")]
        public string name { get; set; }

        [JsonProperty("author")]
        public string author { get; set; }

        [JsonProperty("formatDate")]
        public string formatDate { get; set; }

        [JsonProperty("hashType")]
        public string hashType { get; set; }

        /// <summary>
        /// One entry per version, in the same order as the JSON array.
        /// </summary>
        [JsonProperty("versions")]
        public List<VersionParameter> versions { get; set; }
    }

    public class VersionParameter
    {
        [JsonProperty("version")]
        public string version { get; set; }

        [JsonProperty("startDate")]
        public string startDate { get; set; }

        [JsonProperty("expiryDate")]
        public string expiryDate { get; set; }

        [JsonProperty("status")]
        public string status { get; set; }

        [JsonProperty("criticity")]
        public string criticity { get; set; }

        [JsonProperty("profile")]
        public string profile { get; set; }

        [JsonProperty("downloadURL")]
        public string downloadURL { get; set; }

        /// <summary>
        /// Held as text; the algorithm it belongs to is named by hashType on the parent object.
        /// </summary>
        [JsonProperty("hashValue")]
        public string hashValue { get; set; }

        [JsonProperty("releaseNotes")]
        public ReleaseNote releaseNotes { get; set; }

        /// <summary>
        /// Version strings with no check that they match any entry in versions.
        /// </summary>
        [JsonProperty("preVersions")]
        public List<string> preVersions { get; set; }
    }

    public class ReleaseNote
    {
        [JsonProperty("en")]
        public string en { get; set; }
        [JsonProperty("fr")]
        public string fr { get; set; }
        [JsonProperty("de")]
        public string de { get; set; }
        [JsonProperty("es")]
        public string es { get; set; }
        [JsonProperty("it")]
        public string it { get; set; }
        /// <summary>
        /// A C# identifier can't contain the hyphen in "zh-Hans", so the attribute maps that key to
        /// this name.
        /// </summary>
        [JsonProperty("zh-Hans")]
        public string zhHans { get; set; }
    }
}
