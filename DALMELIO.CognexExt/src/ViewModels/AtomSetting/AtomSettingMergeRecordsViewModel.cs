/*
 * Edits the settings of an atom that merges Cognex records. It holds a list of record-info view
 * models that mirrors the setting's RecordInfos, and steers which entry has UseImage set. It also
 * shows the atom's "Record" output in a shared display host. InitializeSettingItems builds the
 * list from the setting and subscribes to status changes. The display is refreshed both when the
 * display control loads and when a run finishes, and both paths share _lock and _isUpdating.
 * OnClean detaches the handler and cleans every child view model.
 */
using Cognex.VisionPro;
using Cognex.VisionPro.Implementation;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using DALMELIO.CognexExt.Models.Atoms;
using DALMELIO.CognexExt.UserControls;
using DALMELIO.Core;
using DALMELIO.Core.Enums;
using DALMELIO.Infrastructure.Commands;
using DALMELIO.Infrastructure.Enums;
using DALMELIO.Infrastructure.MessageService;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Infrastructure.ViewModels;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Models.Base.ViewModels;
using DALMELIO.Presentation.ViewModels.AtomSetting;
using DALMELIO.Presentation.ViewModels.Common.Reference;

namespace DALMELIO.CognexExt.ViewModels.AtomSetting
{
    public class AtomSettingMergeRecordsViewModel : AtomSettingViewModelBase
    {
        private RecordInfoViewModel _selectedItem;
        /// <summary>
        /// A C# lock is reentrant on the same thread, so this flag is what makes a nested load
        /// call, raised while the record is being assigned, return instead of assigning again.
        /// </summary>
        private bool _isUpdating = false;
        /// <summary>
        /// The host comes from the static InstanceUsedByAtom rather than being created per view
        /// model.
        /// </summary>
        public RecordDisplayHost RecordDisplayHost { get; } = RecordDisplayHost.InstanceUsedByAtom;

        private ObservableCollection<RecordInfoViewModel> _recordInfoViewModels = new ObservableCollection<RecordInfoViewModel>();
        /// <summary>
        /// Serializes the two display refresh paths: the loaded command and the status-change
        /// handler.
        /// </summary>
        private readonly object _lock = new object();

        public AtomSettingMergeRecordsViewModel(IAtom atom) : base(atom)
        {
            var addCommand = new ButtonCommand("Add", OnAddCommandExecuted) { IsShowText = false, Icon = IconEnum.Add };
            addCommand.Description = Translate("Add");
            AddCommand = addCommand;
            var removeCommand = new ButtonCommand("Remove", OnRemoveCommandExecuted) { IsShowText = false, Icon = IconEnum.Delete };
            removeCommand.Description = Translate("Remove");
            RemoveCommand = removeCommand;
            UseImageChangedCommand = new ButtonCommand("UseImageChanged", OnUseImageChangedCommandExecuted);
            RecordDisplayLoadedCommand = new ButtonCommand("RecordDisplayLoaded", OnRecordDisplayLoadedCommandExecuted, null, null);
        }

        public override AtomSettingWindowSize WindowSize => AtomSettingWindowSize.LargeWindow;
        public RefItemControlViewModel Image { get; set; }

        public ObservableCollection<RecordInfoViewModel> RecordInfoViewModels { get => _recordInfoViewModels; set { _recordInfoViewModels = value; RaisePropertyChanged(); } }

        public RecordInfoViewModel SelectedItem { get => _selectedItem; set { _selectedItem = value; RaisePropertyChanged(); } }

        public ICommand AddCommand { get; }
        public ICommand RemoveCommand { get; }
        public ICommand UseImageChangedCommand { get; }
        public ICommand RecordDisplayLoadedCommand { get; }

        private void OnAddCommandExecuted(object obj)
        {
            // The entry is created in the setting first, and the view model wraps the RecordInfo
            // it returns, so the list and the setting stay in step.
            RecordInfo recordInfo = (InputSetting as AtomMergeRecordsSetting).AddRecordInfo();
            RecordInfoViewModel recordInfoViewModel = new RecordInfoViewModel(Atom, recordInfo);

            // A new entry becomes the image source only when no existing entry has UseImage set,
            // for example the first entry added to an empty list.
            if (!RecordInfoViewModels.Any(x => x.UseImage))
            {
                recordInfoViewModel.UseImage = true;
            }

            RecordInfoViewModels.Add(recordInfoViewModel);
        }

