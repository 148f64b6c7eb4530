/*
 * Holds the settings for one pin or slot search: Blob, PMAlign, SearchMax or a user ToolBlock,
 * chosen by Method. Serialize writes Method and BlobResult as attributes and stores only the
 * active method's Cognex parameters as a serialized string in a child element. Deserialize reads
 * that layout back and leaves the other methods' settings untouched. Setting Method to ToolBlock
 * replaces ToolBlock with a new block that has fixed terminals. Copy makes a deep copy through a
 * serialize and deserialize round trip.
 */
using Cognex.VisionPro.Blob;
using Cognex.VisionPro.PMAlign;
using Cognex.VisionPro.SearchMax;
using Cognex.VisionPro.ToolBlock;
using Cognex.VisionPro;
using System.Xml.Linq;
using DALMELIO.Core.Serialization;
using Newtonsoft.Json;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;
using DALMELIO.Models.Base.Specific.DLSetPin;

namespace DALMELIO.CognexExt.Models.Atoms.Connector
{
    /// <summary>
    /// 搜索参数类，用于引脚或槽的备选搜索策略
    /// </summary>
    public class SearchParam
    {
        #region 字段

        /// <summary>
        /// Name of the root element that Serialize produces.
        /// </summary>
        public const string SegSearchParam = "SearchParam";

        public const string SegBlobParams = "BlobParams";
        public const string SegPMAlignParams = "PMAlignParams";
        public const string SegPMAlignPatternName = "PMAlignPatternName";
        public const string SegSearchMaxParams = "SearchMaxParams";
        public const string SegSearchMaxPatternName = "SearchMaxPatternName";

        public const string SegMethod = "Method";
        public const string SegToolBlock = "ToolBlock";
        public const string SegBlobResult = "BlobResult";

        /// <summary>
        /// Terminal names that CreateToolBlock wires: an image input, plus double X and Y outputs
        /// and a bool Result output.
        /// </summary>
        public const string SegToolBlockInputImage = "Image";
        public const string SegToolBlockOutputX = "X";
        public const string SegToolBlockOutputY = "Y";
        public const string SegToolBlockOutputResult = "Result";

        /// <summary>
        /// Attribute on the PMAlign and SearchMax child elements that holds the pattern name.
        /// </summary>
        private const string SegPatternName = "PatternName";

        private SearchPinMethod _method;

        #endregion

        #region 属性
        /// <summary>
        /// Blob提取参数
        /// </summary>
        public CogBlob BlobParams { get; set; } = new CogBlob();

        /// <summary>
        /// Patten匹配参数
        /// </summary>
        public CogPMAlignRunParams PMAlignParams { get; set; } = new CogPMAlignRunParams();

        /// <summary>
        /// PMAlign模板名称
        /// </summary>
        public string PMAlignPatternName { get; set; } = string.Empty;

        /// <summary>
        /// 轮廓匹配参数
        /// </summary>
        public CogSearchMaxRunParams SearchMaxParams { get; set; } = new CogSearchMaxRunParams();

        public string SearchMaxPatternName { get; set; } = string.Empty;

        #endregion

        #region 构造函数

        /// <summary>
        /// Only this constructor adds the four extreme-coordinate runtime measures. The XML
        /// constructor keeps a plain new CogBlob unless the stored method is Blob, in which case
        /// the blob comes from the XML.
        /// </summary>
        public SearchParam()
        {
            // 添加检测参数
            CogBlob blob = BlobParams;
            blob.RunTimeMeasures.Add(new CogBlobMeasure() { Measure = CogBlobMeasureConstants.ExtremeMaxY });
            blob.RunTimeMeasures.Add(new CogBlobMeasure() { Measure = CogBlobMeasureConstants.ExtremeMinY });
            blob.RunTimeMeasures.Add(new CogBlobMeasure() { Measure = CogBlobMeasureConstants.ExtremeMinX });
            blob.RunTimeMeasures.Add(new CogBlobMeasure() { Measure = CogBlobMeasureConstants.ExtremeMaxX });
        }

        public SearchParam(XElement xml)
        {
            Deserialize(xml);
        }

        #endregion

        #region 公有方法

        public SearchPinMethod Method
        {
            get => _method;
            // Assigning the current value does nothing. Switching to ToolBlock discards any
            // existing block and creates a new one, while switching away keeps the old block.
            set
            {
                if (_method == value)
                    return;
                _method = value;
                if (_method == SearchPinMethod.ToolBlock)
                {
                    ToolBlock = CreateToolBlock();
                }
            }
        }

        public CogToolBlock ToolBlock { get; set; }
        #endregion

        /// <summary>
        /// Blob结果的选取点
        /// </summary>
        public BlobResult BlobResult { get; set; }

        #region 序列化

