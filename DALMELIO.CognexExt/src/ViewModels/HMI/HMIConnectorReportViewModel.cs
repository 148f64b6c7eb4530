/*
 * Drives an HMI report that lists connector pin coordinates in a grid and shows the Cognex record
 * holding the pin ROI graphics, keeping grid selection, graphic selection and the chosen record in
 * step. InitializeSettingItems builds the reference pickers and, when the data source already
 * holds merged connector data, the grid rows; later source changes rebuild the rows through
 * RefItemChanged. Opening the drop-down lists the records that carry a "SetPinROIRecord" graphic
 * collection, and choosing one swaps the displayed record. Selecting a row recolors the matching
 * graphic and may switch records, while clicking a graphic selects its row and raises
 * RefreshEventHandler. The _isROISelectedChanging flag keeps these two paths from feeding each
 * other, and OnClean detaches the graphic and reference handlers and releases the display.
 */
using Cognex.VisionPro;
using Cognex.VisionPro.Display;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using DALMELIO.Algorithm.Wrapper.Record;
using DALMELIO.CognexExt.Models.HMI;
using DALMELIO.CognexExt.UserControls;
using DALMELIO.Core;
using DALMELIO.Core.Enums;
using DALMELIO.Core.Log;
using DALMELIO.Infrastructure.Commands;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.HMI;
using DALMELIO.Models.Base.Specific.Log;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Presentation.ViewModels.Common.Reference;
using DALMELIO.Presentation.ViewModels.HMI;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.Connector;
namespace DALMELIO.CognexExt.ViewModels.HMI
{
    /// <summary>
    /// 工具视图模型
    /// </summary>
    public class HMIConnectorReportViewModel : HMIToolThumbnailViewModel
    {
        #region Fields

        /// <summary>
        /// 设置
        /// </summary>
        private HMIConnectorReportInputSetting _setting;

        /// <summary>
        /// 连接器数据项
        /// </summary>
        private IList<ConnectorDataViewModel> _connectorDataItems;

        /// <summary>
        /// cog结果控件服务
        /// </summary>
        private ICogRecordControlService _cogRecordControlService;

        /// <summary>
        /// ref选项集合
        /// </summary>
        private ObservableCollection<string> _refItemCollection;

        /// <summary>
        /// 选中项
        /// </summary>
        private ConnectorDataViewModel _selectedItem;
        /// <summary>
        /// First entry of the drop-down list, so an empty list still offers one choice and is the
        /// fallback when the previous selection has gone.
        /// </summary>
        private const string SelectedInfo_All = "All";

        #endregion

        #region Constructor

        /// <summary>
        /// 构造函数
        /// </summary>
        public HMIConnectorReportViewModel(IHMITool tool)
            : base(tool)
        {
            // Both commands are created here so the view can bind to them before
            // InitializeSettingItems has run.
            DropDownOpenedCommand = new Command("DropDownOpened", OnDropDownOpenedCommand);
            SelectionChangedCommand = new Command("SelectionChanged", OnSelectionChangedCommand);
            // Created up front so OnDropDownOpenedCommand can clear and refill the same instance
            // instead of replacing it.
            _refItemCollection = new ObservableCollection<string>();
        }

        #endregion

        #region Events

        /// <summary>
        /// 清理事件
        /// </summary>
        public Action CleanEventHandle { get; set; }

        #endregion

        #region Properties

        /// <summary>
        /// 图像显示控件
        /// </summary>
        public RecordDisplayHost DisplayHost { get; private set; }
        /// <summary>
        /// 数据gridview通道宽度
        /// </summary>
        public double RecordColumnWidth
        {
            // Reads and writes go straight to the input setting, so the width is stored with the
            // setting rather than in this view model; _setting must be set first.
            get { return _setting.RecordColumnWidth; }
            set { _setting.RecordColumnWidth = value; }
        }

        /// <summary>
        /// datagrid过滤
        /// </summary>
        public DataGridFilterViewModel DataGridFilterViewModel { get; set; }

        /// <summary>
        /// Data选择器
        /// </summary>
        public RefItemControlViewModel RefDataGridSourceViewModel { get; set; }

