/*
 * Holds the settings for a result-data analysis atom: a list of hand-built config items, a second
 * list mirrored from an input FAIData list reference, flags for which list is active and whether
 * CSV output is on, an ID and an output file name. DoSerialize and DoDeserialize round-trip these
 * as attributes plus InputDataSource, Items and ItemsInput child elements. AddDataItem,
 * CopyDataItem, RemoveDataItem and ReTypeDataItem edit ConfigItems. ChangeListItemsToInputSource
 * and UpdateDataSourceByInput rebuild or sync ConfigItemsFromInput from the referenced input.
 * GetContent renders the active list as CSV lines, and SaveContentToCsv writes them to a new file.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using System.Data;
using System.IO;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Core.Serialization;
using System.Text.RegularExpressions;

namespace DALMELIO.Services.Zalnovio.Procedure.Atoms.ResultDataAnalysis
{
    public class AtomSettingResultDataAnalyse : AtomInputSettingBase
    {
        //DataSource
        const string SegEnableDatasourceInput = "EnableDatasourceInput";
        const string SegID = "ID";
        const string SegEnableCsvOutput = "EnableCsvOutput";
        const string SegInputDataSource = "InputDataSource";
        const string SegItems = "Items";
        const string SegItemsInput = "ItemsInput";
        const string SegOutputFileName = "OutputFileName";

        //format
        public const string Header = "ID,FAI,Value,Standard,Lower,Upper,IsNum,Need";

        RefItemBase _inputDataSource;
        bool _enableDatasourceInput;
        /// <summary>
        /// A new instance has CSV output on, but DoDeserialize turns it off when the attribute is
        /// missing.
        /// </summary>
        bool _enableCsvOutput = true;
        string _id;
        string _outputFileName = string.Empty;
        /// <summary>
        /// UpdateDataSourceByInput sets this to true when the input list gains, loses or reorders
        /// entries; nothing in this class resets it.
        /// </summary>
        public bool CollectionChanged;

        List<AtomResultDataAnalyseConfigItem> _configItems = new List<AtomResultDataAnalyseConfigItem>();
        /// <summary>
        /// Mirrors the FAIData list behind InputDataSource, matched by ID. GetContent uses this
        /// list instead of ConfigItems when EnableDatasourceInput is true.
        /// </summary>
        List<AtomResultDataAnalyseConfigItem> _configItemsFromInput = new List<AtomResultDataAnalyseConfigItem>();

        public event EventHandler JudgementUpdate;

        /// <summary>
        /// 構造函數
        /// </summary>
        public AtomSettingResultDataAnalyse()
        {
            // Each new instance gets a fresh GUID string, which DoDeserialize overwrites with the
            // stored value.
            this._id = System.Guid.NewGuid().ToString();

            this.InputDataSource = CreateRefItem("FAI_INPUT", typeof(List<FAIData>));
        }

        /// <summary>
        /// 獲取當前可用名稱
        /// </summary>
        /// <param name="nameIndexList"></param>
        /// <param name="nameStart"></param>
        /// <returns></returns>
        public string GetName(List<int> nameIndexList, string nameStart)
        {
            // Returns nameStart plus the smallest free index from 1 upward, or the largest index
            // plus one when there is no gap. For example, indices [1,2,4] give data_3, [1,2,3]
            // give data_4, and an empty list gives data_1. The caller's list is cleared before
            // returning.
            string name = string.Empty;
            if(!nameIndexList.Any())
                name = nameStart + "1";
            else
            {
                // The loop stops below the maximum, so it only finds gaps; the no-gap case falls
                // through to the Max()+1 branch.
                for (int i = 1; i < nameIndexList.Max(); i++)
                {
                    if (!nameIndexList.Contains(i))
                    {
                        name = string.Format("{0}{1}", nameStart, i);
                        break;
                    }
                }
                if (name == string.Empty)
                    name = string.Format("{0}{1}", nameStart, nameIndexList.Max() + 1);
            }
            nameIndexList.Clear();
            return name;
        }

        protected override void DoDeserialize(XElement ele)
        {
            try
            {
                // A missing ID attribute leaves ID null instead of keeping the constructor's GUID.
                ID = ele.GetAttributeValue(SegID, (string)null);
                EnableDatasourceInput = ele.GetAttributeValue(SegEnableDatasourceInput, false);
                EnableCsvOutput = ele.GetAttributeValue(SegEnableCsvOutput, false);
                OutputFileName = ele.GetAttributeValue(SegOutputFileName, (string)null);
                // Deserialized items are appended to whatever ConfigItems and ConfigItemsFromInput
                // already hold; the lists are not cleared first.
                foreach (XElement el in ele.Elements())
                {
                    if (el.Name == SegInputDataSource)
                    {
                        foreach (XElement item in el.Elements())
                            InputDataSource = CreateRefItem(XElement.Parse(item.ToString().Replace("ResultDataSystemBase", "FAIData")), null);
                    }

                    if (el.Name == SegItems)
                    {
                        foreach (XElement item in el.Elements())
                        {
                            AtomResultDataAnalyseConfigItem acItem = new AtomResultDataAnalyseConfigItem("", this);
                            acItem.Deserialize(item);
                            ConfigItems.Add(acItem);
                        }
                    }

                    if (el.Name == SegItemsInput)
                    {
                        foreach (XElement item in el.Elements())
                        {
                            AtomResultDataAnalyseConfigItem acItem = new AtomResultDataAnalyseConfigItem("", this);
                            acItem.Deserialize(item);
                            ConfigItemsFromInput.Add(acItem);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // A failure is only logged: fields read before the error keep their new values and
                // the rest keep their previous ones.
                Core.Logger.WriteLineError(ex.ToString());
            }
        }

        protected override XElement DoSerialize()
        {
            XElement element = new XElement(SegSetting);
            try
            {
                element.SetAttributeValue(SegEnableDatasourceInput, EnableDatasourceInput);
                element.SetAttributeValue(SegID, ID);
                element.SetAttributeValue(SegEnableCsvOutput, EnableCsvOutput);
                element.SetAttributeValue(SegOutputFileName, OutputFileName);

                XElement dataInputele = new XElement(SegInputDataSource, this.InputDataSource.Serialize());
                element.Add(dataInputele);

                XElement itemsele = new XElement(SegItems);
                foreach (var item in ConfigItems)
                    itemsele.Add(item.Serialize());
                element.Add(itemsele);

                XElement itemsinputele = new XElement(SegItemsInput);
                foreach (var item in ConfigItemsFromInput)
                    itemsinputele.Add(item.Serialize());
                element.Add(itemsinputele);
            }
            catch (Exception ex)
            {
                // On failure, the partly filled element is still returned.
                Core.Logger.WriteLineError(ex.ToString());
            }

            return element;
        }

        public List<string> GetContent(bool needHeader)
        {
            List<string> content = new List<string>();
            if (needHeader)
                content.Add(Header);

            var items = ConfigItems;
            if (EnableDatasourceInput)
                items = ConfigItemsFromInput;

            foreach (AtomResultDataAnalyseConfigItem item in items)
            {
                content.Add(item.ID + "," +
                    item.Name + "," +
                    string.Format("{0}_Value$Value${1},",item.Name,this.GetReferencedData(item.MeasuredValue)) +
                    string.Format("{0}_Standard$Value${1},", item.Name, this.GetReferencedData(item.StandardValue)) +
                    string.Format("{0}_Lower$Value${1},", item.Name, this.GetReferencedData(item.UpperToleranceValue)) +
                    string.Format("{0}_Upper$Value${1},", item.Name, this.GetReferencedData(item.DownToleranceValue)) +
                    (item.IsNumber ? "1" : "0") + "," +
                    (item.EnabledForJudgement ? "1" : "0")
                );
            }

            return content;
        }

        public void SaveContentToCsv(List<string> content, string outputFileName)
        {
            // FileMode.CreateNew makes this throw if the file already exists, so callers must
            // supply an unused name. Each line is flushed as soon as it is written.
            using (FileStream fs = new FileStream(outputFileName, FileMode.CreateNew, FileAccess.Write))
            {
                using (StreamWriter fw = new StreamWriter(fs))
                {
                    foreach (string line in content)
                    {
                        fw.WriteLine(line);
                        fw.Flush();
                    }
                }
            }
        }

        /// <summary>
        /// 新增項目
        /// </summary>
        public AtomResultDataAnalyseConfigItem AddDataItem()
        {
            string nameStart = "data_";
            // Collects the numeric suffixes of names that are exactly data_ followed by digits; a
            // suffix too large for an int makes int.Parse throw.
            var indexlist = ConfigItems.Where(x => Regex.Match(x.Name, "^" + nameStart + @"\d+$").Success).Select(x => int.Parse(x.Name.Replace(nameStart, ""))).ToList();
            AtomResultDataAnalyseConfigItem item = new AtomResultDataAnalyseConfigItem(GetName(indexlist, nameStart),this);

            // All four references start as numeric values of 0, so a new item is numeric until
            // ReTypeDataItem changes it.
            item.MeasuredValue = CreateRefItem(typeof(ValueType));
            item.StandardValue = CreateRefItem(typeof(ValueType));
            item.UpperToleranceValue = CreateRefItem(typeof(ValueType));
            item.DownToleranceValue = CreateRefItem(typeof(ValueType));
            item.MeasuredValue.CustomValue = 0d;
            item.StandardValue.CustomValue = 0d;
            item.UpperToleranceValue.CustomValue = 0d;
            item.DownToleranceValue.CustomValue = 0d;

            ConfigItems.Add(item);

            return item;
        }

        /// <summary>
        /// 移除項目
        /// </summary>
        /// <param name="item"></param>
        public void RemoveDataItem(AtomResultDataAnalyseConfigItem item)
        {
            // The four references are released from the setting before the item leaves
            // ConfigItems.
            RemoveReference(item.MeasuredValue);
            RemoveReference(item.StandardValue);
            RemoveReference(item.UpperToleranceValue);
            RemoveReference(item.DownToleranceValue);
            ConfigItems.Remove(item);
        }

        /// <summary>
        /// 修改項目配置 將數值型轉為字符串型
        /// </summary>
        /// <param name="item"></param>
        /// <param name="isNumber"></param>
        public void ReTypeDataItem(AtomResultDataAnalyseConfigItem item, bool isNumber)
        {
            item.IsNumber = isNumber;

            // Only the measured and standard references are replaced, with new ones of the chosen
            // type and an empty default; the tolerance references are kept as they are.
            if(isNumber)
            {
                item.MeasuredValue = CreateRefItem(typeof(ValueType));
                item.StandardValue = CreateRefItem(typeof(ValueType));
                item.MeasuredValue.CustomValue = 0d;
                item.StandardValue.CustomValue = 0d;
            }
            else
            {
                item.MeasuredValue = CreateRefItem(typeof(string));
                item.StandardValue = CreateRefItem(typeof(string));
                item.MeasuredValue.CustomValue = string.Empty;
                item.StandardValue.CustomValue = string.Empty;
            }
        }

        /// <summary>
        /// 需要時將listItem根據inputSource更改
        /// </summary>
        public void ChangeListItemsToInputSource()
        {
            // Rebuilds ConfigItemsFromInput from scratch. If the input reference does not yield a
            // List<FAIData>, the list is left empty.
            ConfigItemsFromInput.Clear();
            List<FAIData> FAIList = this.GetReferencedData(this.InputDataSource) as List<FAIData>;
            if (FAIList != null)
            {
                foreach (FAIData item in FAIList)
                {
                    AtomResultDataAnalyseConfigItem newItem = new AtomResultDataAnalyseConfigItem(item.Name, this);
                    newItem.CreateFromOutput(item);
                    if (newItem.IsNumber)
                        newItem.StandardValue.CustomValue = Convert.ToDouble(item.StandardValue_o);
                    else
                        newItem.StandardValue.CustomValue = Convert.ToString(item.StandardValue_o);
                    newItem.MeasuredValue.CustomValue = item.CaculatedValue;
                    // Tolerances start at 0 for every mirrored item.
                    newItem.UpperToleranceValue.CustomValue = 0d;
                    newItem.DownToleranceValue.CustomValue = 0d;
                    ConfigItemsFromInput.Add(newItem);
                }
            }
        }

        /// <summary>
        /// Data display 根據InputDataSource更新鏈路
        /// </summary>
        public void UpdateDataSourceByInput()
        {
            // Syncs ConfigItemsFromInput with the input list by ID instead of rebuilding it, so
            // existing items keep their settings. New IDs are added, IDs no longer in the input
            // are removed, names and MeasuredValue_o are refreshed, and the list is reordered to
            // follow the input.
            List<FAIData> FAIList = this.GetReferencedData(this.InputDataSource) as List<FAIData>;
            if(FAIList != null)
            {
                List<FAIData> needAddList_InputDataSource = new List<FAIData>();
                foreach (var item in FAIList)
                {
                    if (item != null && ConfigItemsFromInput.Find(x => x.ID == item.ID) == null)
                    {
                        needAddList_InputDataSource.Add(item);
                        CollectionChanged = true;
                    }
                }

                List<FAIData> needRemoveList_InputDataSource = new List<FAIData>();
                foreach (var item in ConfigItemsFromInput)
                {
                    if (FAIList.Find(x => x.ID == item.ID) == null)
                    {
                        needRemoveList_InputDataSource.Add(item);
                        CollectionChanged = true;
                    }
                }

                // Additions and removals are applied only after both scans, because changing
                // ConfigItemsFromInput inside a foreach over it would throw.
                foreach (var item in needAddList_InputDataSource)
                {
                    AtomResultDataAnalyseConfigItem newItem = new AtomResultDataAnalyseConfigItem(item.Name, this);
                    newItem.CreateFromOutput(item);
                    if (newItem.IsNumber)
                        newItem.StandardValue.CustomValue = Convert.ToDouble(item.StandardValue_o);
                    else
                        newItem.StandardValue.CustomValue = Convert.ToString(item.StandardValue_o);
                    newItem.MeasuredValue.CustomValue = item.CaculatedValue;
                    newItem.UpperToleranceValue.CustomValue = 0d;
                    newItem.DownToleranceValue.CustomValue = 0d;
                    ConfigItemsFromInput.Add(newItem);
                }
                foreach (var item in needRemoveList_InputDataSource)
                {
                    AtomResultDataAnalyseConfigItem removeItem = ConfigItemsFromInput.Find(x => x.ID == item.ID);
                    if (removeItem != null)
                        ConfigItemsFromInput.Remove(removeItem);
                }

                //queryandupdate:如果有，更新Name，MeasuredValue_o
                foreach (var item in ConfigItemsFromInput)
                {
                    FAIData updateItem = FAIList.FirstOrDefault(x => x.ID == item.ID);
                    if (updateItem != null)
                    {
                        item.Name = updateItem.Name;
                        item.MeasuredValue_o = updateItem.MeasuredValue_o;
                    }
                }

                needAddList_InputDataSource.Clear();
                needRemoveList_InputDataSource.Clear();

                //這裡比較FAI_IN跟本地的Itemslist的specnames的有序列表
                List<string> needRefLevelFAIs = FAIList.Select(x => x.Name).ToList();
                List<string> dataviewNameList = ConfigItemsFromInput.Select(x => x.Name).ToList();
                // Flags a change when the name order differs from the input's, for example input
                // [A,B] against local [B,A].
                if (needRefLevelFAIs.Count != dataviewNameList.Count || !needRefLevelFAIs.SequenceEqual(dataviewNameList))
                {
                    CollectionChanged = true;
                }

                List<AtomResultDataAnalyseConfigItem> _itemListBackUp = new List<AtomResultDataAnalyseConfigItem>();
                // Rebuilds the list in input order: each input entry picks the local item with the
                // same ID.
                foreach (var item in FAIList)
                {
                    AtomResultDataAnalyseConfigItem properItem = ConfigItemsFromInput.Find(x => x.ID == item.ID);
                    if (item != null)
                        _itemListBackUp.Add(properItem);
                }
                ConfigItemsFromInput.Clear();
                ConfigItemsFromInput.AddRange(_itemListBackUp);
            }
        }

        public void UpdateDataSourceByCsv(List<AtomResultDataAnalyseConfigItem> list)
        {
            // Replaces the contents of ConfigItems in place, so the list object itself is kept.
            ConfigItems.Clear();
            ConfigItems.AddRange(list);
        }

        /// <summary>
        /// 複製項目
        /// </summary>
        /// <param name="item"></param>
        public AtomResultDataAnalyseConfigItem CopyDataItem(AtomResultDataAnalyseConfigItem item)
        {
            // The fresh data_N name is computed before the copy joins ConfigItems. The copy
            // carries the source's name until CloneFrom has run, and is then renamed.
            string nameStart = "data_";
            var indexlist = ConfigItems.Where(x => Regex.Match(x.Name, "^" + nameStart + @"\d+$").Success).Select(x => int.Parse(x.Name.Replace(nameStart, ""))).ToList();
            string name = GetName(indexlist, nameStart);

            var analyseItem = new AtomResultDataAnalyseConfigItem(item.Name,this);
            analyseItem.CloneFrom(item);
            ConfigItems.Add(analyseItem);
            analyseItem.Name = name;

            return analyseItem;
        }

        public List<FAIData> CloneItemsToOutput(List<AtomResultDataAnalyseConfigItem> Items)
        {
            // Produces one FAIData per config item, in the same order.
            List<FAIData> outputList = new List<FAIData>();
            foreach( var item in Items )
            {
                outputList.Add(item.ConvertToOutput());
            }
            return outputList;
        }

        public string OutputFileName
        {
            get => _outputFileName;
            set => _outputFileName = value;
        }

        public RefItemBase InputDataSource
        {
            get => _inputDataSource;
            set => _inputDataSource = value;
        }

        public bool EnableDatasourceInput
        {
            get => _enableDatasourceInput;
            set => _enableDatasourceInput = value;
        }
        public bool EnableCsvOutput
        {
            get => _enableCsvOutput;
            set => _enableCsvOutput = value;
        }
        public string ID
        {
            get => _id;
            private set => _id = value;
        }

        public List<AtomResultDataAnalyseConfigItem> ConfigItems
        {
            get => _configItems;
            set => _configItems = value;
        }

        public List<AtomResultDataAnalyseConfigItem> ConfigItemsFromInput
        {
            get => _configItemsFromInput;
            set => _configItemsFromInput = value;
        }

        public void RaiseJudgementUpdate()
        {
            // Passes null event arguments; nothing happens when no handler is attached.
            JudgementUpdate?.Invoke(this, null);
        }
    }
}
