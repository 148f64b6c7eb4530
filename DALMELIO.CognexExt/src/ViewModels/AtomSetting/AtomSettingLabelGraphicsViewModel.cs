/*
 * Edits the list of labels of a label-graphics atom and keeps the record shown in
 * RecordDisplayHost.InstanceUsedByAtomLabelGraphics in step with it. The constructor wraps each
 * saved LabelItem in a LabelItemViewModel, numbers them from 1, selects the first and draws the
 * atom's interactive record. Add and Remove change the setting's Labels list and LabelVMs
 * together, so positions in both stay aligned. They then renumber and redraw only the
 * "LabelRecord" sub-record. Reference changes, and atom statuses Done or Running, redraw the whole
 * record; OnClean detaches handlers and clears the interactive graphics.
 */
using Cognex.VisionPro;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using DALMELIO.CognexExt.Models.Atoms;
using DALMELIO.CognexExt.UserControls;
using DALMELIO.Core;
using DALMELIO.Infrastructure.Commands;
using DALMELIO.Infrastructure.Enums;
using DALMELIO.Infrastructure.ViewModels;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Presentation.ViewModels.AtomSetting;
using DALMELIO.Presentation.ViewModels.Common;
using DALMELIO.Presentation.ViewModels.Common.Reference;
using DALMELIO.CognexExt.Models;

namespace DALMELIO.CognexExt.ViewModels.AtomSetting
{
    public class AtomSettingLabelGraphicsViewModel : AtomSettingViewModelBase
    {
        private LabelItemViewModel _selectedItem;

        public ICommand AddCommand { get; }
        public ICommand RemoveCommand { get; }
        public ICommand ShowSettingOnDialogCommand { get; }

        public AtomSettingLabelGraphicsViewModel(IAtom atom) : base(atom)
        {
            // Lets the display be redrawn when the atom runs; the subscription is removed in
            // OnClean.
            atom.StatusChanged += Atom_StatusChanged;

            AddCommand = new ButtonCommand("Add", OnAddCommandExecuted) { IsShowText = false, Icon = IconEnum.PlusCircle, Description = Infrastructure.Utilities.TranslateHelper.Translate("Atom.LabelGraphics.Add") };
            RemoveCommand = new ButtonCommand("Remove", OnRemoveCommandExecuted) { IsShowText = false, Icon = IconEnum.Delete, Description = Infrastructure.Utilities.TranslateHelper.Translate("Atom.LabelGraphics.Remove") };
            ShowSettingOnDialogCommand = new ButtonCommand("Atom.LabelGraphics.ShowDialog", OnShowSettingOnDialogExecuted) { IsShowText = false, Icon = IconEnum.LiveMultiView, Description = Infrastructure.Utilities.TranslateHelper.Translate("Atom.LabelGraphics.ShowDialog") };
            // If InputSetting is not an AtomLabelGraphicsSetting, `?.` passes a null reference
            // item to the control.
            RecordVM = new AtomRefItemControlViewModel(atom, atom.Setting, (InputSetting as AtomLabelGraphicsSetting)?.Record) { Description = "Atom.LabelGraphics.Record" };
            RecordVM.RefItemChanged += RecordVM_RefItemChanged;

            LabelVMs = new ObservableCollection<LabelItemViewModel>();

            // With any other setting type no labels are loaded, LabelVMs stays empty and
            // SelectedItem below becomes null.
            if (InputSetting is AtomLabelGraphicsSetting setting)
            {
                foreach (var item in setting.Labels)
                {
                    var itemVM = new LabelItemViewModel(atom, item);
                    itemVM.Selected += Item_Selected;
                    LabelVMs.Add(itemVM);
                }
            }

            // Gives each item its 1-based position, e.g. three saved labels get Index 1, 2 and 3.
            UpdateIndex();
            SelectedItem = LabelVMs.FirstOrDefault();
            UpdateRecord();
        }

        /// <summary>
        /// Raised with null event args; subscribers decide what to show.
        /// </summary>
        public event EventHandler ShowSettingOnDialogExecuted;

        private void OnShowSettingOnDialogExecuted(object obj)
        {
            ShowSettingOnDialogExecuted?.Invoke(this, null);
        }

        public AtomRefItemControlViewModel RecordVM { get; }
        public ObservableCollection<LabelItemViewModel> LabelVMs { get; set; }
        public LabelItemViewModel SelectedItem
        {
            get => _selectedItem;
            set
            {
                // Assigning the already-selected item, e.g. when Item_Selected fires for it again,
                // raises no PropertyChanged.
                if (_selectedItem == value) return;

                _selectedItem = value;

                RaisePropertyChanged(nameof(SelectedItem));
            }
        }

        public override AtomSettingWindowSize WindowSize => AtomSettingWindowSize.SmallWithOK;

        /// <summary>
        /// The new label goes at the end of both Labels and LabelVMs so their positions match. It
        /// is numbered and selected, and only the label graphics are redrawn, not the whole record.
        /// </summary>
        private void OnAddCommandExecuted(object obj)
        {
            var setting = Atom.Setting as AtomLabelGraphicsSetting;
            var item = new LabelItem(Atom);
            var itemVM = new LabelItemViewModel(Atom, item);
            itemVM.Selected += Item_Selected;

            setting.Labels.Add(item);
            LabelVMs.Add(itemVM);

            UpdateIndex();
            SelectedItem = itemVM;

            UpdateGraphic();
        }

