/*
 * Writes one line of CSV text, optionally preceded by a header row, to a file in a configured
 * folder. DoRun takes the folder and file name from the AtomWriteCsvSetting and adds the .csv
 * extension when it is missing. It resolves a relative folder against the Zalnovio folder and
 * creates it if needed. It then writes through a FileStream whose FileMode comes from
 * FileWriteModeHelper. Validate checks the configured folder, file name and content before a run.
 */
using System.IO;
using System.Text;
using DALMELIO.Core;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Models.Base.Specific.Procedure;

namespace DALMELIO.Services.Zalnovio.Procedure.Atoms.FileIO
{
    /// <summary>
    /// 写入CSV文件
    /// </summary>
    public class AtomWriteCsv : AtomBase
    {
        public const string FileExtension = ".csv";
        public override IAtom Clone()
        {
            var atom = new AtomWriteCsv();
            DoClone(atom);
            return atom;
        }

        protected override void CreateSetting()
        {
            Setting = new AtomWriteCsvSetting() ;
        }

        protected override AtomStatus DoRun()
        {
            var setting = Setting as AtomWriteCsvSetting;
            var folder = setting.CsvSaveFolder;
            if (string.IsNullOrWhiteSpace(folder))
            {
                SetErrorInfo("0x00450085");
                return AtomStatus.error;
            }
            var name = setting.GetReferencedData(setting.FileName);
            if (string.IsNullOrWhiteSpace(name))
            {
                SetErrorInfo("0x00450086");
                return AtomStatus.error;
            }
            // The extension test ignores case: report becomes report.csv, while DATA.CSV stays as
            // it is.
            if (!name.EndsWith(FileExtension, System.StringComparison.OrdinalIgnoreCase))
            {
                name += FileExtension;
            }

            if (!Path.IsPathRooted(folder))
            {
                folder = Path.Combine(ServiceManager.Instance.GetService<IZalnovioService>().ZalnovioFolder, folder);
            }
            if (!Directory.Exists(folder))
            {
                Directory.CreateDirectory(folder);
            }

            var txt = setting.GetReferencedData(setting.Content);
            txt = (txt ?? string.Empty);
            // EndChar is appended to the content before WriteLine adds its own line break, so each
            // run ends with EndChar followed by a newline.
            txt += setting.EndChar ?? string.Empty;
            // CreateNew maps to FileMode.Create, which replaces an existing file, and Append maps
            // to FileMode.Append. Any other value also maps to Create.
            var mode = FileWriteModeHelper.GetFileMode(setting.Mode);
            var file = Path.Combine(folder, name);
            var fileInfo = new FileInfo(file);
            string headtext = string.Empty;
            // Because && binds tighter than ||, the header is written when appending to a missing
            // or empty file, or in CreateNew mode. In either case it is written only if Headers is
            // not empty.
            if ((setting.Mode == FileWriteModeEnum.Append && (!fileInfo.Exists || fileInfo.Length == 0) ||
                setting.Mode == FileWriteModeEnum.CreateNew) && setting.Headers.Count > 0)
            {
                StringBuilder stringBuilder = new StringBuilder();
                foreach(var header in setting.Headers)
                {
                    var value = setting.GetReferencedData(header);
                    // Blank header values are skipped and the trailing comma is removed. For
                    // example, headers Id, blank and Name give Id,Name.
                    if (!string.IsNullOrWhiteSpace(value))
                    {
                        stringBuilder.Append($"{value},");
                    }
                }
                if( stringBuilder.Length > 0)
                {
                    stringBuilder.Remove(stringBuilder.Length - 1, 1);
                }
                headtext = stringBuilder.ToString();
            }
            try
            {
                using (FileStream fileStream = new FileStream(file, mode, FileAccess.Write))
                {
                    // Encoding.UTF8 emits its byte-order mark only when writing starts at position
                    // 0, so appending to a non-empty file adds no second mark.
                    using (StreamWriter streamWriter = new StreamWriter(fileStream, Encoding.UTF8))
                    {
                        if(!string.IsNullOrEmpty(headtext))
                        {
                            streamWriter.WriteLine(headtext);
                        }
                        streamWriter.WriteLine(txt);
                        streamWriter.Flush();
                    }
                }
            }
            catch (System.Exception ex)
            {
                // Only failures while opening or writing the file are turned into an error status
                // here.
                var dynamicContent = string.Format(Translate("WriteFailed"), file,ex.Message);
                SetErrorInfo("0x00450087", dynamicContent);
                return AtomStatus.error;
            }
            return AtomStatus.ok;
        }

        public override bool Validate()
        {
            var r = base.Validate();
            var setting = Setting as AtomWriteCsvSetting;
            if (!setting.ContainsReference(setting.Folder) && string.IsNullOrWhiteSpace(setting.Folder.CustomValue))
            {
                AppendBuildMessage("0x00450088", string.Empty, InfoType.Error);
                r = false;
            }
            if (!setting.ContainsReference(setting.FileName) && string.IsNullOrWhiteSpace(setting.FileName.CustomValue))
            {
                AppendBuildMessage("0x00450089", string.Empty, InfoType.Error);
                r = false;
            }
            if (!setting.ContainsReference(setting.Content) && string.IsNullOrWhiteSpace(setting.Content.CustomValue))
            {
                AppendBuildMessage("0x0045008A", string.Empty, InfoType.Error);
                r = false;
            }
            return r;
        }
    }
}
