/*
 * Holds the editable list of compensation entries and everything that acts on the list as a whole.
 * It names new entries, copies and removes them, and turns them into FAIData output. It also
 * writes them to CSV, replaces them with entries loaded from CSV, and persists them as XML.
 * GetContent produces the same "ID,FAI,Value,K,B" layout that
 * AtomResultDataCompensationConfigItem.GenerateResultDataListByCsv reads back.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using DALMELIO.Core;
using DALMELIO.Core.Serialization;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Log;
using DALMELIO.Models.Base.Specific.Procedure;

namespace DALMELIO.Services.Zalnovio.Procedure.Atoms.ResultDataAnalysis
{
    public class AtomSettingResultDataCompensation : AtomInputSettingBase
    {
        private const string SegItems = "Items";
        private const string SegOutputFileName = "OutputFileName";
        private const string SegID = "ID";
        private const string SegEnableCsvOutput = "EnableCsvOutput";

        public List<AtomResultDataCompensationConfigItem> ConfigItems { get; set; } = new List<AtomResultDataCompensationConfigItem>();
        private string _outputFileName = string.Empty;
        private bool _enableCsvOutput = true;
        public string OutputFileName { get => _outputFileName; set => _outputFileName = value; }

        public bool EnableCsvOutput
        {
            get => _enableCsvOutput;
            set => _enableCsvOutput = value;
        }
        /// <summary>
        /// This header is also the row the CSV reader skips, so both must stay identical.
        /// </summary>
        public const string Header = "ID,FAI,Value,K,B";
        private string _id;
        public string ID { get => _id; private set => _id = value; }
        /// <summary>
        /// Each new setting gets a fresh GUID. DoDeserialize replaces it with the stored ID.
        /// </summary>
        public AtomSettingResultDataCompensation()
        {
            _id = Guid.NewGuid().ToString();
        }
        /// <summary>
        /// Picks the smallest index missing below the highest used one, otherwise the highest plus
        /// one. Used {1,3} gives "data_2", used {1,2} gives "data_3", and none gives "data_1". The
        /// caller's list is cleared on return.
        /// </summary>
        private string GetName(List<int> nameIndexList, string nameStart)
        {
            string name = string.Empty;
            if (!nameIndexList.Any())
            {
                name = nameStart + 1;
            }
            else
            {
                for (int i = 1; i < nameIndexList.Max(); i++)
                {
                    if (!nameIndexList.Contains(i))
                    {
                        name = string.Format("{0}{1}", nameStart, i);
                        break;
                    }
                }

                if (name == string.Empty)
                {
                    name = string.Format("{0}{1}", nameStart, nameIndexList.Max() + 1);
                }
            }

            nameIndexList.Clear();
            return name;
        }

        public AtomResultDataCompensationConfigItem AddDataItem()
        {
            var nameStart = "data_";
            // Regex.Match is anchored, so only names of the exact form "data_N" are counted and
            // int.Parse sees digits only.
            var nameIndexList = ConfigItems.Where(x => Regex.Match(x.Name, "^" + nameStart + "\\d+$").Success).Select(x => int.Parse(x.Name.Replace(nameStart, ""))).ToList();
            // New entries start with K=1 and B=0, so their output equals the measured value until
            // they are edited.
            var item = new AtomResultDataCompensationConfigItem(GetName(nameIndexList, nameStart), this)
            {
                MeasuredValue = CreateRefItem(typeof(ValueType)),
                StandardValue = CreateRefItem(typeof(ValueType)),
                UpperToleranceValue = CreateRefItem(typeof(ValueType)),
                DownToleranceValue = CreateRefItem(typeof(ValueType)),
                Scale_K = CreateRefItem(typeof(ValueType)),
                Offset_B = CreateRefItem(typeof(ValueType)),
            };
            item.MeasuredValue.CustomValue = 0.0;
            item.StandardValue.CustomValue = 0.0;
            item.UpperToleranceValue.CustomValue = 0.0;
            item.DownToleranceValue.CustomValue = 0.0;
            item.Scale_K.CustomValue = 1.0;
            item.Offset_B.CustomValue = 0.0;
            ConfigItems.Add(item);
            return item;
        }

        /// <summary>
        /// Removes the references held by the measured, standard and tolerance values before
        /// dropping the entry from the list.
        /// </summary>
        public void RemoveDataItem(AtomResultDataCompensationConfigItem item)
        {
            this.RemoveReference(item.MeasuredValue);
            this.RemoveReference(item.StandardValue);
            this.RemoveReference(item.UpperToleranceValue);
            this.RemoveReference(item.DownToleranceValue);
            ConfigItems.Remove(item);
        }

        public AtomResultDataCompensationConfigItem CopyDataItem(AtomResultDataCompensationConfigItem item)
        {
            var nameStart = "data_";
            var nameIndexList = ConfigItems.Where(x => Regex.Match(x.Name, "^" + nameStart + "\\d+$").Success).Select(x => int.Parse(x.Name.Replace(nameStart, ""))).ToList();
            var name = GetName(nameIndexList, nameStart);
            // CloneFrom copies the base data, K and B. The name is set afterwards, so the copy
            // gets a fresh "data_N" name instead of the source's.
            var copyItem = new AtomResultDataCompensationConfigItem(item.Name, this);
            copyItem.CloneFrom(item);
            copyItem.Name = name;
            ConfigItems.Add(copyItem);
            return copyItem;
        }
        public List<FAIData> CloneItemsToOutput(List<AtomResultDataCompensationConfigItem> Items)
        {
            List<FAIData> opList = new List<FAIData>();
            foreach (var item in Items)
            {
                opList.Add(item.ConvertToOutput());
            }
            return opList;
        }
        /// <summary>
        /// Each row looks like
        /// "id,name,name_Value$Value$v,name_Scale_K$Value$k,name_Offset_B$Value$b". The reader
        /// keeps only the text after the last '$'.
        /// </summary>
        public List<string> GetContent(bool needHeader)
        {
            var list = new List<string>();
            if (needHeader)
            {
                list.Add(Header);
            }

            foreach (var item in ConfigItems)
            {
                list.Add(item.ID + "," + item.Name + "," +
                    string.Format("{0}_Value$Value${1},", item.Name, GetReferencedData(item.MeasuredValue)) +
                    string.Format("{0}_Scale_K$Value${1},", item.Name, GetReferencedData(item.Scale_K)) +
                    string.Format("{0}_Offset_B$Value${1}", item.Name, GetReferencedData(item.Offset_B))
                    );
            }
            return list;
        }

        /// <summary>
        /// FileMode.CreateNew throws if the file already exists, so this never overwrites an
        /// earlier export. Each line is flushed as soon as it is written.
        /// </summary>
        public void SaveContentToCsv(List<string> content, string outputFileName)
        {
            using (FileStream fs = new FileStream(outputFileName, FileMode.CreateNew, FileAccess.Write))
            {
                using (StreamWriter output = new StreamWriter(fs))
                {
                    foreach (string item in content)
                    {
                            output.WriteLine(item);
                            output.Flush();
                    }
                }
            }
        }

        /// <summary>
        /// The list must not be null: AddRange throws on null, and by then Clear has already
        /// emptied ConfigItems.
        /// </summary>
        public void UpdateDataSourceByCsv(List<AtomResultDataCompensationConfigItem> list)
        {
            ConfigItems.Clear();
            ConfigItems.AddRange(list);
        }
        public event EventHandler JudgementUpdate;
        internal void RaiseJudgementUpdate()
        {
            // Subscribers get null event arguments and should only rely on the sender.
            JudgementUpdate?.Invoke(this, null);
        }


        /// <summary>
        /// Loaded entries are appended to ConfigItems without clearing it first. A missing ID
        /// attribute leaves the ID null, and csv output defaults to enabled.
        /// </summary>
        protected override void DoDeserialize(XElement ele)
        {
            try
            {
                this.ID = XmlHelper.GetAttributeValue<string>(ele, SegID, null);
                this.EnableCsvOutput = XmlHelper.GetAttributeValue<bool>(ele, SegEnableCsvOutput, true);
                foreach (var item in ele.Elements())
                {
                    if (item.Name == SegItems)
                    {
                        foreach (var data in item.Elements())
                        {
                            var dataItem = new AtomResultDataCompensationConfigItem("", this);
                            dataItem.Deserialize(data);
                            ConfigItems.Add(dataItem);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are logged and swallowed, so any entries read before the failure stay in
                // the list.
                Logger.WriteLineError(ex.ToString());
            }
        }

        /// <summary>
        /// If one entry fails to serialize, the error is logged and the returned element keeps only
        /// the attributes written before it, without the Items node.
        /// </summary>
        protected override XElement DoSerialize()
        {
            var ele = new XElement(SegSetting);
            try
            {
                ele.SetAttributeValue(SegID, this.ID);
                ele.SetAttributeValue(SegEnableCsvOutput, EnableCsvOutput);
                var ItemsNode = new XElement(SegItems);
                foreach (var item in ConfigItems)
                {
                    ItemsNode.Add(item.Serialize());
                }
                ele.Add(ItemsNode);
            }
            catch (Exception ex)
            {
                Logger.WriteLineError(ex.ToString());
            }
            return ele;
        }
    }
}
