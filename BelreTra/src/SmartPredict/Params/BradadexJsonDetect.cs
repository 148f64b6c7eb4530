/*
 * Newtonsoft shape of a detect entry in JSON: type, fatherId, a bbox number array, name and
 * contents arrays, and confidence.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace BelreTra.SmartPredict.Params
{
    /// <summary>
    /// Detect json 格式
    /// </summary>
    public class BradadexJsonDetect
    {
        [JsonProperty("type")]
        public string type { get; set; }

        /// <summary>
        /// The JSON key is "fatherId", but C# code must use the property name fatherld.
        /// </summary>
        [JsonProperty("fatherId")]
        public int fatherld { get; set; }

        [JsonProperty("bbox")]
        public double[]	bbox { get; set; }

        [JsonProperty("name")]
        public string[] name { get; set; }

        [JsonProperty("contents")]
        public string[] contents { get; set; }

        [JsonProperty("confidence")]
        public double confidence { get; set; }
    }
}
