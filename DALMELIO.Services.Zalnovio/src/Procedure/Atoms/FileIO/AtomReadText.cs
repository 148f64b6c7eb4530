/*
 * Reads text from a file as one procedure step and publishes it as the Value output. DoRun
 * resolves the path through FilePathHelper and picks the encoding named in the setting via
 * TextCodeHelper. Depending on Length, it reads the whole file, nothing, or a leading number of
 * characters.
 */
using System.IO;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Models.Base.Specific.Procedure;

namespace DALMELIO.Services.Zalnovio.Procedure.Atoms.FileIO
{
    /// <summary>
    /// 读取文本文件
    /// </summary>
    public class AtomReadText : AtomBase
    {
        private const string SegDefaultOutputItem = "Value";
        private const string SegDefaultOutputItemDisplayName = "Value";
        protected override void SetDefaultOutputItems()
        {
            base.SetDefaultOutputItems();
            AddOutputItem(SegDefaultOutputItem, true, type: typeof(string), displayName: SegDefaultOutputItemDisplayName, isOtherItem: false);
        }
        public override IAtom Clone( )
        {
            var atom = new AtomReadText( );
            DoClone( atom );
            return atom;
        }

        protected override void CreateSetting( )
        {
            Setting = new AtomReadTextSetting( );
        }

        protected override AtomStatus DoRun()
        {
            var setting = Setting as AtomReadTextSetting;
            var file = setting.GetReferencedData<string>(setting.FilePath);
            file = FilePathHelper.GetPath(file);
            if(!File.Exists(file))
            {
                string dynamicContent = string.Format(Translate("FileNotExist"), file);
                SetErrorInfo("0x00450083", dynamicContent );
                return AtomStatus.error;
            }
            // Length counts characters, not bytes. A value below zero reads the whole file, zero
            // gives an empty string, and a positive value reads at most that many characters.
            var length = setting.GetReferencedData<int>(setting.Length);
            var encode = TextCodeHelper.GetEncoding(setting.TextCode);
            string txt = string.Empty;

            using var fileStream = new FileStream(file, FileMode.Open,FileAccess.Read);
            // This StreamReader constructor also checks for a byte-order mark, which can override
            // the encoding chosen in the setting.
            using var sr = new StreamReader(fileStream,encode);
            if (length < 0)
            {
                txt = sr.ReadToEnd();
            }
            else if (length == 0)
            {
                txt = string.Empty;
            }
            else
            {
                // For example, Length 5 on a file holding Hello, world gives Hello. A file shorter
                // than Length yields fewer characters.
                char[] buffer = new char[length];
                int charCount = sr.Read(buffer, 0, length);
                // The characters read are encoded and then decoded again with the same encoding
                // before being stored as the output.
                byte[] bytes = encode.GetBytes(buffer, 0, charCount);
                txt = encode.GetString(bytes);
            }
            OutputItems.SetValueByName(SegDefaultOutputItem, txt);
            return AtomStatus.ok;
        }

        public override bool Validate( )
        {
            var r = base.Validate( );
            var setting = Setting as AtomReadTextSetting;
            if(!setting.ContainsReference(setting.FilePath) && string.IsNullOrWhiteSpace(setting.FilePath.CustomValue))
            {
                AppendBuildMessage("0x00450084", string.Empty, InfoType.Error);
                r = false;
            }
            return r;
        }
       
        
    }
}
