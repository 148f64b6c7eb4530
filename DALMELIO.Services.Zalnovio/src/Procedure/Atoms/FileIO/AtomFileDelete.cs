/*
 * Deletes files from a configured folder by one of three rules, then removes subfolders that are
 * left empty. DoRun resolves and checks the folder, picks the files to delete by file age, by file
 * count or by free space on a named drive, and deletes each of them that lacks the System
 * attribute. It then sweeps empty subfolders. A blank or missing folder and a negative retention
 * always fail the run. IsIgnoreError turns an unknown rule and failed file or folder deletions
 * into logged errors that do not fail the run. Validate requires the folder to be a reference or a
 * non-blank custom value.
 */
using System;
using System.IO;
using DALMELIO.Models.Base.Specific.Log;
using DALMELIO.Core.Enums;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Models.Base.Specific.Procedure.Attributes;
using System.Linq;
using System.Collections.Generic;

namespace DALMELIO.Services.Zalnovio.Procedure.Atoms.FileIO
{
    [LicenseFlag(VPFeature.FeatureFileIO)]
    public class AtomFileDelete : AtomBase
    {
        #region Functions
        public override IAtom Clone()
        {
            var atom = new AtomFileDelete();
            DoClone(atom);
            return atom;
        }

        protected override void CreateSetting()
        {
            Setting = new AtomFileDeleteSetting();
        }