        /// <summary>
        /// 导出检测参数
        /// </summary>
        /// <returns></returns>
        public XElement Serialize()
        {
            // For example, with Method set to PMAlign this gives a SearchParam element with Method
            // and BlobResult attributes and one PMAlign child. That child holds a PatternName
            // attribute and the serialized run parameters as its text.
            XElement xSaveReferenceParams = new XElement(SegSearchParam);
            xSaveReferenceParams.SetAttributeValue(SegMethod, Method.ToString());
            xSaveReferenceParams.SetAttributeValue(SegBlobResult, BlobResult.ToString());
            switch (Method)
            {
                case SearchPinMethod.Blob:
                    xSaveReferenceParams.Add(new XElement("Blob", SerializeCog(BlobParams)));
                    break;
                case SearchPinMethod.PMAlign:
                    xSaveReferenceParams.Add(new XElement("PMAlign",
                        new XAttribute(SegPatternName, PMAlignPatternName),
                        SerializeCog(PMAlignParams)));
                    break;
                case SearchPinMethod.SearchMax:
                    xSaveReferenceParams.Add(new XElement("SearchMax",
                        new XAttribute(SegPatternName, SearchMaxPatternName),
                        SerializeCog(SearchMaxParams)));
                    break;
                case SearchPinMethod.ToolBlock:
                    xSaveReferenceParams.Add(new XElement(SegToolBlock, SerializeCog(ToolBlock)));
                    break;
            }
            return xSaveReferenceParams;
        }

        /// <summary>
        /// 导入检测参数
        /// </summary>
        /// <param name="xml"></param>
        public void Deserialize(XElement xml)
        {
            // Missing attributes fall back to Blob and CenterOfMass. Method is assigned before the
            // switch, so in the ToolBlock case the block created by the setter is then replaced by
            // the stored one.
            Method = XmlHelper.GetAttributeValue<SearchPinMethod>(xml, SegMethod, SearchPinMethod.Blob);
            BlobResult = XmlHelper.GetAttributeValue(xml, SegBlobResult, DALMELIO.Models.Base.Specific.DLSetPin.BlobResult.CenterOfMass);
            switch (Method)
            {
                case SearchPinMethod.Blob:
                    // The child element's text is the serialized Cognex object, and it goes
                    // through the same two-format loader as every branch.
                    BlobParams = DeserializeCog(xml.Element("Blob").Value) as CogBlob;
                    break;
                case SearchPinMethod.PMAlign:
                    PMAlignPatternName = XmlHelper.GetAttributeValue<string>(xml.Element("PMAlign"),
                        SegPatternName, string.Empty);
                    PMAlignParams = DeserializeCog(xml.Element("PMAlign").Value) as CogPMAlignRunParams;
                    break;
                case SearchPinMethod.SearchMax:
                    SearchMaxPatternName = XmlHelper.GetAttributeValue<string>(xml.Element("SearchMax"),
                        SegPatternName, string.Empty);
                    SearchMaxParams = DeserializeCog(xml.Element("SearchMax").Value) as CogSearchMaxRunParams;
                    break;
                case SearchPinMethod.ToolBlock:
                    ToolBlock = DeserializeCog(xml.Element(SegToolBlock).Value) as CogToolBlock;
                    break;
            }
        }

        /// <summary>
        /// All three parameter sets are deep-copied whatever the method, so the copy shares no
        /// Cognex objects with the source. For ToolBlock, setting Method first creates a new block,
        /// which is then replaced by a copy of this one; for other methods the copy's ToolBlock
        /// stays unset.
        /// </summary>
        public SearchParam Copy()
        {
            SearchParam copyParam = new SearchParam();
            copyParam.BlobParams = DeserializeCog(SerializeCog(BlobParams)) as CogBlob;
            copyParam.PMAlignParams = DeserializeCog(SerializeCog(PMAlignParams)) as CogPMAlignRunParams;
            copyParam.PMAlignPatternName = PMAlignPatternName;
            copyParam.SearchMaxParams = DeserializeCog(SerializeCog(SearchMaxParams)) as CogSearchMaxRunParams;
            copyParam.SearchMaxPatternName = SearchMaxPatternName;
            copyParam.Method = Method;
            copyParam.BlobResult = BlobResult;
            if (Method == SearchPinMethod.ToolBlock)
                copyParam.ToolBlock = DeserializeCog(SerializeCog(ToolBlock)) as CogToolBlock;
            return copyParam;
        }

        private string SerializeCog(object obj)
        {
            return CogSerializerHelper.SaveObjectToString(obj);

        }

        /// <summary>
        /// The helper's string format is tried first. If it yields null, the string is read as JSON
        /// for a byte array (Newtonsoft reads a quoted Base64 string this way) and loaded through
        /// CogSerializer with BinaryFormatter.
        /// </summary>
        private object DeserializeCog(string str)
        {
            var obj = CogSerializerHelper.LoadObjectFromString(str);

            if (obj == null)
            {
                //新版保存格式
                using (var msTool = new System.IO.MemoryStream(JsonConvert.DeserializeObject<byte[]>(str)))
                {
                    obj = Cognex.VisionPro.CogSerializer.LoadObjectFromStream(msTool, typeof(BinaryFormatter));
                }
            }
            return obj;
        }

        /// <summary>
        /// Called whenever Method becomes ToolBlock, so every new block exposes the terminal names
        /// declared above.
        /// </summary>
        private CogToolBlock CreateToolBlock()
        {
            CogToolBlock newToolBlock = new CogToolBlock();
            newToolBlock.Inputs.Add(new CogToolBlockTerminal(SegToolBlockInputImage, typeof(ICogImage)));
            newToolBlock.Outputs.Add(new CogToolBlockTerminal(SegToolBlockOutputX, typeof(double)));
            newToolBlock.Outputs.Add(new CogToolBlockTerminal(SegToolBlockOutputY, typeof(double)));
            newToolBlock.Outputs.Add(new CogToolBlockTerminal(SegToolBlockOutputResult, typeof(bool)));
            return newToolBlock;
        }
        #endregion
    }
}
