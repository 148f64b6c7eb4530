/*
 * Moves or copies a single file into a target folder as one procedure step and publishes the
 * resulting path as the TargetFile output. DoRun reads the source path and target folder from the
 * AtomFileMoveSetting supplied by CreateSetting. It turns relative paths into absolute ones
 * through FilePathHelper.GetPath. Each failure is reported as an error code plus AtomStatus.error
 * rather than thrown. Validate checks the same two inputs before a run.
 */
using System;
using System.IO;
using Microsoft.VisualBasic.FileIO;
using DALMELIO.Core.Enums;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Models.Base.Specific.Log;
using DALMELIO.Models.Base.Specific.Procedure;

namespace DALMELIO.Services.Zalnovio.Procedure.Atoms.FileIO
{
    /// <summary>
    /// 文件移动
    /// </summary>
    public class AtomFileMove : AtomBase
    {
        private const string SegTargetFile = "TargetFile";
        private const string SegTargetFileDisplayName = "Target File";
        protected override void SetDefaultOutputItems()
        {
            base.SetDefaultOutputItems();
            // Registers the TargetFile output that DoRun fills after a successful move or copy.
            AddOutputItem(SegTargetFile, true, type: typeof(string),displayName: SegTargetFileDisplayName,isOtherItem: false);
        }
        public override IAtom Clone( )
        {
            var atom = new AtomFileMove( );
            DoClone( atom );
            return atom;
        }

        protected override void CreateSetting( )
        {
            Setting = new AtomFileMoveSetting( );
        }

        protected override AtomStatus DoRun()
        {
            var setting = Setting as AtomFileMoveSetting;
            var file = setting.GetReferencedData<string>(setting.FilePath);
            if(string.IsNullOrWhiteSpace(file))
            {
                SetErrorInfo("0x00450073");
                return AtomStatus.error;
            }
            file = FilePathHelper.GetPath(file);
            if(!System.IO.File.Exists(file))
            {
                string dynamicContent = string.Format(Translate("FileNotExist"), file);
                SetErrorInfo("0x00450074", dynamicContent);
                return AtomStatus.error;
            }
            var folder = setting.GetReferencedData<string>(setting.TargetFolder);
            if(string.IsNullOrWhiteSpace(folder))
            {
                SetErrorInfo("0x00450075");
                return AtomStatus.error;
            }
            folder = FilePathHelper.GetPath(folder);
            // The destination keeps the source file name. For example, source data\a.txt and
            // folder out give ZalnovioFolder\out\a.txt when both are relative.
            var dstF = Path.Combine(folder, Path.GetFileName(file));
            var mode = setting.Mode;
            var overwrite = setting.IsOverWrite;
            // The target folder is created on demand, so a missing folder is not an error.
            if(!Directory.Exists(folder))
            {
                Directory.CreateDirectory(folder);
            }
            try
            {
                switch(mode)
                {
                    case FileMoveModeEnum.Move:
                        // The Visual Basic FileSystem methods take an overwrite flag. With
                        // IsOverWrite false, an existing file of the same name makes them throw,
                        // which lands in the catch below.
                        FileSystem.MoveFile(file, dstF, overwrite);
                        break;
                    case FileMoveModeEnum.Copy:
                        FileSystem.CopyFile(file, dstF, overwrite);
                        break;
                   
                }
            }
            catch(Exception ex)
            {
                SetErrorInfo("0x00450076", $"CopFile Failed.Src='{file}',Dst='{dstF}',Mode={mode},overwrite={overwrite} ex:{ex}");
                return AtomStatus.error;
            }
            // The output is set only on success, after the file operation has completed.
            OutputItems.SetValueByName(SegTargetFile, dstF);
            return AtomStatus.ok;
        }

        public override bool Validate( )
        {
            var r = base.Validate( );
            var setting = Setting as AtomFileMoveSetting;
            // Each input must be either a reference or a non-blank custom value. Both checks
            // always run, so every problem is reported in one pass.
            if(!setting.ContainsReference(setting.FilePath) && string.IsNullOrWhiteSpace(setting.FilePath.CustomValue))
            {
                AppendBuildMessage("0x00450077", string.Empty, InfoType.Error);
                r = false;
            }
            if(!setting.ContainsReference(setting.TargetFolder) && string.IsNullOrWhiteSpace(setting.TargetFolder.CustomValue))
            {
                AppendBuildMessage("0x00450078", string.Empty, InfoType.Error);
                r = false;
            }
            return r;
        }
        
    }
}
