/*
 * Mirrors a ResultLogicManager's item list as item view models and offers commands to add, remove,
 * reorder and run. Each edit changes the manager first and then the view list in the same way, so
 * the order of both stays the same. After an edit, ItemIds is raised again and, for add and
 * remove, the atom's setting status is refreshed. Running the atom refreshes OKNG and tells every
 * item view model to update.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using DALMELIO.CognexExt.Models.InnerAtoms.CogToolInnerAtoms;
using DALMELIO.CognexExt.ViewModels.InnerAtoms.Base;
using DALMELIO.Infrastructure.Commands;
using DALMELIO.Infrastructure.Enums;
using DALMELIO.Infrastructure.ViewModels;

namespace DALMELIO.CognexExt.ViewModels.InnerAtoms
{
    public class ResultLogicManager_ViewModel : ViewModel
    {
        #region Member
        /// <summary>
        /// Backing field for the selected item, which the Up and Down commands use.
        /// </summary>
        private ResultLogicItemViewModel _currentVM = null;
        #endregion

        #region Constructor
        public ResultLogicManager_ViewModel(ResultLogicManager manager)
        {
            Manager = manager;
            // One view model per manager item, in the manager's order, so list indexes match the
            // manager's indexes.
            ItemVMs = new ObservableCollection<ResultLogicItemViewModel>(manager.Items.Select(x =>
            {
                return new ResultLogicItemViewModel(Manager, x);
            }));

            AddCommand = new ButtonCommand("Add", OnAddCommandExecuted);
            RemoveCommand = new ButtonCommand("Remove", OnRemoveCommandExecuted)
            {
                Icon = IconEnum.Delete
            };
            UpCommand = new ButtonCommand("Up", OnUpCommandExecuted);
            DownCommand = new ButtonCommand("Down", OnDownCommandExecuted);

            RunCommand = new ButtonCommand("Run", OnRunCommandExecuted)
            {
                Icon = IconEnum.Initialise
            };

            // Only Run goes into this shared button list. Add, Remove, Up and Down are exposed one
            // by one.
            this.ButtonCommands = new ObservableCollection<ButtonCommand>()
            {
                RunCommand
            };
        }
        #endregion

        #region Public Properties
        public ButtonCommand AddCommand { get; }
        public ButtonCommand RemoveCommand { get; }
        public ButtonCommand UpCommand { get; }
        public ButtonCommand DownCommand { get; }
        public ButtonCommand RunCommand { get; }
        public ResultLogicManager Manager { get; }
        public ObservableCollection<ButtonCommand> ButtonCommands { get; }
        public ObservableCollection<ResultLogicItemViewModel> ItemVMs { get; }
        /// <summary>
        /// Built again on every read, so the commands raise its change notification after each list
        /// edit.
        /// </summary>
        public IEnumerable<string> ItemIds => ItemVMs.Select(x => x.Id);
        /// <summary>
        /// The setter does not check for equality, so setting the same item still notifies and
        /// refreshes the setting status.
        /// </summary>
        public ResultLogicItemViewModel CurrentVM
        {
            get => _currentVM;
            set
            {
                _currentVM = value;
                RaisePropertyChanged(nameof(CurrentVM));
                Manager.Atom.UpdateSettingStatus();
            }
        }
        /// <summary>
        /// OKNG is also raised, because it is read from the manager and may depend on the result
        /// ID.
        /// </summary>
        public string ResultId
        {
            get => Manager.ResultId;
            set
            {
                if (Manager.ResultId != value)
                {
                    Manager.ResultId = value;
                    RaisePropertyChanged(nameof(ResultId));
                    RaisePropertyChanged(nameof(OKNG));
                    Manager.Atom.UpdateSettingStatus();
                }
            }
        }
        public bool OKNG => Manager.OKNG;
        #endregion

        #region Private Methods
        /// <summary>
        /// The manager creates the item, and the view model is added at the end to match.
        /// </summary>
        private void OnAddCommandExecuted(object obj)
        {
            var item = Manager.AddItem();
            ItemVMs.Add(new ResultLogicItemViewModel(Manager, item));
            RaisePropertyChanged(nameof(ItemIds));
            Manager.Atom.UpdateSettingStatus();
        }
        /// <summary>
        /// Works on the command parameter, not on CurrentVM. A parameter that is not an item view
        /// model is ignored.
        /// </summary>
        private void OnRemoveCommandExecuted(object obj)
        {
            if(obj is ResultLogicItemViewModel vm)
            {
                Manager.RemoveItem(vm.Item);
                ItemVMs.Remove(vm);
                RaisePropertyChanged(nameof(ItemIds));
                Manager.Atom.UpdateSettingStatus();
            }
        }
        /// <summary>
        /// Only an item found past the first slot moves. For example, index 2 moves to 1, while
        /// index 0 or a missing item (-1) stays put. Reordering does not refresh the setting
        /// status.
        /// </summary>
        private void OnUpCommandExecuted(object obj)
        {
            if (CurrentVM != null)
            {
                int index = ItemVMs.IndexOf(CurrentVM);
                if (index > 0)
                {
                    Manager.Foreward(CurrentVM.Item);
                    var item = ItemVMs[index];
                    ItemVMs.RemoveAt(index);
                    ItemVMs.Insert(index - 1, item);
                    RaisePropertyChanged(nameof(ItemIds));
                }
            }
        }
        /// <summary>
        /// The item must be found and must not be last. With three items, index 1 moves to 2, while
        /// index 2 does not move.
        /// </summary>
        private void OnDownCommandExecuted(object obj)
        {
            if (CurrentVM != null)
            {
                int index = ItemVMs.IndexOf(CurrentVM);
                if (index >= 0 && index < ItemVMs.Count - 1)
                {
                    Manager.Backward(CurrentVM.Item);
                    var item = ItemVMs[index];
                    ItemVMs.RemoveAt(index);
                    ItemVMs.Insert(index + 1, item);
                    RaisePropertyChanged(nameof(ItemIds));
                }
            }
        }
        /// <summary>
        /// Runs the atom with graphics shown, then refreshes the overall OKNG and each item's
        /// displayed state.
        /// </summary>
        private void OnRunCommandExecuted(object obj)
        {
            Manager.Atom.Run(hideGraphics: false, hideGraphicInteractives: false);
            RaisePropertyChanged(nameof(OKNG));

            foreach (var vm in ItemVMs)
            {
                vm.Notify();
            }
        }
        /// <summary>
        /// Cleans every command and item view model, then empties the list. The manager's items are
        /// not changed.
        /// </summary>
        protected override void OnClean()
        {
            base.OnClean();
            AddCommand?.Clean();
            RemoveCommand?.Clean();
            UpCommand?.Clean();
            DownCommand?.Clean();
            RunCommand?.Clean();
            foreach (var item in ItemVMs)
            {
                item.Clean();
            }
            ItemVMs.Clear();
        }
        #endregion
    }
}
