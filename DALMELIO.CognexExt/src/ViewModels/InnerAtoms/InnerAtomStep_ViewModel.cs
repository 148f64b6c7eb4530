/*
 * Wraps an InnerAtomStep model and mirrors its inner atoms as a collection of per-atom view
 * models, keeping selection, order, creation, copying and deletion in line with the model's own
 * list. The constructor builds the fixed commands and one creator command per name in the step's
 * creator list. Validity changes flow from each child view model through Vm_ValidStateChanged into
 * UpdateStatus, which recomputes the step's setting status and raises it back on the step.
 * IsEnabled follows the running status reported by the IZalnovioService. OnClean must run to
 * detach every handler the constructor and the add or copy commands attach.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Controls;
using DALMELIO.CognexExt.Models.InnerAtoms;
using DALMELIO.CognexExt.Models.InnerAtoms.Base;
using DALMELIO.CognexExt.ViewModels.InnerAtoms.Base;
using DALMELIO.Core;
using DALMELIO.Core.Collections;
using DALMELIO.Core.Enums;
using DALMELIO.CognexExt;
using DALMELIO.Infrastructure.Commands;
using DALMELIO.Infrastructure.Enums;
using DALMELIO.Infrastructure.Interfaces;
using DALMELIO.Infrastructure.MessageService;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Infrastructure.ViewModels;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Models.Base.Specific.Log;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Models.Base.ViewModels;

namespace DALMELIO.CognexExt.ViewModels.InnerAtoms
{
    /// <summary>
    ///    InnerAtom step ViewModel
    /// </summary>
    public class InnerAtomStep_ViewModel : ViewModel
    {
        #region 重载方法

        /// <summary>
        /// ViewModel清理
        /// </summary>
        protected override void OnClean()
        {
            // Undoes the subscriptions made in the constructor, in OnCopySelectedInnerAtom and in
            // OnCreateNewInnerAtom, so the step, the service and the child view models no longer
            // hold this view model through their events.
            _step.StepSettingStatusChanged -= _step_StepSettingStatusChanged;

            // Each child is unhooked from Vm_ValidStateChanged before its own Clean runs, and only
            // then is the list emptied.
            foreach (InnerAtomViewModelBase vm in InnerAtomsViewModelItems)
            {
                vm.ValidStateChanged -= Vm_ValidStateChanged;
                vm.Clean();
            }

            InnerAtomsViewModelItems.Clear();
            ServiceManager.Instance.GetService<IZalnovioService>().StatusChanged -= InnerAtomStep_ViewModel_StatusChanged;
        }
        #endregion

        #region 公共属性   
        /// <summary>
        /// step实例
        /// </summary>
        public InnerAtomStep _step { get; set; }

        /// <summary>
        /// InnerAtoms Collection
        /// </summary>
        public ObservableCollection<InnerAtomViewModelBase> InnerAtomsViewModelItems { get; set; } = new ObservableCollection<InnerAtomViewModelBase>();

        /// <summary>
        /// 当前选择InnerAtom
        /// </summary>
        private InnerAtomViewModelBase _selectedInnerAtom;
        /// <summary>
        /// Notifies only when the reference changes; the new selection refreshes its display before
        /// the notification, and setting null skips the refresh but still notifies.
        /// </summary>
        public InnerAtomViewModelBase SelectedInnerAtom
        {
            get
            {
                return _selectedInnerAtom;
            }
            set
            {
                if (_selectedInnerAtom != value)
                {
                    _selectedInnerAtom = value;
                    value?.UpdateDisplay();
                    RaisePropertyChanged(nameof(SelectedInnerAtom));
                }
            }
        }
        public ButtonCommand RunInnerAtomsCommand { get; set; }
        public ButtonCommand MoveUpCommand { get; set; }
        public ButtonCommand MoveDownCommand { get; set; }
        public ButtonCommand DisplyToEditCommand { get; set; }

        public ButtonCommand CopySelectedInnerAtomCommand { get; set; }
        public ButtonCommand RunSelectedInnerAtomCommand { get; set; }
        public ButtonCommand DeleteSelectedInnerAtomCommand { get; set; }


        /// <summary>
        /// InnerAtom Creator Command Collection
        /// </summary>
        public ObservableCollection<ButtonCommand> InnerAtomsCreatorCommandsItems { get; set; } = new ObservableCollection<ButtonCommand>();

        /// <summary>
        /// Step当前模式
        /// </summary>
        public InnerAtomStepMode StepMode
        {
            // Read-only pass-through to the model with no change notification, so a view bound to
            // it only sees the mode read at binding time.
            get
            {
                return _step.StepMode;
            }
        }


        /// <summary>
        /// Index属性
        /// </summary>
        public int Index
        {
            // Index and Name write straight through to the model and raise a notification only
            // when the value actually differs.
            get
            {
                return _step.Index;
            }

            set
            {
                if (_step.Index != value)
                {
                    _step.Index = value;

                    RaisePropertyChanged(nameof(Index));
                }
            }
        }


        /// <summary>
        /// Name属性
        /// </summary>
        public string Name
        {
            get
            {
                return _step.Name;
            }

            set
            {
                if (_step.Name != value)
                {
                    _step.Name = value;

                    RaisePropertyChanged(nameof(Name));
                }
            }
        }


        /// <summary>
        /// SettingStatus属性
        /// </summary>
        private bool _settingStatus;
        /// <summary>
        /// Unlike Index and Name, this setter notifies on every assignment, even an unchanged one;
        /// it is set both by UpdateStatus and by the step's StepSettingStatusChanged event.
        /// </summary>
        public bool SettingStatus
        {
            get
            {
                return _settingStatus;
            }

            set
            {
                _settingStatus = value;

                RaisePropertyChanged(nameof(SettingStatus));
            }
        }
        #endregion

        #region 构造函数
        /// <summary>
        /// The step must be an InnerAtomStep: the cast gives null for any other IInnerAtomStep, and
        /// the constructor dereferences _step straight away.
        /// </summary>
        public InnerAtomStep_ViewModel(IInnerAtomStep step)
        {
            this._step = step as InnerAtomStep;
            RunInnerAtomsCommand = new ButtonCommand("Run", OnRunInnerAtoms) { Icon = IconEnum.Run };
            MoveUpCommand = new ButtonCommand("MoveUp", OnMoveUp) { Icon = IconEnum.Icos115 };
            MoveDownCommand = new ButtonCommand("MoveDown", OnMoveDown) { Icon = IconEnum.ArrowDown };
            DisplyToEditCommand = new ButtonCommand("VP.CognexExt.InnerAtomStep.DisplayToEditCommand", OnDisplayToEdit) { Icon = IconEnum.RunOnce };
            CopySelectedInnerAtomCommand = new ButtonCommand("Copy", OnCopySelectedInnerAtom) { Icon = IconEnum.Icon19 };
            RunSelectedInnerAtomCommand = new ButtonCommand("Run", OnRunSelectedInnerAtom) { Icon = IconEnum.Run };
            DeleteSelectedInnerAtomCommand = new ButtonCommand("Delete", OnDeleteSelectedInnerAtom)
            {
                Icon = IconEnum.Icon003_Deleteitem
            };

            // One child view model per existing atom, added in model order, so positions in the
            // two lists match for the move commands.
            foreach (var atom in this._step.InnerAtomsList)
            {
                var vm = InnerAtomRegister.CreateInnerAtomViewModel(atom);
                vm.ValidStateChanged += Vm_ValidStateChanged;
                InnerAtomsViewModelItems.Add(vm);
            }

            // Selects the first atom, or null when the step has none.
            SelectedInnerAtom = InnerAtomsViewModelItems.FirstOrDefault();
            foreach (string atomCreatorName in this._step.InnerAtomsCreatorNamesList)
            {
                var icon = IconEnum.None;
                // The icon is looked up by prefixing the creator name; for a name such as "Circle"
                // the parse tries the IconEnum member "InnerAtomCircle" and falls back to
                // IconEnum.None when no such member exists.
                if (Enum.TryParse("InnerAtom" + atomCreatorName, out IconEnum iconEnum)) icon = iconEnum;
                // Each foreach iteration has its own atomCreatorName variable, so each lambda
                // creates the atom type of its own button.
                InnerAtomsCreatorCommandsItems.Add(new ButtonCommand(TranslateHelper.Translate("InnerAtom." + atomCreatorName), (arg) => OnCreateNewInnerAtom(atomCreatorName)) { Icon = icon });
            }

            _step.StepSettingStatusChanged += _step_StepSettingStatusChanged;
            ServiceManager.Instance.GetService<IZalnovioService>().StatusChanged += InnerAtomStep_ViewModel_StatusChanged;
            // Syncs IsEnabled with the current service status at construction; the handler ignores
            // its null sender and arguments.
            InnerAtomStep_ViewModel_StatusChanged(null, null);
        }

        private void InnerAtomStep_ViewModel_StatusChanged(object sender, EventArgs e)
        {
            // Only the Stop status disables the view; any other status enables it.
            if (ServiceManager.Instance.GetService<IZalnovioService>().Status == RunningStatus.Stop)
            {
                IsEnabled = false;
            }
            else
            {
                IsEnabled = true;
            }
        }

        private void Vm_ValidStateChanged(object sender, bool e)
        {
            // The bool carried by the event is not used; any child change triggers a full
            // recomputation.
            UpdateStatus();
        }

        #endregion

        #region 公共方法

        /// <summary>
        /// Returns the first sub-tool only in SingleAtom mode; in every other mode, or with an empty
        /// list, it returns null.
        /// </summary>
        public InnerAtomViewModelBase GetSingleInnerAtomViewModel()
        {
            if (_step.StepMode == InnerAtomStepMode.SingleAtom)
            {
                return InnerAtomsViewModelItems.FirstOrDefault();
            }
            return null;
        }

        /// <summary>
        /// 更新状态
        /// </summary>
        public void UpdateStatus()
        {
            // Children refresh their validity first so that the step's aggregate status, read next
            // from the model, is based on the current states; raising it on the step lets other
            // StepSettingStatusChanged listeners see the new value.
            UpdateInnerAtomsStatus();
            SettingStatus = _step.GetSettingStatus();
            _step.RaiseStepSettingStatusChanged(SettingStatus);
        }

        private void _step_StepSettingStatusChanged(object sender, bool e)
        {
            // Lets status changes raised anywhere on the step reach this view model's bound
            // property.
            SettingStatus = e;
        }
        #endregion

        #region 私有方法
        private void OnDisplayToEdit(object obj)
        {
            SelectedInnerAtom?.UpdateDisplay();
        }

        /// <summary>
        /// Delete Selected Inner Atom
        /// </summary>
        /// <param name="obj"></param>
        private void OnDeleteSelectedInnerAtom(object obj)
        {
            // With no selection the command does nothing.
            if (SelectedInnerAtom == null) return;
            // Only a Yes answer proceeds; the message content is formatted with the selected
            // atom's display name.
            if (ServiceManager.Instance.GetService<IMessageBoxService>().ShowMessageBox(TranslateHelper.Translate("InnerAtomStep.Delete.Title"), string.Format(TranslateHelper.Translate("InnerAtomStep.Delete.Content"), SelectedInnerAtom.CurrentAtom.DisplayName), MessageBoxButtonEnum.YesNo, true, null) == MessageBoxResultExtend.Yes)
            {
                var index = _step.GetAtomIndex(SelectedInnerAtom.CurrentAtom);

                InnerAtomViewModelBase viewModel = SelectedInnerAtom;
                var atom = viewModel.CurrentAtom as InnerAtomBase;
                // Graphics are removed for both flag values and the atom's data is deregistered
                // from its manager before the model deletion is attempted.
                atom.TriggerToRemoveGraphic(atom,true);
                atom.TriggerToRemoveGraphic(atom,false);
                atom.ManagerBlongTo.DeRegisterInnerAtomData(atom.Id);
                // The view model is kept in a local because SelectedInnerAtom is reassigned after
                // removal; the child is only unhooked and cleaned when the model reports a
                // successful delete.
                if (_step.DeleteInnerAtom(SelectedInnerAtom.CurrentAtom))
                {
                    InnerAtomsViewModelItems.Remove(SelectedInnerAtom);
                    viewModel.ValidStateChanged -= Vm_ValidStateChanged;
                    viewModel.Clean();
                    SelectedInnerAtom = InnerAtomsViewModelItems.FirstOrDefault();
                    UpdateStatus();
                }
            }
        }

        /// <summary>
        /// 运行选中的Inner Atom
        /// </summary>
        /// <param name="obj"></param>
        private void OnRunSelectedInnerAtom(object obj)
        {
            // Running a single atom needs at least one fixture in the manager; otherwise an error
            // is logged and nothing runs.
            if (_step.ManagerBlongTo.Fixtures.FirstOrDefault() == null)
            {
                RunningLog.ShowError("0x004F0040", GetType().Name, TranslateHelper.Translate("InnerAtomStep.ViewModel.RunInnerAtom") ?? "");
            }
            else
            {
                SelectedInnerAtom?.RunAtom();
                UpdateStatus();
            }
        }

        /// <summary>
        /// 复制选中的InnerAtom
        /// </summary>
        /// <param name="obj"></param>
        private void OnCopySelectedInnerAtom(object obj)
        {
            if (SelectedInnerAtom == null) return;
            var newViewModel = InnerAtomRegister.CreateInnerAtomViewModel(_step.CopyInnerAtom(SelectedInnerAtom.CurrentAtom));
            this.InnerAtomsViewModelItems.Add(newViewModel);
            newViewModel.ValidStateChanged += Vm_ValidStateChanged;
            this.SelectedInnerAtom = newViewModel;
        }
        
        /// <summary>
        /// 下调当前选中的InnerAtom
        /// </summary>
        /// <param name="obj"></param>
        private void OnMoveDown(object obj)
        {
            // The model moves first, then the view collection swaps the selected item with its
            // lower neighbour; with three items and the selection at index 1 it swaps with index
            // 2, and at the last index no swap happens.
            _step.MoveDownInnerAtom(SelectedInnerAtom.CurrentAtom);

            int index = this.InnerAtomsViewModelItems.IndexOf(this.SelectedInnerAtom);

            if (index < this.InnerAtomsViewModelItems.Count - 1)
            {
                InnerAtomViewModelBase tempViewModel = this.InnerAtomsViewModelItems[index + 1];
                InnerAtomViewModelBase selectedViewModel = this.SelectedInnerAtom;

                this.InnerAtomsViewModelItems[index + 1] = selectedViewModel;
                this.InnerAtomsViewModelItems[index] = tempViewModel;

                // The setter ignores an unchanged reference, so this only has effect if the
                // selection was changed while the items were being replaced.
                this.SelectedInnerAtom = selectedViewModel;
            }
        }

        /// <summary>
        /// 上调当前选中的InnerAtom
        /// </summary>
        /// <param name="obj"></param>
        private void OnMoveUp(object obj)
        {
            // Mirror of OnMoveDown: the selection at index 0 is not swapped, any other index swaps
            // with index - 1.
            _step.MoveUpInnerAtom(SelectedInnerAtom.CurrentAtom);
            int index = this.InnerAtomsViewModelItems.IndexOf(this.SelectedInnerAtom);

            if (index >0)
            {
                InnerAtomViewModelBase tempViewModel = this.InnerAtomsViewModelItems[index-1];
                InnerAtomViewModelBase selectedViewModel = this.SelectedInnerAtom;

                this.InnerAtomsViewModelItems[index - 1] = selectedViewModel;
                this.InnerAtomsViewModelItems[index] = tempViewModel;

                this.SelectedInnerAtom = selectedViewModel;
            }
        }


        /// <summary>
        /// 运行拥有的所有算法
        /// </summary>
        /// <param name="obj"></param>
        public void OnRunInnerAtoms(object obj)
        {
            // The fixture check only blocks runs of more than one atom; a step with zero or one
            // atom runs without a fixture.
            if (_step.ManagerBlongTo.Fixtures.FirstOrDefault() == null && _step.InnerAtomsList.Count() > 1)
            {
                RunningLog.ShowError("0x004F0041", GetType().Name);
            }
            else
            {
                //reset all status
                foreach (IAtom item in _step.InnerAtomsList)
                {
                    // Every atom's status and error text are cleared before the run; the cast
                    // requires each atom's Setting to derive from InnerAtomInputSettingBase.
                    item.Status = AtomStatus.None;
                    ((InnerAtomInputSettingBase)item.Setting).ErrorText = "";
                }
                foreach (var v in InnerAtomsViewModelItems)
                {
                    // Exceptions are swallowed per atom, so a failure while clearing one atom's
                    // graphics does not stop the others or the run.
                    try
                    {
                        var atom = (InnerAtomBase)v.CurrentAtom;
                        atom.TriggerToRemoveGraphic(atom,true);
                        atom.TriggerToRemoveGraphic(atom,false);
                    }
                    catch
                    {
                    }
                    
                }
                //Run step
                _step.StartRun();

                //Update the status.
                UpdateStatus();

                // Copies each atom's post-run error text to its view model; a setting of another
                // type gives null through the as cast.
                InnerAtomsViewModelItems.Foreach((x) => { x.ErrorText = (x.Atom.Setting as InnerAtomInputSettingBase)?.ErrorText; });
            }
        }

        /// <summary>
        /// 创建新的InnerAtom
        /// </summary>
        /// <param name="name"></param>
        public void OnCreateNewInnerAtom(string name )
        {
            // Creating an atom needs at least one fixture, like running a single atom.
            if (_step.ManagerBlongTo.Fixtures.FirstOrDefault() == null)
            {
                RunningLog.ShowError("0x004F0042", GetType().Name);
            }
            else
            {
               // The new atom is appended, selected, fitted to the image and then included in the
               // recomputed status.
               var atomViewModel= InnerAtomRegister.CreateInnerAtomViewModel(_step.AddInnerAtom(name));
                this.InnerAtomsViewModelItems.Add(atomViewModel);
                atomViewModel.ValidStateChanged += Vm_ValidStateChanged;
                this.SelectedInnerAtom = atomViewModel;
                atomViewModel.FitToImage();
                UpdateStatus();
            }
        }

        /// <summary>
        /// 更新所有innerAtoms的状态
        /// </summary>
        public void UpdateInnerAtomsStatus()
        {
            foreach (InnerAtomViewModelBase viewModel in this.InnerAtomsViewModelItems)
            {
                // Only refreshes each child's own validity; the step's aggregate is recomputed in
                // UpdateStatus.
                viewModel.UpdataValidState();
            }
        }

        /// <summary>
        /// Refreshes the first atom's display, not the selected one's; does nothing when the list
        /// is empty.
        /// </summary>
        public virtual void UpdateDisplay() =>  InnerAtomsViewModelItems.FirstOrDefault()?.UpdateDisplay();

        #endregion
    }
}