        private void OnRemoveCommandExecuted(object obj)
        {
            if (obj is RecordInfoViewModel viewModel)
            {
                var messageService = ServiceManager.Instance.GetService<IMessageBoxService>();
                var result = messageService.ShowMessageBox(Translate("Confirm"),
                    Translate("AreYouSureToRemoveThisItem?"), MessageBoxButtonEnum.OKCancel);
                if (result == MessageBoxResultExtend.OK)
                {
                    // Removing from both the list and the setting keeps them aligned.
                    RecordInfoViewModels.Remove(viewModel);
                    (InputSetting as AtomMergeRecordsSetting).RemoveRecordInfo(viewModel.RecordInfo);

                    // If the removed entry was the image source, the first remaining entry takes
                    // over. For example, removing the flagged entry 0 of three flags the former
                    // entry 1.
                    if (!RecordInfoViewModels.Any(x => x.UseImage))
                    {
                        if (RecordInfoViewModels.Count > 0)
                        {
                            RecordInfoViewModels[0].UseImage = true;
                        }
                    }
                }
            }
        }

        private void OnUseImageChangedCommandExecuted(object obj)
        {
            if (obj is RecordInfoViewModel vm)
            {
                // Clears UseImage on every other entry and leaves the changed entry's own value as
                // the view set it.
                foreach (var r in RecordInfoViewModels)
                {
                    if (r != vm)
                    {
                        r.UseImage = false;
                    }
                }
            }
        }

        private void OnRecordDisplayLoadedCommandExecuted(object obj)
        {
            lock (_lock)
            {
                if (_isUpdating)
                {
                    return;
                }

                _isUpdating = true;

                try
                {
                    // Any value under "Record" that is not an ICogRecord becomes null through the
                    // as cast.
                    RecordDisplayHost.RecordDisplay.Record = Atom.OutputItems.GetValueByName("Record") as ICogRecord;
                }
                finally
                {
                    _isUpdating = false;
                }
            }
        }

        protected override void InitializeSettingItems()
        {
            // Unsubscribing before subscribing keeps repeated initialization from attaching the
            // handler twice.
            Atom.StatusChanged -= Atom_StatusChanged;
            Atom.StatusChanged += Atom_StatusChanged;

            if (InputSetting is AtomMergeRecordsSetting setting)
            {
                // The whole collection is replaced, so the setter raises a change and bindings
                // pick up the new list.
                RecordInfoViewModels = new ObservableCollection<RecordInfoViewModel>(setting.RecordInfos.Select(x => new RecordInfoViewModel(Atom, x)));
            }
        }

        private void Atom_StatusChanged(object sender, EventArgs e)
        {
            var runAtom = (IRunAtom)Atom;
            // Only Finishing and Finished trigger a refresh, and every other status change is
            // ignored.
            if (runAtom.Status == AtomStatus.Finishing || runAtom.Status == AtomStatus.Finished)
            {
                lock (_lock)
                {
                    try
                    {
                        _isUpdating = true;
                        // This path goes through SetRecord and also passes the atom as IAtomCog,
                        // unlike the direct assignment in the loaded command.
                        RecordDisplayHost.SetRecord(runAtom.OutputItems.GetValueByName("Record") as ICogRecord, Atom as IAtomCog);
                    }
                    finally
                    {
                        _isUpdating = false;
                    }
                }
            }
        }

        protected override void OnClean()
        {
            // Detaching first stops a status change during cleanup from reaching the display.
            Atom.StatusChanged -= Atom_StatusChanged;

            Image?.Clean();

            foreach (var item in RecordInfoViewModels)
            {
                item.Clean();
            }

            RecordInfoViewModels?.Clear();

            base.OnClean();
        }

        private string Translate(string key)
        {
            // The key is prefixed before lookup, so "Add" is looked up as "Atom.MergeRecords.Add".
            return TranslateHelper.Translate("Atom.MergeRecords." + key);
        }
    }
}
