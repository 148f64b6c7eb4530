/*
 * Drives a report table tool that shows either a list of FAIData rows or the pin data of an
 * IMergedConnectorData, depending on the type its data-source reference resolves to.
 * InitializeSettingItems builds the reference editors, picks the data type and loads or generates
 * the column settings; later reference changes arrive in
 * RefDataGridSourceViewModel_RefItemChanged. FAI lists are copied into a private source collection
 * and turned into row view models on the UI dispatcher, with large changes added in chunks from a
 * background task. isUpdating blocks new loads while one runs, and continueUpdata stops a chunked
 * load early.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Threading;
using DALMELIO.Core;
using DALMELIO.Core.Collections;
using DALMELIO.Core.CustomEventArgs;
using DALMELIO.Core.Enums;
using DALMELIO.Core.Log;
using DALMELIO.Infrastructure.Commands;
using DALMELIO.Infrastructure.Enums;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Models.Base.Specific.HMI;
using DALMELIO.Models.Base.Specific.Log;

using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Presentation.ViewModels.Common.Reference;
using DALMELIO.Presentation.ViewModels.Property;
using DALMELIO.Services.Zalnovio;
using DALMELIO.Services.Zalnovio.HMI.Tools.Tables.CommonReport;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.ResultDataAnalysis;


namespace DALMELIO.Presentation.ViewModels.HMI
{
    /// <summary>
    /// HMICommonReportTableViewModel
    /// </summary>
    public class HMICommonReportTableViewModel : HMIToolThumbnailViewModel
    {
        /// <summary>
        /// Holds the references for the data source, decimal places, filters and column list that
        /// the rest of this class reads.
        /// </summary>
        public HMICommonReportTableSetting _setting;

        private CommonReportDataType _dataType;

        public CommonReportDataType DataType
        {
            get { return _dataType; }
            set 
            {
                if (_dataType != value)
                {
                    _dataType = value;
                    RaisePropertyChanged("DataType");
                }
            }
        }

        /// <summary>
        /// Raised by RaiseGridColunmSettingsChanged whenever a column's visibility or filter flag
        /// changes. The sender is this view model and the arguments are null.
        /// </summary>
        public event EventHandler GridColunmSettingsChanged;

        private IList<ConnectorDataViewModel> _connectorDataItems;

        public IList<ConnectorDataViewModel> ConnectorDataItems
        {
            get { return _connectorDataItems; }
            set 
            {
                if (_connectorDataItems != value)
                {
                    _connectorDataItems = value;
                    RaisePropertyChanged("ConnectorDataItems");
                }
            }
        }




        /// <summary>
        /// 筛选 viewmodel
        /// </summary>
        public DataGridFilterViewModel DataGridFilterViewModel { get; set; }

        /// <summary>
        /// Raised first in OnClean, before any data is cleared, so subscribers can store the
        /// current filters.
        /// </summary>
        public event EventHandler SaveFiltersTrigger;

        /// <summary>
        /// Set while a row load is in progress. New FAI lists and forced refreshes are ignored
        /// until it is cleared again.
        /// </summary>
        public bool isUpdating = false;

        /// <summary>
        /// Row count of the last received FAI list. UpdateDataItems compares it with
        /// DataItems.Count to choose between a full rebuild and an in-place update.
        /// </summary>
        public int itemsCount = 0;

        public RefItemControlViewModel RefDataGridSourceViewModel { get; set; }

        public RefItemControlViewModel RefDecimalPlacesViewModel { get; set; }

        public ObservableCollection<FAIDataVieModel> DataItems { get; set; } = new ObservableCollection<FAIDataVieModel>();

        public ObservableCollection<GridColunmSettingViewModel> GridColunmSettings { get; set; } = new ObservableCollection<GridColunmSettingViewModel>();



        public AlignmentableButtonWithHeaderContentViewModel OpenGridEditViewModel { get; set; }


        /// <summary>
        /// True when no column is hidden, so an empty column list also reads as true. The setter
        /// writes each column, and each column's own setter raises the change events.
        /// </summary>
        public bool IsAllVisible
        {
            get { return !GridColunmSettings.Any(x => x.IsColunmVisible == false); }
            set
            {
                GridColunmSettings.Foreach(x => x.IsColunmVisible = value);
                RaisePropertyChanged("IsAllVisible");
               
            }
        }

        public bool IsAllFilterEnabled
        {
            get
            {
                return !GridColunmSettings.Any(x => x.IsFilterEnabled == false);
            }
            set
            {

                GridColunmSettings.Foreach(x => x.IsFilterEnabled = value);
                RaisePropertyChanged("IsAllFilterEnabled");

            }
        }

        /// <summary>
        /// Called by each column wrapper after an edit, so bound check boxes re-read the aggregate
        /// getters.
        /// </summary>
        public void UpdateIsAllVisibleAndIsAllFilterEnabled()
        {
            RaisePropertyChanged("IsAllVisible");
            RaisePropertyChanged("IsAllFilterEnabled");
        }

        /// <summary>
        /// Handed to the data-source reference editor as the types it may select.
        /// </summary>
        private IList<Type> _compatibleTypes = new List<Type>() { typeof(IList<FAIData>),typeof(IMergedConnectorData) };



        /// <summary>
        /// Column keys for FAI data, in display order. UpdateGrdiColunmSettings creates one
        /// GridColunmSetting per entry, nine in all.
        /// </summary>
        public static List<string> FAIDataNames = new List<string>()
        {
                 "Hmi.ResultDataAnalysis.DataGridColumn.DataName" ,
                 "Hmi.ResultDataAnalysis.DataGridColumn.MeasureValue",
                 "Hmi.ResultDataAnalysis.DataGridColumn.UpperTolerance",
                 "Hmi.ResultDataAnalysis.DataGridColumn.DownTolerance",
                 "Hmi.ResultDataAnalysis.DataGridColumn.Diffrence",
                 "Hmi.ResultDataAnalysis.DataGridColumn.StandardValue",
                 "Hmi.ResultDataAnalysis.DataGridColumn.Judgement",
                 "Hmi.ResultDataAnalysis.DataGridColumn.EnableJudgement",
                 "Hmi.ResultDataAnalysis.DataGridColumn.IsNumber"
        };


        /// <summary>
        /// Column keys for connector data, eight entries, used the same way as the FAI keys.
        /// </summary>
        public static List<string> ConnectorDataNames = new List<string>()
        {

                 "HMI.CommonReport.Number" ,
                 "Hmi.ResultDataAnalysis.DataGridColumn.StandardValue",
                 "Hmi.ResultDataAnalysis.DataGridColumn.MeasureValue",
                 "Hmi.ResultDataAnalysis.DataGridColumn.Diffrence" ,
                 "HMI.CommonReport.XYResult",
                 "HMI.CommonReport.Diameter",
                 "HMI.CommonReport.PinResult" ,
                 "HMI.CommonReport.PositionValue"
        };

        /// <summary>
        /// Holds the elements of the last FAI list in a collection this class owns. Rows are built
        /// from it and matched against it by ID.
        /// </summary>
        private ObservableCollection<FAIData> _dataItemsSource = new ObservableCollection<FAIData>();

        /// <summary>
        /// Cleared to stop a chunked load: InitItems checks it before posting each chunk and before
        /// adding each row.
        /// </summary>
        public bool continueUpdata = true;

        /// <summary>
        /// Height used to size load chunks; it is replaced by the tool cell's height during
        /// initialization.
        /// </summary>
        public double controlHeight = 75d;



        public HMICommonReportTableViewModel(IHMITool tool) : base(tool)
        {
        }

        /// <summary>
        /// Returns the referenced value as it is. The row-building code instead falls back to 6
        /// when the value lies outside 0 to 9.
        /// </summary>
        public int GetDecimalPlaces()
        {
            return _setting.GetReferencedData<int>(_setting.RefDecimalPlaces);
        }


        protected override void InitializeSettingItems()
        {
            base.InitializeSettingItems();
            // Assigned to the field without raising DataType, since SetDataType below sets the
            // real value.
            _dataType = CommonReportDataType.Null;

            _setting = this.HMITool.InputSetting as HMICommonReportTableSetting;
            if (_setting != null)
            {
               
                RefDataGridSourceViewModel = new HMIRefItemControlViewModel(_setting, _setting.RefDataGridSource)
                {
                    CompatibleTypes = _compatibleTypes,
                    Description = "HMI.CommonReport.DataSource",
                    DirectoryMode = DirectoryMode.None,
                    DataSourceFilter = DataSource.Manual | DataSource.Atom | DataSource.Variable | DataSource.Recipe
                };
                // Subscribed here and removed again in OnClean.
                RefDataGridSourceViewModel.RefItemChanged += RefDataGridSourceViewModel_RefItemChanged;
                this.Items.Add(RefDataGridSourceViewModel);
                RefDecimalPlacesViewModel = new HMIRefItemControlViewModel(_setting, _setting.RefDecimalPlaces)
                {
                    Description = "HMI.CommonReport.DecimalPlaces",
                    DirectoryMode = DirectoryMode.None,
                    MinValue = 0,
                    MaxValue = 9,
                    DataSourceFilter = DataSource.Manual | DataSource.Atom | DataSource.Variable | DataSource.Recipe
                };
                this.Items.Add(RefDecimalPlacesViewModel);


                OpenGridEditViewModel = new AlignmentableButtonWithHeaderContentViewModel("CommonReportTable.OpenGridEdit", new ButtonCommand("CommonReportTable.OpenGridEditButton", OpenGridEdit)
                {
                    Icon = IconEnum.SettingGear,
                    IsShowText = false
                })
                {
                    ButtonHorizontalAlignment = VPHorizontalAlignment.Center
                };

                Items.Add(OpenGridEditViewModel);
                controlHeight = this.HMITool.DisplayCell.Height.Value;
            }


            // Picks the data type and filter view model from whatever the source reference
            // currently points at.
            SetDataType(RefDataGridSourceViewModel.RefItem);

            GridColunmSettings.Clear();
            // An empty saved list means no columns were stored, so the defaults for the data type
            // are generated. Otherwise the stored columns are wrapped unchanged and keep their
            // visibility and filter flags.
            if (_setting.GridColunmSettings.Count == 0)
            {
                UpdateGrdiColunmSettings();
            }
            else
            {
                _setting.GridColunmSettings.Foreach(x =>
                {
                    GridColunmSettings.Add(new GridColunmSettingViewModel(x, this));
                });
            }

        }

        void OpenGridEdit(object obj)
        {
            // Opens the column editor as a dialog window with this view model as its data.
            ServiceManager.Instance.GetService<IWindowPopupService>().ShowDialogWindow(WindowType.COMMONREPORTTABLE, this);
        }

        public void RaiseGridColunmSettingsChanged()
        {

            GridColunmSettingsChanged?.Invoke(this, null);
        }

        protected override void OnClean()
        {
            // Fired before teardown so the filter state can still be read.
            SaveFiltersTrigger?.Invoke(this, null);

            RefDataGridSourceViewModel.RefItemChanged -= RefDataGridSourceViewModel_RefItemChanged;
            DataItems.Foreach(x => { x.Clean(); });
            DataItems.Clear();
            _dataItemsSource?.Clear();
            base.OnClean();
            this.DataGridFilterViewModel?.Clean();
            RefDataGridSourceViewModel?.Clean();
            RefDecimalPlacesViewModel?.Clean();
        }



        public bool ControlLoaded;
        /// <summary>
        /// Handles both a new value and a new reference. Changes are ignored until the view sets
        /// ControlLoaded, and any exception is logged rather than passed back to the reference
        /// editor.
        /// </summary>
        private void RefDataGridSourceViewModel_RefItemChanged(object sender, RefChangeMode mode, ExtendedValueChangedEventArgs<object> e)
        {
            if (ControlLoaded == false)
            {
                return;
            }
            try
            {
                if (mode == RefChangeMode.Value)
                {
                    if (e.NewValue != null)
                    {
                        var list = e.NewValue as List<FAIData>;
                        if (list != null)
                        {
                            // A list that arrives while rows are still loading is dropped, not
                            // queued. ForceFlushDataSource can read the current list later.
                            if (isUpdating == true)
                            {
                                return;
                            }
                            WriteDebugLog("Set FAIData Start");
                            // Stored before the copy so UpdateDataItems can tell whether the row
                            // count changed.
                            itemsCount = list.Count;
                            _dataItemsSource.Clear();
                            _dataItemsSource.AddRange(list);
                            UpdateDataItems();
                            WriteDebugLog("Set FAIData End");
                        }
                        else
                        {
                            var connectorData = e.NewValue as IMergedConnectorData;
                            if (connectorData != null)
                            {
                                WriteDebugLog("Set ConnectorData Start");
                                CreateConnectorData(connectorData);
                                WriteDebugLog("Set ConnectorData End");
                            }
                        }
                    }

                }
                else if (mode == RefChangeMode.RefItem)
                {
                    // A different reference can change the data type, so the column list is
                    // rebuilt from the defaults and any customized columns are replaced.
                    SetDataType(RefDataGridSourceViewModel.RefItem);
                    UpdateGrdiColunmSettings();
                }
            }
            catch (Exception ex)
            {
                RunningLog.WriteError(VPModule.MAINPAGE, this.GetType().Name, "通用数据报表", "0x00830002", ex.ToString() ?? "");
            }


        }

        /// <summary>
        /// Writes only when InstanceLogBase.IsDebugEnable is true.
        /// </summary>
        private void WriteDebugLog(string message)
        {
            if (InstanceLogBase.IsDebugEnable)
            {
                RunningLog.WriteDebug(VPModule.MAINPAGE, "CommonReport", message);
            }
        }

        /// <summary>
        /// 动态生成 各个类型的列名
        /// </summary>
        private void UpdateGrdiColunmSettings()
        {
            // Both the view-model list and the persisted list are cleared so the setting matches
            // the generated columns. A source of any other type leaves both lists empty.
            GridColunmSettings.Clear();
            _setting.GridColunmSettings.Clear();

            var dataSourceType = _setting.GetReferencedType(RefDataGridSourceViewModel.RefItem);
            if (dataSourceType == typeof(List<FAIData>))
            {
                foreach (var name in FAIDataNames)
                {
                    _setting.GridColunmSettings.Add(new GridColunmSetting()
                    {
                        ColunmName = name,
                    });
                }
            }
            else if (dataSourceType == typeof(IMergedConnectorData))
            {
                foreach (var name in ConnectorDataNames)
                {
                    _setting.GridColunmSettings.Add(new GridColunmSetting()
                    {
                        ColunmName = name,
                    });
                }
            }

            _setting.GridColunmSettings.Foreach(x =>
            {
                GridColunmSettings.Add(new GridColunmSettingViewModel(x, this));
            });
        }

        /// <summary>
        /// 更新DataItems
        /// </summary>
        private void UpdateDataItems()
        {
            isUpdating = true;
            // isUpdating is set before the work is posted at background priority, so a second list
            // that arrives before the work runs is dropped.
            ServiceManager.MainDispatcher.BeginInvoke(VDispatcherPriority.Background, () =>
            {
                try
                {
                    int DecimalPlaces = _setting.GetReferencedData<int>(_setting.RefDecimalPlaces);
                    // Values out of range fall back to 6; for example, a referenced value of 12
                    // gives 6 places, while 3 stays 3.
                    if (DecimalPlaces < 0 || DecimalPlaces > 9)
                    {
                        DecimalPlaces = 6;
                    }
                    // A change in row count rebuilds every row in chunks. An unchanged count
                    // updates the existing rows in place, matching each one to its source by ID.
                    if (DataItems.Count != itemsCount)
                    {
                        DataItems.Foreach(x => { x.Clean(); });
                        DataItems.Clear();
                        var tempList = _dataItemsSource.Select(x => new FAIDataVieModel(x, DecimalPlaces)).ToList();


                        // InitItems takes over isUpdating and clears it when the chunked load
                        // ends.
                        InitItems(tempList);
                    }
                    else
                    {
                        DataItems.Foreach(x =>
                        {
                            x.InitByFAIData(_dataItemsSource.FirstOrDefault(y => y.ID == x.ID), DecimalPlaces);
                        });
                        isUpdating = false;
                    }

                    // Lets the filter view model refresh its enabled state after the rows change.
                    DataGridFilterViewModel.UpdataEnable();

                }
                catch (Exception ex)
                {
                    RunningLog.WriteError(VPModule.MAINPAGE, this.GetType().Name, "通用数据报表", "0x00830003", ex.ToString() ?? "");
                }

            });

        }

        /// <summary>
        /// 分段更新
        /// </summary>
        private void InitItems(List<FAIDataVieModel> sourceCollection)
        {
            // With nothing to add, the load ends here and the flag is released at once.
            if(sourceCollection.Count == 0)
            {
                isUpdating = false;
                return;
            }

            List<List<FAIDataVieModel>> partItems = new List<List<FAIDataVieModel>>();
            // stepCount is (controlHeight - 50) / 25, truncated and never below 10. A height of 75
            // gives 1, which is raised to 10; a height of 550 gives 20.
            var hh = (int)((controlHeight - 50) / 25);

            int stepCount = hh > 10 ? hh : 10;

            int ifToTalCount = sourceCollection.Count;
            int totalCount = sourceCollection.Count;
            // Splits the rows into consecutive chunks. With 45 rows and a step of 10, the chunks
            // hold 10, 10, 10, 10 and 5 rows, and the last one comes from the else branch once
            // ifToTalCount drops to 5.
            for (int i = 0; i < totalCount;)
            {
                if (ifToTalCount >= stepCount)
                {
                    partItems.Add(sourceCollection.Skip(i).Take(stepCount).ToList());
                }
                else
                {
                    partItems.Add(sourceCollection.Skip(i).Take(ifToTalCount).ToList());
                }
                ifToTalCount -= stepCount;
                i = i + stepCount;

            }

            // Runs off the UI thread so the 100 ms pause between chunks does not block it. Each
            // chunk is posted back to the dispatcher, where the other DataItems changes in this
            // class also run.
            System.Threading.Tasks.Task.Run(() =>
                {
                    try
                    {
                        continueUpdata = true;
                        foreach (var part in partItems)
                        {
                            // Checked before each chunk and again before each row, so clearing the
                            // flag stops the load between rows.
                            if (continueUpdata == false)
                            {
                                break;
                            }

                            ServiceManager.MainDispatcher.BeginInvoke(VDispatcherPriority.Background, () =>
                                     {
                                         foreach (var item in part)
                                         {
                                             if (continueUpdata == false)
                                             {
                                                 break;
                                             }
                                             DataItems.Add(item);
                                         }

                                     });

                            // Gives the dispatcher time to add the posted chunk and handle other
                            // work before the next chunk is queued.
                            System.Threading.Thread.Sleep(100);
                        }

                    }
                    catch (Exception ex)
                    {
                        RunningLog.WriteError(VPModule.MAINPAGE, this.GetType().Name, "通用数据报表", "0x00830004", ex.ToString() ?? "");
                    }
                    finally
                    {
                        // Resets both flags whether the load finished, stopped early or failed, so
                        // later loads are not blocked.
                        continueUpdata = true;
                        isUpdating = false;
                    }

                });
        }



        /// <summary>
        /// 强制刷新某些引用的数据
        /// </summary>
        public void ForceFlushDataSource()
        {
            // Does nothing while a load is running.
            if (isUpdating == true)
            {
                return;
            }
            // Stops rows still queued from an earlier chunked load from being added on top of the
            // refreshed list.
            continueUpdata = false;

            // Reads the referenced value directly instead of waiting for a change event.
            var dataSource = _setting.GetReferencedData<object>(_setting.RefDataGridSource);


            if (dataSource is List<FAIData> fAIList)
            {
                // Unlike UpdateDataItems, the FAI path always rebuilds every row, even when the
                // count is unchanged. It runs synchronously on the dispatcher.
                ServiceManager.MainDispatcher.Invoke(() =>
                {
                    isUpdating = true;
                    _dataItemsSource.Clear();
                    _dataItemsSource.AddRange(fAIList);
                    DataItems.Foreach(x => { x.Clean(); });
                    DataItems.Clear();
                    int DecimalPlaces = _setting.GetReferencedData<int>(_setting.RefDecimalPlaces);
                    if (DecimalPlaces < 0 || DecimalPlaces > 9)
                    {
                        DecimalPlaces = 6;
                    }
                    var tempList = _dataItemsSource.Select(x => new FAIDataVieModel(x, DecimalPlaces)).ToList();


                    InitItems(tempList);
                });
            }
            else if (dataSource is IMergedConnectorData connectorData)
            {
                ServiceManager.MainDispatcher.Invoke(() =>
                {
                    CreateConnectorData(connectorData);
                });
            }
        }

        /// <summary>
        /// Any other type sets Null and keeps the current filter view model.
        /// </summary>
        private void SetDataType(RefItemBase refItem)
        {
            var dataSourceType = _setting.GetReferencedType(refItem);
            if (dataSourceType == typeof(List<FAIData>))
            {
                this.DataType = CommonReportDataType.FAI;
                // Each data type gets its own filter view model over the same stored filter
                // settings.
                DataGridFilterViewModel = new DataGridFilterViewModel(this._setting.FilterSetting);
            }
            else if (dataSourceType == typeof(IMergedConnectorData))
            {
                this.DataType = CommonReportDataType.Connector;
                DataGridFilterViewModel = new DataGridConnectorFilterViewModel(this._setting.FilterSetting);
            }
            else
            {
                this.DataType = CommonReportDataType.Null;
            }
        }

        /// <summary>
        /// Each pin gives two rows, one for X and one for Y, labelled by its index: pin index 3
        /// gives rows named 3X and 3Y. The list is built first and then assigned whole, so
        /// ConnectorDataItems raises a single change notification.
        /// </summary>
        private void CreateConnectorData(IMergedConnectorData connectorData)
        {
            List<ConnectorDataViewModel> connectorDataItems = new List<ConnectorDataViewModel>();
            foreach (var pinData in connectorData.Data.Pins)
            {
                connectorDataItems.Add(new ConnectorDataViewModel(pinData.X, pinData.Index + "X", pinData.CalcFunc));
                connectorDataItems.Add(new ConnectorDataViewModel(pinData.Y, pinData.Index + "Y", pinData.CalcFunc));
            }

            ConnectorDataItems = connectorDataItems;
        }


    }
}