        protected override AtomStatus DoRun()
        {
            var fm = Setting as AtomFileDeleteSetting;
            // Folder may be a reference, so it is resolved first; a null, empty or whitespace
            // result fails before any path handling.
            string folder = fm.GetReferencedData(fm.Folder);
            if (string.IsNullOrWhiteSpace(folder))
            {
                SetErrorInfo("0x0045006C");
                return AtomStatus.Fail;
            }

            folder = FilePathHelper.GetPath(folder);

            bool isIgnoreError = fm.IsIgnoreError;

            // Unlike deletion errors, a missing folder fails even when IsIgnoreError is set.
            if (!Directory.Exists(folder))
            {
                var err = string.Format(Translate("FolderNotExist"), folder);
                SetErrorInfo("0x0045006D", err);
                return AtomStatus.Fail;
            }

            // A null filter is passed to GetFiles as an empty search pattern rather than null.
            var filter = fm.GetReferencedData(fm.Filter) ?? string.Empty;
            DirectoryInfo dirInfo = new DirectoryInfo(folder);
            // The same option drives both file selection and the later empty-folder sweep, so
            // subfolders are only cleaned when recursion is on.
            SearchOption opt = fm.IsInludeSubDirectory ? SearchOption.AllDirectories : SearchOption.TopDirectoryOnly;
            IEnumerable<FileInfo> deleteFile = null;
            // Time rule: files created before now minus RetentionDays are selected. With the Day
            // unit and RetentionDays 3, a run at noon Friday selects files created before noon
            // Tuesday.
            if (fm.DeleteRule == DeleteRuleEnum.Time)
            {
                int retDays = fm.GetReferencedData(fm.RetentionDays);

                if (retDays < 0)
                {
                    var err = string.Format(Translate("DaysLessZero"), retDays);
                    SetErrorInfo("0x0045006E", err);
                    return AtomStatus.Fail;
                }

                if (fm.DeleteTime == DeleteTimeEnum.Day)
                {
                    var time = DateTime.Now.AddDays(-retDays);
                    deleteFile = dirInfo.GetFiles(filter, opt).Where(f => f.CreationTime < time);
                }
                else
                {
                    // Any DeleteTime other than Day counts RetentionDays as hours.
                    var time = DateTime.Now.AddHours(-retDays);
                    deleteFile = dirInfo.GetFiles(filter, opt).Where(f => f.CreationTime < time);
                }
            }
            else if (fm.DeleteRule == DeleteRuleEnum.Num)
            {
                int maxNum = fm.GetReferencedData(fm.MaxNum);
                // Count rule keeps the newest MaxNum files. With 10 files and MaxNum 3, deleteNum
                // is 7 and the 7 oldest go. A negative MaxNum deletes all of them, and deleteNum
                // <= 0 selects none.
                List<FileInfo> fis = dirInfo.GetFiles(filter, opt).OrderBy(x => x.CreationTime).ToList();
                int deleteNum = maxNum < 0 ? fis.Count : fis.Count - maxNum;
                if (deleteNum > 0)
                {
                    deleteFile = fis.GetRange(0, deleteNum);
                }
            }
            else if (fm.DeleteRule == DeleteRuleEnum.Size)
            {
                // Space rule: AvailableSize is scaled by 1024 three times to get bytes, so 1
                // becomes 1073741824, and that is compared with the drive's free bytes.
                double size = fm.GetReferencedData(fm.AvailableSize) * 1024 * 1024 * 1024;
                // The drive must be ready and its Name must equal DiskName exactly; with no match
                // nothing is selected.
                var drive = DriveInfo.GetDrives().Where(x => x.IsReady).Where(x => x.Name == fm.DiskName).ToList().FirstOrDefault();

                if (drive != null)
                {
                    var validSpace = drive.AvailableFreeSpace;
                    if (validSpace < size)
                    {
                        List<FileInfo> fis = dirInfo.GetFiles(filter, opt).OrderBy(x => x.CreationTime).ToList();

                        long deletedSize = 0;
                        var deleteFiles = new List<FileInfo>();

                        // Oldest files are added until the projected free space reaches the
                        // target, and the file that crosses it is included. With 0.5 GB free, a 1
                        // GB target and files of 0.3 GB each, two files are selected.
                        foreach (var fi in fis)
                        {
                            deletedSize += fi.Length;
                            validSpace += fi.Length;
                            deleteFiles.Add(fi);
                            if(validSpace >= size)
                            {
                                break;
                            }
                        }

                        deleteFile = deleteFiles;
                    }
                }

            }
            else
            {
                // With IsIgnoreError the run goes on with no files selected and only the folder
                // sweep runs.
                string err = $"[{DisplayName}] Config is Error : DeleteRule Error";
                RunningLog.WriteError(VPModule.Procedure, Name, Owner, "0x0045006F", err);
                if (!isIgnoreError)
                {
                    SetErrorInfo("0x0045006F", err);
                    return AtomStatus.Fail;
                }
            }

            if (deleteFile != null && deleteFile.Count() >= 0)
            {
                foreach (var f in deleteFile)
                {
                    try
                    {
                        // Files marked System are skipped without any log entry.
                        if ((f.Attributes & FileAttributes.System) == 0)
                        {
                            f.Delete();
                        }
                    }
                    catch (Exception ex)
                    {
                        // Each failure is logged; with IsIgnoreError the loop moves on, otherwise
                        // the run fails and deletions already made stay done.
                        RunningLog.WriteError(VPModule.Procedure, Name, Owner, "0x00450070", $"[{DisplayName}] Delete File '{f.FullName}' Failed.Ex:{ex.ToString()}");
                        if (!isIgnoreError)
                        {
                            var err = string.Format(Translate("DeleteFileFailed"), f.FullName, ex.Message);
                            SetErrorInfo("0x00450070", err);
                            return AtomStatus.Fail;
                        }
                    }
                }
            }

            // The folder list is read after the file deletions, so folders those deletions emptied
            // are seen.
            var subDirs = dirInfo.GetDirectories("*", opt);

            foreach (var subDir in subDirs)
            {
                try
                {
                    // A folder is removed only when it holds no files and no subfolders at the
                    // moment it is checked.
                    if (!subDir.GetFiles().Any() && !subDir.GetDirectories().Any())
                    {
                        subDir.Delete();
                    }
                }
                catch (Exception ex)
                {
                    RunningLog.WriteError(VPModule.Procedure, Name, Owner, "0x00450071", $"[{DisplayName}] Delete Dir '{subDir.FullName}' Failed.Ex:{ex.ToString()}");
                    if (!isIgnoreError)
                    {
                        var err = $"Delete Dir '{subDir.FullName}' Failed.Ex:{ex.Message} ";
                        SetErrorInfo("0x00450071", err);
                        return AtomStatus.Fail;
                    }
                }
            }

            return AtomStatus.Success;
        }

        public override bool Validate()
        {
            bool result = base.Validate();
            var fs = Setting as AtomFileDeleteSetting;
            // The build fails when Folder is neither a reference nor a non-blank custom value.
            if (!(fs.ContainsReference(fs.Folder) || !string.IsNullOrWhiteSpace(fs.Folder.CustomValue)))
            {
                AppendBuildMessage("0x00450072");
                result = false;
            }

            return result;
        }
        #endregion
    }
}
