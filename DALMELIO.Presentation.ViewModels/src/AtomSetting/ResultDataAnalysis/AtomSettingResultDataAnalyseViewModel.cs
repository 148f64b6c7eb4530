/*
 * Edits a result-data-analysis atom's configuration: a list of config items plus CSV import and
 * export and an optional input data source. Each item is shown through an item view model with
 * reference editors for its measured, standard and tolerance values. The list comes either from
 * the setting's manual ConfigItems or, when data-source input is enabled, from
 * ConfigItemsFromInput. In the input case the add, remove, copy and move commands are disabled and
 * the items are read-only. Rebuilds are deferred to the main dispatcher, and item view models are
 * added in pages from a background task, with a version counter discarding pages from an outdated
 * rebuild. The setting's JudgementUpdate event either refreshes judgements in place or, when the
 * setting reports its collection changed, triggers a full rebuild.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Threading;
using DALMELIO.Core;
using DALMELIO.Core.Interfaces;
using DALMELIO.Core.Times;
using DALMELIO.Core.UtilityService;
using DALMELIO.Infrastructure.Commands;
using DALMELIO.Infrastructure.Enums;
using DALMELIO.Infrastructure.Services;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Presentation.ViewModels.Common.Reference;
using DALMELIO.Services.Zalnovio;
using DALMELIO.Services.Zalnovio.Procedure;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.Module;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.ResultDataAnalysis;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.Utility;

namespace DALMELIO.Presentation.ViewModels.AtomSetting.ResultDataAnalysis
{
    public class AtomSettingResultDataAnalyseViewModel : AtomSettingViewModelBase
    {
        /// <summary>
        /// Handlers are detached first. ClearDataItems then also bumps the version, so any pages
        /// still queued by InitItems are dropped rather than added to a cleaned view. The base
        /// cleanup runs last.
        /// </summary>
        protected override void OnClean()
        {
            _inputDataSourceViewModel.RefItemChanged -= _inputDataSourceViewModel_RefItemChanged;
            _setting.JudgementUpdate -= _setting_JudgementUpdate;
            ClearDataItems();
            InputDataSourceViewModel.Clean();
            base.OnClean();
        }
        /// <summary>
        /// 增加
        /// </summary>
        public ButtonCommand AddDataItemCommand { get; set; }
        /// <summary>
        /// 移除
        /// </summary>
        public ButtonCommand RemoveDataItemCommand { get; set; }
        /// <summary>
        /// 复制
        /// </summary>
        public ButtonCommand CopyDataItemCommand { get; set; }
        /// <summary>
        /// 导入Csv
        /// </summary>
        public ButtonCommand ImportCsvCommand { get; set; }
        /// <summary>
        /// 另存为Csv
        /// </summary>
        public ButtonCommand SaveAsCommand { get; set; }
        /// <summary>
        /// 上移
        /// </summary>
        public ButtonCommand MoveUpDataItemCommand { get; set; }
        /// <summary>
        /// 下移
        /// </summary>
        public ButtonCommand MoveDownDataItemCommand { get; set; }

        private IZalnovioService _zalnovioService { get; set; }
        /// <summary>
        /// Typed view of InputSetting, assigned in InitializeSettingItems; most members below
        /// assume it is non-null.
        /// </summary>
        public AtomSettingResultDataAnalyse _setting { get; set; }
        /// <summary>
        /// Bound list of item view models, kept in the same order as the setting's ConfigItems so
        /// the move commands can shift both lists in step.
        /// </summary>
        public ObservableCollection<AtomResultDataAnalyseConfigItemViewModel> DataItems { get; set; } = new ObservableCollection<AtomResultDataAnalyseConfigItemViewModel>();

        private RefItemControlViewModel _inputDataSourceViewModel;
        public RefItemControlViewModel InputDataSourceViewModel
        {
            get => _inputDataSourceViewModel;
            set
            {
                if (_inputDataSourceViewModel != value)
                {
                    _inputDataSourceViewModel = value;
                    RaisePropertyChanged(nameof(InputDataSourceViewModel));
                }
            }
        }

        private string _outputFileName;
        /// <summary>
        /// Read from the setting once at initialization; the setter neither writes back to the
        /// setting nor raises PropertyChanged. SaveAs uses it as the dialog's starting path.
        /// </summary>
        public string OutputFileName
        {
            get => _outputFileName;
            set { _outputFileName = value; }
        }

        private bool _enableCsvOutput;
        /// <summary>
        /// Writes through to the setting and raises PropertyChanged on every assignment, even if
        /// the value is unchanged.
        /// </summary>
        public bool EnableCsvOutput
        {
            get => _enableCsvOutput;
            set
            {
                _enableCsvOutput = value;
                _setting.EnableCsvOutput = value;
                RaisePropertyChanged(nameof(EnableCsvOutput));
            }
        }

        private bool _enableDataSourceInput;
        public bool EnableDataSourceInput
        {
            get => _enableDataSourceInput;
            // Order matters here. The setting's flag is set before ChangeListItemsToInputSource
            // runs. UpdateDataSource then reads the new backing field to choose between input and
            // manual items, and to enable or disable the editing commands.
            set
            {
                _enableDataSourceInput = value;
                _setting.EnableDatasourceInput = value;
                RaisePropertyChanged(nameof(EnableDataSourceInput));
                _setting.ChangeListItemsToInputSource();
                UpdateDataSource();
            }
        }

        private bool statusEnable = true;
        /// <summary>
        /// Drives whether the editors are usable; UpdateControlStatus sets it to the inverse of
        /// IsRuntime.
        /// </summary>
        public bool StatusEnable
        {
            get => statusEnable;
            set 
            { 
                statusEnable = value;
                RaisePropertyChanged(nameof(StatusEnable));
            }
        }

        private AtomResultDataAnalyseConfigItemViewModel _selectedItem;
        public AtomResultDataAnalyseConfigItemViewModel SelectedDataItem
        {
            get => _selectedItem;
            set
            {
                if (_selectedItem != value)
                {
                    _selectedItem = value;
                     RaisePropertyChanged(nameof(SelectedDataItem));
                }
            }
        }

        /// <summary>
        /// Serializes InitItems background tasks so two rebuilds never split and queue their pages
        /// at the same time.
        /// </summary>
        private object InitItemsLocker = new object();

        /// <summary>
        /// Incremented by every ClearDataItems; each InitItems captures it so that dispatched pages
        /// from an older rebuild see a mismatch and skip themselves.
        /// </summary>
        private int _initItemsVersion;

        public override AtomSettingWindowSize WindowSize { get; } = AtomSettingWindowSize.ExtraLarge;

        public AtomSettingResultDataAnalyseViewModel(IAtom atom) : base(atom)
        {
            AddDataItemCommand = new ButtonCommand("AddDataItem", AddDataItem, null, null, "Add")
            {
                IsShowText = false,
                Icon = IconEnum.Add
            };
            RemoveDataItemCommand = new ButtonCommand("RemoveDataItem", RemoveDataItem, null, null, "Remove")
            {
                IsShowText = false,
                Icon = IconEnum.Delete
            };
            CopyDataItemCommand = new ButtonCommand("CopyDataItem", CopyDataItem, null, null, "Copy")
            {
                IsShowText = false,
                Icon = IconEnum.Copy
            };
            ImportCsvCommand = new ButtonCommand("ImportCsv", ImportCsv, null, null, "Import Csv")
            {
                IsShowText = false,
                Icon = IconEnum.ImportCSV
            };
            SaveAsCommand = new ButtonCommand("SaveAs", SaveAs, null, null, "Save As")
            {
                IsShowText = false,
                Icon = IconEnum.SaveAs
            };
            MoveUpDataItemCommand = new ButtonCommand("MoveUpDataItem", MoveUpDataItem, null, null, "MoveUp")
            {
                IsShowText = false,
                Icon = IconEnum.ArrowUp
            };
            MoveDownDataItemCommand = new ButtonCommand("MoveDownDataItem", MoveDownDataItem, null, null, "MoveDown")
            {
                IsShowText = false,
                Icon = IconEnum.ArrowDown
            };

           
            // Items load and the judgement subscription is made here only when _setting is already
            // assigned at this point; otherwise neither happens in the constructor.
            if (_setting != null)
            {
                UpdateDataSource();
                _setting.JudgementUpdate += _setting_JudgementUpdate;
            }

        
        }

        protected override void UpdateControlStatus()
        {
            base.UpdateControlStatus();
            StatusEnable = !IsRuntime;
        }

        protected override void InitializeSettingItems()
        {
            // Backing fields are set directly, bypassing the setters, so loading does not write
            // values back to the setting, raise change notifications or trigger a reload.
            _setting = InputSetting as AtomSettingResultDataAnalyse;
            _outputFileName = _setting.OutputFileName;
            _enableCsvOutput = _setting.EnableCsvOutput;
            _enableDataSourceInput = _setting.EnableDatasourceInput;

            // The input source may only point at an atom or a group input.
            _inputDataSourceViewModel = new AtomRefItemControlViewModel(Atom, _setting,
                _setting.InputDataSource, null)
            { DataSourceFilter = DataSource.Atom | DataSource.GroupInput };
            _inputDataSourceViewModel.RefItemChanged += _inputDataSourceViewModel_RefItemChanged;
        }

        private void _inputDataSourceViewModel_RefItemChanged(object sender,
           RefChangeMode mode, DALMELIO.Core.CustomEventArgs.ExtendedValueChangedEventArgs<object> e)
        {
            switch (mode)
            {
                // Only a change of source id rebuilds the list; other change modes are ignored.
                case RefChangeMode.SourceId:
                    _setting.ChangeListItemsToInputSource();
                    // Invoke only queues the work, because UpdateDataSource itself posts the
                    // rebuild with BeginInvoke at background priority.
                    ServiceManager.MainDispatcher.Invoke(() => UpdateDataSource());
                    break;
            }
        }


        private void SaveAs(object obj)
        {
            string filePath=OutputFileName;
            // The dialog starts from OutputFileName and, on confirmation, writes the chosen path
            // back into the local variable through ref.
            if (DialogUtilities.SaveFile(ref filePath,"(*.csv)|*.csv","Set file path to save CSV file"))
            {
                // Passes true when the chosen file does not exist yet, so GetContent knows whether
                // it is producing a new file.
                var contents = _setting.GetContent(!System.IO.File.Exists(filePath));
                _setting.SaveContentToCsv(contents, filePath);
            }
        }

        /// <summary>
        /// Bumping the version before clearing invalidates pages still queued by InitItems. Each
        /// item is unsubscribed and cleaned before the list is emptied.
        /// </summary>
        private void ClearDataItems()
        {
            _initItemsVersion++;
            foreach (var dataItem in DataItems)
            {
                dataItem.PropertyChanged-=Item_PropertyChanged;
                dataItem.Clean();
            }
            DataItems.Clear();
        }

        private void ImportCsv(object obj)
        {
            if (DialogUtilities.OpenFile("(*.csv)|*.csv","C:\\",out var fileName))
            {
                var dataItems = AtomResultDataAnalyseConfigItem.GenerateResultDataListByCsv(fileName, _setting);

                // A null result from the CSV parse aborts the import and leaves the current items
                // untouched.
                if (dataItems == null)
                    return;

                _setting.UpdateDataSourceByCsv(dataItems);
                dataItems.Clear();
                ClearDataItems();
                // Rebuilt synchronously from ConfigItems after the setting absorbed the CSV, not
                // paged like InitItems. The editing commands are re-enabled whatever the
                // input-source mode is.
                foreach (var item in _setting.ConfigItems)
                {
                    DataItems.Add(CreateItemViewModel(item));
                }

                AddDataItemCommand.IsEnabled = true;
                RemoveDataItemCommand.IsEnabled = true;
                CopyDataItemCommand.IsEnabled = true;
                MoveUpDataItemCommand.IsEnabled = true;
                MoveDownDataItemCommand.IsEnabled = true;

            }
        }

        /// <summary>
        /// The copy made by the setting is appended at the end of DataItems.
        /// </summary>
        private void CopyDataItem(object obj)
        {
            if (SelectedDataItem != null)
            {
                var dataItem=_setting.CopyDataItem(SelectedDataItem.ConfigItem);
                DataItems.Add(CreateItemViewModel(dataItem));
            }
        }

        private void UpdateDataSource()
        {
            // Deferred at background priority so the rebuild runs after pending UI work.
            // Exceptions are logged and not rethrown, leaving the list in whatever state it
            // reached.
            ServiceManager.MainDispatcher.BeginInvoke(VDispatcherPriority.Background, new Action(() =>
            {
                try
                {
                    if (_enableDataSourceInput)
                    {
                        UpdateDataItemsFromInputConfigs();
                    }
                    else
                    {
                        UpdateDataItemsFromManualConfigs();
                    }
                }
                catch (Exception e)
                {
                    Logger.WriteLineError(e.ToString());
                }
            }));
        }

        private void UpdateDataItemsFromManualConfigs()
        {
            // Manual items are fully editable, so all editing commands are enabled after the list
            // is queued.
            ClearDataItems();
            InitItems(_setting.ConfigItems);

            AddDataItemCommand.IsEnabled = true;
            RemoveDataItemCommand.IsEnabled = true;
            CopyDataItemCommand.IsEnabled = true;
            MoveUpDataItemCommand.IsEnabled = true;
            MoveDownDataItemCommand.IsEnabled = true;
        }

        private void UpdateDataItemsFromInputConfigs()
        {
            ClearDataItems();
            // Input-driven items come from the source, so add, remove, copy and move are all
            // disabled.
            InitItems(_setting.ConfigItemsFromInput);

            AddDataItemCommand.IsEnabled = false;
            RemoveDataItemCommand.IsEnabled = false;
            CopyDataItemCommand.IsEnabled = false;
            MoveUpDataItemCommand.IsEnabled = false;
            MoveDownDataItemCommand.IsEnabled = false;
        }

        private void InitItems(List<AtomResultDataAnalyseConfigItem> sourceCollection)
        {
            // Captured before the task starts so every page compares against the rebuild that
            // queued it.
            var version = _initItemsVersion;
            Task.Run(() =>
            {
                lock (InitItemsLocker)
                {
                    // An empty source returns at once, before CollectionChanged is reset.
                    if (sourceCollection.Count == 0)
                    {
                        return;
                    }
                    var listGroup = new List<List<AtomResultDataAnalyseConfigItem>>();
                    // Splits the source into pages of 15. With 37 items, i takes 0, 15 and 30
                    // while totalCounter goes 37, 22, 7, giving pages of 15, 15 and 7.
                    int pagesize = 15;
                    var totalCounter = sourceCollection.Count;
                    var source = sourceCollection.Count;
                    for (int i = 0; i < source; i += pagesize)
                    {
                        if (totalCounter >= pagesize)
                        {
                            listGroup.Add(sourceCollection.Skip(i).Take(pagesize).ToList());
                        }
                        else
                        {
                            listGroup.Add(sourceCollection.Skip(i).Take(totalCounter).ToList());
                        }
                        totalCounter -= pagesize;
                    }

                    foreach (var part in listGroup)
                    {
                        // Each page is posted separately at background priority, so the UI stays
                        // responsive while a long list fills in.
                        ServiceManager.MainDispatcher.BeginInvoke(VDispatcherPriority.Background, new Action(() =>
                        {
                            // A ClearDataItems since this rebuild started makes this page stale,
                            // so it adds nothing.
                            if (version != _initItemsVersion)
                                return;
                            foreach (var item in part)
                            {
                                DataItems.Add(CreateItemViewModel(item));
                            }
                        }));
                        // Spaces out page posts by 100 ms and holds the lock for that time, so a
                        // following rebuild waits.
                        Thread.Sleep(100);
                    }

                    // Reset after all pages are queued, not after they are added; JudgementUpdate
                    // uses this flag to choose between a full rebuild and an in-place update.
                    _setting.CollectionChanged = false;
                }

            });
        }

        private void MoveDownDataItem(object obj)
        {
            if (SelectedDataItem != null)
            {
                // The config item and its view model are moved in their own lists so both keep the
                // same order.
                MoveDown(_setting.ConfigItems, SelectedDataItem.ConfigItem);

                // The selected view model briefly leaves DataItems during the move, so it is saved
                // and assigned again afterwards.
                var selItem = SelectedDataItem;
                MoveDown(DataItems, SelectedDataItem);
                SelectedDataItem = selItem;
            }
        }

        private void MoveUpDataItem(object obj)
        {
            if (SelectedDataItem != null)
            {
                MoveUp(_setting.ConfigItems, SelectedDataItem.ConfigItem);

                var selItem = SelectedDataItem;
                MoveUp(DataItems, SelectedDataItem);
                SelectedDataItem = selItem;
            }
        }

        /// <summary>
        /// Moves an item one place earlier: at index 3 it is removed and reinserted at 2. An item
        /// at index 0 stays put.
        /// </summary>
        private void MoveUp<T>(IList<T> objects, T item)
        {
            var ind = objects.IndexOf(item);
            if (ind > 0)
            {
                objects.Remove(item);
                objects.Insert(--ind, item);
            }
        }

        /// <summary>
        /// Moves an item one place later: at index 1 it is removed and reinserted at 2. The last
        /// item stays put.
        /// </summary>
        private void MoveDown<T>(IList<T> objects, T item)
        {
            var ind = objects.IndexOf(item);
            if (ind < (objects.Count - 1))
            {
                objects.Remove(item);
                objects.Insert(++ind, item);
            }
        }

        private void RemoveDataItem(object obj)
        {
            if (SelectedDataItem != null)
            {
                // The config item is removed from the setting first, then its view model is
                // cleaned and removed from the list.
                _setting.RemoveDataItem(SelectedDataItem.ConfigItem);
                SelectedDataItem.Clean();
                DataItems.Remove(SelectedDataItem);
            }
        }

        private void AddDataItem(object obj)
        {
            // The setting creates the new config item; its view model is appended at the end of
            // the list.
            var dataItem = _setting.AddDataItem();
            DataItems.Add(CreateItemViewModel(dataItem));
        }

        private AtomResultDataAnalyseConfigItemViewModel CreateItemViewModel(AtomResultDataAnalyseConfigItem dataItem)
        {
            // Builds four reference editors, one each for measured, standard, upper and lower
            // tolerance values. When the setting takes its items from the input source, the item
            // is read-only and disabled.
            var vm = new AtomResultDataAnalyseConfigItemViewModel(dataItem.Name, dataItem, this)
            {
                MeasuredValueViewModel = new AtomRefItemControlViewModel(Atom, _setting,
                    dataItem.MeasuredValue,
                    null),
                StandardValueViewModel = new AtomRefItemControlViewModel(Atom, _setting,
                    dataItem.StandardValue,
                    null),

                UpperToleranceValueViewModel = new AtomRefItemControlViewModel(Atom, _setting,
                    dataItem.UpperToleranceValue,
                    null),
                DownToleranceValueViewModel = new AtomRefItemControlViewModel(Atom, _setting,
                    dataItem.DownToleranceValue,
                    null),
                IsNumber = dataItem.IsNumber,
                EnableJudgement=dataItem.EnabledForJudgement,
                IsReadOnly = _setting.EnableDatasourceInput,
                IsEnabled = !_setting.EnableDatasourceInput,
                Judgement=dataItem.JudgementResultStr
            };

            // This subscription is removed in ClearDataItems, so every view model added to
            // DataItems must come through this method.
            vm.PropertyChanged += Item_PropertyChanged;
            return vm;
        }


        /// <summary>
        /// Always false in input mode. Otherwise true when any manual config item has exactly this
        /// name, using case-sensitive string equality.
        /// </summary>
        public bool NameExistsCheck(string arg)
        {
            if (EnableDataSourceInput)
                return false;

            return _setting.ConfigItems.Where(x => x.Name == arg).Any();
        }

        private void Item_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Only a change of IsNumber matters here; other item properties are ignored.
            if (e.PropertyName == "IsNumber")
            {
                var vm = sender as AtomResultDataAnalyseConfigItemViewModel;
                if (vm != null)
                {
                    // The setting re-types the config item first. The measured and standard
                    // editors are then rebuilt against the item's current values, with a filter
                    // allowing manual, atom, variable or recipe sources.
                    _setting.ReTypeDataItem(vm.ConfigItem, vm.IsNumber);

                    vm.MeasuredValueViewModel = new AtomRefItemControlViewModel(Atom, _setting,
                        vm.ConfigItem.MeasuredValue,
                        null)
                    { DataSourceFilter = DataSource.Manual | DataSource.Atom | DataSource.Variable | DataSource.Recipe };

                    vm.StandardValueViewModel = new AtomRefItemControlViewModel(Atom, _setting,
                        vm.ConfigItem.StandardValue,
                        null)
                    { DataSourceFilter = DataSource.Manual | DataSource.Atom | DataSource.Variable | DataSource.Recipe };

                    // Tolerance editors are kept but are usable only for numeric items.
                    vm.UpperToleranceValueViewModel.IsEnabled = vm.IsNumber;
                    vm.DownToleranceValueViewModel.IsEnabled = vm.IsNumber;
                }
            }
        }
        private void _setting_JudgementUpdate(object sender, EventArgs e)
        {
            // A changed collection needs a full rebuild. Otherwise only each item's judgement text
            // and name are copied from its config item in place.
            if (_setting.CollectionChanged)
            {
                ServiceManager.MainDispatcher.Invoke(() => UpdateDataSource());
                return;
            }
            foreach (var item in DataItems)
            {
                item.Judgement = item.ConfigItem.JudgementResultStr;
                item.Name = item.ConfigItem.Name;
            }
        }

    }
}
