/*
 * Holds the pin-location search setup: which method is active, how blob results are taken, and one
 * opaque parameter object per method (Blob, PMAlign, SearchMax, ToolBlock). The parameter objects
 * are created and turned into strings only through the injected ISearchPinExecutor, so the
 * executor defines their real types and text form. Serialize writes just the active method's
 * parameters as child element text and Deserialize rebuilds just that one. Copy deep-copies by
 * serializing each parameter and creating a new one from the string.
 */
using System;
using System.Xml.Linq;
using DALMELIO.Core.Serialization;

namespace DALMELIO.Models.Base.Specific.DLSetPin
{
    /// <summary>
    /// Pin定位
    /// </summary>
    public class SearchParam : IDisposable
    {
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
        /// ToolBlock  的程序参数
        /// </summary>
        public const string SegToolBlockInputImage = "Image";
        public const string SegToolBlockOutputX = "X";
        public const string SegToolBlockOutputY = "Y";
        public const string SegToolBlockOutputResult = "Result";
        /// <summary>
        /// PMAlign的PatternName
        /// </summary>
        public string PMAlignPatternName { get; set; } = string.Empty;

        /// <summary>
        /// Builds default Blob, PMAlign and SearchMax parameters by asking the executor with an
        /// empty string; ToolBlock is only created once Method is set to ToolBlock.
        /// </summary>
        public SearchParam(ISearchPinExecutor searchPinService)
        {
            SearchPinService = searchPinService;
            BlobParams = this.SearchPinService.CreatePinParameter(SearchPinMethod.Blob, string.Empty);
            PMAlignParams = this.SearchPinService.CreatePinParameter(SearchPinMethod.PMAlign, string.Empty);
            SearchMaxParams = this.SearchPinService.CreatePinParameter(SearchPinMethod.SearchMax, string.Empty);
        }

        /// <summary>
        /// Only the parameters of the method stored in xml are rebuilt; the other parameter
        /// properties stay null.
        /// </summary>
        public SearchParam(ISearchPinExecutor searchPinService, XElement xml)
        {
            SearchPinService = searchPinService;
            this.Deserialize(xml);
        }

        /// <summary>
        /// blob
        /// </summary>
        public object BlobParams { get; set; }

        /// <summary>
        /// pm align
        /// </summary>
        public object PMAlignParams { get; set; }
        /// <summary>
        /// search max
        /// </summary>
        public object SearchMaxParams { get; set; }
        /// <summary>
        /// search max
        /// </summary>
        public string SearchMaxPatternName { get; set; }
        private SearchPinMethod _method;
        /// <summary>
        /// 搜索方式
        /// </summary>
        public SearchPinMethod Method
        {
            get => _method;
            // Assigning the current value does nothing. Switching to ToolBlock replaces ToolBlock
            // with a fresh default from the executor, discarding any earlier one, while switching
            // to another method leaves ToolBlock as it was.
            set
            {
                if (_method == value)
                    return;
                _method = value;
                if (_method == SearchPinMethod.ToolBlock)
                    this.ToolBlock = this.SearchPinService.CreatePinParameter(_method, string.Empty);
            }
        }

        public object ToolBlock { get; set; }

        public BlobResult BlobResult { get; set; }

        private ISearchPinExecutor SearchPinService { get; set; }
        /// <summary>
        /// Writes Method and BlobResult as enum names, then one child element for the active method
        /// holding the executor's string for its parameters. PMAlign and SearchMax also keep their
        /// pattern name in a PatternName attribute, a null SearchMax name being written as empty. A
        /// Method outside the four cases gets no child element.
        /// </summary>
        public XElement Serialize()
        {
            XElement xml = new XElement(SegSearchParam);
            xml.SetAttributeValue(SegMethod, Method.ToString());
            xml.SetAttributeValue(SegBlobResult, this.BlobResult.ToString());
            switch (this.Method)
            {
                case SearchPinMethod.Blob:
                    xml.Add(new XElement("Blob", SerializeCog(SearchPinMethod.Blob, this.BlobParams)));
                    break;
                case SearchPinMethod.PMAlign:
                    xml.Add(new XElement("PMAlign",
                        new XAttribute("PatternName", this.PMAlignPatternName),
                        SerializeCog(SearchPinMethod.PMAlign, this.PMAlignParams)));
                    break;
                case SearchPinMethod.SearchMax:
                    xml.Add(new XElement("SearchMax",
                        new XAttribute("PatternName", this.SearchMaxPatternName ?? string.Empty),
                        SerializeCog(SearchPinMethod.SearchMax, this.SearchMaxParams)));
                    break;
                case SearchPinMethod.ToolBlock:
                    xml.Add(new XElement(SegToolBlock, SerializeCog(SearchPinMethod.ToolBlock, this.ToolBlock)));
                    break;
            }
            return xml;
        }