        /// <summary>
        /// 小数点选择器
        /// </summary>
        public RefItemControlViewModel RefDecimalPlacesViewModel { get; set; }

        /// <summary>
        /// 连接器数据项
        /// </summary>
        public IList<ConnectorDataViewModel> ConnectorDataItems
        {
            get { return _connectorDataItems; }
            set
            {
                // Raises a change only when a different list reference is assigned;
                // CreateConnectorData always assigns a new list, so each rebuild notifies the
                // grid.
                if (_connectorDataItems != value)
                {
                    _connectorDataItems = value;
                    RaisePropertyChanged(nameof(ConnectorDataItems));
                }
            }
        }

        /// <summary>
        /// 选中项
        /// </summary> 
        public ConnectorDataViewModel SelectedItem
        {
            get { return _selectedItem; }
            set
            {
                // Assigning the same row again raises no change notification.
                if (_selectedItem == value)
                    return;
                _selectedItem = value;
                RaisePropertyChanged(nameof(SelectedItem));
            }
        }

        /// <summary>
        /// ref选项集合
        /// </summary>
        public ObservableCollection<string> RefItemCollection
        {
            get { return _refItemCollection; }
            set
            {
                if (_refItemCollection != value)
                {
                    _refItemCollection = value;
                    RaisePropertyChanged(nameof(RefItemCollection));
                }
            }
        }

        /// <summary>
        /// 选中的ref项
        /// </summary>
        public string SelectedRefItem
        {
            // The chosen record name lives in the setting's SelectedRefInput, not in a field of
            // this class.
            get { return _setting.SelectedRefInput; }
            set
            {
                // When the value is unchanged the setter does nothing, so re-selecting the current
                // name neither notifies nor swaps the display.
                if (_setting.SelectedRefInput != value)
                {
                    _setting.SelectedRefInput = value;
                    RaisePropertyChanged(nameof(SelectedRefItem));
                    // A null name is stored and notified but leaves the displayed record
                    // untouched.
                    if (value != null)
                    {
                        // Records can only be looked up when the data source value is
                        // MergedConnectorData; otherwise only the name is stored.
                        var mergeData = RefDataGridSourceViewModel.Value as MergedConnectorData;
                        if (mergeData != null)
                        {
                            // Matches on record name; "All" or a name with no record leaves the
                            // display as is.
                            var item = mergeData.Records.FirstOrDefault(p => p.RecordName == value);
                            if (item != null)
                            {
                                ICogRecord record = null;
                                var container = item.Record;
                                if (container != null)
                                {
                                    record = container.Control as ICogRecord;
                                }
                                else
                                {
                                    var d = item.Record as VPRecord;
                                    if (d != null)
                                    {
                                        record = new ICogRecordContainer(d).Control as ICogRecord;
                                    }
                                }

                                // The record is swapped only when the display already shows a
                                // different record: handlers move from the old graphics to the new
                                // ones before the display changes. When SelectDataGridItem sets
                                // this property after it has swapped, the display already holds
                                // the record, so nothing is swapped twice.
                                if (record != null && DisplayHost.RecordDisplay != null && DisplayHost.RecordDisplay.Record != null && DisplayHost.RecordDisplay.Record != record)
                                {
                                    UnregisterRecordEvent(DisplayHost.RecordDisplay.Record);
                                    RegisterRecordEvent(record);
                                    DisplayHost.SetRecord(record);
                                }
                            }
                        }
                    }

                }
            }
        }

        /// <summary>
        /// 开启下拉框命令
        /// </summary>
        public ICommand DropDownOpenedCommand { get; }

        /// <summary>
        /// 菜单选中改变命令
        /// </summary>
        public Command SelectionChangedCommand { get; private set; }

        #endregion

        #region Public Methods
        /// <summary>
        /// 获取小数点位数
        /// </summary>
        /// <returns></returns>
        public int GetDecimalPlaces()
        {
            // Resolves the decimal-places reference through the setting, whatever source it points
            // at; the picker limits the value to 0 through 9.
            return _setting.GetReferencedData<int>(_setting.RefDecimalPlaces);
        }

        #endregion
        #region Protected Methods

