/*
 * Edits the list of label items for a label-graphics atom and keeps two record views in step with
 * it. The current-record view holds each label's ROI and label graphic, and the result-record view
 * holds the atom's result record. Each label item view model is stored in LabelVMs and also in a
 * dictionary keyed by its reference label's ID, so that geometry selection events can find the
 * owning item. Adding or removing a label updates the atom's setting list and the view model
 * collections together, then renumbers the items. Atom status changes and input-record changes
 * rebuild the current record on the captured synchronization context.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Windows.Input;
using DALMELIO.Algorithm.Models.Record;
using DALMELIO.Algorithm.Wrapper.Record;
using DALMELIO.Core;
using DALMELIO.Core.CustomEventArgs;
using DALMELIO.Core.Geometry;
using DALMELIO.Infrastructure;
using DALMELIO.Infrastructure.Commands;
using DALMELIO.Infrastructure.Enums;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Models.Base.Specific.Procedure.RefGeometry;
using DALMELIO.Presentation.ViewModels.AtomSetting;
using DALMELIO.Presentation.ViewModels.Common.Reference;
using DALMELIO.Presentation.ViewModels.Geometry;
using DALMELIO.Presentation.ViewModels.Property;
using DALMELIO.Presentation.ViewModels.Record;
using DALMELIO.Services.Zalnovio;

namespace DALMELIO.Algorithm.ViewModels.Record.LabelGraphic
{
    public class AtomLabelGraphicsVPSettingViewModel : AtomSettingViewModelBase
    {
        VPLabelItemViewModel _selectedItem;
        /// <summary>
        /// Maps a label's RefLabel ID to its item view model; when two items share an ID only the
        /// first one added is stored (see AddLabelItemVM), and LabelVM_GeometryViewModelChanged
        /// looks items up here by the sender's geometry ID.
        /// </summary>
        Dictionary<Guid, VPLabelItemViewModel> _geometryLabelItemVMs;
       
        SynchronizationContext _context;
        public AtomLabelGraphicsVPSettingViewModel(IAtom atom)
         : base(atom)
        {


            _geometryLabelItemVMs = new Dictionary<Guid, VPLabelItemViewModel>();

            // Captured at construction so that UpdateInputRecord and Atom_StatusChanged can post
            // their record updates back to the constructing thread.
            _context = SynchronizationContext.Current;
            Atom.StatusChanged += Atom_StatusChanged;
           
            AddCommand = new ButtonCommand("Add", OnAddCommandExecuted) { IsShowText = false, Icon = IconEnum.Plus, Description = TranslateHelper.Translate("Atom.LabelGraphics.Add") };
            RemoveCommand = new ButtonCommand("Remove", OnRemoveCommandExecuted) { IsShowText = false, Icon = IconEnum.Delete, Description = TranslateHelper.Translate("Atom.LabelGraphics.Remove") };
            ShowSettingOnDialogCommand = new ButtonCommand("Atom.LabelGraphics.ShowDialog", OnShowSettingOnDialogExecuted) { IsShowText = false, Icon = IconEnum.Setting, Description = TranslateHelper.Translate("Atom.LabelGraphics.ShowDialog") };

            // When InputSetting is not an AtomLabelGraphicsVPSetting, the record reference passed
            // here is null.
            InpuRecordVM = new AtomRefItemControlViewModel(Atom, InputSetting, (InputSetting as AtomLabelGraphicsVPSetting)?.Record) { Description = "Atom.LabelGraphics.Record" };
            InpuRecordVM.RefItemChanged += RecordVM_RefItemChanged;
            // CurrentRecordVM must exist before the label loop below, because AddLabelItemVM
            // attaches each label's ROI to it.
            CurrentRecordVM = new Presentation.ViewModels.Record.VPRecordViewModel(atom, Atom.CreateCurrentRecord(), true);
            ResultRecordVM = new Presentation.ViewModels.Record.VPRecordViewModel(atom, Atom.CreateResultRecord(), true);


            LabelVMs = new ObservableCollection<VPLabelItemViewModel>();
            if (InputSetting is AtomLabelGraphicsVPSetting)
            {
                foreach (VPLabelItem labelItem in (InputSetting as AtomLabelGraphicsVPSetting).Labels)
                {
                    AddLabelItemVM(labelItem);
                }
            }
            RecordsVM = new VPRecordsViewModel();
            RecordsVM.AddRecordVM(CurrentRecordVM);
            RecordsVM.AddRecordVM(ResultRecordVM);
            RecordsVM.SelectedRecordVM = CurrentRecordVM;
            UpdateIndex();
            // Selects the first label, or null when the setting has no labels.
            SelectedItem = LabelVMs.FirstOrDefault(); ;
        }

        protected override void OnClean()
        {
            _selectedItem = null;
            Atom.StatusChanged -= Atom_StatusChanged;
            InpuRecordVM.RefItemChanged -= RecordVM_RefItemChanged;
            // Iterates over a copy because CleanLabelItemVM removes each item from LabelVMs.
            var otherLabels = new List<VPLabelItemViewModel>(LabelVMs);
            foreach (var labelItemVM in otherLabels)
            {
                CleanLabelItemVM(labelItemVM);
            }
            // Keys are copied because cleaning an item can remove its dictionary entry during the
            // loop.
            var keys = _geometryLabelItemVMs.Keys.ToList();
            foreach (var key in keys)
            {
                CleanLabelItemVM(_geometryLabelItemVMs[key]);
            }
            otherLabels.Clear();
            keys.Clear();
            _geometryLabelItemVMs.Clear();
            InpuRecordVM?.Clean();
            CurrentRecordVM?.Clean();
            ResultRecordVM?.Clean();
            RecordsVM?.Clean();
            base.OnClean();
        }

        /// <summary>
        /// The new label is added to the atom's live Setting first and then wrapped in a view
        /// model, which is selected so that the user can edit it straight away.
        /// </summary>
        void OnAddCommandExecuted(object obj)
        {
            var atomSetting = this.Atom.Setting as AtomLabelGraphicsVPSetting;
            VPLabelItem labelItem = new VPLabelItem(Atom);
            atomSetting.Labels.Add(labelItem);
            var labelItemVM = AddLabelItemVM(labelItem);
            SelectedItem = labelItemVM;
        }

        /// <summary>
        /// Acts only on a view model that is still in LabelVMs. The item view model is cleaned
        /// first (events unhooked, ROI removed, neighbour selected); then the model is removed from
        /// the setting and disposed, and the record view is redrawn. The model is read into
        /// labelItem before Clean runs.
        /// </summary>
        void OnRemoveCommandExecuted(object obj)
        {
            if (obj is VPLabelItemViewModel
                && LabelVMs.Contains(obj as VPLabelItemViewModel))
            {
                VPLabelItemViewModel labelItemVM = obj as VPLabelItemViewModel;

                LabelItemBase labelItem = labelItemVM.LabelItem;
                var atomSetting = this.Atom.Setting as AtomLabelGraphicsVPSetting;
               
                CleanLabelItemVM(labelItemVM);

                atomSetting.Labels.Remove(labelItemVM.LabelItem as VPLabelItem);
                labelItem.Dispose();
                CurrentRecordVM.Notify();
            }
        }

        /// <summary>
        /// New items start with their ROI and label graphic hidden;
        /// LabelVM_GeometryViewModelChanged shows them when the label geometry is selected. The
        /// OpenGL path goes through AddROIVM, while the other path fills ROIVMs and
        /// ResultGraphicsVMs separately, and CleanLabelItemVM removes along the same split.
        /// </summary>
        VPLabelItemViewModel AddLabelItemVM(VPLabelItem labelItem)
        {
            VPLabelItemViewModel item = new VPLabelItemViewModel(Atom, labelItem);

            RegisterLabelItemVMEvent(item);

            item.LabelROIVM.IsVisible = false;
            item.LabelROIVM.LabelVM.IsShow = false;
            LabelVMs.Add(item);
            if (!_geometryLabelItemVMs.ContainsKey((item.LabelItem as VPLabelItem).RefLabel.ID))
            {
                _geometryLabelItemVMs.Add((item.LabelItem as VPLabelItem).RefLabel.ID, item);
            }
            if (AtomLabelGraphicsVP.UseOpenGL)
            {
                CurrentRecordVM.AddROIVM(item.LabelROIVM);
            }
            else
            {
                CurrentRecordVM.ROIVMs.Add(item.LabelROIVM);
                CurrentRecordVM.ResultGraphicsVMs.Add(item.LabelROIVM.LabelVM);
            }

           
            UpdateIndex();
            return item;
        }

        /// <summary>
        /// Expects an ROI with the label's RefLabel ID to be in CurrentRecordVM.ROIVMs, because
        /// First throws otherwise. After removal the selection moves to the item now at the same
        /// index, or to the one before it: removing C from [A,B,C] leaves [A,B], index 2 is empty,
        /// so B is selected; removing the only item selects null.
        /// </summary>
        void CleanLabelItemVM(VPLabelItemViewModel labelItemVM)
        {
            if (LabelVMs.Contains(labelItemVM))
            {
                int index = LabelVMs.IndexOf(labelItemVM);
                UnregisterLabelItemVMEvent(labelItemVM);
                LabelVMs.Remove(labelItemVM);
                CurrentRecordVM.ROIVMs.Remove(CurrentRecordVM.ROIVMs.First(p => p.RefGeometry.ID == (labelItemVM.LabelItem as VPLabelItem).RefLabel.ID));
                if (!AtomLabelGraphicsVP.UseOpenGL)
                {
                    CurrentRecordVM.ResultGraphicsVMs.Remove(CurrentRecordVM.ResultGraphicsVMs.First(p => p.Geometry.ID == labelItemVM.LabelVM.Label.ID));
                }
                UpdateIndex();

                var tempSelectedItem = LabelVMs.ElementAtOrDefault(index);
                if (tempSelectedItem == null)
                {
                    tempSelectedItem = LabelVMs.ElementAtOrDefault(index - 1);
                }
                SelectedItem = tempSelectedItem;
                _geometryLabelItemVMs.Remove((labelItemVM.LabelItem as VPLabelItem).RefLabel.ID);
                labelItemVM.Clean();
            }
        }

        /// <summary>
        /// Unsubscribes first so that registering the same item twice does not attach its handlers
        /// twice; Changed is hooked only without OpenGL, matching UnregisterLabelItemVMEvent.
        /// </summary>
        void RegisterLabelItemVMEvent(VPLabelItemViewModel labelItemVM)
        {
            UnregisterLabelItemVMEvent(labelItemVM);
            labelItemVM.Selected += Item_Selected;
            if (!AtomLabelGraphicsVP.UseOpenGL)
            {
                labelItemVM.Changed += Item_Changed;
            }
            labelItemVM.LabelROIVM.LabelVM.GeometryViewModelChanged += LabelVM_GeometryViewModelChanged;
        }

        void UnregisterLabelItemVMEvent(VPLabelItemViewModel labelItemVM)
        {
            labelItemVM.Selected -= Item_Selected;
            if (!AtomLabelGraphicsVP.UseOpenGL)
            {
                labelItemVM.Changed -= Item_Changed;
            }
            labelItemVM.LabelROIVM.LabelVM.GeometryViewModelChanged -= LabelVM_GeometryViewModelChanged;
        }

        void UpdateIndex()
        {
            // Indexes are 1-based: the item at position 0 shows as 1.
            for (int i = 0; i < LabelVMs.Count; i++)
            {
                LabelVMs[i].Index = i + 1;
            }
        }

        /// <summary>
        /// Runs asynchronously on the captured context. It rebuilds the current record from the
        /// atom and clears both graphic collections, then re-adds every label's ROI in the same way
        /// as AddLabelItemVM. Any exception raised while doing this is caught and ignored.
        /// </summary>
        void UpdateInputRecord()
        {
            _context.Post(p =>
            {
                try
                {
                    VPRecord record = Atom.CreateCurrentRecord();

                    CurrentRecordVM.ROIVMs.Clear();
                    CurrentRecordVM.ResultGraphicsVMs.Clear();
                    CurrentRecordVM.UpdateRecord(record);
                    foreach (var item in LabelVMs)
                    {
                        if (AtomLabelGraphicsVP.UseOpenGL)
                        {
                            CurrentRecordVM.AddROIVM(item.LabelROIVM);
                        }
                        else
                        {
                            CurrentRecordVM.ROIVMs.Add(item.LabelROIVM);
                            CurrentRecordVM.ResultGraphicsVMs.Add(item.LabelROIVM.LabelVM);
                        }
                    }
                    CurrentRecordVM.Notify();
                }
                catch { }
            }, null);
        }

        void Item_Changed(object sender, RefChangeMode mode, ExtendedValueChangedEventArgs<object> e)
        {
            // Redraws only for Update or RemoveAndUpdate changes, and only when the non-OpenGL
            // path is in use.
            if (!AtomLabelGraphicsVP.UseOpenGL)
            {
                if (mode == RefChangeMode.Update || mode == RefChangeMode.RemoveAndUpdate)
                {
                    var labelItemVM = sender as VPLabelItemViewModel;
                    if (labelItemVM != null)
                    {
                        CurrentRecordVM.Notify();
                    }
                }
            }
        }

        void LabelVM_GeometryViewModelChanged(VPGeometryViewModel sender, VPGemoetryChangeMode mode)
        {
            // Selecting a label geometry shows its item's ROI and ROI geometry, and deselecting
            // hides them again; IDs that are not in the dictionary are ignored.
            if (mode == VPGemoetryChangeMode.Selected)
            {
                if (_geometryLabelItemVMs.ContainsKey(sender.Geometry.ID))
                {
                    _geometryLabelItemVMs[sender.Geometry.ID].LabelROIVM.IsVisible = sender.IsSelected;
                    _geometryLabelItemVMs[sender.Geometry.ID].LabelROIVM.GeometryVM.IsShow = sender.IsSelected;
                }
            }
        }

        void RecordVM_RefItemChanged(object sender, RefChangeMode mode, ExtendedValueChangedEventArgs<object> e)
        {
            UpdateInputRecord();
        }

        void OnShowSettingOnDialogExecuted(object obj)
        {
            ShowSettingOnDialogExecuted?.Invoke(this, null);
        }

        void Atom_StatusChanged(object sender, EventArgs e)
        {
            // Only the Ran and OperatorRun statuses refresh the views. The result record is
            // created on the event's thread, and only the view update is posted to the captured
            // context.
            if (Atom.Status == AtomStatus.Ran || Atom.Status == AtomStatus.OperatorRun)
            {
                UpdateInputRecord();
                VPRecord resultRecord = Atom.CreateResultRecord();
                _context.Post(p => ResultRecordVM?.UpdateRecord(resultRecord), null);
            }
        }

        void Item_Selected(object sender, EventArgs e)
        {
            SelectedItem = sender as VPLabelItemViewModel;
        }

        public ICommand AddCommand { get; }

        public ICommand RemoveCommand { get; }

        public ICommand ShowSettingOnDialogCommand { get; }

        public AtomLabelGraphicsVP Atom
        {
            // Returns null when the base atom is not an AtomLabelGraphicsVP.
            get { return base.Atom as AtomLabelGraphicsVP; }
        }

        public AtomRefItemControlViewModel InpuRecordVM { get; }

        public VPRecordsViewModel RecordsVM { get; }

        public Presentation.ViewModels.Record.VPRecordViewModel CurrentRecordVM { get; private set; }

        public Presentation.ViewModels.Record.VPRecordViewModel ResultRecordVM { get; private set; }

        public ObservableCollection<VPLabelItemViewModel> LabelVMs { get; set; }

        public VPLabelItemViewModel SelectedItem
        {
            get { return _selectedItem; }
            set
            {
                // Raises the change notification only when the reference actually changes.
                if (_selectedItem == value) return;
                _selectedItem = value;
                RaisePropertyChanged("SelectedItem");
            }
        }
    

        public event System.EventHandler ShowSettingOnDialogExecuted;
        public override AtomSettingWindowSize WindowSize { get { return AtomSettingWindowSize.WideMax; } }
    }
}