        /// <summary>
        /// Method falls back to Blob and BlobResult to CenterOfMass when their attributes are
        /// absent. The child element for the chosen method must be present, since its text is read
        /// without a null check. Setting Method to ToolBlock first creates a default ToolBlock,
        /// which the deserialized one then replaces.
        /// </summary>
        public void Deserialize(XElement xml)
        {
            this.Method = xml.GetAttributeValue(SegMethod, SearchPinMethod.Blob);
            this.BlobResult = xml.GetAttributeValue(SegBlobResult, DALMELIO.Models.Base.Specific.DLSetPin.BlobResult.CenterOfMass);
            switch (this.Method)
            {
                case SearchPinMethod.Blob:
                    this.BlobParams = this.DeserializeCog(SearchPinMethod.Blob, xml.Element("Blob").Value);
                    break;
                case SearchPinMethod.PMAlign:
                    this.PMAlignPatternName = xml.Element("PMAlign").GetAttributeValue("PatternName", string.Empty);
                    this.PMAlignParams = this.DeserializeCog(SearchPinMethod.PMAlign,
                        xml.Element("PMAlign").Value);
                    break;
                case SearchPinMethod.SearchMax:
                    this.SearchMaxPatternName = xml.Element("SearchMax").GetAttributeValue("PatternName", string.Empty);
                    this.SearchMaxParams = this.DeserializeCog(SearchPinMethod.SearchMax,
                        xml.Element("SearchMax").Value);
                    break;
                case SearchPinMethod.ToolBlock:
                    this.ToolBlock = this.DeserializeCog(SearchPinMethod.ToolBlock, xml.Element(SegToolBlock).Value);
                    break;
            }
        }

        /// <summary>
        /// Each parameter object is copied by serializing it with the executor and creating a new
        /// one from that text, so the copy shares no parameter instance with this one; the pattern
        /// names and BlobResult are assigned directly.
        /// </summary>
        public SearchParam Copy()
        {
            SearchParam newParam = new SearchParam(this.SearchPinService);
            newParam.BlobParams = this.DeserializeCog(SearchPinMethod.Blob, this.SerializeCog(SearchPinMethod.Blob, this.BlobParams));
            newParam.PMAlignParams = this.DeserializeCog(SearchPinMethod.PMAlign, this.SerializeCog(SearchPinMethod.PMAlign, this.PMAlignParams));
            newParam.PMAlignPatternName = this.PMAlignPatternName;
            newParam.SearchMaxParams = this.DeserializeCog(SearchPinMethod.SearchMax, this.SerializeCog(SearchPinMethod.SearchMax, this.SearchMaxParams));
            newParam.SearchMaxPatternName = this.SearchMaxPatternName;
            // Method is set before ToolBlock is copied because switching to ToolBlock makes the
            // setter replace ToolBlock with a default; copying ToolBlock first would lose it.
            newParam.Method = this.Method;
            newParam.BlobResult = this.BlobResult;
            if (this.Method == SearchPinMethod.ToolBlock) newParam.ToolBlock = this.DeserializeCog(SearchPinMethod.ToolBlock, this.SerializeCog(SearchPinMethod.ToolBlock, this.ToolBlock));
            return newParam;
        }
        /// <summary>
        /// Copy and Deserialize rely on the string this returns for a method being accepted by
        /// DeserializeCog for the same method.
        /// </summary>
        private string SerializeCog(SearchPinMethod method, object obj)
        {
            return this.SearchPinService.SerializePinParameter(method, obj);
        }

        private object DeserializeCog(SearchPinMethod method, string str)
        {
            return this.SearchPinService.CreatePinParameter(method, str);
        }

        public void Dispose()
        {
        }
    }
}
