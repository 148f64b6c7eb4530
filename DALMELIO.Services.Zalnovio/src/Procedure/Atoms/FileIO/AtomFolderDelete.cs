/*
 * Deletes a folder and everything in it as one procedure step. DoRun resolves the folder from the
 * AtomFolderDeleteSetting and makes it absolute relative to the Zalnovio folder. It requires the
 * folder to exist, then deletes it recursively. Validate checks before a run that a folder is
 * configured.
 */
using System;
using System.IO;
using DALMELIO.Core.Enums;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Models.Base.Specific.Log;
using DALMELIO.Models.Base.Specific.Procedure;

namespace DALMELIO.Services.Zalnovio.Procedure.Atoms.FileIO
{
    /// <summary>
    /// 删除文件夹Atom.
    /// </summary>
    public class AtomFolderDelete : AtomBase
    {
        public override IAtom Clone( )
        {
            var atom = new AtomFolderDelete( );
            DoClone( atom );
            return atom;
        }

        protected override void CreateSetting( )
        {
            Setting = new AtomFolderDeleteSetting();
        }

        protected override AtomStatus DoRun()
        {
            var setting = this.Setting as AtomFolderDeleteSetting;
            var folder = setting.GetReferencedData<string>(setting.Folder);
            if(string.IsNullOrWhiteSpace(folder))
            {
                SetErrorInfo("0x00450079");
                return AtomStatus.error;
            }
            folder = FilePathHelper.GetPath(folder);
            // A missing folder is always an error, even when IsIgnoreError is set, because that
            // flag only covers failures of the delete itself.
            if(!Directory.Exists(folder))
            {
                string dynamicContent = string.Format(Translate("FolderNotExist"),folder);
                SetErrorInfo("0x0045007A", dynamicContent);
                return AtomStatus.error;
            }

            bool ignoreError = setting.IsIgnoreError;
            try
            {
                // The true argument removes files and subfolders as well; without it, a non-empty
                // folder makes Delete throw.
                Directory.Delete(folder, true);
            }
            catch(Exception ex)
            {
                // Every failure is written to the running log before the flag is checked. With
                // IsIgnoreError set, the step then returns ok even though the folder, or part of
                // it, may remain.
                RunningLog.WriteError(VPModule.ZalnovioEngine, Name, Owner, "0x0045007B", $"CopFile Delete Folder :’{folder}‘ Failed.Ex:{ex}");
                if (!ignoreError)
                {
                    string dynamicContent = string.Format(Translate("DeleteFolderFailed"), folder,ex.Message);
                    SetErrorInfo("0x0045007B", dynamicContent);
                    return AtomStatus.error;
                }
            }
            return AtomStatus.ok;
        }

        public override bool Validate( )
        {
            var r = base.Validate( );
            var setting = Setting as AtomFolderDeleteSetting;
            if(!setting.ContainsReference(setting.Folder) && string.IsNullOrWhiteSpace(setting.Folder.CustomValue))
            {
                AppendBuildMessage("0x0045007C", string.Empty, InfoType.Error);
                r = false;
            }
            return r;
        }

      
        
    }
}
