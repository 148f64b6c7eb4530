/*
 * Edits one region of a color-match atom: its display name, color mode, ROI, enabled flag and a
 * readout of the region's extracted color. It holds references to the region's parameter, the
 * atom's setting, the atom and the parameter's region object, and writes changes straight into
 * them. Extracting asks the atom to measure the color inside the current ROI, then refreshes Color
 * and the six read-only channel readouts. RefreshInputImage switches the visible readouts to match
 * the color mode and rebuilds the region's record from the atom.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DALMELIO.Algorithm.Wrapper.Tool.Color.ColorMatch;
using DALMELIO.Presentation.ViewModels.Property;
using DALMELIO.Presentation.ViewModels.Record;
using DALMELIO.Algorithm.Models.Color;
using System.Collections.ObjectModel;
using DALMELIO.Algorithm.Models;
using DALMELIO.Presentation.ViewModels;
using DALMELIO.Core.Geometry;
using DALMELIO.Models.Base.Specific.Log;
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Services.Zalnovio;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Infrastructure.ViewModels;

namespace DALMELIO.Algorithm.ViewModels.Color.ColorMatch
{
    public class ColorMatchRegionParameterViewModel : ViewModel
    {
        #region - Private Members -

        private AtomColorMatchParameter _parameter;
        private AtomColorMatchSetting _setting;
        private AtomColorMatch _atom;
        private ColorMatchRegionParameter _regionParameter;

        /// <summary>
        /// Read-only readouts, three for RGB and three for HSI. Items shows one trio at a time,
        /// plus the extract button.
        /// </summary>
        private IntTextBoxHeaderViewModel _rVM;
        private IntTextBoxHeaderViewModel _gVM;
        private IntTextBoxHeaderViewModel _bVM;
        private IntTextBoxHeaderViewModel _hVM;
        private IntTextBoxHeaderViewModel _sVM;
        private IntTextBoxHeaderViewModel _iVM;

        /// <summary>
        /// Cached display name, which the Name setter compares new values against.
        /// </summary>
        private string _name;
        #endregion

        #region - Public Properties -

        public string ID { get; private set; }

        public string Name
        {
            get { return _name; }
            set
            {
                if (_name != value)
                {
                    // When the atom has a setting, an empty name or one already used as any
                    // region's display name is rejected by reverting to the current display name.
                    // For example, with regions A and B, renaming B to A leaves it as B.
                    if (_atom.Setting != null && (string.IsNullOrEmpty(value) || _atom.Setting.Parameters.Any(p => p.RegionParameter.DisplayName == value)))
                    {
                        value = _parameter.RegionParameter.DisplayName;
                    }
                    else
                    {
                        // The setting is told of the rename under the region's internal Name
                        // before DisplayName changes, and then the parameter gets the new display
                        // name.
                        _setting.UpdateRegionDisplayName(_parameter.RegionParameter.Name, value);
                        _parameter.RegionParameter.DisplayName = value;
                    }
                    _name = value;
                    // Raised even when the value was reverted, so a bound text box snaps back to
                    // the kept name.
                    RaisePropertyChanged(nameof(Name));

                }
           
            }
        }

        /// <summary>
        /// ROI视图模型
        /// </summary>
        public AlgoROISettingViewModel ROIVM { get; private set; }

        /// <summary>
        /// 当前记录视图模型
        /// </summary>
        public VPRecordViewModel CurrentRecordVM
        {
            get; private set;
        }

        public VPRecordsViewModel RecordsVM { get; set; } = new VPRecordsViewModel();
        public EnumSettableChoiceHeaderViewModel ColorModeVM { get; private set; }

        public string Color
        {
            get
            {
                // Null after OnClean, since the region reference is cleared there.
                return _regionParameter?.Color;
            }
        }

        public EmptyHeaderButtonViewModel ExtractVM { get; set; }

        public EmptyHeaderButtonViewModel RefreshImageVM { get; set; }
 
        public AtomColorMatchParameter Parameter
        {
            get
            {
                return _parameter;
            }
        }
        public ObservableCollection<HeaderControlViewModel> Items { get; set; } = new ObservableCollection<HeaderControlViewModel>();
        #endregion

        #region - Ctor -

        public ColorMatchRegionParameterViewModel(AtomColorMatchParameter param, IAtom atom)
        {
            _atom = atom as AtomColorMatch;
            _setting = atom.Setting as AtomColorMatchSetting;
            _parameter = param;
            _regionParameter = param.RegionParameter;
            this.ID = param.ID;
            _name = param.RegionParameter.DisplayName;
            //记录图
            this.ColorModeVM = new EnumSettableChoiceHeaderViewModel(
                "Atom.ColorMatch.ColorMode",
                typeof(ColorMode),
                v => param.ColorMode = (ColorMode)v,
                () => param.ColorMode,
                null);
            // The atom builds the region's own record from this parameter. The record is added to
            // the list and selected, and the ROI editor below draws on it.
            this.CurrentRecordVM = new VPRecordViewModel(_atom, _atom.CreateRegionParaCurrentRecord(param), true);
            this.RecordsVM.AddRecordVM(CurrentRecordVM);
            this.RecordsVM.SelectedRecordVM = CurrentRecordVM;
            //ROI
            this.ROIVM = new AlgoROISettingViewModel(_setting, param.ROISetting, CurrentRecordVM, new List<Enum> { MatchRegion.All }, false);
            // The ROI is edited in pixel space, with the space choice and the reference switch
            // hidden. It is visible only while the setting references the input image.
            ROIVM.IsVisible = _setting.ContainsReference(_setting.InputImage);
            ROIVM.AllowSelectSpaceName = false;
            ROIVM.SpaceName = "Pixel";
            ROIVM.IsSwitchReferenceVisible = false;

            // Setters do nothing and the controls are disabled, so values come only from the
            // getters. These truncate the float channel to int, so 127.9 shows as 127. R, G and B
            // read channels 2, 1 and 0.
            this._rVM = new IntTextBoxHeaderViewModel(
                            "Atom.ColorMatch.RegionResult.R",
                            v => { },
                            () =>(int)_regionParameter.RegionResult.RGB2)
            { InputControl = NumbericInputControlEnum.All, IsReadOnly = true, IsEnabled = false };
            this._gVM = new IntTextBoxHeaderViewModel(
                            "Atom.ColorMatch.RegionResult.G",
                            v => { },
                            () => (int)_regionParameter.RegionResult.RGB1)
            { InputControl = NumbericInputControlEnum.All, IsReadOnly = true, IsEnabled = false };
            this._bVM = new IntTextBoxHeaderViewModel(
                            "Atom.ColorMatch.RegionResult.B",
                            v => { },
                            () => (int)_regionParameter.RegionResult.RGB0)
            { InputControl = NumbericInputControlEnum.All, IsReadOnly = true, IsEnabled = false };

            this._hVM = new IntTextBoxHeaderViewModel(
                            "Atom.ColorMatch.RegionResult.H",
                            v => { },
                            () => (int)_regionParameter.RegionResult.HSI0)
            { InputControl = NumbericInputControlEnum.All, IsReadOnly = true, IsEnabled = false };
            this._sVM = new IntTextBoxHeaderViewModel(
                            "Atom.ColorMatch.RegionResult.S",
                            v => { },
                            () => (int)_regionParameter.RegionResult.HSI1)
            { InputControl = NumbericInputControlEnum.All, IsReadOnly = true, IsEnabled = false };
            this._iVM = new IntTextBoxHeaderViewModel(
                            "Atom.ColorMatch.RegionResult.I",
                            v => { },
                            () => (int)_regionParameter.RegionResult.HSI2)
            { InputControl = NumbericInputControlEnum.All, IsReadOnly = true, IsEnabled = false };

            ExtractVM = new EmptyHeaderButtonViewModel("Atom.ColorMatch.Extract", new Infrastructure.Commands.Command("Extract", OnExtract)) { Tip = null };

            RefreshImageVM = new EmptyHeaderButtonViewModel("Atom.ColorMatch.RefreshImage", new Infrastructure.Commands.Command("RefreshImage", OnRefreshImageCommand)) { Tip = null  };

            // The enabled state mirrors the region's Used flag, and OnIsEnabledChanged writes
            // changes back.
            this.IsEnabled = param.RegionParameter.Used;
            // Starts with the RGB readouts whatever the color mode is. RefreshInputImage swaps in
            // the HSI trio when the mode calls for it.
            Items.Add(_rVM);
            Items.Add(_gVM);
            Items.Add(_bVM);
          
            Items.Add(ExtractVM);
        }
        protected override void OnClean()
        {
            base.OnClean();
            // Items is emptied before the readouts it holds are cleaned.
            Items.Clear();
            this.RecordsVM.Clean();
            this.CurrentRecordVM.Clean();
            ROIVM.Clean();
            ExtractVM.Clean();
            ColorModeVM.Clean();
            _rVM.Clean();
            _gVM.Clean();
            _bVM.Clean();
            _hVM.Clean();
            _sVM.Clean();
            _iVM.Clean();
            _atom = null;
            _setting = null;
            _parameter = null;
            _regionParameter = null;
        }
        #endregion

        #region - Public Method -

        public void RefreshInputImage()
        {
            try
            {
                // HSI shows H, S and I, and any other mode shows R, G and B. The extract button is
                // always last.
                if (_parameter.ColorMode == ColorMode.HSI)
                {
                    Items.Clear();
                    Items.Add(_hVM);
                    Items.Add(_sVM);
                    Items.Add(_iVM);
                    Items.Add(ExtractVM);
                }
                else
                {
                    Items.Clear();
                    Items.Add(_rVM);
                    Items.Add(_gVM);
                    Items.Add(_bVM);
                    Items.Add(ExtractVM);
                }
                // Exceptions from this call or from the list rebuild are caught and dropped, so
                // the caller sees no error.
                OnRefreshImageCommand(null);
            }
            catch
            {

            }



        }
        #endregion

        #region - Protected Methods -

        protected override void OnIsEnabledChanged()
        {
            base.OnIsEnabledChanged();
            // Stores the new flag on the region before passing the region to EnableRegion, so the
            // atom receives it with the updated flag.
            _parameter.RegionParameter.Used = IsEnabled;
            _atom.EnableRegion(_parameter.RegionParameter);
        }
        #endregion

        #region - Private Methods -

        private void OnExtract(object obj)
        {
            string msg;
            // An input image of the wrong type shows its error in the running log and leaves the
            // region untouched.
            if (!_atom.CheckInputImageType(out msg))
            {
                RunningLog.ShowError(msg);
                return;
            }
            // A Rect ROI is stored as a rotated rectangle, and any other match region is stored as
            // a circle. The as-casts give null if the geometry is not of the expected type.
            if (_parameter.ROISetting.MatchRegion == MatchRegion.Rect)
            {
                _parameter.RegionParameter.RectROI = _parameter.ROISetting.ROI.ToGeometry() as VPRectAffine;
                _parameter.RegionParameter.RegionType = WelmeFen.DalreNo_Enum_RegionType.RotRectangle;
            }
            else
            {
                _parameter.RegionParameter.CircleROI = _parameter.ROISetting.ROI.ToGeometry() as VPCircle;
                _parameter.RegionParameter.RegionType = WelmeFen.DalreNo_Enum_RegionType.Circle;
            }

            // Passed by ref, so the atom may replace the region object that Color and the readouts
            // read from.
            _atom.ExtractImage(ref _regionParameter);
            // Color and the readouts are getter-based, so each must be told to read again after
            // extraction.
            RaisePropertyChanged(nameof(Color));
            _rVM.RaiseValue();
            _gVM.RaiseValue();
            _bVM.RaiseValue();
            _hVM.RaiseValue();
            _sVM.RaiseValue();
            _iVM.RaiseValue();
        }

        private void OnRefreshImageCommand(object obj)
        {
            // Rebuilds the region's record from the atom and hands it to the ROI editor.
            CurrentRecordVM.UpdateRecord(_atom.CreateRegionParaCurrentRecord(_parameter));

            ROIVM.UpdateRecordVM(CurrentRecordVM);
            // Repeats the constructor's ROI options after the record swap, so visibility again
            // follows whether the setting references the input image.
            ROIVM.IsVisible = _setting.ContainsReference(_setting.InputImage);
            ROIVM.AllowSelectSpaceName = false;
            ROIVM.SpaceName = "Pixel";
            ROIVM.IsSwitchReferenceVisible = false;
        }
        #endregion

    }
}