        /// <summary>
        /// obj is the command parameter and is ignored unless it is an item of LabelVMs. The
        /// position is taken before removal so selection moves to the item that slides into that
        /// slot. Example: removing the 3rd of 3 (index 2) finds nothing at 2, so index 1 is
        /// selected, now numbered 2. Removing the only label finds nothing at 0 or -1 and leaves
        /// SelectedItem null.
        /// </summary>
        private void OnRemoveCommandExecuted(object obj)
        {
            var itemVM = obj as LabelItemViewModel;
            if (itemVM == null) return;
            if (!LabelVMs.Contains(itemVM)) return;

            var setting = Atom.Setting as AtomLabelGraphicsSetting;
            var index = LabelVMs.IndexOf(itemVM);
            setting.Labels.Remove(itemVM.LabelItem);
            // The model is taken out of the setting before it is disposed, so the setting never
            // holds a disposed label.
            itemVM.LabelItem.Dispose();

            itemVM.Selected -= Item_Selected;
            LabelVMs.Remove(itemVM);

            UpdateIndex();

            var selectedVM = LabelVMs.ElementAtOrDefault(index);
            if (selectedVM == null)
                selectedVM = LabelVMs.ElementAtOrDefault(index - 1);

            SelectedItem = selectedVM;

            UpdateGraphic();
        }

        /// <summary>
        /// Positions are 1-based and rewritten for every item, so numbers stay dense after a
        /// removal.
        /// </summary>
        private void UpdateIndex()
        {
            for (int i = 0; i < LabelVMs.Count; i++)
            {
                LabelVMs[i].Index = i + 1;
            }
        }

        /// <summary>
        /// The displayed record is cleared before the child view models are cleaned, and each
        /// item's Selected handler is removed before its Clean.
        /// </summary>
        protected override void OnClean()
        {
            Atom.StatusChanged -= Atom_StatusChanged;
            ClearRecord();

            RecordVM.RefItemChanged -= RecordVM_RefItemChanged;
            RecordVM.Clean();

            foreach (var item in LabelVMs)
            {
                item.Selected -= Item_Selected;
                item.Clean();
            }

            base.OnClean();
        }

        /// <summary>
        /// The displayed record is kept in a local before the display is emptied, so the atom can
        /// still release the interactive graphics of exactly that record.
        /// </summary>
        private void ClearRecord()
        {
            if (RecordDisplayHost.InstanceUsedByAtomLabelGraphics.RecordDisplay.Record != null)
            {
                var record = RecordDisplayHost.InstanceUsedByAtomLabelGraphics.RecordDisplay.Record;

                RecordDisplayHost.InstanceUsedByAtomLabelGraphics.SetRecord(null, Atom as IAtomCog);

                (Atom as AtomLabelGraphics).ClearInteractiveGraphic(record);
            }
        }

        /// <summary>
        /// Full redraw: empties the display first, then shows a freshly built interactive record
        /// from the atom.
        /// </summary>
        private void UpdateRecord()
        {
            ClearRecord();
            RecordDisplayHost.InstanceUsedByAtomLabelGraphics.SetRecord((Atom as AtomLabelGraphics).GetInteractiveRecord(), Atom as IAtomCog);
        }

        /// <summary>
        /// With nothing displayed, this falls back to a full redraw. Otherwise it swaps just the
        /// "LabelRecord" sub-record, clearing and removing the old one before adding the atom's new
        /// one. The rest of the displayed record stays as it is.
        /// </summary>
        private void UpdateGraphic()
        {
            var record = RecordDisplayHost.InstanceUsedByAtomLabelGraphics.RecordDisplay.Record;
            if (record == null)
            {
                UpdateRecord();
                return;
            }

            if (record.SubRecords.ContainsKey("LabelRecord"))
            {
                var graphics = record.SubRecords["LabelRecord"].Content as CogGraphicCollection;
                graphics.Clear();
                record.SubRecords.Remove("LabelRecord");
            }

            record.SubRecords.Add((Atom as AtomLabelGraphics).GetInteractiveSubRecord());
            // The same record object is handed back to the host so it is shown with the replaced
            // label sub-record.
            RecordDisplayHost.InstanceUsedByAtomLabelGraphics.SetRecord(record, Atom as IAtomCog);
        }

        private void RecordVM_RefItemChanged(object sender, RefChangeMode mode, Core.CustomEventArgs.ExtendedValueChangedEventArgs<object> e)
        {
            UpdateRecord();
        }

        /// <summary>
        /// Only Done and Running trigger a redraw; every other status leaves the display unchanged.
        /// </summary>
        private void Atom_StatusChanged(object sender, EventArgs e)
        {
            if (Atom.Status == AtomStatus.Done || Atom.Status == AtomStatus.Running)
            {
                UpdateRecord();
            }
        }

        /// <summary>
        /// sender is the item that raised Selected, which becomes the current selection.
        /// </summary>
        private void Item_Selected(object sender, EventArgs e)
        {
            SelectedItem = sender as LabelItemViewModel;
        }
    }
}
