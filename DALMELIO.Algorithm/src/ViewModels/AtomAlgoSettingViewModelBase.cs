/*
 * Base view model for the settings window of an algorithm step. The constructor builds two record
 * views, one for the step's current input and one for its result, and registers both in RecordsVM
 * with the current one selected. It then wires the input image reference and asks the subclass to
 * build its ROI view. A change to the referenced input image pushes the image into the current
 * record and calls the subclass hook. When the step's status reaches a finished state, the result
 * record is rebuilt and the run result page refreshed. Selecting a result-data page switches the
 * shown record to the result.
 */
#region

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using DALMELIO.Algorithm.Models;
using DALMELIO.Core;
using DALMELIO.Core.CustomEventArgs;
using DALMELIO.Core.Image;
using DALMELIO.Infrastructure.Services;
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Presentation.ViewModels;
using DALMELIO.Presentation.ViewModels.AtomSetting;
using DALMELIO.Presentation.ViewModels.Common.Reference;
using DALMELIO.Presentation.ViewModels.Record;

#endregion

namespace DALMELIO.Algorithm.ViewModels
{
    public abstract class AtomAlgoSettingViewModelBase : DALMELIO.Presentation.ViewModels.AtomSetting.AtomSettingViewModelBase
    {
        #region Attribute
        private VPRecordViewModel _currentRecordVM;

        private VPRecordViewModel _resultRecordVM;

        private AtomAlgoSettingPageViewModel _selectedPageVM;
        /// <summary>
        /// Set only by AddOperatorRunResultPageToPages when the atom is an AtomAlgoSpecBase;
        /// otherwise it stays null, which is why every use goes through ?.
        /// </summary>
        protected AtomAlgoOperatorRunResultPageViewModel _operatorRunResultPageVM;
        #endregion

        #region CustomMethods
        /// <summary>
        /// Called once at the end of the base constructor, after CurrentRecordVM and InputImageVM
        /// exist. The derived constructor body has not run yet, so overrides may use only base
        /// members and derived field initializers.
        /// </summary>
        protected abstract void CreateROIVM();

        /// <summary>
        /// Runs after the referenced image has been written into the current record, for every
        /// Added or Referenced change.
        /// </summary>
        protected abstract void OnInputImageChanged();

        #endregion

        public AtomAlgoSettingViewModelBase(AtomAlgoBase atom) : base(atom)
        {
            // The current record is added first and selected by default. The result record is
            // selected when a result-data page is chosen.
            CurrentRecordVM = new VPRecordViewModel(Atom, atom.CreateCurrentRecord(), true);
            RecordsVM.AddRecordVM(CurrentRecordVM);
            ResultRecordVM = new VPRecordViewModel(Atom, atom.CreateResultRecord(), true);
            RecordsVM.AddRecordVM(ResultRecordVM);
            RecordsVM.SelectedRecordVM = CurrentRecordVM;
            // CompatibleImageType is read here during base construction. An override must return
            // data that already exists at that point, such as a field initializer, and not a value
            // assigned in the derived constructor.
            InputImageVM = new AtomRefItemControlViewModel(Atom, Atom.Setting, Setting.InputImage)
            {
                CompatibleTypes = CompatibleImageType,
                Description = "Atom.Algorithm2D.ImageSource"
            };
            InputImageVM.RefItemChanged += InputImageVM_RefItemChanged;
            CreateROIVM();
            // Detached again in OnClean.
            Atom.StatusChanged += Atom_StatusChanged;
        }

        #region Properties

        #region Property ROIVM

        public AlgoROISettingViewModel ROIVM { get; set; }

        #endregion


        /// <summary>
        /// Null when the atom's setting is not an AtomAlgoSettingBase.
        /// </summary>
        public AtomAlgoSettingBase Setting => Atom.Setting as AtomAlgoSettingBase;


        #region Property PageVMs

        public ObservableCollection<AtomAlgoSettingPageViewModel> PageVMs { get; set; } = new ObservableCollection<AtomAlgoSettingPageViewModel>();

        #endregion

        #region Property RecordsVM

        public VPRecordsViewModel RecordsVM { get; set; } = new VPRecordsViewModel();

        #endregion

        public override AtomSettingWindowSize WindowSize => AtomSettingWindowSize.Large;

        #region Property InputImageVM

        public AtomRefItemControlViewModel InputImageVM { get; set; }

        #endregion

        #region Property CurrentRecordVM

        public VPRecordViewModel CurrentRecordVM
        {
            get => _currentRecordVM;
            set => _currentRecordVM = value;
        }

