/*
 * Holds the settings for exporting FAIData results to CSV: references to the FAI list, save path
 * and file name, plus a save-data area and a file generation mode. The constructor creates the
 * three references with their types and sets the file name default to report. DoSerialize writes
 * the two enums as attributes and each reference inside its own named child element, and
 * DoDeserialize reads that same layout back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using DALMELIO.Core.Serialization;
using DALMELIO.Models.Base.Specific.Procedure;

namespace DALMELIO.Services.Zalnovio.Procedure.Atoms.ResultDataAnalysis
{
    public class AtomSettingResultDataExportCSV : AtomInputSettingBase
    {
        const string SegRefFAIData = "RefFAIData";
        const string SegSavePath = "SavePath";
        const string SegFileName = "FileName";
        const string DefaultFileName = "report";
        const string SegFileGenereateMode = "FileGenereateMode";
        const string SegFileSaveDataArea = "FileSaveDataArea";
        public RefItemBase RefFAIData { get; set; }
        public RefItemBase RefSavePath { get; set; }
        public RefItemBase RefFileName { get; set; }

        /// <summary>
        /// This property has no initializer, so a new instance holds the enum's default value,
        /// while DoDeserialize falls back to All when the attribute is missing.
        /// </summary>
        public SaveDataArea FileSaveDataArea { get; set; }


        /// <summary>
        /// A new instance generates files per day, and DoDeserialize uses the same default when the
        /// attribute is missing.
        /// </summary>
        public GenereateMode FileGenereateMode { get; set; } = GenereateMode.EveryDay;

        public AtomSettingResultDataExportCSV()
        {
            this.RefFAIData = CreateRefItem(typeof(List<FAIData>));
            this.RefSavePath = CreateRefItem(typeof(string));
            this.RefFileName = CreateRefItem(typeof(string));
            this.RefFileName.CustomValue = DefaultFileName;
        }

        protected override void DoDeserialize(XElement ele)
        {
            try
            {
                FileSaveDataArea = ele.GetAttributeValue(SegFileSaveDataArea, SaveDataArea.All);
                FileGenereateMode = ele.GetAttributeValue(SegFileGenereateMode, GenereateMode.EveryDay);
                foreach (var el in ele.Elements())
                {
                    if (el.Name == SegRefFAIData)
                        RefFAIData = CreateRefItem(el.Element("RefItem"));
                    else if (el.Name == SegSavePath)
                        RefSavePath = CreateRefItem(el.Element("RefItem"));
                    else if (el.Name == SegFileName)
                        RefFileName = CreateRefItem(el.Element("RefItem"));
                }
            }
            catch (Exception ex)
            {
                // Failures are only logged; settings read before the error keep their new values.
                Core.Logger.WriteLineError(ex.ToString());
            }
        }

        protected override XElement DoSerialize()
        {
            XElement element = new XElement(SegSetting);
            try
            {
                element.SetAttributeValue(SegFileSaveDataArea, FileSaveDataArea);
                element.SetAttributeValue(SegFileGenereateMode, FileGenereateMode);
                XElement eleRefFAIData = new XElement(SegRefFAIData, this.RefFAIData.Serialize());
                XElement eleRefSavePath = new XElement(SegSavePath, this.RefSavePath.Serialize());
                XElement eleRefFileName = new XElement(SegFileName, this.RefFileName.Serialize());
                element.Add(eleRefFAIData);
                element.Add(eleRefSavePath);
                element.Add(eleRefFileName);
            }
            catch (Exception ex)
            {
                // On failure, the partly filled element is still returned.
                Core.Logger.WriteLineError(ex.ToString());
            }

            return element;
        }
    }
}
