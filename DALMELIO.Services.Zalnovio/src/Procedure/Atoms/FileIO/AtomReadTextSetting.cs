/*
 * Holds the file path and length reference items and the encoding name for the text-reading step,
 * and converts them to and from the setting element.
 */
using System.Xml.Linq;
using DALMELIO.Core.Serialization;
using DALMELIO.Models.Base.Specific.Procedure;

namespace DALMELIO.Services.Zalnovio.Procedure.Atoms.FileIO
{
    /// <summary>
    /// 读取文本文件
    /// </summary>
    public class AtomReadTextSetting : AtomInputSettingBase
    {
        private const string SegLength = "Length";
        private const string SegFilePath = "FilePath";
        private const string SegTextCode = "TextCode";

        public AtomReadTextSetting( )
        {
            FilePath = CreateRefItem<string>( );
            Length = CreateRefItem<int>( );
            // TextCode starts as UTF8. Any value outside TextCodeHelper.Codes, including null, is
            // later read as UTF-8 by GetEncoding.
            TextCode = TextCodeHelper.DefaultCode;
        }
        /// <summary>
        /// 文件路径
        /// </summary>
        public RefItem<string> FilePath { get; }
        /// <summary>
        /// 长度
        /// </summary>
        public RefItem<int> Length { get; }
        /// <summary>
        /// 编码
        /// </summary>
        public string TextCode { get; set; }

        protected override void DoDeserialize( XElement ele )
        {
            // FilePath and Length are required elements, while TextCode is read from an attribute
            // with no default argument.
            FilePath.Deserialize( ele.Element( SegFilePath ).Element( RefItemBase.SegRefItem ) );
            Length.Deserialize( ele.Element( SegLength ).Element( RefItemBase.SegRefItem ) );
            TextCode = XmlHelper.GetAttributeValue<string>(ele, SegTextCode);
        }
        protected override XElement DoSerialize( )
        {
            XElement r = new XElement( SegSetting );
            r.Add( new XElement( SegFilePath ,FilePath.Serialize()));
            r.Add( new XElement( SegLength ,Length.Serialize()));
            // Only TextCode is an attribute; the two reference items are nested elements.
            r.SetAttributeValue(SegTextCode,TextCode);
            return r;
        }
    }
}
