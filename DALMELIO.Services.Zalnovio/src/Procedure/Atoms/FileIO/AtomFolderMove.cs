/*
 * Moves or copies a source folder into a target parent folder as a procedure step, then publishes
 * the path of the resulting folder as the TargetFolder output. DoRun resolves both paths through
 * FilePathHelper. It returns an error status with its own code when the source is blank, the
 * source folder is missing or the target is blank. Path building and the transfer run inside one
 * try, so any exception there becomes an error status. Validate runs the matching blank-path
 * checks at build time.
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
    /// 文件夹移动
    /// </summary>
    public class AtomFolderMove : AtomBase
    {
        /// <summary>
        /// The same name is used to declare the output in SetDefaultOutputItems and to fill it in
        /// DoRun, so both places must stay in step.
        /// </summary>
        private const string SegTargetFolder = "TargetFolder";
        private const string SegTargetFolderDisplayName = "Target Folder";
        /// <summary>
        /// Publishes the full path of the moved or copied folder for later steps to use.
        /// </summary>
        protected override void SetDefaultOutputItems()
        {
            base.SetDefaultOutputItems();
            AddOutputItem(SegTargetFolder, true, type: typeof(string),displayName: SegTargetFolderDisplayName,isOtherItem: false);
        }
        public override IAtom Clone( )
        {
            var atom = new AtomFolderMove( );
            DoClone( atom );
            return atom;
        }

        protected override void CreateSetting( )
        {
            Setting = new AtomFolderMoveSetting( );
        }

        protected override AtomStatus DoRun()
        {
            var setting = Setting as AtomFolderMoveSetting;
            // The source may come from a reference or from a custom value, and a blank result
            // stops the step before any path is resolved.
            var folder = setting.GetReferencedData<string>(setting.Folder);
            if(string.IsNullOrWhiteSpace(folder))
            {
                SetErrorInfo("0x0045007D");
                return AtomStatus.error;
            }
            folder = FilePathHelper.GetPath(folder);
            if(!Directory.Exists(folder))
            {
                var dynamicContent = string.Format(Translate("FolderNotExist"), folder);
                SetErrorInfo("0x0045007E", dynamicContent);
                return AtomStatus.error;
            }

            // Unlike the source, the target parent is not checked for existence, because the
            // combined target folder is created further down.
            var targetParentFolder = setting.GetReferencedData(setting.TargetFolder);
            if(string.IsNullOrWhiteSpace(targetParentFolder))
            {
                SetErrorInfo("0x0045007F");
                return AtomStatus.error;
            }

            try
            {
                // This GetPath call sits inside the try, so a failure here is reported as
                // 0x00450080, whereas the source GetPath above is outside the try.
                targetParentFolder = FilePathHelper.GetPath(targetParentFolder);
                var sourceDictionaryInfo = new DirectoryInfo( folder );
                // The source folder's name is appended, so moving C:\a\src into D:\dst gives
                // D:\dst\src.
                targetParentFolder = Path.Combine( targetParentFolder, sourceDictionaryInfo.Name );
                // Built from the combined path, so the transfer destination and the published
                // output name the same folder.
                var targetDictionaryInfo = new DirectoryInfo( targetParentFolder );
                var mode = setting.Mode;
                var overWrite = setting.IsOverWrite;
                // The target is created before the move or copy, so a target that did not exist
                // before is already present when the transfer runs.
                if(!Directory.Exists(targetParentFolder))
                {
                    Directory.CreateDirectory(targetParentFolder);
                }

                // With a mode other than Move or Copy, nothing is transferred, yet the output is
                // still set and the step returns ok.
                switch (mode)
                {
                    case FileMoveModeEnum.Move:
                        // The target already exists at this point, so its contents are merged with
                        // the source; with overWrite false, a file of the same name makes the call
                        // throw.
                        FileSystem.MoveDirectory(sourceDictionaryInfo.FullName,targetDictionaryInfo.FullName , overWrite);
                        break;
                    case FileMoveModeEnum.Copy:
                        FileSystem.CopyDirectory( sourceDictionaryInfo.FullName, targetDictionaryInfo.FullName, overWrite );
                        break;
                }
                // Reached only after a successful transfer, because an exception jumps straight to
                // the catch.
                OutputItems.SetValueByName( SegTargetFolder, targetDictionaryInfo.FullName );
            }
            catch (Exception ex)
            {
                SetErrorInfo("0x00450080",$"{ex}");
                return AtomStatus.error;
            }
          
            return AtomStatus.ok;
        }

        public override bool Validate( )
        {
            var r = base.Validate( );
            var setting = Setting as AtomFolderMoveSetting;
            // Both checks always run, so a single build can report both messages.
            if(!setting.ContainsReference(setting.Folder) && string.IsNullOrWhiteSpace(setting.Folder.CustomValue))
            {
                AppendBuildMessage("0x00450081", string.Empty, InfoType.Error);
                r = false;
            }
            if(!setting.ContainsReference(setting.TargetFolder) && string.IsNullOrWhiteSpace(setting.TargetFolder.CustomValue))
            {
                AppendBuildMessage("0x00450082", string.Empty, InfoType.Error);
                r = false;
            }
            return r;
        }
       

        
    }
}
