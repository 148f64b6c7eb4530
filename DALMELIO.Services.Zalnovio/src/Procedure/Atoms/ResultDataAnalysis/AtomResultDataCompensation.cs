/*
 * Runs the calculation of every configured item, publishes clones of the items as the FAI output,
 * and rewrites a per-step CSV from the setting's content. Unlike the analysis step, it publishes
 * no pass flags and has no input-data mode. CreateSetting registers the single output and works
 * out the CSV path. DoRun resets the output, calculates, then deletes and rewrites the file. Any
 * exception is caught there, the output is reset to an empty list, error code 0x00430111 is
 * recorded and Error is returned.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Linq;
using DALMELIO.Core;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Models.Base.Specific.Log;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Services.Zalnovio.Procedure.Atoms;

namespace DALMELIO.Services.Zalnovio.Procedure.Atoms.ResultDataAnalysis
{
    public class AtomResultDataCompensation : AtomBase
    {
        #region Constractor
        public AtomResultDataCompensation() : base() { }
        #endregion
        #region Constant
        public const string OutputName_FAI = "FAI";
        /// <summary>
        /// Same subfolder name as the analysis atom, so both write into one FAIs folder, told apart
        /// by the Id-based file names.
        /// </summary>
        public const string CsvFileDir_FAI = @"FAIs\";
        #endregion
        #region Public Method
        /// <summary>
        /// 重新实现该接口，以便其他地方调用其他创建方法。
        /// </summary>
        /// <returns></returns>
        public override IAtom Clone()
        {
            AtomResultDataCompensation newAtom = new AtomResultDataCompensation();
            DoClone(newAtom);
            return newAtom;
        }
        #endregion
        #region Main Procedure
        /// <summary>
        /// 创建该工序的专属设置内容。
        /// </summary>
        protected override void CreateSetting()
        {
            AtomSettingResultDataCompensation setting = new AtomSettingResultDataCompensation();
            AddOutputItem(OutputName_FAI, true, typeof(List<FAIData>));
            Setting = setting;
            // UpdateSavePath reads and writes Setting, so it must follow the assignment above.
            UpdateSavePath();
        }

        /// <summary>
        /// 反序列化，但缺省配置除外，若有缺省配置，则从缺省配置复制
        /// </summary>
        /// <param name="ele"></param>
        protected override void DoDeserialize(XElement ele)
        {
            base.DoDeserialize(ele);
            var item_FAI = OutputItems.GetItemByName(OutputName_FAI);
            // Restores the List<FAIData> type after loading so that the cast in DoRun finds the
            // list and clears it.
            if (item_FAI != null && item_FAI.Type != typeof(List<FAIData>))
                item_FAI.ChangeType(typeof(List<FAIData>));
        }

        /// <summary>
        /// 子类实现的实际的Run的工作。
        /// 注意：不需要设置AtomStatus的值，但可用SetErrorInfo()函数来设置错误信息。若未调用该函数，则工序结果中的ErrorCode/ErrorInfo格子会以原有的工序状态相关的文字显示在GUI上。这样能减少不必要的错误信息的设置工作。
        /// </summary>
        /// <returns></returns>
        protected override AtomStatus DoRun()
        {
            //基本设置的转换
            AtomSettingResultDataCompensation setting = Setting as AtomSettingResultDataCompensation;
            try
            {
                List<FAIData> result_FAI = OutputItems.GetValueByName(OutputName_FAI) as List<FAIData>;
                if(result_FAI != null)
                {
                    // The old list is emptied in place, so other holders of that reference see it
                    // empty before the new list is assigned.
                    result_FAI.Clear();
                    result_FAI = null;
                    OutputItems.SetValueByName(OutputName_FAI, new List<FAIData>());
                }

                // An empty item list throws here, and the file is then left untouched for this
                // run.
                CaculateLocal();

                var path = UpdateSavePath();
                if (File.Exists(path))
                {
                    File.Delete(path);
                }
                // The file has just been deleted, so File.Exists is false and GetContent always
                // receives true here.
                List<string> content = setting.GetContent(!File.Exists(path));
                setting.SaveContentToCsv(content, path);
                return AtomStatus.Done;
            }
            catch (Exception ex)
            {
                OutputItems.SetValueByName(OutputName_FAI, new List<FAIData>());
                // The error text is the full exception, including its stack trace.
                SetErrorInfo("0x00430111", ex.ToString());
                return AtomStatus.Error;
            }

        }

        #endregion
        #region local func
        public override bool Validate()
        {
            // Reference checks run only when the base validation succeeds.
            return base.Validate() && InputRefItemValidata();
        }

        /// <summary>
        /// 验证输入输出引用项的完整性
        /// </summary>
        /// <returns></returns>
        bool InputRefItemValidata()
        {
            AtomSettingResultDataCompensation setting = Setting as AtomSettingResultDataCompensation;
            bool output = true;
            // Every configured item is checked and each failure is reported with its own build
            // message, rather than stopping at the first.
            foreach (var item in setting.ConfigItems)
            {
                string errorInfo;
                bool isSuccessed = item.ValidateRefItem(out errorInfo);
                output &= isSuccessed;
                if (!isSuccessed)
                {
                    string message = item.Name + ": " + errorInfo;
                    AppendBuildMessage("0x00430112", message, InfoType.Error);
                }
            }
            return output;
        }

        /// <summary>
        /// 当设置发生变化时，更新保存路径
        /// </summary>
        string UpdateSavePath()
        {
            AtomSettingResultDataCompensation setting = Setting as AtomSettingResultDataCompensation;
            // For example, Id "C2" with setting ID "5" gives "C2_5.csv" in ZalnovioFolder\FAIs\.
            setting.OutputFileName = Id + "_"+ setting.ID +".csv";
            string path = Path.Combine(ServiceManager.Instance.GetService<IZalnovioService>().ZalnovioFolder, CsvFileDir_FAI);
            string savePath = Path.Combine(path, setting.OutputFileName);
            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }
            return savePath;
        }

        void CaculateLocal()
        {
            AtomSettingResultDataCompensation setting = Setting as AtomSettingResultDataCompensation;
            Dictionary<string, bool> results = new Dictionary<string, bool>();
            if (setting.ConfigItems.Count == 0)
            {
                // Uses the same translation key as the analysis atom's empty-list error.
                throw new Exception(DALMELIO.Infrastructure.Utilities.TranslateHelper.Translate("ResultDataAnalysis.ResultDataAnalysis.CountZeroError"));
            }
            else
            {
                foreach (var item in setting.ConfigItems)
                {
                    item.Caculate(setting.GetReferencedData);
                    if (item.EnabledForJudgement)
                    {
                        results[item.Name] = item.JudgementResult;//Name查找结果，若不存在添加，若存在则修改
                    }
                }
                // The published items are clones, so later edits to the configured items do not
                // change this run's output.
                OutputItems.SetValueByName(OutputName_FAI, setting.CloneItemsToOutput(setting.ConfigItems));
                // Called only after the FAI output has been set.
                setting.RaiseJudgementUpdate();
            }
        }
        #endregion
    }
}
