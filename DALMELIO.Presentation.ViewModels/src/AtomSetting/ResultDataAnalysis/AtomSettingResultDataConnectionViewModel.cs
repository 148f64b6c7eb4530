/*
 * Edits the ordered list of reference items of a result-data connection atom.
 * InitializeSettingItems captures the setting and creates the four commands. The constructor then
 * wraps each RefFAIList entry in a reference view model and ties IsEnabled to the service's
 * running status. Each add, remove or move is applied to RefFAIList first and mirrored in RefItems
 * so both keep the same order. OnClean drops the status subscription.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using DALMELIO.Core;
using DALMELIO.Infrastructure.Commands;
using DALMELIO.Infrastructure.Enums;
using DALMELIO.Infrastructure.ViewModels;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Presentation.ViewModels.Common.Reference;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.ResultDataAnalysis;

namespace DALMELIO.Presentation.ViewModels.AtomSetting.ResultDataAnalysis
{
    public class AtomSettingResultDataConnectionViewModel : AtomSettingViewModelBase
    {
        public ButtonCommand AddRefItemCommand { get; set; }

        public ButtonCommand RemoveRefItemCommand { get; set; }

        public ButtonCommand MoveUpRefItemCommand { get; set; }

        public ButtonCommand MoveDownRefItemCommand { get; set; }

        private IZalnovioService _zalnovioService { get; set; }

        /// <summary>
        /// The atom this editor was opened for, also handed to every reference view model it
        /// creates.
        /// </summary>
        public AtomResultDataConnection AtomResultDataConnection { get; set; }

        public AtomSettingResultDataConnection _setting { get; set; }

        public ObservableCollection<RefItemControlViewModel> RefItems { get; set; } =
            new ObservableCollection<RefItemControlViewModel>();

        private RefItemControlViewModel _slectedRefItem;

        /// <summary>
        /// Raises PropertyChanged on every assignment, even when the same item is set again.
        /// </summary>
        public RefItemControlViewModel SelectedRefItem
        {
            get
            {
                return _slectedRefItem;
            }
            set
            {
                _slectedRefItem = value;
                RaisePropertyChanged(nameof(this.SelectedRefItem));
            }
        }

        public AtomSettingResultDataConnectionViewModel(IAtom atom) : base(atom)
        {

            // A direct cast, so opening this editor for any other atom type throws
            // InvalidCastException.
            AtomResultDataConnection = (AtomResultDataConnection)atom;

            this._zalnovioService = ServiceManager.Instance.GetService<IZalnovioService>();

            // Relies on _setting already being assigned before this loop runs.
            foreach (var item in _setting.RefFAIList)
            {
                var refItem = new AtomRefItemControlViewModel(this.AtomResultDataConnection, this._setting, item);
                this.RefItems.Add(refItem);
            }


            // Subscribes, then calls the handler once with null arguments, so IsEnabled matches
            // the current status straight away instead of waiting for the first change.
            this._zalnovioService.StatusChanged += _zalnovioService_StatusChanged;
            this._zalnovioService_StatusChanged(null, null);
        }

        private void _zalnovioService_StatusChanged(object sender, EventArgs e)
        {
            // Editing is locked only while the service reports Running; any other status, or a
            // missing service, enables it.
            if (this._zalnovioService != null && this._zalnovioService.Status == RunningStatus.Running)
                this.IsEnabled = false;
            else
                this.IsEnabled = true;
        }

        /// <summary>
        /// Commands are created here rather than in the constructor. The as cast leaves _setting
        /// null if InputSetting is of another type.
        /// </summary>
        protected override void InitializeSettingItems()
        {
            this._setting = this.InputSetting as AtomSettingResultDataConnection;
            this.AddRefItemCommand = new ButtonCommand
                ("AddRefItem", AddRefItem, null, null, "Add RefItem") { IsShowText = false, Icon = IconEnum.Add };
            this.RemoveRefItemCommand = new ButtonCommand
                ("RemoveRefItem", RemoveRefItem, null, null, "Remove RefItem") { IsShowText = false, Icon = IconEnum.Remove };
            this.MoveUpRefItemCommand = new ButtonCommand
                ("MoveUpRefItem", MoveUpRefItem, null, null, "MoveUp RefItem") { IsShowText = false, Icon = IconEnum.Up };
            this.MoveDownRefItemCommand = new ButtonCommand
                ("MoveDownRefItem", MoveDownRefItem, null, null, "MoveDown RefItem") { IsShowText = false, Icon = IconEnum.Down };
        }

        /// <summary>
        /// Unsubscribing removes the service's reference to this view model, so status changes no
        /// longer reach it after cleanup.
        /// </summary>
        protected override void OnClean()
        {
            this._zalnovioService.StatusChanged -= _zalnovioService_StatusChanged;
            base.OnClean();
        }

        private void MoveDownRefItem(object obj)
        {
            if (SelectedRefItem != null)
            {
                // The model list moves first, then the view list, keeping them aligned, and the
                // selection is saved and restored around the view move.
                this.MoveDown<RefItemBase>(this._setting.RefFAIList, SelectedRefItem.RefItem);
                var item = SelectedRefItem;
                this.MoveDown(this.RefItems, SelectedRefItem);
                SelectedRefItem = item;
            }
        }

        private void MoveUpRefItem(object obj)
        {
            if (SelectedRefItem != null)
            {
                // Same sequence as MoveDownRefItem, one slot earlier.
                this.MoveUp<RefItemBase>(this._setting.RefFAIList, SelectedRefItem.RefItem);
                var item = SelectedRefItem;
                this.MoveUp(this.RefItems, SelectedRefItem);
                SelectedRefItem = item;
            }
        }

        private void RemoveRefItem(object obj)
        {
            if (SelectedRefItem != null)
            {
                // Removed from the setting before RefItems, so both lists stay the same length.
                this._setting.RemoveRefItem(SelectedRefItem.RefItem);
                this.RefItems.Remove(SelectedRefItem);
            }
        }
        private void AddRefItem(object obj)
        {
            // The setting creates the new item, and its view model is appended to the end of
            // RefItems.
            var item = this._setting.AddRefItem();
            var controlViewModel = new AtomRefItemControlViewModel(this.AtomResultDataConnection, this._setting, item);
            this.RefItems.Add(controlViewModel);
        }

        /// <summary>
        /// Moves the item one slot earlier by remove and insert; the first item stays put. Example:
        /// in [A,B,C], B at index 1 gives [B,A,C].
        /// </summary>
        public void MoveUp<T>(IList<T> objects, T item)
        {
            int index = objects.IndexOf(item);
            if (index > 0)
            {
                objects.Remove(item);
                objects.Insert(index - 1, item);
            }
        }

        /// <summary>
        /// Moves the item one slot later; the last item stays put. Example: in [A,B,C], B at index
        /// 1 gives [A,C,B].
        /// </summary>
        public void MoveDown<T>(IList<T> objects, T item)
        {
            int index = objects.IndexOf(item);
            if (index < objects.Count - 1)
            {
                objects.Remove(item);
                objects.Insert(index + 1, item);
            }
        }
    }
}
