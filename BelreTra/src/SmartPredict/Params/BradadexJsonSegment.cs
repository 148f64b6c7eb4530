using Newtonsoft.Json;
using System.Windows.Forms;

namespace BelreTra.SmartPredict.Params
{
    /// <summary>
    /// Maps one segment record of the native JSON result; JSON keys come from the JsonProperty
    /// attributes, so property names may be renamed freely but the attribute strings must match the
    /// native output exactly, including the embedded spaces.
    /// </summary>
    public class BradadexJsonSegment
    {
        /// <summary>
        /// 几何图形类型: polygon, rectangle, circle, line, point
        /// </summary>
        [JsonProperty("type")]
        public string type { get; set; }

        /// <summary>
        /// 父节点(不包括父亲-自己)
        /// </summary>
        [JsonProperty("fatherId")]
        public int fatherld { get; set; }

        /// <summary>
        /// 顶点数量
        /// </summary>
        [JsonProperty("vertex number")]
        public int vertexNumber { get; set; }

        /// <summary>
        /// 五边形(xn,yn)顺时针格式: x0,y0,x1,y1,...
        /// </summary>
        [JsonProperty("vertex")]
        public double[] vertex { get; set; }

        /// <summary>
        /// 表示大矩形框(x,y,h,w)
        /// </summary>
        [JsonProperty("bbox")]
        public double[] bbox { get; set; }//表示大矩形框(x,y,h,w)

        /// <summary>
        /// 分割结果层名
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

    /// <summary>
    /// Image-level summary record; "image width", "image height" and "label number" contain spaces,
    /// so they only bind through the attributes shown.
    /// </summary>
    public class BradadexJsonString
    {
        /// <summary>
        /// 图像宽
        /// </summary>
        [JsonProperty("image width")]
        public double imageWidth { get; set; }

        /// <summary>
        /// 图像高
        /// </summary>
        [JsonProperty("image height")]
        public double imageHidth { get; set; }

        /// <summary>
        /// 标签数量
        /// </summary>
        [JsonProperty("label number")]
        public int labelNumber { get; set; }

        /// <summary>
        /// 时间
        /// </summary>
        [JsonProperty("date")]
        public string date { get; set; }

        /// <summary>
        /// 版本
        /// </summary>
        [JsonProperty("version")]
        public string version { get; set; }
    }
}