        #endregion

        #region Property ResultRecordVM

        public VPRecordViewModel ResultRecordVM
        {
            get => _resultRecordVM;
            set => _resultRecordVM = value;
        }
        #endregion

        #region Property SelectedPageVM

        public virtual AtomAlgoSettingPageViewModel SelectedPageVM
        {
            get => _selectedPageVM;
            set
            {
                _selectedPageVM = value;
                RaisePropertyChanged(nameof(SelectedPageVM));
                // Only a result-data page forces the result record; choosing any other page leaves
                // the selection in RecordsVM as it was.
                if (_selectedPageVM != null && _selectedPageVM.VMType == AlgoPageViewModelType.ResultData)
                {
                    RecordsVM.SelectedRecordVM = ResultRecordVM;
                }
            }
        }

        #region Property CompatibleImageType
        protected virtual List<Type> CompatibleImageType => new List<Type>() { typeof(IVPImage), typeof(VPImage8Gray), typeof(VPImage24Color) };

        #endregion

        #endregion

        #endregion


        #region Methods

        private void InputImageVM_RefItemChanged(object sender, RefChangeMode mode, ExtendedValueChangedEventArgs<object> e)
        {
            // Modes other than Added and Referenced are ignored, so the current record keeps its
            // last image.
            if (mode == RefChangeMode.Added || mode == RefChangeMode.Referenced)
            {
                // A reference that does not resolve to an IVPImage gives null, and that null is
                // passed on to the record.
                var img = Setting.GetReferencedData(InputImageVM.RefItem) as IVPImage;
                CurrentRecordVM.Record.SetImage(img);
                OnInputImageChanged();
                //处理元数据机构变化
                if (e.OldValue is IVPImage oldImg)
                {
                    // The typed overload runs only when both the old and the new value are images.
                    // For example, a first assignment from a non-image old value skips it.
                    if (e.NewValue is IVPImage newImg)
                    {
                        OnInputImageChanged(oldImg, newImg);
                    }
                }

                if (mode == RefChangeMode.Added)
                {
                    // Only a newly added reference resets the zoom to Fixed; re-referencing keeps
                    // the current zoom mode.
                    RecordsVM.ZoomMode = ZoomMode.Fixed;
                }
            }
        }

        public void UpdateCurrentRecord()
        {
            // If the atom is not an AtomAlgoBase, the record is null and UpdateRecord receives
            // null.
            var record = (Atom as AtomAlgoBase)?.CreateCurrentRecord();
            CurrentRecordVM.UpdateRecord(record);
        }

        public void UpdateResultRecord()
        {
            var record = (Atom as AtomAlgoBase)?.CreateResultRecord();
            ResultRecordVM.UpdateRecord(record);
        }

        protected virtual void AtomRan()
        {
            UpdateResultRecord();
            _operatorRunResultPageVM?.UpdateMeasureValue();
        }
        /// <summary>
        /// Both finished states, CompletedSuccess and CompledFail, trigger AtomRan, so a failed run
        /// also rebuilds the result record.
        /// </summary>
        private void Atom_StatusChanged(object sender, EventArgs e)
        {
            if (Atom.Status == AtomStatus.CompletedSuccess || Atom.Status == AtomStatus.CompledFail)
            {
                AtomRan();
            }
        }

        protected virtual void OnInputImageChanged(IVPImage oldValue, IVPImage newValue)
        {

        }

        protected override void OnClean()
        {
            // Detached first, so no status change during cleanup reaches AtomRan after the child
            // view models have been cleaned.
            Atom.StatusChanged -= Atom_StatusChanged;
            ROIVM?.Clean();
            CurrentRecordVM?.Clean();
            ResultRecordVM?.Clean();
            RecordsVM?.Clean();
            InputImageVM.RefItemChanged -= InputImageVM_RefItemChanged;
            InputImageVM.Clean();
            base.OnClean();
        }

        /// <summary>
        /// Appends the page at the current end of PageVMs, so subclasses call it after adding their
        /// own pages. For atoms that are not AtomAlgoSpecBase, nothing is added.
        /// </summary>
        protected void AddOperatorRunResultPageToPages()
        {
            if (Atom is AtomAlgoSpecBase specAtom)
            {
                _operatorRunResultPageVM = new AtomAlgoOperatorRunResultPageViewModel(specAtom);
                PageVMs.Add(_operatorRunResultPageVM);
            }
        }

        public void UpdateOperatorRunResultPageItems()
        {
            _operatorRunResultPageVM?.UpdateItems();
        }
        #endregion
    }
}
