/*
 * Backs the settings page of the record-creator atom. It holds that atom's setting object and
 * keeps three observable lists of item view models in step with the setting's text, HObject and
 * record reference collections. Each add or remove command changes the setting and the matching
 * list together. A background-mode chooser decides which of three background reference editors is
 * visible. When one of those editors reports a value change, the parent settings view model is
 * asked to redraw the current record. OnClean unhooks those handlers and cleans every child view
 * model and command.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using DALMELIO.Core;
using DALMELIO.Core.Collections;
using DALMELIO.Core.CustomEventArgs;
using DALMELIO.HalconTools.Models;
using DALMELIO.HalconTools.UserControls;
using DALMELIO.Infrastructure;
using DALMELIO.Infrastructure.Commands;
using DALMELIO.Infrastructure.Enums;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Presentation.ViewModels.AtomSetting;
using DALMELIO.Presentation.ViewModels.Common.Reference;
using DALMELIO.Presentation.ViewModels.Property;

namespace DALMELIO.HalconTools.ViewModels.HalconRecordCreator
{
    public class AtomHalconRecordCreatorSettingPageViewModel : AtomHalconSettingPageViewModelBase
    {
        #region 原子借用
        /// <summary>
        /// Taken from atom.mySetting in the constructor. Every add, remove and background-mode
        /// change writes to this object, and the lists below are only views over its collections.
        /// </summary>
        public AtomHalconRecordCreatorSetting mySetting;
        public AtomHalconRecordCreator myAtom;
        #endregion

        #region 属性
        public override string DataTemplateKey => "Atom.Setting.HRecordCreator.DataTemplate";
        /// <summary>
        /// Created in the constructor with a setter that stores the chosen BackgroundMode and
        /// refreshes editor visibility, and a getter that reads the mode back from the setting.
        /// </summary>
        public EnumSettableChoiceHeaderViewModel SelectedBackgroundModeViewModel { get; set; }

        /// <summary>
        /// The three background reference editors. UpdateBackgrounImageSelector makes at most one
        /// of them visible at a time.
        /// </summary>
        public AtomRefItemControlViewModel RefBackgroundHImageViewModel { get; set; }
        public AtomRefItemControlViewModel RefBackgroundVPImageViewModel { get; set; }
        public AtomRefItemControlViewModel RefBackgroundRecordViewModel { get; set; }

        /// <summary>
        /// Filled in the constructor from the setting, one wrapper per stored item. The Add and
        /// Remove handlers change these lists only together with the setting.
        /// </summary>
        public ObservableCollection<HDisplayTextRefItemViewMode> TextVMs { get; set; } =new ObservableCollection<HDisplayTextRefItemViewMode> ();
        public ObservableCollection<HDisplayObjectRefItemViewMode> ObjectVMs { get; set; } = new ObservableCollection<HDisplayObjectRefItemViewMode>();
        public ObservableCollection<HDisplayRecordRefItemViewMode> RecordVMs { get; set; } = new ObservableCollection<HDisplayRecordRefItemViewMode>();
        public ButtonCommand AddTextVMCommand { get; set; }
        public ButtonCommand AddObjectVMCommand { get; set; }
        public ButtonCommand AddCRecordVMommand { get; set; }

        public ButtonCommand RemoveTextVMCommand { get; set; }
        public ButtonCommand RemoveObjectVMCommand { get; set; }
        public ButtonCommand RemoveRecordVMCommand { get; set; }

        /// <summary>
        /// The selections are what the parameterless remove commands act on. Those commands reset
        /// the selection to null after a successful removal.
        /// </summary>
        HDisplayTextRefItemViewMode _selectedTextVM;
        public HDisplayTextRefItemViewMode SelectedTextVM
        {
            get { return _selectedTextVM; }
            set
            {
                _selectedTextVM = value;
                RaisePropertyChanged(nameof(SelectedTextVM));
            }
        }
        HDisplayObjectRefItemViewMode _selectedObjectVM;
        public HDisplayObjectRefItemViewMode SelectedObjectVM
        {
            get { return _selectedObjectVM; }
            set
            {
                _selectedObjectVM = value;
                RaisePropertyChanged(nameof(SelectedObjectVM));
            }
        }
        HDisplayRecordRefItemViewMode _selectedRecordVM;
        public HDisplayRecordRefItemViewMode SelectedRecordVM
        {
            get { return _selectedRecordVM; }
            set
            {
                _selectedRecordVM = value;
                RaisePropertyChanged(nameof(SelectedRecordVM));
            }
        }
        #endregion

        #region 方法
        public AtomHalconRecordCreatorSettingPageViewModel(AtomHalconRecordCreator atom, AtomHalconSettingViewModelBase parentVM) : base(parentVM)
        {
            myAtom = atom;
            mySetting = atom.mySetting;
            // The setter callback casts the raw choice to BackgroundMode. It then re-applies
            // visibility, so switching mode immediately swaps the visible background editor.
            SelectedBackgroundModeViewModel = new EnumSettableChoiceHeaderViewModel("Atom.Halcon.CreateRecord.BackgroundMode",
                   typeof(BackgroundMode), (x) =>
                   {
                       mySetting.SelectedBackgroundMode = (BackgroundMode)x;
                       UpdateBackgrounImageSelector();
                   },
                  () =>
                  {
                      return mySetting.SelectedBackgroundMode;
                  });

            RefBackgroundHImageViewModel = new AtomRefItemControlViewModel(atom, mySetting, mySetting.RefBackgroundHImage)
            { Description = "Atom.Halcon.RecordCreator.RefHalconImage" };
            RefBackgroundVPImageViewModel = new AtomRefItemControlViewModel(atom, mySetting, mySetting.RefBackgroundVPImage)
            { Description = "Atom.Halcon.RecordCreator.RefVpImage" };
            RefBackgroundRecordViewModel = new AtomRefItemControlViewModel(atom, mySetting, mySetting.RefBackgroundRecord)
            { Description = "Atom.Halcon.RecordCreator.RefHalconRecord" };

            // These subscriptions are undone in OnClean, before the editors themselves are
            // cleaned.
            RefBackgroundHImageViewModel.RefItemChanged += DoUpdateCurrentRecord;
            RefBackgroundVPImageViewModel.RefItemChanged += DoUpdateCurrentRecord;
            RefBackgroundRecordViewModel.RefItemChanged += DoUpdateCurrentRecord;

            AddTextVMCommand = new ButtonCommand("Add", AddTextVM) { Icon = IconEnum.Config_Tools };
            AddObjectVMCommand = new ButtonCommand("Add", AddObjectVM) { Icon = IconEnum.Config_Tools };
            AddCRecordVMommand = new ButtonCommand("Add", AddRecordVM) { Icon = IconEnum.Config_Tools };

            RemoveTextVMCommand = new ButtonCommand("Remove", RemoveTextVM) { Icon = IconEnum.DEL0 };
            RemoveObjectVMCommand = new ButtonCommand("Remove", RemoveObjectVM) { Icon = IconEnum.DEL0 };
            RemoveRecordVMCommand = new ButtonCommand("Remove", RemoveRecordVM) { Icon = IconEnum.DEL0 };

            // Rebuilds wrappers from items already stored in the setting, so a reopened page shows
            // the saved entries in their stored order.
            foreach (var item in mySetting.InputRefText)
            {
                TextVMs.Add(new HDisplayTextRefItemViewMode(item, myAtom, mySetting));
            }

            foreach (var item in mySetting.InputRefHObjects)
            {
                ObjectVMs.Add(new HDisplayObjectRefItemViewMode(item, myAtom, mySetting));
            }

            foreach (var item in mySetting.InputRefRecord)
            {
                RecordVMs.Add(new HDisplayRecordRefItemViewMode(item, myAtom, mySetting));
            }

            // Applies visibility for the stored mode once at construction, so the page is correct
            // before the user touches the chooser.
            UpdateBackgrounImageSelector();
        }

        /// <summary>
        /// Only RefChangeMode.Value triggers a redraw of the current record through ParentVM. Any
        /// other change mode is ignored.
        /// </summary>
        private void DoUpdateCurrentRecord(object sender, RefChangeMode mode, ExtendedValueChangedEventArgs<object> e)
        {
            if (mode == RefChangeMode.Value)
            {
                ParentVM.UpdateCurrentRecord();
            }
        }

        /// <summary>
        /// Children are cleaned before the lists are cleared, because Clear drops the only
        /// references this class holds to them. Handlers are detached before the background editors
        /// are cleaned.
        /// </summary>
        protected override void OnClean()
        {
            base.OnClean();

            TextVMs.Foreach(x => x.Clean());
            ObjectVMs.Foreach(x => x.Clean());
            RecordVMs.Foreach(x => x.Clean());
            TextVMs.Clear();
            ObjectVMs.Clear();
            RecordVMs.Clear();
            SelectedTextVM = null;
            SelectedObjectVM = null;
            SelectedRecordVM = null;
            SelectedBackgroundModeViewModel.Clean();

            RefBackgroundHImageViewModel.RefItemChanged -= DoUpdateCurrentRecord;
            RefBackgroundVPImageViewModel.RefItemChanged -= DoUpdateCurrentRecord;
            RefBackgroundRecordViewModel.RefItemChanged -= DoUpdateCurrentRecord;

            RefBackgroundHImageViewModel.Clean();
            RefBackgroundVPImageViewModel.Clean();
            RefBackgroundRecordViewModel.Clean();

            AddTextVMCommand.Clean();
            AddObjectVMCommand.Clean();
            AddCRecordVMommand.Clean();
            RemoveTextVMCommand.Clean();
            RemoveObjectVMCommand.Clean();
            RemoveRecordVMCommand.Clean();
        }

        /// <summary>
        /// Does nothing when no record wrapper is selected. Otherwise it deletes the item from the
        /// setting first, then drops the wrapper and clears the selection so the command cannot act
        /// on a removed entry twice. The object and text variants below follow the same order.
        /// </summary>
        private void RemoveRecordVM(object obj)
        {
            if (SelectedRecordVM != null)
            {
                mySetting.DeleteRefRecord(SelectedRecordVM.MyRecordItem);
                RecordVMs.Remove(SelectedRecordVM);
                SelectedRecordVM = null;
            }
        }

        private void RemoveObjectVM(object obj)
        {
            if (SelectedObjectVM != null)
            {
                mySetting.DeleteRefHObject(SelectedObjectVM.MyObjItem);
                ObjectVMs.Remove(SelectedObjectVM);
                SelectedObjectVM = null;
            }
        }

        private void RemoveTextVM(object obj)
        {
            if (SelectedTextVM != null)
            {
                mySetting.DeleteRefText(SelectedTextVM.MyTextItem);
                TextVMs.Remove(SelectedTextVM);
                SelectedTextVM = null;
            }
        }

        /// <summary>
        /// The setting creates and stores the new item, and a wrapper is then appended to the list.
        /// The selection is left unchanged.
        /// </summary>
        private void AddRecordVM(object obj)
        {
            var item = mySetting.CreateRefRecord();
            RecordVMs.Add(new HDisplayRecordRefItemViewMode(item, myAtom, mySetting));
        }

        private void AddObjectVM(object obj)
        {
            var item = mySetting.CreateRefHObject();
            ObjectVMs.Add(new HDisplayObjectRefItemViewMode(item, myAtom, mySetting));
        }

        private void AddTextVM(object obj)
        {
            var item = mySetting.CreateRefText();
            TextVMs.Add(new HDisplayTextRefItemViewMode(item, myAtom, mySetting));
        }

        /// <summary>
        /// Each of the three known modes shows exactly one editor; for example, RecordMode shows
        /// only RefBackgroundRecordViewModel. Any other value falls to the default case, which
        /// hides all three.
        /// </summary>
        public void UpdateBackgrounImageSelector()
        {
            switch (mySetting.SelectedBackgroundMode)
            {
                case BackgroundMode.HImageMode:
                    RefBackgroundHImageViewModel.IsVisible = true;
                    RefBackgroundVPImageViewModel.IsVisible = false;
                    RefBackgroundRecordViewModel.IsVisible = false;
                    break;
                case BackgroundMode.VPImageMode:
                    RefBackgroundHImageViewModel.IsVisible = false;
                    RefBackgroundVPImageViewModel.IsVisible = true;
                    RefBackgroundRecordViewModel.IsVisible = false;
                    break;
                case BackgroundMode.RecordMode:
                    RefBackgroundHImageViewModel.IsVisible = false;
                    RefBackgroundVPImageViewModel.IsVisible = false;
                    RefBackgroundRecordViewModel.IsVisible = true;
                    break;
                default:
                    RefBackgroundHImageViewModel.IsVisible = false;
                    RefBackgroundVPImageViewModel.IsVisible = false;
                    RefBackgroundRecordViewModel.IsVisible = false;
                    break;
            }
        }
        /// <summary>
        /// Overload taking the wrapper directly rather than using the selection. It deletes the
        /// item from the setting and removes the wrapper, but does not touch SelectedTextVM; if vm
        /// was selected, that property still refers to it.
        /// </summary>
        public void RemoveTextVM(HDisplayTextRefItemViewMode vm)
        {
            mySetting.DeleteRefText(vm.MyTextItem);
            TextVMs.Remove(vm);
        }
        /// <summary>
        /// Same as the text overload, for HObject items: SelectedObjectVM is not changed.
        /// </summary>
        public void RemoveObjectVM(HDisplayObjectRefItemViewMode vm)
        {
            mySetting.DeleteRefHObject(vm.MyObjItem);
            ObjectVMs.Remove(vm);
        }
        /// <summary>
        /// Same as the text overload, for record items: SelectedRecordVM is not changed.
        /// </summary>
        public void RemoveRecordVM(HDisplayRecordRefItemViewMode vm)
        {
            mySetting.DeleteRefRecord(vm.MyRecordItem);
            RecordVMs.Remove(vm);
        }
        #endregion
    }
}
