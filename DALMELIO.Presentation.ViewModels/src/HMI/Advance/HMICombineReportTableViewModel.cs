/*
 * Shows referenced measurement arrays as one report table. Each input of the tool's
 * HMICombineReportTableSetting that references an object[] becomes a column, next to a first
 * column of row titles. Reference changes from the input list view model drive the table: value
 * and source changes rebuild it, duplicate or wrongly typed references are rejected with a
 * message, and removals drop the matching column. _refCollection records, per input Id, whether
 * that input currently has a column.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using DALMELIO.Core;
using DALMELIO.Core.Collections;
using DALMELIO.Core.CustomEventArgs;
using DALMELIO.Infrastructure.MessageService;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base.Specific.HMI;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Presentation.ViewModels.Common.Reference;
using DALMELIO.Services.Zalnovio;
using DALMELIO.Services.Zalnovio.HMI.Tools.Advance.CommonReport;

namespace DALMELIO.Presentation.ViewModels.HMI.Advance
{
    public class HMICombineReportTableViewModel : HMIToolThumbnailViewModel
    {
        private HMICombineReportTableSetting _setting;

        public HMIRefInputItemCollectionControlViewModel RefInputListVM { get; set; }
        public string DecimalPlaces => TranslateHelper.Translate("HMI.CommonReport.DecimalPlaces");
        /// <summary>
        /// The number of decimals for double measurements, stored in the setting. The setter does
        /// not rebuild MeasureData, so a change shows only in tables built later.
        /// </summary>
        public int DecimalDigit
        {
            get => _setting.DecimalDigit;
            set
            {
                if (_setting.DecimalDigit != value)
                {
                    _setting.DecimalDigit = value;
                    RaisePropertyChanged(nameof(DecimalDigit));
                }
            }
        }

        /// <summary>
        /// Field initializers run before the base constructor, so these strings are already set if
        /// the base constructor calls InitializeSettingItems, which uses _data.
        /// </summary>
        private readonly string _measuredName = TranslateHelper.Translate("HMI.CombineReport.MeasuredName");
        private readonly string _upper = TranslateHelper.Translate("HMI.CombineReport.Upper");
        private readonly string _middle = TranslateHelper.Translate("HMI.CombineReport.Middle");
        private readonly string _lower = TranslateHelper.Translate("HMI.CombineReport.Lower");
        private readonly string _data = TranslateHelper.Translate("HMI.CombineReport.Data");
        /// <summary>
        /// Filled in the constructor. Index 0 holds the title column header, and indices 1 to 3
        /// label the upper, middle and lower rows.
        /// </summary>
        private readonly string[] _rowTitles = new string[] { };
        /// <summary>
        /// True when the input is counted as owning a column. The Removed case counts the true
        /// entries to find that column's position.
        /// </summary>
        private Dictionary<string, bool> _refCollection { get; set; } = new Dictionary<string, bool>();
        public HMICombineReportTableSetting Setting => (HMICombineReportTableSetting)HMITool.InputSetting;

        private DataTable _measureData;
        public DataTable MeasureData
        {
            get => _measureData;
            set
            {
                _measureData = value;
                RaisePropertyChanged(nameof(MeasureData));
            }
        }

        /// <summary>
        /// InitialRefCollection needs _setting, which InitializeSettingItems assigns; while
        /// _setting is null the call records nothing.
        /// </summary>
        public HMICombineReportTableViewModel(IHMITool tool) : base(tool)
        {
            _refCollection.Clear();
            _rowTitles = new string[] { _measuredName, _upper, _middle, _lower };
            InitialRefCollection(_setting);
        }

        private void InitialRefCollection(HMICombineReportTableSetting setting)
        {
            if (setting == null) return;
            foreach (var input in setting.Inputs)
            {
                _refCollection[input.Id] = setting.ContainsReference(input.Item);
            }
        }
        /// <summary>
        /// Detaching the handler before attaching it keeps a single subscription even if this
        /// method runs more than once.
        /// </summary>
        protected override void InitializeSettingItems()
        {
            base.InitializeSettingItems();
            _setting = HMITool.InputSetting as HMICombineReportTableSetting;
            if (_setting != null)
            {
                RefInputListVM = new HMIRefInputItemCollectionControlViewModel(_setting, _setting.Inputs)
                {
                    ShowSelectType = false,
                    ShowHeader = true,
                    IsNameEditable = false,
                    CanSortInput = false,
                    DefaultName = _data,
                    Title = TranslateHelper.Translate("HMI.CommonReport.DataSource"),
                    DefaultType = typeof(object[]),
                    CompatibleTypes = new List<Type> { typeof(object) }
                };
                RefInputListVM.AddMultiOutputExCommand.IsVisible = false;
                RefInputListVM.RefInputItemChanged -= RefInputItemCollectionControlVM_RefInputItemChanged;
                RefInputListVM.RefInputItemChanged += RefInputItemCollectionControlVM_RefInputItemChanged;
            }
        }
        private void RefInputItemCollectionControlVM_RefInputItemChanged(object sender, RefChangeMode mode, ExtendedValueChangedEventArgs<object> e)
        {
            var item = e.Source as RefInputItem;
            string Id = item?.Id;
            switch (mode)
            {
                // The table is rebuilt only when no two inputs share a source and this input's
                // data is still an object[].
                case RefChangeMode.Value:
                    if (HasDuplicates(_setting) || !(_setting.GetReferencedData(item) is object[]))
                        break;
                    MeasureData = CreateMeasureDataTable(_setting, _rowTitles);
                    break;
                case RefChangeMode.Added:
                    _refCollection[Id] = false;
                    break;
                case RefChangeMode.Removed:
                    if (_refCollection.ContainsKey(Id))
                    {
                        if (_refCollection[Id])
                        {
                            // The column is the input's place among the inputs flagged true, plus
                            // one to skip the title column. For example, with flags a true, b
                            // false and c true, removing c gives place 1 and column 2.
                            var columnIndex = _refCollection.Where(x => x.Value == true).Select(x => x.Key).FindIndex(Id);
                            if (MeasureData != null && MeasureData.Columns.Count > columnIndex + 1)
                            {
                                MeasureData.Columns.RemoveAt(columnIndex + 1);
                                MeasureData = CreateMeasureDataTable(_setting, _rowTitles);
                            }
                        }
                        _refCollection.Remove(Id);
                    }
                    break;
                case RefChangeMode.SourceId:
                    // A source that another input already references is removed from this input,
                    // and its flag stays unchanged.
                    if (HasDuplicates(_setting))
                    {
                        ServiceManager.Instance.GetService<IMessageBoxService>().ShowMessageBox(
                              TranslateHelper.Translate("Tips"),
                              TranslateHelper.Translate("HMI.CombineReport.DuplicateReference"));
                        _setting.RemoveReference(item.Item);
                        break;
                    }

                    // An object[] gets a column. A null result keeps the reference but gets no
                    // column, and any other type has its reference removed.
                    if (_setting.GetReferencedData(item) is object[])
                    {
                        _refCollection[Id] = true;
                        MeasureData = CreateMeasureDataTable(_setting, _rowTitles);
                    }
                    else if (_setting.GetReferencedData(item) == null)
                    {
                        _refCollection[Id] = false;
                        ServiceManager.Instance.GetService<IMessageBoxService>().ShowMessageBox(
                              TranslateHelper.Translate("Tips"),
                              TranslateHelper.Translate("HMI.CombineReport.DataReferenceNull"));
                    }
                    else
                    {
                        _refCollection[Id] = false;
                        ServiceManager.Instance.GetService<IMessageBoxService>().ShowMessageBox(
                              TranslateHelper.Translate("Tips"),
                              TranslateHelper.Translate("HMI.CombineReport.DataReferenceError"));
                        _setting.RemoveReference(item.Item);
                    }
                    break;
            }
        }
        /// <summary>
        /// Compares the count of referenced sources with the count of distinct ones. For example,
        /// references X, Y, X give 3 against 2, so the result is true.
        /// </summary>
        private bool HasDuplicates(HMICombineReportTableSetting setting)
        {
            if (setting == null) return false;

            List<string> refIdList = setting.Inputs.Where(x => setting.ContainsReference(x.Item)).Select(x => setting.GetReference(x.Item)).ToList();
            return (refIdList.Count) != refIdList.Distinct().Count();
        }
        /// <summary>
        /// Reads each array by position: element 0 is the column name, elements 1 to 3 are the
        /// limit values, element 4 is a double[] of measurements and element 6 is a non-null type
        /// name. Every array therefore needs at least seven elements. Data that is not an object[]
        /// is skipped.
        /// </summary>
        private DataTable CreateMeasureDataTable(HMICombineReportTableSetting setting, string[] rowTitles)
        {
            List<object[]> dataArr = setting.Inputs
            .Where(x => setting.ContainsReference(x.Item))
            .Select(x => setting.GetReferencedData(x) as object[])
            .Where(arr => arr != null)
            .ToList();

            DataTable dt = new DataTable();
            dt.Columns.Add(_measuredName);
            // The number of measurement rows equals the length of the longest double[].
            int maxRowCount = 0;
            for (int i = 0; i < dataArr.Count; i++)
            {
                // A null name falls back to a numbered name, and GetUniqueColumnName then resolves
                // any clash.
                string refName = dataArr[i][0]?.ToString() ?? $"列{i + 1}";
                string uniqueColumnName = GetUniqueColumnName(dt, refName);
                dt.Columns.Add(uniqueColumnName);

                var values = dataArr[i][4] as double[];
                if (values != null && values.Length > maxRowCount)
                {
                    maxRowCount = values.Length;
                }
            }
            for (int rowIndex = 1; rowIndex < 4; rowIndex++)
            {
                DataRow row = dt.NewRow();
                row[0] = rowTitles[rowIndex];
                for (int columnIndex = 0; columnIndex < dataArr.Count; columnIndex++)
                {
                    row[columnIndex + 1] = dataArr[columnIndex][rowIndex]?.ToString() ?? string.Empty;
                }
                dt.Rows.Add(row);
            }
            for (int rowIndex = 0; rowIndex < maxRowCount; rowIndex++)
            {
                DataRow row = dt.NewRow();
                row[0] = (rowIndex + 1).ToString();

                for (int columnIndex = 0; columnIndex < dataArr.Count; columnIndex++)
                {
                    var values = dataArr[columnIndex][4] as double[];
                    if (values != null && rowIndex < values.Length)
                    {
                        // A double type is formatted with DecimalDigit decimals, so 3.14159 with 2
                        // gives 3.14. A string type uses the default text, and any other type name
                        // leaves the cell unset.
                        var type = dataArr[columnIndex][6].ToString();
                        if (type.ToLower() == "double")
                        { row[columnIndex + 1] = values[rowIndex].ToString(string.Format("F{0}", DecimalDigit)); }
                        else if (type.ToLower() == "string")
                        { row[columnIndex + 1] = values[rowIndex].ToString(); }
                    }
                    else
                    { row[columnIndex + 1] = string.Empty; }
                }
                dt.Rows.Add(row);
            }
            return dt;
        }
        /// <summary>
        /// Appends (1), (2) and so on until the name is free: with Len and Len(1) present, Len
        /// becomes Len(2). If currentName equals baseName, or the loop reaches currentName, that
        /// name is returned even though it already exists.
        /// </summary>
        private string GetUniqueColumnName(DataTable table, string baseName, string currentName = null)
        {
            if (currentName == baseName)
            {
                return baseName;
            }
            string candidateName = baseName;
            int suffix = 1;

            while (table.Columns.Contains(candidateName) && candidateName != currentName)
            {
                candidateName = $"{baseName}({suffix})";
                suffix++;
            }

            return candidateName;
        }
        /// <summary>
        /// Detaches the handler attached in InitializeSettingItems and then cleans the input list
        /// view model.
        /// </summary>
        protected override void OnClean()
        {
            RefInputListVM.RefInputItemChanged -= RefInputItemCollectionControlVM_RefInputItemChanged;
            RefInputListVM.Clean();
            base.OnClean();
        }
    }
}