        /// <summary>
        /// 初始化设置参数
        /// </summary>
        protected override void InitializeSettingItems()
        {
            try
            {
                // Base initialization runs first, then InitCogRecord, so DisplayHost exists before
                // CreateConnectorData below uses it.
                base.InitializeSettingItems();
                InitCogRecord();
                // If the tool's input setting is not an HMIConnectorReportInputSetting, no
                // pickers, filter or rows are created.
                _setting = HMITool.InputSetting as HMIConnectorReportInputSetting;

                if (_setting != null)
                {
                    // Data source picker; its value is expected to be merged connector data, and
                    // changes to it arrive through RefDataGridSourceViewModel_RefItemChanged.
                    RefDataGridSourceViewModel = new HMIRefItemControlViewModel(_setting, _setting.RefDataGridSource)
                    {
                        Description = "HMI.CommonReport.DataSource",
                        DirectoryMode = DirectoryMode.None,
                        DataSourceFilter = DataSource.Manual | DataSource.Atom | DataSource.Variable | DataSource.Recipe
                    };
                    // Subscribed before the initial build below; OnClean removes this handler.
                    RefDataGridSourceViewModel.RefItemChanged += RefDataGridSourceViewModel_RefItemChanged;
                    Items.Add(RefDataGridSourceViewModel);

                    // Decimal-places picker bounded to 0 through 9, read back by GetDecimalPlaces.
                    RefDecimalPlacesViewModel = new HMIRefItemControlViewModel(_setting, _setting.RefDecimalPlaces)
                    {
                        Description = "HMI.CommonReport.DecimalPlaces",
                        DirectoryMode = DirectoryMode.None,
                        MinValue = 0,
                        MaxValue = 9,
                        DataSourceFilter = DataSource.Manual | DataSource.Atom | DataSource.Variable | DataSource.Recipe
                    };
                    Items.Add(RefDecimalPlacesViewModel);

                    DataGridFilterViewModel = new DataGridConnectorFilterViewModel(_setting.FilterSetting);
                    // Builds the rows now only if the source already holds merged connector data;
                    // otherwise rows appear on the first value change.
                    if (RefDataGridSourceViewModel.Value is IMergedConnectorData)
                    {
                        var ary = RefDataGridSourceViewModel.Value as IMergedConnectorData;
                        CreateConnectorData(ary);
                    }

                }
            }
            catch (Exception ex)
            {
                // The failure is logged and then rethrown to the caller.
                RunningLog.WriteError(VPModule.Define, "HMIConnectorReport", "0x00820009", ex.ToString());
                throw ex;
            }
        }
        #endregion
        /// <summary>
        /// 执行清理
        /// </summary><remarks>子类应重写该方法进行清理。</remarks>
        protected override void OnClean()
        {
            // Handlers are removed from the displayed record's graphics before DisplayHost is
            // released further down; any failure there is ignored so the rest of cleanup still
            // runs.
            base.OnClean();
            if (DisplayHost != null && DisplayHost.RecordDisplay != null && DisplayHost.RecordDisplay.Record != null)
            {
                try {
                    UnregisterRecordEvent(DisplayHost.RecordDisplay.Record);
                }
                catch
                {
                }
            }
            // Child view models are cleaned after the record handlers are removed; these calls
            // expect InitializeSettingItems to have created them.
            DataGridFilterViewModel.Clean();
            RefDataGridSourceViewModel.Clean();
            RefDecimalPlacesViewModel.Clean();
            _connectorDataItems?.Clear();
            // DisplayHost is nulled only after its record has been used above.
            DisplayHost = null;
            RefDataGridSourceViewModel.RefItemChanged -= RefDataGridSourceViewModel_RefItemChanged;
            CleanEventHandle?.Invoke();
            // After cleanup SelectionChangedCommand is null, so this view model is not used again
            // once cleaned.
            SelectionChangedCommand.Clean();
            SelectionChangedCommand = null;
        }
        /// <summary>
        /// Rebuilds the record-name list each time the drop-down opens, so it reflects the current
        /// data source.
        /// </summary>
        private void OnDropDownOpenedCommand(object obj)
        {
            try
            {
                // The current choice is saved first, because the Clear below empties the list it
                // came from.
                string temp = _setting.SelectedRefInput;
                _refItemCollection.Clear();
                _refItemCollection.Add(SelectedInfo_All);
                var item = RefDataGridSourceViewModel.Value as MergedConnectorData;
                if (item != null)
                {
                    // Names are added only when the source is MergedConnectorData; otherwise the
                    // list holds just "All".
                    UpdateRecordNames(item.Records);
                }
                // Keeps the previous choice if that record is still listed, else falls back to the
                // first entry, "All".
                if (_refItemCollection.Contains(temp))
                {
                    SelectedRefItem = temp;
                }
                else
                {
                    SelectedRefItem = _refItemCollection.FirstOrDefault();


                }

            }
            catch (Exception ex)
            {
                RunningLog.WriteError(VPModule.Define, "HMIConnectorReport", "0x008200010", ex.ToString());
                throw ex;
            }

        }

