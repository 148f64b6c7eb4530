using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace BelreTra.SmartPredict.Params
{
    /// <summary>
    /// Holds one OCR result entry in JSON form; the keys match the detection class, so the same
    /// JSON shape maps onto either.
    /// </summary>
    public class BradadexJsonOCR
    {
        /// <summary>
        /// 类型
        /// </summary>
        [JsonProperty("type")]
        public string type { get; set; }

        /// <summary>
        /// 从属关系 
        /// </summary>

        [JsonProperty("fatherId")]
        public int fatherld { get; set; }

        /// <summary>
        /// 位置 
        /// </summary>

        [JsonProperty("bbox")]
        public double[]	bbox { get; set; }

        /// <summary>
        /// 字符类别  
        /// </summary>

        [JsonProperty("name")]
        public string[] name { get; set; }

        /// <summary>
        /// 字符内容  
        /// </summary>
        [JsonProperty("contents")]
        public string[] contents { get; set; }

        /// <summary>
        /// 置信度 
        /// </summary>
        [JsonProperty("confidence")]
        public double confidence { get; set; }

    }



}
