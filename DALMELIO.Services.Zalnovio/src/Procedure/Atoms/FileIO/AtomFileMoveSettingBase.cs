/*
 * Holds the settings common to moving a file or a folder: the target folder reference, the move
 * mode and the overwrite flag. Subclasses call DoDeserialize and DoSerialize on this class first,
 * then add their own source element to the same setting element.
 */
using System.Xml.Linq;
using DALMELIO.Core.Serialization;
using DALMELIO.Models.Base.Specific.Procedure;

namespace DALMELIO.Services.Zalnovio.Procedure.Atoms.FileIO
{
    /// <summary>
    /// 移动文件或文件夹配置
    /// </summary>
    public abstract class AtomFileMoveSettingBase : AtomInputSettingBase
    {
        private const string SegTargetFolder = "TargetFolder";
        private const string SegMode = "Mode";
        private const string SegIsOverWrite = "IsOverWrite";
        public AtomFileMoveSettingBase( )
        {
            TargetFolder = CreateRefItem<string>( );
        }

        /// <summary>
        /// 目标文件夹
        /// </summary>
        public RefItem<string> TargetFolder { get; }
        /// <summary>
        /// 移动方式
        /// </summary>
        public FileMoveModeEnum Mode { get; set; }
        /// <summary>
        /// 目标文件夹已存在同名文件时，是否存覆盖
        /// </summary>
        public bool IsOverWrite { get; set; }

        protected override void DoDeserialize( XElement ele )
        {
            TargetFolder.Deserialize( ele.Element( SegTargetFolder ).Element(RefItemBase.SegRefItem));
            // Move is passed as the default mode. Unlike the attributes, TargetFolder must be
            // present as an element, or the chained Element call throws.
            Mode = XmlHelper.GetAttributeValue<FileMoveModeEnum>(ele,SegMode,FileMoveModeEnum.Move);
            IsOverWrite = XmlHelper.GetAttributeValue<bool>( ele, SegIsOverWrite);
        }
        protected override XElement DoSerialize( )
        {
            // Creates the root setting element that subclasses append to.
            var ele = new XElement( SegSetting );
            ele.Add( new XElement( SegTargetFolder, TargetFolder .Serialize()));
            ele.SetAttributeValue( SegMode, Mode );
            ele.SetAttributeValue( SegIsOverWrite, IsOverWrite );
            return ele;
        }
    }
}
