/*
 * Builds the settings view model for pyramid calibration: an ROI basic page plus a parameter page
 * whose numeric inputs write straight into the setting's Parameter object through setter and
 * getter lambdas. The ROI view model allows circle regions. It is visible only while the setting
 * contains a reference to its input image, a test repeated whenever the input image changes. Input
 * images may be IVPImage or VPImage16Range. Cleanup releases the pages before the base and then
 * drops every held reference.
 */
using System;
using System.Collections.Generic;
using DALMELIO.Algorithm.Models;
using DALMELIO.Algorithm.Models.Tools3D.PyramidCalibration;
using DALMELIO.Core;
using DALMELIO.Infrastructure.ViewModels;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Presentation.ViewModels;
using DALMELIO.Presentation.ViewModels.Property;
using DALMELIO.Presentation.ViewModels.Record;

namespace DALMELIO.Algorithm.ViewModels.Tools3D.PyramidCalibration
{
    public class AtomPyramidCalibrationSettingViewModel : AtomAlgoSettingViewModelBase
    {
        private AtomAlgoSettingPageViewModel _basicPageVM;
        private AtomAlgoSettingPageViewModel _parameterPageVM;
        private AtomAlgoSettingShowGraphicPageViewModel _showGraphicPageVM;

        private AtomPyramidCalibration _atom;
        private AtomPyramidCalibrationSetting _setting;

        /// <summary>
        /// Backs the CompatibleImageType override below.
        /// </summary>
        private List<Type> _inputImageCompatibleType = new List<Type>()
        {
             typeof(IVPImage),
             typeof(DALMELIO.Core.Image.VPImage16Range),
        };

        #region Constructor
        public AtomPyramidCalibrationSettingViewModel(AtomAlgoBase atom) : base(atom)
        {
            _atom = atom as AtomPyramidCalibration;
            // atom must carry an AtomPyramidCalibrationSetting, because the parameter lambdas
            // below dereference _setting.Parameter on every read and write.
            _setting = atom.Setting as AtomPyramidCalibrationSetting;
            _basicPageVM = new AtomAlgoSettingROIPageViewModel(this);
            _parameterPageVM = new AtomAlgoSettingPageViewModel(this)
            {
                Description = "Atom.Algorithm2D.AlgorithmParameter",
            };
            // A text-only row: its setter ignores input and its getter returns an empty string, so
            // it carries only its caption key.
            _parameterPageVM.Items.Add(new TextBlockHeaderViewModel("Atom.PyramidCalibration.ParameterPage.PyramidSetting", v => { }, () => ""));
            // Top width, bottom width and height are typed on the keyboard and limited to 0.001 to
            // 999 with three decimals, so zero lies outside their range.
            _parameterPageVM.Items.Add(new DoubleTextBoxHeaderViewModel("Atom.PyramidCalibration.ParameterPage.PyramidTopWidth",
                  v => { _setting.Parameter.PyramidTopWidth = v; },
                  () => _setting.Parameter.PyramidTopWidth)
            {
                InputControl = NumbericInputControlEnum.Keyboard,
                MinValue = 1e-3,
                MaxValue = 999,
                NumberOfDigits = 3,
            });
            _parameterPageVM.Items.Add(new DoubleTextBoxHeaderViewModel("Atom.PyramidCalibration.ParameterPage.PyramidBottomWidth",
                v => { _setting.Parameter.PyramidBottomWidth = v; },
                () => _setting.Parameter.PyramidBottomWidth)
            {
                InputControl = NumbericInputControlEnum.Keyboard,
                MinValue = 1e-3,
                MaxValue = 999,
                NumberOfDigits = 3,
            });
            _parameterPageVM.Items.Add(new DoubleTextBoxHeaderViewModel("Atom.PyramidCalibration.ParameterPage.PyramidHeight",
                v => { _setting.Parameter.PyramidHeight = v; },
                () => _setting.Parameter.PyramidHeight)
            {
                InputControl = NumbericInputControlEnum.Keyboard,
                MinValue = 1e-3,
                MaxValue = 999,
                NumberOfDigits = 3,
            });
            // Unlike the three sizes above, the neighbour distance may be 0.
            _parameterPageVM.Items.Add(new DoubleTextBoxHeaderViewModel("Atom.PyramidCalibration.ParameterPage.PyramidNeighborDistance",
                v => { _setting.Parameter.PyramidNeighborDistance  = v; },
                () => _setting.Parameter.PyramidNeighborDistance)
            {
                InputControl = NumbericInputControlEnum.Keyboard,
                MinValue = 0,
                MaxValue = 999,
                NumberOfDigits = 3,
            });
            _showGraphicPageVM = new AtomAlgoSettingShowGraphicPageViewModel(this);        
            PageVMs.Add(_basicPageVM);
            PageVMs.Add(_parameterPageVM);

            SelectedPageVM = _basicPageVM;
        }
        #endregion

        #region Properties
        public AtomPyramidCalibrationSetting Setting { get => base.Setting as AtomPyramidCalibrationSetting; }
        protected override List<Type> CompatibleImageType => _inputImageCompatibleType;
        #endregion

        #region Function     
        protected override void CreateROIVM()
        {
            // MatchRegion.Circle is the only region type in the list passed to the ROI view model.
            // Visibility follows whether the input image is a reference held by the setting.
            ROIVM = new AlgoROISettingViewModel(Setting, Setting.ROISetting, CurrentRecordVM, new List<Enum>() { MatchRegion.Circle }, false)
            {
                IsVisible = Setting.ContainsReference(Setting.InputImage),
                AllowSelectSpaceName = true,
            };
        }

        protected override void OnInputImageChanged()
        {
            // Re-evaluates ROI visibility so the ROI hides as soon as the input image is no longer
            // a reference in the setting.
            ROIVM.IsVisible = Setting.ContainsReference(Setting.InputImage);
        }

        protected override void OnClean()
        {
            // Pages are cleaned before base.OnClean; the null-conditional calls skip any page
            // already set to null by an earlier cleanup.
            _basicPageVM?.Clean();
            _parameterPageVM?.Clean();
            _showGraphicPageVM?.Clean();
            base.OnClean();
            _basicPageVM = null;
            _parameterPageVM = null;
            _showGraphicPageVM = null;

            _atom = null;
            _setting = null;
            
        }
        #endregion
    }
}
