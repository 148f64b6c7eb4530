/*
 * Appends one row of FAI results to a CSV file each time the atom runs. The row holds either the
 * full judgement columns or only the measured values. The save folder, file name, naming mode and
 * data area all come from AtomSettingResultDataExportCSV. A header line is written only when the
 * target file does not exist yet.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DALMELIO.Core;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Models.Base.Specific.Procedure;

namespace DALMELIO.Services.Zalnovio.Procedure.Atoms.ResultDataAnalysis
{
    public class AtomResultDataExportCSV : AtomBase
    {
        public override IAtom Clone()
        {
            var newAtom = new AtomResultDataExportCSV();
            base.DoClone(newAtom);
            return newAtom;
        }
        public const string CsvFileDir_FAI = @"FlowPage\Reports\";
        /// <summary>
        /// The default save path is FlowPage\Reports under the service folder, and it is created
        /// here so the default is valid from the start.
        /// </summary>
        protected override void CreateSetting()
        {
            var setting = new AtomSettingResultDataExportCSV();
            this.Setting = setting;
            var parentFolder = System.IO.Path.Combine(ServiceManager.Instance.GetService<IZalnovioService>().ZalnovioFolder, CsvFileDir_FAI);
            if (!Directory.Exists(parentFolder))
            {
                Directory.CreateDirectory(parentFolder);
            }
            setting.RefSavePath.CustomValue = parentFolder;
        }

        /// <summary>
        /// Any failure while exporting is reported under error code 0x00430131 and ends the run as
        /// Error, not as an exception.
        /// </summary>
        protected override AtomStatus DoRun()
        {
            try
            {
                ExportCSVRun();
                return AtomStatus.Finished;
            }
            catch (Exception ex)
            {

                base.SetErrorInfo("0x00430131", ex.ToString());
                return AtomStatus.Error;
            }
        }

        private void ExportCSVRun()
        {
            var setting = Setting as AtomSettingResultDataExportCSV;

            // A missing FAI reference is an error. Data that resolves to something other than a
            // List<FAIData> writes nothing and still counts as success.
            if (setting.GetReference(setting.RefFAIData) == null) throw new Exception(TranslateHelper.Translate("ResultDataAnalysis.ResultDataAnalysis.FAIRefError"));
            var list = setting.GetReferencedData(setting.RefFAIData) as List<FAIData>;

            if (list != null)
            {
                var filename = GetFilename();
                var parentPath = System.IO.Directory.GetParent(filename).FullName;
                if (!System.IO.Directory.Exists(parentPath)) System.IO.Directory.CreateDirectory(parentPath);
                // File existence is checked before the file is created, so the header goes only
                // into a new file.
                var content = GetContent(!File.Exists(filename), list);
                if (!File.Exists(filename))
                {
                    File.Create(filename).Close();
                }

                // Opening in Append mode adds exactly one line per run to what the file already
                // holds.
                using (FileStream fs = new FileStream(filename, FileMode.Append, FileAccess.Write))
                {
                    using (StreamWriter output = new StreamWriter(fs))
                    {
                        output.WriteLine(content);
                        output.Flush();
                    }
                }
            }
            return;
        }
        /// <summary>
        /// EachRun makes a new file every run (millisecond stamp), EveryDay one file per calendar
        /// day, and any other mode always the same file.
        /// </summary>
        private string GetFilename()
        {
            var setting = Setting as AtomSettingResultDataExportCSV;
            var parentPath = setting.GetReferencedData(setting.RefSavePath) as string;
            var name = setting.GetReferencedData(setting.RefFileName) as string;
            if (setting.FileGenereateMode == GenereateMode.EachRun)
            {
                return Path.Combine(parentPath, name + "_" + DateTime.Now.ToString("yyyyMMddHHmmssfff") + ".csv").ToString();
            }
            else if (setting.FileGenereateMode == GenereateMode.EveryDay)
            {
                return Path.Combine(parentPath, name + "_" + DateTime.Now.ToString("yyyyMMdd") + ".csv").ToString();
            }
            return Path.Combine(parentPath, name + ".csv").ToString();
        }

        /// <summary>
        /// Every row starts with a millisecond timestamp and ends with a trailing comma. For modes
        /// other than All and MeasureValueOnly the content is empty, so a blank line is appended.
        /// </summary>
        private string GetContent(bool withHeader, List<FAIData> list)
        {
            var setting = Setting as AtomSettingResultDataExportCSV;
            var header = "Time,";
            string body;
            if (setting.FileSaveDataArea == SaveDataArea.All)
            {
                var tempheader = "FAI Name,Value,Standard,Upper,Lower,Diff,Result,";
                body = DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss:fff") + ",";
                foreach (var item in list)
                {
                    // The seven column titles repeat once per item. Two items give "Time,"
                    // followed by 14 titles, matching the 1+14 values in the body.
                    header += tempheader;
                    body += string.Format("{0},{1},{2},{3},{4},{5},{6},",
                                   item.Name, item.MeasuredValue_o, item.StandardValue_o, item.UpperToleranceValue_o, item.DownToleranceValue_o, item.DiffrenceValue, item.JudgementResultStr);
                }

                if (withHeader)
                {
                    body = header + "\r\n" + body;
                }
                return body;
            }
            else if (setting.FileSaveDataArea == SaveDataArea.MeasureValueOnly)
            {
                body = DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss:fff") + ",";
                foreach (var item in list)
                {
                    // Here each column is titled with the item name and holds only its raw
                    // measured value.
                    header = header + item.Name + ",";
                    body += string.Format("{0},", item.MeasuredValue_o);
                }

                if (withHeader)
                {
                    body = header + "\r\n" + body;
                }
                return body;
            }
            else
            {
                return "";
            }

        }
    }
}
