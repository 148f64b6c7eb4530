/*
 * Stores the folder to delete as a reference item element and the ignore-error flag as an
 * attribute of the setting element.
 */
using System.Xml.Linq;
using DALMELIO.Core.Serialization;
using DALMELIO.Models.Base.Specific.Procedure;

namespace DALMELIO.Services.Zalnovio.Procedure.Atoms.FileIO
{
    /// <summary>
    /// 删除文件夹Atom设置
    /// </summary>
    public class AtomFolderDeleteSetting : AtomInputSettingBase
    {
        private const string SegFolder = "Folder";
        /// <summary>
        /// The attribute is named IgnoreError here, while AtomFileDeleteSetting uses IsIgnoreError,
        /// so the two setting elements are not read interchangeably.
        /// </summary>
        private const string SegIgnoreError = "IgnoreError";
        public AtomFolderDeleteSetting( )
        {
            Folder = CreateRefItem<string>();
        }
        /// <summary>
        /// 文件夹
        /// </summary>
        public RefItem<string> Folder { get; }
        /// <summary>
        /// 是否忽略错误
        /// </summary>
        public bool IsIgnoreError { get; set; }
        protected override void DoDeserialize( XElement ele )
        {
            // Folder is required; if its element is absent, the chained Element call throws.
            Folder.Deserialize( ele.Element( SegFolder ).Element( RefItemBase.SegRefItem ) );
            IsIgnoreError = XmlHelper.GetAttributeValue<bool>(ele, SegIgnoreError);
        }

        protected override XElement DoSerialize( )
        {
            var ele = new XElement( SegSetting );
            ele.Add( new XElement( SegFolder , Folder.Serialize()) );
            ele.SetAttributeValue( SegIgnoreError, IsIgnoreError );
            return ele;

        }
    }
}
