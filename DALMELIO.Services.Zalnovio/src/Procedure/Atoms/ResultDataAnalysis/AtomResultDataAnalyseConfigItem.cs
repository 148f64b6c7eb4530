/*
 * Holds one judged measurement item and a CSV loader for lists of such items. Caculate asks a
 * caller-supplied getter to resolve four reference items: measured, standard, upper tolerance and
 * lower tolerance. Numeric items are judged by whether measured minus standard lies within the
 * tolerance band; string items are judged by equality. GenerateResultDataListByCsv builds items
 * from lines of eight comma-separated fields, creating reference items through the given setting
 * and storing parsed literal values on them. The atoms in this folder call Caculate on each
 * configured item during every run.
 */
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Log;
using DALMELIO.Models.Base.Specific.Procedure;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DALMELIO.Services.Zalnovio.Procedure.Atoms.ResultDataAnalysis
{
    public class AtomResultDataAnalyseConfigItem : ResultDataSystemBase, IResultDataCaculate
    {
        public AtomResultDataAnalyseConfigItem(string name, InputSettingBase setting) : base(name, setting) 
        {
            // Until Caculate runs, a new item counts as numeric, enabled for judgement and not
            // passed.
            IsNumber = true;
            EnabledForJudgement = true;
            JudgementResult = false;
        }

        public void Caculate(Func<RefItemBase, object> refItemDataGetter)
        {
            // The getter maps each reference item to its current value; the raw results are kept
            // in the *_o fields.
            MeasuredValue_o = refItemDataGetter(MeasuredValue);
            Type MeasuredValue_Type = MeasuredValue_o?.GetType();
            StandardValue_o = refItemDataGetter(StandardValue);
            Type StandardValue_Type = StandardValue_o?.GetType();
            UpperToleranceValue_o = refItemDataGetter(UpperToleranceValue);
            Type UpperToleranceValue_Type = UpperToleranceValue_o?.GetType();
            DownToleranceValue_o = refItemDataGetter(DownToleranceValue);
            Type DownToleranceValue_Type = DownToleranceValue_o?.GetType();

            // All four values must resolve, even for string items whose tolerances are not used.
            // Any null value, or a disabled item, marks the result Invalid with NaN values.
            if (MeasuredValue_o == null || StandardValue_o == null || UpperToleranceValue_o == null || DownToleranceValue_o == null || !EnabledForJudgement)
            {
                JudgementResult = false;
                JudgementResultStr = Invalid_Str;
                DiffrenceValue = double.NaN;
                CaculatedValue = double.NaN;
                return;
            }

            if (IsNumber)
            {
                // Each of the four runtime types must be in BaseTypes; otherwise the item is
                // marked Invalid.
                if (BaseTypes.Contains(MeasuredValue_Type) && BaseTypes.Contains(StandardValue_Type) && BaseTypes.Contains(UpperToleranceValue_Type) && BaseTypes.Contains(DownToleranceValue_Type))
                {
                    DiffrenceValue = Convert.ToDouble(MeasuredValue_o) - Convert.ToDouble(StandardValue_o);
                    CaculatedValue = Convert.ToDouble(MeasuredValue_o);
                    // The bounds are inclusive and apply to the difference, and the lower
                    // tolerance is compared as a signed value. For example, measured 10.3,
                    // standard 10.0, upper 0.5 and lower -0.2 give a difference of 0.3, which
                    // passes (OK). A lower tolerance written as +0.2 would instead demand a
                    // difference of at least 0.2.
                    JudgementResult = (DiffrenceValue.CompareTo(Convert.ToDouble(UpperToleranceValue_o)) <= 0)
                                    && (DiffrenceValue.CompareTo(Convert.ToDouble(DownToleranceValue_o)) >= 0);
                    JudgementResultStr = JudgementResult ? OK_Str : NG_Str;
                }
                else
                {
                    JudgementResult = false;
                    JudgementResultStr = Invalid_Str;
                    DiffrenceValue = double.NaN;
                    CaculatedValue = double.NaN;
                    return;
                }
            }

            if (!IsNumber)
            {
                // When either value is not a string, no field is assigned here, so the values from
                // an earlier call remain.
                if (MeasuredValue_o is string && StandardValue_o is string)
                {
                    if (MeasuredValue_o is string MeasuredValue_String && StandardValue_o is string StandardValue_String)
                    {
                        CaculatedValue = MeasuredValue_String;
                        // string.Equals(string) is an ordinal, case-sensitive comparison.
                        JudgementResult = MeasuredValue_String.Equals(StandardValue_String);
                        JudgementResultStr = JudgementResult ? OK_Str : NG_Str;
                    }
                }
            }
        }

        /// <summary>
        /// Returns an empty list when the file does not exist, and null after any exception (which
        /// is logged), so callers must tell null apart from empty.
        /// </summary>
        public static List<AtomResultDataAnalyseConfigItem> GenerateResultDataListByCsv(string csvFilePath, InputSettingBase setting)
        {
            List<AtomResultDataAnalyseConfigItem> output = new List<AtomResultDataAnalyseConfigItem>();
            try
            {
                if (System.IO.File.Exists(csvFilePath))
                {
                    using (System.IO.StreamReader file = new System.IO.StreamReader(csvFilePath))
                    {

                        while (!file.EndOfStream)
                        {
                            var line = file.ReadLine();
                            // Header lines are skipped wherever they appear in the file.
                            if (line.Contains("ID,FAI,Value,Standard,Lower,Upper,IsNum,Need"))
                            {
                                continue;
                            }
                            if (line.Contains("ID,FAI,Value,K,B"))//避免取得补偿结果文件导入
                            {
                                // A line carrying the other header makes the whole load fail: the
                                // exception is caught below, logged, and null is returned.
                                throw new Exception(DALMELIO.Infrastructure.Utilities.TranslateHelper.Translate("Atom.ResultDataAnalyse.IsCompensationFile"));
                            }
                            var strArr = line.Split(',');
                            // Lines that do not split into exactly eight fields are ignored
                            // without notice, so a comma inside a value drops that line.
                            if (strArr.Length == 8)
                            {
                                string id = strArr[0];
                                string name = strArr[1];
                                string isNum = strArr[6];
                                string enabled = strArr[7];
                                // Only the text after the last '$' is kept; "X$Y$1.5" gives "1.5",
                                // and a field without '$' is used whole.
                                string valueStr = strArr[2].Split('$').Last();
                                string standardStr = strArr[3].Split('$').Last();
                                string upperStr = strArr[4].Split('$').Last();
                                string lowerStr = strArr[5].Split('$').Last();

                                AtomResultDataAnalyseConfigItem item = new AtomResultDataAnalyseConfigItem(name, setting);

                                item.ID = id;
                                // Only the exact text "1" counts as true; anything else, including
                                // "true", gives false.
                                item.IsNumber = isNum == "1" ? true : false;
                                item.EnabledForJudgement = enabled == "1" ? true : false;

                                if (item.IsNumber)
                                {
                                    //计算项初始化
                                    item.MeasuredValue = setting.CreateRefItem(typeof(ValueType));
                                    // A value that fails to parse leaves CustomValue as
                                    // CreateRefItem set it up.
                                    if (Double.TryParse(valueStr, out double res))
                                    {
                                        item.MeasuredValue.CustomValue = res;
                                    }
                                    //基准项初始化
                                    item.StandardValue = setting.CreateRefItem(typeof(ValueType));
                                    if (Double.TryParse(standardStr, out double stanardRes))
                                    {
                                        item.StandardValue.CustomValue = stanardRes;
                                    }
                                }
                                else
                                {
                                    //计算项初始化
                                    item.MeasuredValue = setting.CreateRefItem(typeof(String));
                                    //基准项初始化
                                    item.StandardValue = setting.CreateRefItem(typeof(String));
                                    // For string items the standard is stored as the raw field
                                    // text, untrimmed.
                                    item.StandardValue.CustomValue = standardStr;
                                }

                                //上方公差项初始化
                                item.UpperToleranceValue = setting.CreateRefItem(typeof(ValueType));
                                if (Double.TryParse(upperStr, out double upperRes))
                                {
                                    item.UpperToleranceValue.CustomValue = upperRes;
                                }
                                //下方公差项初始化
                                item.DownToleranceValue = setting.CreateRefItem(typeof(ValueType));
                                if (Double.TryParse(lowerStr, out double downRes))
                                {
                                    item.DownToleranceValue.CustomValue = downRes;
                                }
                                // For duplicate IDs the first line is kept and later ones are
                                // discarded.
                                if (output.Find((AtomResultDataAnalyseConfigItem x) => x.ID == id) == null)//检查是否重复插入
                                {
                                    output.Add(item);
                                }
                            }

                        }
                    }
                }

                return output;
            }
            catch (Exception ex)
            {
                string msg = ex.ToString();
                RunningLog.ShowError("0x00A00010", "", msg);
                return null;
            }
        }
    }
}
