/*
 * Judges a set of configured measurement items against standard values and tolerances, publishes
 * the outcome as three outputs, and rewrites a per-step CSV file. CreateSetting registers the
 * outputs and works out the CSV path. DoRun first resets every output to false or empty. It then
 * takes one of two paths depending on EnableDatasourceInput: judging the locally configured items,
 * or judging items filled from a referenced FAIData list. After that it deletes and rewrites the
 * CSV. Any exception from these steps is caught in DoRun, which resets the outputs again, records
 * error code 0x00430141 with the exception text and returns Error.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using DALMELIO.Core;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Models.Base.Specific.Log;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Services.Zalnovio.Procedure.Atoms;

namespace DALMELIO.Services.Zalnovio.Procedure.Atoms.ResultDataAnalysis
{
    public class AtomResultDataAnalyse : AtomBase
    {
        #region Constractor
        public AtomResultDataAnalyse() : base() { }
        #endregion
        #region Constant
        /// <summary>
        /// Output names are shared by AddOutputItem in CreateSetting and by every
        /// Get/SetValueByName call, so renaming one breaks the lookups made by the other.
        /// </summary>
        public const string OutputName_FAI = "FAI";
        public const string OutputName_Result = "Result";
        public const string OutputName_Results = "Results";
        /// <summary>
        /// Subfolder under ZalnovioFolder; Path.Combine keeps the trailing separator, and the file
        /// name is then appended to it in UpdateSavePath.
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
            AtomResultDataAnalyse newAtom = new AtomResultDataAnalyse();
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
            AtomSettingResultDataAnalyse setting = new AtomSettingResultDataAnalyse();
            // Each output has a fixed type here; DoDeserialize restores the FAI type if a loaded
            // configuration carries another one.
            AddOutputItem(OutputName_FAI, true, typeof(List<FAIData>));
            AddOutputItem(OutputName_Result, true, typeof(bool));
            AddOutputItem(OutputName_Results, true, typeof(Dictionary<string, bool>));
            Setting = setting;
            // UpdateSavePath casts Setting and writes OutputFileName on it, so it has to run after
            // the assignment above.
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
            // Without this correction, the "as List<FAIData>" cast in DoRun would yield null for a
            // mistyped FAI output, and the old list would not be cleared.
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
            AtomSettingResultDataAnalyse setting = Setting as AtomSettingResultDataAnalyse;
            try
            {
                List<FAIData> result_FAI = OutputItems.GetValueByName(OutputName_FAI) as List<FAIData>;
                if (result_FAI != null)
                {
                    // Clear empties the old list in place, so anything still holding that same
                    // reference also sees it empty before a fresh list replaces it.
                    result_FAI.Clear();
                    result_FAI = null;
                    OutputItems.SetValueByName(OutputName_FAI, new List<FAIData>());
                }
                // These defaults remain the published values when CaculateByInput finds its
                // referenced data is not a List<FAIData> and returns without setting anything.
                OutputItems.SetValueByName(OutputName_Result, false);
                OutputItems.SetValueByName(OutputName_Results, new Dictionary<string, bool>());

                if (!setting.EnableDatasourceInput)
                {
                    CaculateLocal();
                }
                else
                {
                    CaculateByInput();
                }

                // The path is recomputed each run because the file name is built from Id and
                // setting.ID, which may have changed since CreateSetting.
                var path = UpdateSavePath();
                if (File.Exists(path))
                {
                    // The old file is removed first, so the CSV only ever holds this run's
                    // content.
                    File.Delete(path);
                }
                List<string> content = setting.GetContent(true);
                setting.SaveContentToCsv(content, path);
                return AtomStatus.Done;
            }
            catch (Exception ex)
            {
                OutputItems.SetValueByName(OutputName_Result, false);
                OutputItems.SetValueByName(OutputName_FAI, new List<FAIData>());
                OutputItems.SetValueByName(OutputName_Results, new Dictionary<string, bool>());
                SetErrorInfo("0x00430141", ex.ToString());
                return AtomStatus.Error;
            }
            
        }

        #endregion
        #region local func
        public override bool Validate()
        {
            // The && short-circuits, so reference checks and their build messages happen only when
            // the base validation passes.
            return base.Validate() && InputRefItemValidata();
        }

        /// <summary>
        /// 验证输入输出引用项的完整性
        /// </summary>
        /// <returns></returns>
        bool InputRefItemValidata()
        {
            AtomSettingResultDataAnalyse setting = Setting as AtomSettingResultDataAnalyse;
            if (setting.EnableDatasourceInput)
            {
                // In input mode the configured items' references are not checked at all.
                return true;
            }
            bool output = true;
            foreach (var item in setting.ConfigItems)
            {
                string errorInfo;
                bool isSuccessed = item.ValidateRefItem(out errorInfo);
                // The loop does not stop at the first failure: every failing item adds its own
                // build message, and the combined result is false if any one failed.
                output &= isSuccessed;
                if (!isSuccessed)
                {
                    string message = item.Name + ": " + errorInfo;
                    AppendBuildMessage("0x00430124", message, InfoType.Error);
                }
            }
            return output;
        }

        string UpdateSavePath()
        {
            AtomSettingResultDataAnalyse setting = Setting as AtomSettingResultDataAnalyse;
            // The name is "<Id>_<setting.ID>.csv"; for example, Id "A3" and setting ID "7" give
            // "A3_7.csv" inside ZalnovioFolder\FAIs\.
            setting.OutputFileName = Id + "_" + setting.ID + ".csv";
            string path = Path.Combine(ServiceManager.Instance.GetService<IZalnovioService>().ZalnovioFolder, CsvFileDir_FAI);
            string savePath = Path.Combine(path, setting.OutputFileName);
            if (!Directory.Exists(path))
            {
                // Creating the folder here means every caller, including CreateSetting, may touch
                // the file system.
                Directory.CreateDirectory(path);
            }
            return savePath;
        }

        void CaculateLocal()
        {
            AtomSettingResultDataAnalyse setting = Setting as AtomSettingResultDataAnalyse;
            Dictionary<string, bool> results = new Dictionary<string, bool>();
            if (setting.ConfigItems.Count == 0)
            {
                // An empty item list is an error; the exception is caught in DoRun, which returns
                // Error.
                throw new Exception(DALMELIO.Infrastructure.Utilities.TranslateHelper.Translate("ResultDataAnalysis.ResultDataAnalysis.CountZeroError"));
            }
            else
            {
                foreach (var item in setting.ConfigItems)
                {
                    item.Caculate(setting.GetReferencedData);
                    if (item.EnabledForJudgement)
                    {
                        // Items with judgement disabled stay out of Results and cannot make Result
                        // false. Items with equal names share one key and the last one wins: "H1"
                        // true then "H1" false leaves false.
                        results[item.Name] = item.JudgementResult;//Name查找结果，若不存在添加，若存在则修改
                    }
                }
                //检查是否有NG的结果
                if (results.Values.Where(x => x.Equals(false)).Any())//有false
                {
                    OutputItems.SetValueByName(OutputName_Result, false);
                }
                else
                {
                    OutputItems.SetValueByName(OutputName_Result, true);
                }
                // The output receives clones of the items rather than the live configuration
                // objects.
                OutputItems.SetValueByName(OutputName_FAI, setting.CloneItemsToOutput(setting.ConfigItems));
                OutputItems.SetValueByName(OutputName_Results, results);
                setting.RaiseJudgementUpdate();
            }
        }

        void CaculateByInput()
        {
            AtomSettingResultDataAnalyse setting = Setting as AtomSettingResultDataAnalyse;
            // A missing reference throws. A reference whose data is not a List<FAIData> skips the
            // rest silently and leaves the defaults from DoRun.
            if (setting.GetReference(setting.InputDataSource) == null)
            {
                throw new Exception(DALMELIO.Infrastructure.Utilities.TranslateHelper.Translate("ResultDataAnalysis.ResultDataAnalysis.FAIRefError"));
            }else
            {
                var input = setting.GetReferencedData(setting.InputDataSource) as List<FAIData>;
                if (input != null)
                {
                    // This runs before ConfigItemsFromInput is counted and iterated, so the check
                    // and the loop see the state after this call.
                    setting.UpdateDataSourceByInput();
                    Dictionary<string, bool> results = new Dictionary<string, bool>();
                    if (setting.ConfigItemsFromInput.Count == 0)
                    {
                        throw new Exception(DALMELIO.Infrastructure.Utilities.TranslateHelper.Translate("ResultDataAnalysis.ResultDataAnalysis.FAICountZeroError"));
                    }
                    else
                    {
                        foreach (var item in setting.ConfigItemsFromInput)
                        {
                            // Items are matched to input entries by ID. If no entry has that ID,
                            // Find returns null and the next line throws, which DoRun turns into
                            // Error.
                            FAIData itemFromInput = input.Find(x => x.ID == item.ID);
                            item.MeasuredValue.CustomValue = itemFromInput.CaculatedValue;
                            // The name comes from the input entry, so the Results keys follow the
                            // input's names.
                            item.Name = input.Find(x => x.ID == item.ID).Name;
                            item.Caculate(setting.GetReferencedData);
                            if (item.EnabledForJudgement)
                            {
                                results[item.Name] = item.JudgementResult;//Name查找结果，若不存在添加，若存在则修改
                            }
                        }
                        //检查是否有NG的结果
                        if (results.Values.Where(x => x.Equals(false)).Any())//有false
                        {
                            OutputItems.SetValueByName(OutputName_Result, false);
                        }
                        else
                        {
                            OutputItems.SetValueByName(OutputName_Result, true);
                        }
                        OutputItems.SetValueByName(OutputName_FAI, setting.CloneItemsToOutput(setting.ConfigItemsFromInput));
                        OutputItems.SetValueByName(OutputName_Results, results);
                        setting.RaiseJudgementUpdate();
                    }
                }

            }
        }
        #endregion
    }
}
