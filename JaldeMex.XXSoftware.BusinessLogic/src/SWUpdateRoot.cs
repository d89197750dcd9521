using Newtonsoft.Json;

namespace JaldeMex.XXSoftware.BusinessLogic
{
    /// <summary>
    /// mapping with SW_Update.json format
    /// </summary>
    public class SWUpdateRoot
    {
        /// <summary>
        /// The manifest wraps all update parameters in a top-level "Root" object; without this
        /// name, deserialization leaves the property null.
        /// </summary>
        [JsonProperty("Root")]
        public SWUpdateParameters SoftwareUpdateParameters { get; set; }
    }
}
