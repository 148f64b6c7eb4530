/*
 * Holds one compensation entry: a measured value, a scale K and an offset B, all as references
 * resolved through the shared input setting. Caculate turns them into a compensated value, M×K+B,
 * for numeric entries, or compares strings for text entries. Deserialize and Serialize round-trip
 * K and B as child elements with a custom-value attribute, next to the base-class data.
 * GenerateResultDataListByCsv builds entries from the CSV rows that
 * AtomSettingResultDataCompensation.GetContent writes, so both sides must agree on the column
 * layout.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using DALMELIO.Core.Serialization;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base.Specific.Log;
using DALMELIO.Models.Base.Specific.Procedure;


namespace DALMELIO.Services.Zalnovio.Procedure.Atoms.ResultDataAnalysis
{
    /// <summary>
    /// Adds K and B to the base result item. Entries default to numeric, with judgement enabled and
    /// no verdict until Caculate runs.
    /// </summary>
    public class AtomResultDataCompensationConfigItem : ResultDataSystemBase,  IResultDataCaculate
    {
        public const string SegOffset_B = "Offset_B";
        public const string SegScale_K = "Scale_K";

        public RefItemBase Offset_B { get; set; }
        public RefItemBase Scale_K { get; set; }
        public AtomResultDataCompensationConfigItem(string name, InputSettingBase setting)
            : base(name, setting)
        {
            IsNumber = true;
            EnabledForJudgement = true;
            JudgementResult = false;
        }

        /// <summary>
        /// Runs all three checks so every broken reference is reported in one pass. Each failure
        /// appends "Name error :(reference), " to errorNames, and the result is true only when all
        /// three pass.
        /// </summary>
        public override bool ValidateRefItem(out string errorNames)
        {
            var v1 = base.ValidateRefItem(out errorNames);
            var v2 = _setting.ValidateRefItem(Offset_B);
            if (!v2)
            {
                var refname = this._setting.GetReference(Offset_B);
                errorNames += "Offset_B error :(" + (refname == null ? "NULL" : refname) + "), ";
            }
            var v3 = _setting.ValidateRefItem(Scale_K);
            if (!v3)
            {
                var refname = this._setting.GetReference(Scale_K);
                errorNames += "Scale_K error :(" + (refname == null ? "NULL" : refname) + "), ";
            }
            return v1 && v2 && v3;
        }
        /// <summary>
        /// refItemDataGetter resolves each reference to its current value, which may be null.
        /// Results land in the shared fields: CaculatedValue, DiffrenceValue, JudgementResult and
        /// JudgementResultStr.
        /// </summary>
        public void Caculate(Func<RefItemBase, object> refItemDataGetter)
        {
            MeasuredValue_o = refItemDataGetter(MeasuredValue);
            var measureType = MeasuredValue_o?.GetType();
            StandardValue_o = refItemDataGetter(StandardValue);
            var standardType = StandardValue_o?.GetType();
            UpperToleranceValue_o = refItemDataGetter(UpperToleranceValue);
            var upperToleranceType = UpperToleranceValue_o?.GetType();
            DownToleranceValue_o = refItemDataGetter(DownToleranceValue);
            var downToleranceType = DownToleranceValue_o?.GetType();


            var offset_B = refItemDataGetter(Offset_B);
            var offset_BType = DownToleranceValue_o?.GetType();

            var scale_K = refItemDataGetter(Scale_K);
            var scale_KType = DownToleranceValue_o?.GetType();
            // A missing measured value, K or B, or judgement being disabled, marks the entry
            // Invalid with NaN results and stops here.
            if (MeasuredValue_o == null || offset_B == null || scale_K == null || !EnabledForJudgement)
            {
                JudgementResult = false;
                JudgementResultStr = Invalid_Str;
                DiffrenceValue = double.NaN;
                CaculatedValue = double.NaN;
                return;
            }

            if (IsNumber)
            {
                if (BaseTypes.Contains(measureType) && BaseTypes.Contains(standardType) &&
                    BaseTypes.Contains(upperToleranceType) && BaseTypes.Contains(downToleranceType))
                {
                    DiffrenceValue = 0;
                    // Example: M=10, K=1.02, B=-0.5 gives 10×1.02-0.5 = 9.7. No tolerance check is
                    // made, so a numeric entry that reaches this line is always OK.
                    CaculatedValue = (Convert.ToDouble(MeasuredValue_o) * Convert.ToDouble(scale_K)) + Convert.ToDouble(offset_B);
                    JudgementResult = true;
                    JudgementResultStr = JudgementResult ? OK_Str : NG_Str;
                }
                else
                {
                    JudgementResult = false;
                    JudgementResultStr = Invalid_Str;
                    DiffrenceValue = double.NaN;
                    CaculatedValue = double.NaN;
                }
            }

            // Text mode passes the measured string through unchanged and is OK only on an exact,
            // case-sensitive match with the standard. If either value is not a string, the results
            // from the previous run stay as they were.
            if (!IsNumber)
            {
                if (MeasuredValue_o is string measuredValue && StandardValue_o is string standardValue)
                {
                    CaculatedValue = measuredValue;
                    JudgementResult = measuredValue.Equals(standardValue);
                    JudgementResultStr = JudgementResult ? OK_Str : NG_Str;
                }
            }
        }





        /// <summary>
        /// Reads the base data first, then any Offset_B or Scale_K child, each wrapping a RefItem
        /// element.
        /// </summary>
        public void Deserialize(XElement ele)
        {
            base.Deserialize(ele);
            foreach (var item in ele.Elements())
            {
                if (item.Name == SegOffset_B)
                {
                    var refItem = _setting.CreateRefItem(item.Element("RefItem"));
                    if (refItem.GetType() == typeof(RefItem<ValueType>))
                    {
                        this.Offset_B = (RefItem<ValueType>)refItem;
                    }
                    else
                    {
                        this.Offset_B = refItem;
                    }
                    // A missing custom value defaults B to 0 and, below, K to 1, so an entry
                    // without these attributes leaves the measured value unchanged.
                    this.Offset_B.CustomValue = XmlHelper.GetAttributeValue<double>(item, SegCustomValue, 0);
                }

                if (item.Name == SegScale_K)
                {
                    var refItem = _setting.CreateRefItem(item.Element("RefItem"));
                    if (refItem.GetType() == typeof(RefItem<ValueType>))
                    {
                        this.Scale_K = (RefItem<ValueType>)refItem;
                    }
                    else
                    {
                        this.Scale_K = refItem;
                    }
                    this.Scale_K.CustomValue = XmlHelper.GetAttributeValue<double>(item, SegCustomValue, 1);
                }
            }
        }

        /// <summary>
        /// Offset_B and Scale_K must be set before this is called, because both are dereferenced.
        /// The element names and attribute match what Deserialize reads back.
        /// </summary>
        public XElement Serialize()
        {
            var ele = base.Serialize();
            var a = new XElement(SegOffset_B, Offset_B.Serialize());
            a.SetAttributeValue(SegCustomValue, Offset_B.CustomValue);
            var b = new XElement(SegScale_K, Scale_K.Serialize());
            b.SetAttributeValue(SegCustomValue, Scale_K.CustomValue);
            ele.Add(a);
            ele.Add(b);
            return ele;
        }
        /// <summary>
        /// K and B are cloned through this item's own setting, not shared with the source, so edits
        /// to the copy do not affect the original.
        /// </summary>
        public override void CloneFrom(ResultDataSystemBase from)
        {
            base.CloneFrom(from);
            if (from is AtomResultDataCompensationConfigItem item)
            {
                Scale_K = _setting.CloneRefItem(item.Scale_K, true);
                Offset_B = _setting.CloneRefItem(item.Offset_B, true);
            }
        }

        /// <summary>
        /// Reads a compensation CSV with one item per "ID,FAI,Value,K,B" row. Any exception,
        /// including the one raised for an analysis-format file, is logged and null is returned
        /// instead of a list.
        /// </summary>
        public static List<AtomResultDataCompensationConfigItem> GenerateResultDataListByCsv(string csvFilePath, InputSettingBase setting)
        {
            List<AtomResultDataCompensationConfigItem> list = new List<AtomResultDataCompensationConfigItem>();
            try
            {
                if (System.IO.File.Exists(csvFilePath))
                {
                    using (var sr = new StreamReader(csvFilePath))
                    {
                        while (!sr.EndOfStream)
                        {
                            var lineStr = sr.ReadLine();
                            // Header rows are skipped wherever they appear. The analysis-file
                            // header is rejected outright, because that layout belongs to a
                            // different atom.
                            if (lineStr.Contains("ID,FAI,Value,K,B"))
                            {
                                continue;
                            }
                            if (lineStr.Contains("ID,FAI,Value,Standard,Lower,Upper,IsNum,Need"))
                            {
                                throw new Exception(TranslateHelper.Translate("Atom.ResultDataAnalyse.IsAnalyseFile"));
                            }

                            var FAIinfoArray = lineStr.Split(',');
                            // Rows without exactly five comma-separated fields are skipped without
                            // a message.
                            if (FAIinfoArray.Length != 5)
                            {
                                continue;
                            }
                            var id = FAIinfoArray[0];
                            var name = FAIinfoArray[1];

                            // Fields look like "name_Value$Value$12.5", and only the text after
                            // the last '$' is used. A plain "12.5" works as well.
                            var valueArray = FAIinfoArray[2].Split('$');
                            var value = valueArray.Last();

                            var KArray = FAIinfoArray[3].Split('$');
                            var K = KArray.Last();

                            var BArray = FAIinfoArray[4].Split('$');
                            var B = BArray.Last();

                            var newFAI = new AtomResultDataCompensationConfigItem(name, setting);
                            newFAI.ID = id;
                            newFAI.MeasuredValue = setting.CreateRefItem(typeof(ValueType));
                            // A value that does not parse leaves CustomValue as CreateRefItem set
                            // it. The same applies to K and B.
                            if (double.TryParse(value, out double measue_value))
                            {
                                newFAI.MeasuredValue.CustomValue = measue_value;
                            }
                            newFAI.Scale_K = setting.CreateRefItem(typeof(ValueType));
                            if (double.TryParse(K, out double measueK_value))
                            {
                                newFAI.Scale_K.CustomValue = measueK_value;
                            }

                            newFAI.Offset_B = setting.CreateRefItem(typeof(ValueType));
                            if (double.TryParse(B, out double measueB_value))
                            {
                                newFAI.Offset_B.CustomValue = measueB_value;
                            }
                            newFAI.StandardValue = setting.CreateRefItem(typeof(ValueType));
                            newFAI.UpperToleranceValue = setting.CreateRefItem(typeof(ValueType));
                            newFAI.DownToleranceValue = setting.CreateRefItem(typeof(ValueType));

                            // When IDs repeat, the first row wins and later rows with the same ID
                            // are dropped.
                            if (list.Find(x => x.ID == id) == null)
                            {
                                list.Add(newFAI);
                            }
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                string message = ex.ToString();
                RunningLog.ShowError("0x00A00010", string.Empty, message);
                return null;
            }
            return list;
        }
    }
}
