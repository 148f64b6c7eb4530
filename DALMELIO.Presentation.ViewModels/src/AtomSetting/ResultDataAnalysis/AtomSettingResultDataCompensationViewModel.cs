/*
 * Edits the settings of a result-data compensation atom: a list of config items, each shown
 * through an item view model, plus CSV output options. Each list command first changes the model's
 * ConfigItems through the setting object, then mirrors the change in DataItems so both lists keep
 * the same order. CreateItemViewModel wraps each item and hands it the duplicate-name check. The
 * setting's JudgementUpdate event refreshes every item's compensated value, and OnClean
 * unsubscribes from it and cleans the item view models.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Threading;
using DALMELIO.Core;
using DALMELIO.Infrastructure;
using DALMELIO.Infrastructure.Commands;
using DALMELIO.Infrastructure.Enums;
using DALMELIO.Infrastructure.ViewModels;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Presentation.ViewModels.Common.Reference;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.ResultDataAnalysis;

namespace DALMELIO.Presentation.ViewModels.AtomSetting.ResultDataAnalysis
{
    public class AtomSettingResultDataCompensationViewModel : AtomSettingViewModelBase
    {
        public ButtonCommand AddDataItemCommand { get; set; }

        public ButtonCommand RemoveDataItemCommand { get; set; }

        public ButtonCommand CopyDataItemCommand { get; set; }

        public ButtonCommand SetSavePathCommand { get; set; }

        public ButtonCommand ImportCsvCommand { get; set; }

        public ButtonCommand SaveAsCommand { get; set; }

        public ButtonCommand MoveUpDataItemCommand { get; set; }

        public ButtonCommand MoveDownDataItemCommand { get; set; }

        /// <summary>
        /// Stored only locally; SaveAs uses it as the dialog's starting path.
        /// </summary>
        private string _outputFileName;
        private bool _enableCsvOutput;

        private IZalnovioService _zalnovioService { get; set; }

        public AtomSettingResultDataCompensation _setting { get; set; }

        public string OutputFileName
        {
            get { return this._outputFileName; }
            set
            {
                this._outputFileName = value;
            }
        }

        /// <summary>
        /// Writes through to the setting so the change is kept there. InitializeSettingItems also
        /// goes through this setter, writing the loaded value back unchanged.
        /// </summary>
        public bool EnableCsvOutput
        {
            get { return this._enableCsvOutput; }
            set
            {
                this._enableCsvOutput = value;
                this._setting.EnableCsvOutput = value;
                RaisePropertyChanged(nameof(this.EnableCsvOutput));
            }
        }

        public ObservableCollection<AtomResultDataCompensationConfigItemViewModel> DataItems { get; set; } =
            new ObservableCollection<AtomResultDataCompensationConfigItemViewModel>();

        private AtomResultDataCompensationConfigItemViewModel _selectedItem;

        public AtomResultDataCompensationConfigItemViewModel SelectedDataItem
        {
            get
            {
                return _selectedItem;

            }
            set
            {
                if (_selectedItem != value)
                {
                    this._selectedItem = value;
                    RaisePropertyChanged(nameof(this.SelectedDataItem));
                }
            }
        }

        /// <summary>
        /// Bound enable flag for the editing controls; UpdateControlStatus turns it off while
        /// IsRuntime is true.
        /// </summary>
        public bool StatusEnable
        {
            get { return this.statusEnable; }
            set
            {
                this.statusEnable = value;
                RaisePropertyChanged(nameof(this.StatusEnable));
            }
        }

        private bool statusEnable = true;

        public override AtomSettingWindowSize WindowSize { get; } =
            AtomSettingWindowSize.ExtraLarge;

        /// <summary>
        /// The commands are created before the setting-dependent steps, so that
        /// UpdateDataItemsFromManualConfigs can enable them.
        /// </summary>
        public AtomSettingResultDataCompensationViewModel(IAtom atom) : base(atom)
        {
            this.AddDataItemCommand = new ButtonCommand
                ("AddDataItem", AddDataItem, null, null, "Add DataItem") { IsShowText = false, Icon = IconEnum.Add };
            this.RemoveDataItemCommand = new ButtonCommand
                ("RemoveDataItem", RemoveDataItem, null, null, "Remove DataItem") { IsShowText = false, Icon = IconEnum.Remove };
            this.CopyDataItemCommand = new ButtonCommand
                ("CopyDataItem", CopyDataItem, null, null, "Remove DataItem") { IsShowText = false, Icon = IconEnum.Copy};
            this.MoveUpDataItemCommand = new ButtonCommand
                ("MoveUpDataItem", MoveUpDataItem, null, null, "MoveUp DataItem") { IsShowText = false, Icon = IconEnum.Up };
            this.MoveDownDataItemCommand = new ButtonCommand
                ("MoveDownDataItem", MoveDownDataItem, null, null, "MoveDown DataItem") { IsShowText = false, Icon = IconEnum.Down };
            this.ImportCsvCommand = new ButtonCommand
                ("ImportCsv", ImportCsv, null, null, "Import Csv") { IsShowText = false, Icon = IconEnum.OpenFileDialog };
            this.SaveAsCommand = new ButtonCommand
                ("SaveAs", SaveAs, null, null, "Save As") { IsShowText = false, Icon = IconEnum.Save };


            // The list is built and JudgementUpdate subscribed only if _setting is already
            // assigned when the constructor body runs; otherwise neither happens here.
            if (this._setting != null)
            {
                this.DataItems.Clear();
                this.UpdateDataItemsFromManualConfigs();
                this._setting.JudgementUpdate += _setting_JudgementUpdate;

            }
        }

        protected override void UpdateControlStatus()
        {
            base.UpdateControlStatus();
            StatusEnable = !IsRuntime;
        }

        /// <summary>
        /// InputSetting must be an AtomSettingResultDataCompensation. The as cast yields null for
        /// any other type, and the next line would then throw a NullReferenceException.
        /// </summary>
        protected override void InitializeSettingItems()
        {
            _setting = this.InputSetting as AtomSettingResultDataCompensation;
            OutputFileName = _setting.OutputFileName;
            EnableCsvOutput = _setting.EnableCsvOutput;
        }

        /// <summary>
        /// Unsubscribes first, so a JudgementUpdate raised during teardown cannot reach items that
        /// are being cleaned.
        /// </summary>
        protected override void OnClean()
        {
            this._setting.JudgementUpdate -= this._setting_JudgementUpdate;
            this.ClearDataItems();

            base.OnClean();
        }
        /// <summary>
        /// Cleans each item view model before emptying the list, which releases their name-check
        /// delegates.
        /// </summary>
        private void ClearDataItems()
        {
            foreach (var item in this.DataItems)
            {
                item.Clean();
            }
            this.DataItems.Clear();
        }
        private void UpdateDataItemsFromManualConfigs()
        {
            // The rebuild is queued with BeginInvoke at render priority, so DataItems fills later
            // on the dispatcher. The command flags below are set at once.
            ServiceManager.MainDispatcher.BeginInvoke(VDispatcherPriority.Render, new Action(() =>
                {
                    this.ClearDataItems();
                    foreach (var i in _setting.ConfigItems)
                    {
                        this.DataItems.Add(CreateItemViewModel(i));
                    }
                }));

            this.AddDataItemCommand.IsEnabled = true;
            this.RemoveDataItemCommand.IsEnabled = true;
            this.CopyDataItemCommand.IsEnabled = true;
            this.MoveUpDataItemCommand.IsEnabled = true;
            this.MoveDownDataItemCommand.IsEnabled = true;
        }

        private void SaveAs(object obj)
        {
            string filePath = this.OutputFileName;
            // The dialog starts at OutputFileName, and a cancelled dialog writes nothing.
            if (DialogUtilities.SaveFile(ref filePath, "(*.csv)|*.csv", "Set file path to save CSV file"))
            {
                // Passes true when the chosen file does not exist yet, letting the setting tell a
                // new file from an existing one when it builds the content.
                var stirngs = this._setting.GetContent(!File.Exists(filePath));
                this._setting.SaveContentToCsv(stirngs, filePath);
            }
        }
        private void ImportCsv(object obj)
        {
            string filePath;
            // Returns with no change when the dialog is cancelled, or further down when parsing
            // yields null.
            if (DialogUtilities.OpenFile("(*.csv)|*.csv", "C:\\", out filePath))
            {
                List<AtomResultDataCompensationConfigItem> items =
                    AtomResultDataCompensationConfigItem.GenerateResultDataListByCsv(filePath, _setting);
                if(items == null)
                    return;

                // The setting updates its data source from the parsed items first. The view list
                // is then rebuilt from _setting.ConfigItems rather than from items, which are
                // cleared once handed over.
                this._setting.UpdateDataSourceByCsv(items);
                items.Clear();

                // Unlike UpdateDataItemsFromManualConfigs, this rebuild runs synchronously, within
                // the command.
                this.DataItems.Clear();
                foreach (var i in _setting.ConfigItems)
                {
                    this.DataItems.Add(CreateItemViewModel(i));
                }
                this.AddDataItemCommand.IsEnabled = true;
                this.RemoveDataItemCommand.IsEnabled = true;
                this.CopyDataItemCommand.IsEnabled = true;
                this.MoveUpDataItemCommand.IsEnabled = true;
                this.MoveDownDataItemCommand.IsEnabled = true;
            }
        }
        private void CopyDataItem(object obj)
        {
            if (SelectedDataItem != null)
            {
                // The setting produces the copy, and its view model is appended to the end of
                // DataItems.
                var item = this._setting.CopyDataItem(SelectedDataItem.ConfigItem);
                this.DataItems.Add(CreateItemViewModel(item));
            }
        }

        private void MoveDownDataItem(object obj)
        {
            if (SelectedDataItem != null)
            {
                // The model list moves before the view list so both stay aligned. The selection is
                // saved and restored because removing the selected item from DataItems can make a
                // bound list control clear it.
                this.MoveDown<AtomResultDataCompensationConfigItem>(this._setting.ConfigItems, SelectedDataItem.ConfigItem);
                var item = SelectedDataItem;
                this.MoveDown(this.DataItems, SelectedDataItem);
                SelectedDataItem = item;
            }
        }

        private void MoveUpDataItem(object obj)
        {
            if (SelectedDataItem != null)
            {
                // Same sequence as MoveDownDataItem: model list first, then view list, then the
                // selection is restored.
                this.MoveUp<AtomResultDataCompensationConfigItem>(this._setting.ConfigItems, SelectedDataItem.ConfigItem);
                var item = SelectedDataItem;
                this.MoveUp(this.DataItems, SelectedDataItem);
                SelectedDataItem = item;
            }
        }

        /// <summary>
        /// Moves the item one slot earlier by removing it and inserting it at index - 1; an item at
        /// index 0 stays put. Example: in [A,B,C], C at index 2 gives [A,C,B].
        /// </summary>
        private void MoveUp<T>(IList<T> objects, T item)
        {
            int index = objects.IndexOf(item);
            if (index > 0)
            {
                objects.Remove(item);
                objects.Insert(index - 1, item);
            }
        }

        /// <summary>
        /// Moves the item one slot later; the last item stays put. Example: in [A,B,C], A at index
        /// 0 is removed, giving [B,C], then inserted at 1, giving [B,A,C].
        /// </summary>
        private void MoveDown<T>(IList<T> objects, T item)
        {
            int index = objects.IndexOf(item);
            if (index < objects.Count - 1)
            {
                objects.Remove(item);
                objects.Insert(index + 1, item);
            }
        }

        private void RemoveDataItem(object obj)
        {
            if (SelectedDataItem != null)
            {
                // The item is removed from the setting first, then from DataItems, so both lists
                // stay the same length.
                this._setting.RemoveDataItem(SelectedDataItem.ConfigItem);
                this.DataItems.Remove(SelectedDataItem);
            }
        }

        private void AddDataItem(object obj)
        {
            var item = this._setting.AddDataItem();
            this.DataItems.Add(CreateItemViewModel(item));
        }

        private AtomResultDataCompensationConfigItemViewModel CreateItemViewModel(
            AtomResultDataCompensationConfigItem dataItem)
        {
            // The object initializer runs the EnableJudgement setter, which writes the loaded flag
            // back into dataItem unchanged. Each reference view model wraps the item's measured
            // value, scale K or offset B for the same atom and setting.
            return new AtomResultDataCompensationConfigItemViewModel(dataItem.Name, dataItem, NameExistsCheck)
            {
                EnableJudgement = dataItem.EnabledForJudgement,
                CompensatedValue = dataItem.CaculatedValue,
                MeasuredValueViewModel =
                    new AtomRefItemControlViewModel(this.Atom, this._setting, dataItem.MeasuredValue),
                ScaleValueViewModel =
                    new AtomRefItemControlViewModel(this.Atom, this._setting, dataItem.Scale_K),
                OffsetValueViewModel =
                    new AtomRefItemControlViewModel(this.Atom, this._setting, dataItem.Offset_B)
            };
        }

        /// <summary>
        /// Linear, case-sensitive scan of all config items that returns true when any has exactly
        /// this name. Example: with names A and B, arg B gives true and arg C gives false.
        /// </summary>
        private bool NameExistsCheck(string arg)
        {
            return this._setting.ConfigItems.Where(x=>x.Name==arg).Any();
        }


        /// <summary>
        /// Computes nothing itself: it copies each item's CaculatedValue into CompensatedValue. The
        /// cast unboxes, so CaculatedValue must hold a boxed double or an InvalidCastException is
        /// thrown.
        /// </summary>
        private void _setting_JudgementUpdate(object sender, EventArgs e)
        {
            foreach (var item in this.DataItems)
            {
                item.CompensatedValue =
                    (double)item.ConfigItem.CaculatedValue;
            }
        }
    }

}