        /// <summary>
        /// Set by CogGraphic_Changed while it pushes a graphic's pin into SelectedItem, so that the
        /// resulting selection change is not applied back to the graphics.
        /// </summary>
        bool _isROISelectedChanging = false;
        private void OnSelectionChangedCommand(object obj)
        {
            // Returns early while a selection made by clicking a graphic is being applied.
            if (_isROISelectedChanging)
                return;
            var item = obj as ConnectorDataViewModel;
            if (item != null)
            {
                // A row picked in the grid clears every graphic's selected state before
                // recoloring, then the view is fitted to the record.
                SelectDataGridItem(item, true);
                DisplayHost.RecordDisplay.Fit(false);
            }
        }
        /// <summary>
        /// Raised with the first row of a pin whose graphic was clicked.
        /// </summary>
        public event System.EventHandler<ConnectorDataViewModel> RefreshEventHandler;
        private void RefDataGridSourceViewModel_RefItemChanged(object sender, RefChangeMode mode, DALMELIO.Core.CustomEventArgs.ExtendedValueChangedEventArgs<object> e)
        {
            // Only value changes of the source rebuild the rows; other change modes are ignored.
            if (mode == RefChangeMode.Value)
            {

                var item = e.NewValue as IMergedConnectorData;
                if (item != null)
                {
                    // Debug entries bracket the rebuild when debug logging is enabled.
                    if (InstanceLogBase.IsDebugEnable)
                        RunningLog.WriteDebug(VPModule.Define, "ConnectorData", "Set Data Start");
                    CreateConnectorData(item);
                    if (InstanceLogBase.IsDebugEnable)
                        RunningLog.WriteDebug(VPModule.Define, "ConnectorData", "Set Data End");
                }
                else
                {
                    // The existing list is replaced with an empty one. If no rows were ever built,
                    // this does nothing.
                    if (ConnectorDataItems != null)
                        ConnectorDataItems = new List<ConnectorDataViewModel>();
                }
            }
        }
        /// <summary>
        /// Rebuilds the grid rows from the merged data and then shows the record named by
        /// SelectedRefItem, or the first record when none matches; failures are logged and not
        /// rethrown.
        /// </summary>
        private void CreateConnectorData(IMergedConnectorData connectorData)
        {

            try
            {
                // Two rows per pin, X before Y: a pin with Index 3 yields rows named "3X" and
                // "3Y", both carrying that pin's Name as PinName.
                List<ConnectorDataViewModel> items = new List<ConnectorDataViewModel>();
                foreach (var item in connectorData.Data.Pins)
                {
                    items.Add(new ConnectorDataViewModel(item.X, item.Index + "X", item.CalcFunc) { PinName = item.Name });
                    items.Add(new ConnectorDataViewModel(item.Y, item.Index + "Y", item.CalcFunc) { PinName = item.Name });
                }
                // Rows are replaced as a whole, not appended to.
                ConnectorDataItems = items;

                var merge = connectorData as MergedConnectorData;
                if (merge != null)
                {
                    // Uses the record chosen in the drop-down if it is still present.
                    var item = merge.Records.FirstOrDefault(p => p.RecordName == SelectedRefItem);
                    if (item != null)
                    {
                        ICogRecord record = null;
                        var container = item.Record;
                        if (container != null)
                        {
                            record = container.Control as ICogRecord;
                        }
                        else
                        {
                            var d = item.Record as VPRecord;
                            if (d != null)
                            {
                                record = new ICogRecordContainer(d).Control as ICogRecord;
                            }
                        }
                        // Handlers are removed from the old record before the new one is
                        // registered and shown.
                        if (DisplayHost.RecordDisplay != null && DisplayHost.RecordDisplay.Record != null)
                            UnregisterRecordEvent(DisplayHost.RecordDisplay.Record);
                        RegisterRecordEvent(record);
                        DisplayHost.SetRecord(record);
                    }
                    else
                    {
                        // With no matching name the first record is shown; with no records the
                        // display is left unchanged.
                        if (merge.Records.Count > 0)
                        {
                            ICogRecord record = null;
                            var container = merge.Records[0].Record;
                            if (container != null)
                            {
                                record = container.Control as ICogRecord;
                            }
                            else
                            {
                                var d = merge.Records[0].Record as VPRecord;
                                if (d != null)
                                {
                                    record = new ICogRecordContainer(d).Control as ICogRecord;
                                }
                            }
                            if (DisplayHost.RecordDisplay != null && DisplayHost.RecordDisplay.Record != null)
                                UnregisterRecordEvent(DisplayHost.RecordDisplay.Record);
                            RegisterRecordEvent(record);
                            DisplayHost.SetRecord(record);

                        }
                    }

                }
            }
            catch (Exception ex)
            {
                RunningLog.WriteError(VPModule.Define, "HMIConnectorReport", "0x0045003F", ex.ToString());
            }
        }

