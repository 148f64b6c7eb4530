/*
 * Newtonsoft shape of a classify entry in JSON: a type string, name and contents string arrays,
 * and a confidence number, each under its lowercase key.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace BelreTra.SmartPredict.Params
{
    /// <summary>
    /// Classify json 格式
    /// </summary>
    public class BradadexJsonClassify
    {
        [JsonProperty("type")]
        public string type { get; set; }

        [JsonProperty("name")]
        public string[] name { get; set; }

        [JsonProperty("contents")]
        public string[] contents { get; set; }

        [JsonProperty("confidence")]
        public double confidence { get; set; }
    }

}