        /// <summary>
        /// Appends a record name only when its record has a "SetPinROIRecord" sub-record whose
        /// content is a CogGraphicInteractiveCollection, in record order; names are not checked for
        /// duplicates.
        /// </summary>
        private void UpdateRecordNames(List<RecordAndPinNames> records)
        {
            foreach (var item in records)
            {
                if (item.Record != null)
                {
                    ICogRecord record = null;
                    var container = item.Record;
                    if (container != null)
                    {
                        record = container.Control as ICogRecord;
                    }
                    else
                    {
                        var d = item.Record as VPRecord;
                        if (d != null)
                        {
                            record = new ICogRecordContainer(d).Control as ICogRecord;
                        }
                    }
                    if (record != null)
                    {
                        if (record.SubRecords != null && record.SubRecords.ContainsKey("SetPinROIRecord"))
                        {
                            var collection = record.SubRecords["SetPinROIRecord"].Content as CogGraphicInteractiveCollection;
                            if (collection != null)
                            {
                                _refItemCollection.Add(item.RecordName);
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// DisplayHost is obtained from the service by the tool Id.
        /// </summary>
        private void InitCogRecord()
        {
            _cogRecordControlService = ServiceManager.Instance.GetService<ICogRecordControlService>();
            DisplayHost = _cogRecordControlService.GetRecordDisplayHost(HMITool.Id);
        }
        /// <summary>
        /// Only graphics in the "SetPinROIRecord" sub-record get the Changed handler; other records
        /// are ignored.
        /// </summary>
        private void RegisterRecordEvent(ICogRecord record)
        {
            if (record != null && record.SubRecords != null && record.SubRecords.ContainsKey("SetPinROIRecord"))
            {
                var collection = record.SubRecords["SetPinROIRecord"].Content as CogGraphicInteractiveCollection;
                if (collection != null)
                {
                    foreach (ICogGraphicInteractive item in collection)
                    {
                        // A selected graphic is drawn with the same line width as an unselected
                        // one, so selection shows only through color.
                        item.SelectedLineWidthInScreenPixels = item.LineWidthInScreenPixels;
                        // Removing before adding keeps one handler per graphic even when the same
                        // record is registered again.
                        item.Changed -= CogGraphic_Changed;
                        item.Changed += CogGraphic_Changed;
                    }
                }
            }
        }

        private void UnregisterRecordEvent(ICogRecord record)
        {
            if (record != null && record.SubRecords != null && record.SubRecords.ContainsKey("SetPinROIRecord"))
            {
                var collection = record.SubRecords["SetPinROIRecord"].Content as CogGraphicInteractiveCollection;
                if (collection != null)
                {
                    foreach (ICogGraphicInteractive item in collection)
                    {
                        item.Changed -= CogGraphic_Changed;
                    }
                }
            }
        }
        /// <summary>
        /// Reacts to a pin graphic being selected in the display and selects that pin's row in the
        /// grid; errors are logged and not rethrown.
        /// </summary>
        private void CogGraphic_Changed(object sender, CogChangedEventArgs e)
        {
            try
            {
                // Only a change whose StateFlags is exactly 128 is handled.
                if (e.StateFlags != 128L)
                    return;
                if (sender is ICogGraphicInteractive)
                {
                    var graphic = sender as ICogGraphicInteractive;
                    if (graphic.Selected)
                    {
                        string tipTxt = graphic.TipText;
                        // Graphics are matched to rows by TipText equal to PinName; the first
                        // match is the pin's X row.
                        var selectItems = ConnectorDataItems.Where(p => p.PinName == tipTxt)?.ToList();
                        if (selectItems != null && selectItems.Count() > 0)
                        {
                            // Selection states are kept here, since the user just made this
                            // graphic selected.
                            SelectDataGridItem(selectItems[0], false);
                            // The flag is raised only around the SelectedItem assignment and
                            // event, so OnSelectionChangedCommand skips what this change triggers.
                            _isROISelectedChanging = true;
                            SelectedItem = selectItems.ElementAt(0);
                            RefreshEventHandler?.Invoke(this, selectItems.ElementAt(0));
                        }
                        _isROISelectedChanging = false;
                    }
                }

            }
            catch (Exception ex)
            {
                RunningLog.WriteError(VPModule.Define, "HMIConnectorReport", "0x00820012", ex.ToString());
            }
        }

        /// <summary>
        /// Finds the record holding the row's pin, colors that pin's graphic blue and the others
        /// cyan, and switches the display to that record if another is shown; errors are shown
        /// through RunningLog.ShowError.
        /// </summary>
        private void SelectDataGridItem(ConnectorDataViewModel selectedItemVM, bool resetRecordSelectState = false)
        {
            try
            {

                if (selectedItemVM == null)
                    return;
                // Without MergedConnectorData as the source, nothing is recolored or switched.
                var mergeData = RefDataGridSourceViewModel.Value as MergedConnectorData;
                if (mergeData != null)
                {
                    // The first record whose PinNames contains the pin is used.
                    var item = mergeData.Records.FirstOrDefault(p => p.PinNames.Contains(selectedItemVM.PinName));
                    if (item != null)
                    {
                        ICogRecord record = null;
                        var container = item.Record;
                        if (container != null)
                        {
                            record = container.Control as ICogRecord;
                        }
                        else
                        {
                            var d = item.Record as VPRecord;
                            if (d != null)
                            {
                                record = new ICogRecordContainer(d).Control as ICogRecord;
                            }
                        }
                        if(record !=null)
                        {
                            var collection = record.SubRecords["SetPinROIRecord"].Content as CogGraphicInteractiveCollection;
                            if (collection != null)
                            {
                                for (int i = 0; i < collection.Count; i++)
                                {
                                    // When the selection came from the grid, every graphic's
                                    // selected state is cleared before recoloring.
                                    if (resetRecordSelectState)
                                    {
                                        collection[i].Selected = false;
                                    }
                                    if (collection[i].TipText == selectedItemVM.PinName)
                                    {
                                        collection[i].Color = CogColorConstants.Blue;
                                    }
                                    else
                                    {
                                        collection[i].Color = CogColorConstants.Cyan;
                                    }
                                }
                            }
                            // The display switches only when it already shows another record;
                            // handlers move with it.
                            if (DisplayHost.RecordDisplay != null && DisplayHost.RecordDisplay.Record != null && DisplayHost.RecordDisplay.Record != record)
                            {
                                UnregisterRecordEvent(DisplayHost.RecordDisplay.Record);
                                RegisterRecordEvent(record);
                                DisplayHost.SetRecord(record);
                                // Syncs the drop-down with the new record; since the display
                                // already shows it, the setter only stores and notifies the name.
                                SelectedRefItem = item.RecordName;
                            }
                        }
                       
                        
                        
                    }
                }
            }
            catch (Exception ex)
            {
                RunningLog.ShowError("0x00820013", "HMIConnectorReport", ex.ToString());
            }

        }
    }
}
